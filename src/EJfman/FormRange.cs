/*
 * Modal dialog that takes a receipt-number range into Program.start_range and Program.end_range,
 * and a target file through saveFileDialog1. It closes with OK only after that file dialog is
 * accepted; Cancel closes it through CancelButton.
 */
using System;
using System.Windows.Forms;

namespace EJfman
{
	/// <summary>
	/// Asks for a range of receipt numbers (Program.start_range, Program.end_range) and the file
	/// that the range is written to (saveFileDialog1).
	/// </summary>
	public class FormRange : Form
	{
		/// <summary>
		/// Public so the caller can read FileName after this dialog returns OK.
		/// </summary>
		public SaveFileDialog saveFileDialog1 = new SaveFileDialog() { Filter = "Text files|*.txt", FileName = "receipts.txt" };
		NumericUpDown startNumericUpDown = new NumericUpDown() { Minimum = 1, Maximum = 99999, Left = 60, Top = 12, Width = 80 };
		NumericUpDown endNumericUpDown = new NumericUpDown() { Minimum = 1, Maximum = 99999, Left = 60, Top = 40, Width = 80 };

		public FormRange()
		{
			Text = "EJ Range";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new System.Drawing.Size(240, 110);
			// The Value setter throws ArgumentOutOfRangeException outside 1 to 99999, so Program's
			// stored range must already lie in that range.
			startNumericUpDown.Value = Program.start_range;
			endNumericUpDown.Value = Program.end_range;
			Button ok = new Button() { Text = "OK", Left = 60, Top = 75 };
			Button cancel = new Button() { Text = "Cancel", Left = 145, Top = 75, DialogResult = DialogResult.Cancel };
			ok.Click += new EventHandler(ok_Click);
			Controls.AddRange(new Control[] {
				new Label() { Text = "From:", Left = 10, Top = 15, Width = 45 }, startNumericUpDown,
				new Label() { Text = "To:", Left = 10, Top = 43, Width = 45 }, endNumericUpDown, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void ok_Click(object sender, EventArgs e)
		{
			Program.start_range = startNumericUpDown.Value;
			Program.end_range = endNumericUpDown.Value;
			// The range is written back before the file dialog opens, so it stays changed even if
			// that dialog is cancelled. In that case DialogResult stays None and this form stays
			// open.
			if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
			{
				DialogResult = DialogResult.OK;
			}
		}
	}
}
