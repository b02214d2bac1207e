/*
 * Runs the application's message loop with a new MainForm as its main window.
 */
using System;
using System.Windows.Forms;

namespace TennisTracker {

	static class Program {
		/// <summary>
		/// Main
		/// </summary>
		[STAThread]
		static void Main () {
			Application.Run (new MainForm ());
		}
	}
}
