/*
 * Starts the Windows Forms message loop with FormMain as its main form.
 */
using System;
using System.Windows.Forms;

namespace DataGenerate
{
	static class Program
	{
		[STAThread]
		static void Main() {
			Application.Run(new FormMain());
		}
	}
}
