/*
 * Tests FormMain by building the form and reading its private controls through reflection. One
 * test checks the tab titles and the images and icon loaded from resources. Another checks the
 * connection string that each server radio button writes. The last checks which page Help opens,
 * by pointing the browser variable at a script that records the address it is given.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DataGenerate.Tests
{
	public class FormTests
	{
		/// <summary>
		/// Reads a non-public instance field by name. GetField returns null for a wrong name, so a
		/// misspelt control name ends in a NullReferenceException rather than a clear assertion
		/// failure.
		/// </summary>
		internal static T Get<T>(FormMain form, string name) {
			return (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		[Fact]
		public void StartsWithThreeTabsAndResources() {
			using (FormMain form = new FormMain()) {
				form.Show();
				TabControl tabs = Get<TabControl>(form, "tabControl1");
				Assert.Equal(new[] { "CRM", "Parameters", "Generate" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text });
				Assert.Equal("gl09.bmp", Get<ImageList>(form, "imageList1").Images.Keys[0]);
				Assert.NotNull(Get<Button>(form, "btnGenFactCustomer").Image);
				Assert.NotNull(Get<PictureBox>(form, "pictureBox1").Image);
				Assert.NotNull(Get<PictureBox>(form, "pictureBox2").Image);
				Assert.NotNull(form.Icon);
			}
		}

		[Fact]
		public void EachServerButtonWritesItsConnectionString() {
			using (FormMain form = new FormMain()) {
				TextBox connect = Get<TextBox>(form, "tbConnect");
				Get<RadioButton>(form, "rbMysql").Checked = true;
				Assert.StartsWith("Dsn=MySQL DataConn;", connect.Text);
				Get<RadioButton>(form, "rbOracle9i").Checked = true;
				Assert.StartsWith("Data Source=orahost.example;", connect.Text);
				Get<RadioButton>(form, "rbSqlServer5").Checked = true;
				Assert.StartsWith("Data Source=dbhost2.example\\sqlexpress;", connect.Text);
			}
		}

		[Fact]
		public void HelpOpensConnectionsPage() {
			string log = Path.GetTempFileName();
			string recorder = log + ".sh";
			// The script appends its first argument to the log file. Set as BROWSER, it records
			// the address that would be opened instead of starting a browser.
			File.WriteAllText(recorder, "#!/bin/sh\necho \"$1\" >> " + log + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + recorder).WaitForExit();
			Environment.SetEnvironmentVariable("BROWSER", recorder);
			string cwd = Environment.CurrentDirectory;
			// Runs the form from the built assembly's folder. The previous directory is put back
			// in the finally block even if an assertion fails.
			Environment.CurrentDirectory = Path.GetDirectoryName(typeof(FormMain).Assembly.Location);
			try {
				using (FormMain form = new FormMain()) {
					form.Show();
					// The Parameters tab is selected before Help is pressed, and the page expected
					// for it is connections.htm.
					Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
					Get<Button>(form, "btnHelp").PerformClick();
				}
				// The script runs in another process, so the log is polled up to 50 times at 100
				// ms, about five seconds, until something is written.
				for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++) Thread.Sleep(100);
				// Trim drops the newline that echo adds.
				Assert.EndsWith("/connections.htm", File.ReadAllText(log).Trim());
			}
			finally {
				Environment.CurrentDirectory = cwd;
			}
		}
	}
}
