using System;
using System.Runtime.InteropServices;

namespace DataGenerate
{
	/// <summary>
	/// The Windows shell's ShellExecute, which opens a document with its associated program.
	/// </summary>
	public class ShellApi
	{
		public enum ShowCommands : int
		{
			SW_SHOWNOACTIVATE = 4
		}

		[DllImport("shell32.dll")]
		public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
	}
}
