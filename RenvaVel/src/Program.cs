/*
 * Runs MainForm as the application's main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace RenvaVel
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
