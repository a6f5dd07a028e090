/*
 * Opens the Options dialog from Form1, answers it with a handler queued on the Harness, and then
 * checks Form1's fields, its timer and the saved files. ChangeEverything records what the dialog
 * first showed and then changes every field. EnterNonNumber puts text into a numeric field. Both
 * handlers click OK through Harness.Click, so any message box the click opens is answered on a
 * later tick.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

namespace AutoAlert.Tests
{
	public class OptionsTests : IDisposable
	{
		private Harness H = new Harness();
		private string Shown;

		public void Dispose()
		{
			H.Dispose();
		}

		private void ChangeEverything(Form Dialog)
		{
			Options Window = (Options)Dialog;
			// Records the loaded values: interval 60000, AlertCondition 2 shown as Never, and the
			// sender from Config.txt.
			Shown = Window.txtInterval.Text + " " + Window.cboAlertCondition.Text + " " + Window.Sender;
			Window.txtInterval.Text = "30000";
			Window.txtRetryTime.Text = "5000";
			Window.txtRetries.Text = "2";
			Window.txtMaxTimeOut.Text = "800";
			Window.cboAlertCondition.SelectedIndex = 1;
			Window.txtAlertAddress.Text = "ops@localhost";
			Window.txtServerFile.Text = "Other.txt";
			Window.txtSMTP.Text = "smtp.localhost";
			Window.chkOnTop.Checked = true;
			// These three fields are reached by reflection rather than through the Options type.
			Harness.SetText(Window, "txtUser", "login");
			Harness.SetText(Window, "txtPass", "secret");
			Harness.SetText(Window, "txtSender", "alerts@localhost");
			Harness.Click(Window, "btnOK");
		}

		private void EnterNonNumber(Form Dialog)
		{
			((Options)Dialog).txtRetries.Text = "many";
			Harness.Click(Dialog, "btnOK");
		}

		private void AssertChanged(Form1 Main)
		{
			Assert.Equal(30000, (int)Harness.Get(Main, "Interval"));
			Assert.Equal(5000, (int)Harness.Get(Main, "RetryTime"));
			Assert.Equal(2, (int)Harness.Get(Main, "Retries"));
			Assert.Equal(800, (int)Harness.Get(Main, "MaxTimeOut"));
			Assert.Equal(1, (int)Harness.Get(Main, "AlertCondition"));
			Assert.Equal("ops@localhost", Harness.Get(Main, "AlertAddress"));
			Assert.Equal("Other.txt", Harness.Get(Main, "ServerFile"));
			Assert.Equal("smtp.localhost", Harness.Get(Main, "SMTP"));
			Assert.Equal("login", Harness.Get(Main, "UserName"));
			Assert.Equal("secret", Harness.Get(Main, "Password"));
			Assert.Equal("alerts@localhost", Harness.Get(Main, "SenderAddress"));
			Assert.True(Main.TopMost);
			Assert.False((bool)Harness.Get(Main, "Encrypt"));
			// RetryRatio follows from the new timings: 30000 / 5000 = 6.
			Assert.Equal(6, Main.RetryRatio);
		}

		[Fact]
		public void ChangedOptionsTakeEffectAndAreSaved()
		{
			H.WriteFiles(2, "localhost", "Local Host\nlocalhost\n");
			Form1 Main = H.Start();
			H.Answer(new DialogHandler(ChangeEverything));
			H.Call("lnkOptions_LinkClicked", null, null);
			Assert.Equal("60000 Never monitor@localhost", Shown);
			AssertChanged(Main);
			// The timer takes 5000 ms, the new retry time, not the new 30000 ms interval.
			Assert.Equal(5000, Main.MainTimer.Interval);

			Main.Close();
			// The servers are saved under the new ServerFile name, and a fresh Start reads every
			// changed value back.
			Assert.Equal("Local Host\nlocalhost\n", File.ReadAllText("Other.txt").Replace("\r", ""));
			AssertChanged(H.Start());
			Assert.Equal(new object[] { "Options" }, H.Captions.ToArray());
		}

		[Fact]
		public void NonNumberGivesTheErrorMessage()
		{
			H.WriteFiles(2, "localhost", "Local Host\nlocalhost\n");
			Form1 Main = H.Start();
			H.Answer(new DialogHandler(EnterNonNumber));
			H.Call("lnkOptions_LinkClicked", null, null);
			// The non-number brings the Uh oh message box after Options, and Retries keeps its
			// loaded 3.
			Assert.Equal(new object[] { "Options", "Uh oh" }, H.Captions.ToArray());
			Assert.Equal(3, (int)Harness.Get(Main, "Retries"));
		}
	}
}
