using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EFTPOS.Tests
{
	/// <summary>
	/// Test helper: calls the programs' private handlers and answers their message boxes.
	/// </summary>
	static class UI
	{
		public static object Call(object target, string method, params object[] args)
		{
			Type type = target as Type ?? target.GetType();
			MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
				.First(x => x.Name == method && x.GetParameters().Length == args.Length);
			try { return m.Invoke(target is Type ? null : target, args); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}

		public static T Get<T>(object target, string field)
		{
			Type type = target as Type ?? target.GetType();
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
			return (T)type.GetField(field, all).GetValue(target is Type ? null : target);
		}

		public static void Set(Type type, string field, object value)
		{
			type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
		}

		/// <summary>
		/// Runs the action; every message box that it opens is answered with the given result, and
		/// a file dialog gets the given file name. Returns the texts of the message boxes.
		/// </summary>
		public static List<string> Answering(DialogResult answer, Action action, string file = null)
		{
			var texts = new List<string>();
			using (var timer = new Timer { Interval = 50 })
			{
				timer.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					{
						if (!f.Visible) continue;
						if (f.GetType().Name == "MessageBoxForm")
						{
							texts.Add(GetText(f));
							f.DialogResult = answer;
						}
						else if (f.GetType().Name == "DialogForm" && file != null)
						{
							All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
							All(f).OfType<Button>().First(b => b.Text.Contains("Save") || b.Text.Contains("Open")).PerformClick();
						}
					}
				};
				timer.Start();
				action();
			}
			return texts;
		}

		/// <summary>
		/// Ticks or unticks a checkbox cell as a click does: the cell becomes current, its value
		/// changes in the edit and the grid is told that the cell is dirty.
		/// </summary>
		public static void Tick(DataGridViewCell cell, bool value)
		{
			cell.DataGridView.CurrentCell = cell;
			cell.DataGridView.BeginEdit(false);
			((IDataGridViewEditingCell)cell).EditingCellFormattedValue = value;
			cell.DataGridView.NotifyCurrentCellDirty(true);
			cell.DataGridView.EndEdit();
		}

		/// <summary>
		/// Types the text into the cell as a user does; false when the cell enters no edit mode.
		/// </summary>
		public static bool Type(DataGridViewCell cell, string text)
		{
			cell.DataGridView.CurrentCell = cell;
			if (!cell.DataGridView.BeginEdit(true)) return false;
			cell.DataGridView.EditingControl.Text = text;
			cell.DataGridView.EndEdit();
			return true;
		}

		/// <summary>
		/// Whether a window with this title is open on the display, looked for up to tries times.
		/// </summary>
		public static bool Window(string title, int tries)
		{
			for (int i = 0; i < tries; i++)
			{
				if (i > 0) System.Threading.Thread.Sleep(200);
				using (var p = Process.Start(new ProcessStartInfo("xdotool", "search --name \"^" + title + "$\"") { UseShellExecute = false, RedirectStandardOutput = true }))
				{
					if (p.StandardOutput.ReadToEnd().Trim().Length > 0) return true;
				}
			}
			return false;
		}

		static IEnumerable<Control> All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		// Mono's message box keeps its text in this field.
		static string GetText(Form f)
		{
			return (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}
	}
}
