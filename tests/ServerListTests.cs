/*
 * Tests Form1's server list commands: add, edit, delete, ping, column sorting, remote launch, the
 * about box and the tray icon. Every test starts from two servers: Zulu at localhost and Alpha at
 * an unresolvable name. Most commands act on the focused item, so Focus sets it first. Handlers
 * queued with H.Answer fill the server entry dialog and click OK.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

namespace AutoAlert.Tests
{
	public class ServerListTests : IDisposable
	{
		private Harness H = new Harness();

		public ServerListTests()
		{
			H.WriteFiles(2, "localhost", "Zulu\nlocalhost\nAlpha\nno.such.host.invalid\n");
		}

		public void Dispose()
		{
			H.Dispose();
		}

		private void EnterLoopback(Form Dialog)
		{
			Harness.SetText(Dialog, "txtName", "Loopback");
			Harness.SetText(Dialog, "txtIP", "127.0.0.2");
			Harness.Click(Dialog, "btnOK");
		}

		private void EnterWeb(Form Dialog)
		{
			Harness.SetText(Dialog, "txtName", "Web");
			Harness.SetText(Dialog, "txtIP", "127.0.0.3");
			Harness.Click(Dialog, "btnOK");
		}

		private void Focus(string Name)
		{
			H.Item(Name).Focused = true;
		}

		[Fact]
		public void AddAndEditTakeWhatTheDialogGives()
		{
			Form1 Main = H.Start();
			H.Answer(new DialogHandler(EnterLoopback));
			H.Call("lnkAdd_LinkClicked", null, null);
			ListViewItem Added = H.Item("Loopback");
			Assert.Equal("127.0.0.2", Added.SubItems[1].Text);
			Assert.Equal("?", Added.SubItems[2].Text);
			// A new or edited server shows "?" and the Bang icon until it is pinged.
			Assert.Equal(Main.Bang, Added.ImageIndex);

			Focus("Alpha");
			H.Answer(new DialogHandler(EnterWeb));
			H.Call("lnkEdit_LinkClicked", null, null);
			// Editing replaces Alpha instead of keeping its name.
			Assert.Null(H.Item("Alpha"));
			ListViewItem Edited = H.Item("Web");
			Assert.Equal("127.0.0.3", Edited.SubItems[1].Text);
			Assert.Equal("?", Edited.SubItems[2].Text);
			Assert.Equal(Main.Bang, Edited.ImageIndex);

			// With the list empty nothing is focused, so Edit shows Editing Error without opening
			// a third entry dialog.
			H.Items().Clear();
			H.Call("lnkEdit_LinkClicked", null, null);
			Assert.Equal(new object[] { "Server Entry", "Server Entry", "Editing Error" }, H.Captions.ToArray());
		}

		[Fact]
		public void DeleteRemovesTheServerOnYes()
		{
			H.Start();
			Focus("Alpha");
			// The Harness answers Confirm Deletion with its first button, which here removes Alpha
			// and leaves one item.
			H.Call("lnkDelete_LinkClicked", null, null);
			Assert.Equal("Confirm Deletion", H.Captions[0]);
			Assert.Null(H.Item("Alpha"));
			Assert.Single(H.Items());
		}

		[Fact]
		public void PingServerUpdatesTheFocusedServer()
		{
			Form1 Main = H.Start();
			ListViewItem Item = H.Item("Zulu");
			// Resets the item to "?", Bang and state 2, so the ping visibly moves it to state 0
			// and green.
			Item.SubItems[2].Text = "?";
			Item.ImageIndex = Main.Bang;
			Item.Tag = 2;
			Focus("Zulu");
			H.Call("lnkPing_LinkClicked", null, null);
			Assert.EndsWith(" ms", Item.SubItems[2].Text);
			Assert.Equal(0, (int)Item.Tag);
			Assert.Equal(Main.Green, Item.ImageIndex);
		}

		[Fact]
		public void ColumnClicksSortAndFlipTheOrder()
		{
			H.Start();
			Assert.Equal("Alpha", H.Items()[0].Text);
			// Column 1 holds the address, and localhost sorts before no.such.host.invalid, so Zulu
			// comes first; the second click flips the order back.
			H.Call("ListView_ColumnClick", null, new ColumnClickEventArgs(1));
			Assert.Equal("Zulu", H.Items()[0].Text);
			H.Call("ListView_ColumnClick", null, new ColumnClickEventArgs(1));
			Assert.Equal("Alpha", H.Items()[0].Text);
		}

		[Fact]
		public void AboutBoxAndTrayIconOpen()
		{
			Form1 Main = H.Start();
			H.Call("lnkAbout_LinkClicked", null, null);
			Assert.Equal("About AutoAlert", H.Captions[0]);
			H.Call("notifyIcon1_DoubleClick", null, EventArgs.Empty);
			// Xvfb runs no window manager to carry the state out, so what was asked for is read
			// where Mono's Form keeps it.
			Assert.Equal(FormWindowState.Maximized, typeof(Form).GetField("window_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main));
		}

		[Fact]
		public void DoubleClickStartsRemoteDesktopOrSaysItCannot()
		{
			string Path = Environment.GetEnvironmentVariable("PATH");
			string Stubs = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries to the first folder that contains stubs.
			while (!Directory.Exists(System.IO.Path.Combine(Stubs, "stubs")))
			{
				Stubs = System.IO.Path.GetDirectoryName(Stubs.TrimEnd('/'));
			}
			H.Start();
			Focus("Zulu");
			try
			{
				// Putting stubs first on PATH makes the launch find the mstsc in that folder,
				// which is expected to write mstsc.log into the working folder; the loop waits up
				// to ten seconds for that file.
				Environment.SetEnvironmentVariable("PATH", System.IO.Path.Combine(Stubs, "stubs") + ":" + Path);
				H.Call("ListView_DoubleClick", null, EventArgs.Empty);
				for (int i = 0; i < 100 && !File.Exists("mstsc.log"); i++)
				{
					Thread.Sleep(100);
				}
				Assert.Equal("mstsc.exe stand-in: connect to localhost\n", File.ReadAllText("mstsc.log"));
				Assert.Empty(H.Captions);

				// PATH now names only the empty temp folder, so the launch fails with Remote
				// Connection Error; the finally block restores the old PATH for later tests.
				Environment.SetEnvironmentVariable("PATH", H.Folder);
				H.Call("ListView_DoubleClick", null, EventArgs.Empty);
				Assert.Equal("Remote Connection Error", H.Captions[0]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", Path);
			}
		}
	}
}
