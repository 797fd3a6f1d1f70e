/*
 * Runs a batch of terminal writes to the device on a BackgroundWorker while a modal progress
 * dialog shows one bar step per terminal. The public constructor used picks the mode: a list of
 * grid rows means each bound terminal is programmed, and a list of terminals means delete mode.
 * Shown starts the worker. Reports with progress 0 carry label text, and reports with idx+1 move
 * the bar. The completion handler closes the dialog and keeps any error. ShowFormIO covers the
 * main form with a dimmed overlay, shows this dialog over it, and rethrows the kept error after it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace EFTPOS_Config.Dialogs
{
	public partial class FormProgressIO : Form
	{
		/// <summary>
		/// Grid-row mode: each row whose DataBoundItem is an EFT_POSTerminal is programmed to the
		/// device in list order.
		/// </summary>
		public FormProgressIO(List<DataGridViewRow> rows)
		{
			Initialize();
			this.rows = rows;
			this.deleteList = null;
		}

		public FormProgressIO(List<EFT_POSTerminal> deleteList)
		{
			Initialize();
			this.rows = null;
			this.deleteList = deleteList;
		}

		/// <summary>
		/// Builds the overlay form: a borderless, 40% opaque black window sized to the parent's
		/// client area. It does not call Initialize, so it has no controls and no worker;
		/// AdjustPosition keeps it over the parent when the parent moves or resizes.
		/// </summary>
		private FormProgressIO(Form parent)
		{
			FormBorderStyle = FormBorderStyle.None;
			this.BackColor = System.Drawing.Color.Black;
			this.Opacity = 0.4d;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Size = parent.ClientSize;
			this.Location = parent.PointToScreen(System.Drawing.Point.Empty);
			parent.Move += new EventHandler(AdjustPosition);
			parent.SizeChanged += new EventHandler(AdjustPosition);
		}

		/// <summary>
		/// Set by the completion handler and rethrown by ShowFormIO once the dialog has closed.
		/// </summary>
		Exception g_Error = null;

		private void AdjustPosition(object sender, EventArgs e)
		{
			Form parent = sender as Form;
			this.Location = parent.PointToScreen(System.Drawing.Point.Empty);
			this.ClientSize = parent.ClientSize;
		}

		BackgroundWorker bgw = null;

		private List<DataGridViewRow> rows = null;

		private List<EFT_POSTerminal> deleteList = null;

		private void Initialize()
		{
			InitializeComponent();
			this.bgw = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
			bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
			bgw.ProgressChanged += new ProgressChangedEventHandler(bgw_ProgressChanged);
			bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
		}

		/// <summary>
		/// The bar maximum equals the item count, so the idx+1 reports fill it exactly; with both
		/// lists null the worker is never started.
		/// </summary>
		private void FormProgressIO_Shown(object sender, EventArgs e)
		{
			if ((rows != null) || (deleteList != null))
			{
				progressBar1.Style = ProgressBarStyle.Blocks;
				progressBar1.Value = 0;
				progressBar1.Maximum = rows != null ? rows.Count : deleteList.Count;
				bgw.RunWorkerAsync();
			}
		}

		/// <summary>
		/// Closing is refused while the worker runs, so Break only asks for cancellation and the
		/// completion handler does the actual Close.
		/// </summary>
		private void FormProgressIO_FormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = bgw.IsBusy;
		}

		private void bgw_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bgw = sender as BackgroundWorker;
			if (bgw != null)
			{
				int count = rows != null ? rows.Count : deleteList.Count;
				for (int idx = 0; idx < count; idx++)
				{
					if (bgw.CancellationPending) { e.Cancel = true; break; }
					if (rows != null)
					{
						EFT_POSTerminal ecr = rows[idx].DataBoundItem as EFT_POSTerminal;
						if (ecr != null)
						{
							// A terminal numbered 0 takes its grid position, so the row at index 4
							// becomes terminal 5.
							if (ecr.Number == 0) ecr.Number = rows[idx].Index + 1;
							bgw.ReportProgress(0, "Programming terminal #" + ecr.Number);
							ecr_io.ProgramTerminal(ecr);
							bgw.ReportProgress(idx + 1);
						}
					}
					else	// delete terminals
					{
						bgw.ReportProgress(0, "Delete terminal #" + deleteList[idx].Number);
						// The slot is read back first, and the entry is written over it only when
						// the device reports a port above zero and a non-blank IP address.
						EFT_POSTerminal pos = ecr_io.ReadTerminal(deleteList[idx].Number);
						if ((pos.Port > 0) && (!String.IsNullOrEmpty(pos.IPAddress.Trim())))
						{
							ecr_io.ProgramTerminal(deleteList[idx]);
						}
						bgw.ReportProgress(idx + 1);
					}
				}
			}
		}

		/// <summary>
		/// ProgressPercentage holds an item count here, not a percent. Updates are dropped once
		/// cancellation is pending, so they cannot overwrite the marquee that Break sets.
		/// </summary>
		private void bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			BackgroundWorker bgw = sender as BackgroundWorker;
			if ((bgw != null) && (!bgw.CancellationPending))
			{
				if ((e.ProgressPercentage > 0) && (progressBar1.Maximum >= e.ProgressPercentage)) progressBar1.Value = e.ProgressPercentage;
				if ((e.ProgressPercentage == 0) && (e.UserState != null)) labelRead.Text = e.UserState.ToString();
			}
		}

		/// <summary>
		/// The result is OK unless the worker threw or was cancelled; a thrown error is stored for
		/// ShowFormIO.
		/// </summary>
		private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			if ((e.Error != null) || (e.Cancelled))
			{
				if (e.Error != null) g_Error = e.Error;
				this.DialogResult = DialogResult.Cancel;
			}
			Close();
		}

		/// <summary>
		/// Order matters: the overlay is shown owned by the main form, this dialog is shown modally
		/// owned by the overlay, then the overlay is closed and its handlers are detached from the
		/// main form before any stored error is rethrown.
		/// </summary>
		public DialogResult ShowFormIO()
		{
			g_Error = null;
			Form main = FormMain.frmMain;
			FormProgressIO parent = new FormProgressIO(main);
			parent.MdiParent = main.MdiParent;
			parent.Show(main);
			DialogResult res = this.ShowDialog(parent);
			parent.Close();
			main.Move -= parent.AdjustPosition;
			main.SizeChanged -= parent.AdjustPosition;
			if (g_Error != null) throw g_Error;
			return res;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// The button's own Cancel result would close the dialog; resetting it to None keeps
			// the dialog open until the worker finishes.
			this.DialogResult = System.Windows.Forms.DialogResult.None;
			if (bgw.IsBusy && bgw.WorkerSupportsCancellation)
			{
				bgw.CancelAsync();
				buttonCancel.Enabled = false;
				labelRead.Text = "Terminating operation...";
				// Lets the new label text paint before the bar switches to marquee mode.
				System.Windows.Forms.Application.DoEvents();
				progressBar1.Value = 0;
				progressBar1.Style = ProgressBarStyle.Marquee;
				progressBar1.MarqueeAnimationSpeed = 45;
			}
		}
	}
}
