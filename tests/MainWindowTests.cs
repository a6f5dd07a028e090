/*
 * Drives Form1 through the Harness with real pings of localhost and an unresolvable .invalid name.
 * It checks each server's ping text, icon and Tag state, which servers the timer re-pings, the
 * state rules, and saving on close. Each test gets a fresh Harness in its own temp folder, which
 * Dispose deletes. WriteFiles has to come before Start, because Form1's Load reads the files.
 * H.Captions lists the dialogs that appeared, in order, since the Harness timer answers them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

namespace AutoAlert.Tests
{
	[Collection("Smtp")]
	public class MainWindowTests : IDisposable
	{
		private Harness H = new Harness();

		public void Dispose()
		{
			H.Dispose();
		}

		[Fact]
		public void StartLoadsTheServersAndShowsTheFirstPass()
		{
			H.WriteFiles(0, "localhost", "Local Host\nlocalhost\nNowhere\nno.such.host.invalid\n");
			Form1 Main = H.Start();

			ListViewItem Up = H.Item("Local Host");
			Assert.EndsWith(" ms", Up.SubItems[2].Text);
			Assert.Equal(Main.Green, Up.ImageIndex);
			Assert.Equal(0, (int)Up.Tag);
			ListViewItem Down = H.Item("Nowhere");
			Assert.Equal("Invalid Host/IP", Down.SubItems[2].Text);
			Assert.Equal(Main.Red, Down.ImageIndex);
			// Tag holds the state number: an unresolvable name goes straight to 4, the failed
			// state, and is the single alert counted.
			Assert.Equal(4, (int)Down.Tag);
			Assert.Equal("There is currently 1 alert!", ((StatusBar)Harness.Get(Main, "stsAlerts")).Text);
			Assert.Equal(1, Main.AlertCount);
		}

		/// <summary>
		/// Returns both ping texts and resets them to "?", so after the next pass a "?" marks a
		/// server that pass did not ping.
		/// </summary>
		private string[] PingTexts()
		{
			string[] Texts = { H.Item("Local Host").SubItems[2].Text, H.Item("Nowhere").SubItems[2].Text };
			H.Item("Local Host").SubItems[2].Text = "?";
			H.Item("Nowhere").SubItems[2].Text = "?";
			return Texts;
		}

		[Fact]
		public void TicksRepingBadServersAndAllOfThemEveryRatioTicks()
		{
			H.WriteFiles(2, "localhost", "Local Host\nlocalhost\nNowhere\nno.such.host.invalid\n");
			Form1 Main = H.Start();
			Assert.Equal(60000, Main.MainTimer.Interval);
			Assert.True(Main.MainTimer.Enabled);
			Assert.Equal(1, Main.RetryRatio);
			PingTexts();

			// The first tick re-pings only Nowhere, the bad server, so Local Host keeps its "?";
			// the second tick pings both.
			H.Call("MainTimer_Tick", null, EventArgs.Empty);
			H.WaitForPass();
			Assert.Equal(new string[] { "?", "Invalid Host/IP" }, PingTexts());
			H.Call("MainTimer_Tick", null, EventArgs.Empty);
			H.WaitForPass();
			Assert.EndsWith(" ms", PingTexts()[0]);
			H.Call("lnkRefresh_LinkClicked", null, null);
			H.WaitForPass();
			Assert.EndsWith(" ms", PingTexts()[0]);
			Assert.Empty(H.Captions);

			// With MaxTimeOut 0 the tick shows Connection Error and pings nothing, so both texts
			// stay "?".
			Harness.Set(Main, "MaxTimeOut", 0);
			H.Call("MainTimer_Tick", null, EventArgs.Empty);
			Assert.Equal(new object[] { "Connection Error" }, H.Captions.ToArray());
			Assert.Equal(new string[] { "?", "?" }, PingTexts());
		}

		[Fact]
		public void StatesStepThroughWarningToFailure()
		{
			H.WriteFiles(2, "localhost", "Local Host\nlocalhost\n");
			Form1 Main = H.Start();
			// Retries 3 and MaxTimeOut 1000, as the harness writes them.
			int[,] Cases = {
				// ping time, state before, state after
				{ 5, 3, 0 },
				{ Main.TimeOut, 0, 1 },
				{ Main.TimeOut, 2, 3 },
				{ Main.TimeOut, 3, 4 },
				{ Main.TimeOut, 4, 4 },
				{ Main.TCPError, 0, 4 },
				{ Main.HostNotResponding, 1, 4 },
				{ 1500, 0, 1 },
				{ 1500, 3, 4 } };
			// Worked rows: a 1500 ms reply exceeds MaxTimeOut 1000 and counts like a timeout, so 0
			// becomes 1; a timeout at 3 reaches 4 because Retries is 3; a TCP error or an
			// unresolved host jumps to 4; a fast reply resets to 0.
			for (int i = 0; i < Cases.GetLength(0); i++)
			{
				Assert.Equal(Cases[i, 2], (int)H.Call("DetermineServerState", Cases[i, 0], Cases[i, 1]));
			}
			Assert.Equal(Main.Green, (int)H.Call("DetermineIcon", 0));
			Assert.Equal(Main.Yellow, (int)H.Call("DetermineIcon", 1));
			Assert.Equal(Main.Yellow, (int)H.Call("DetermineIcon", 3));
			Assert.Equal(Main.Red, (int)H.Call("DetermineIcon", 4));
		}

		[Fact]
		public void ClosingSavesWhatTheNextStartLoads()
		{
			H.WriteFiles(1, "mail.localhost", "Local Host\nlocalhost\nLoopback\n127.0.0.1\n");
			Form1 Main = H.Start();
			Harness.Set(Main, "SenderAddress", "sender@localhost");
			// Close raises the Closing save, unlike Harness.Stop; carriage returns are stripped
			// because the saved file may end lines with CRLF.
			Main.Close();
			Assert.Equal("Local Host\nlocalhost\nLoopback\n127.0.0.1\n", File.ReadAllText("Servers.txt").Replace("\r", ""));

			Main = H.Start();
			Assert.Equal(2, H.Items().Count);
			Assert.Equal("127.0.0.1", H.Item("Loopback").SubItems[1].Text);
			Assert.Equal(60000, (int)Harness.Get(Main, "Interval"));
			Assert.Equal(1, (int)Harness.Get(Main, "AlertCondition"));
			Assert.Equal("mail.localhost", Harness.Get(Main, "SMTP"));
			Assert.Equal("sender@localhost", Harness.Get(Main, "SenderAddress"));
			Assert.Equal("user", Harness.Get(Main, "UserName"));
			Assert.Equal("pass", Harness.Get(Main, "Password"));
			Assert.Equal(450, Main.Width);
			Assert.Empty(H.Captions);
		}

		[Fact]
		public void StartWithoutSettingsRunsAndClosingWritesThem()
		{
			// Without WriteFiles both files are missing, so the two load errors appear in this
			// order and the 10000 ms default interval applies.
			Form1 Main = H.Start();
			Assert.Equal("Error Loading Settings", H.Captions[0]);
			Assert.Equal("Error Loading Servers", H.Captions[1]);
			Assert.Equal(10000, Main.MainTimer.Interval);
			Main.Close();
			Assert.Contains("Servers.txt", File.ReadAllText("Config.txt"));
			Assert.True(File.Exists("Servers.txt"));
		}
	}
}
