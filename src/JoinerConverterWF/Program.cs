/*
 * Enables visual styles and runs the registration check. It opens the main window unless that
 * check leaves a negative result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aldato;

[assembly: InternalsVisibleTo("MovieJoiner.Tests")]

namespace JoinerConverterWF
{
	/// <summary>
	/// The start: the registration check, then the main window.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			RegisterDlg registerDlg = new RegisterDlg(19, "Movie Joiner",
				"This copy of Movie Joiner is not registered. You may try it, or register it to use it without this reminder.",
				"http://www.video-tools.example/register.html", null);
			// A result of 1 skips the dialog. After it, 0 goes on in trial, and a negative result
			// quits.
			if (registerDlg.m_RegResult != 1)
				registerDlg.ShowDialog();
			if (registerDlg.m_RegResult < 0)
				return;
			Application.Run(new MainForm());
		}
	}
}
