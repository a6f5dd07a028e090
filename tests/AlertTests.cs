/*
 * Runs Form1's ping pass by hand against a local SMTP fixture and a servers file listing localhost
 * and an unresolvable host, checking which alerts are queued, counted, mailed and shown. Harness
 * writes the files, starts the form and records message box captions; the shared fixture counts
 * the mail it receives.
 */
using System;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

namespace AutoAlert.Tests
{
	/// <summary>
	/// The first pass runs with AlertCondition Never; each test then sets the condition and runs
	/// the next passes on its own thread, as the timer's would.
	/// </summary>
	[Collection("Smtp")]
	public class AlertTests : IDisposable
	{
		private Harness H = new Harness();
		private SmtpServer Smtp;

		public AlertTests(SmtpServer Server)
		{
			Smtp = Server;
		}

		public void Dispose()
		{
			H.Dispose();
		}

		private Form1 Start(int AlertCondition, string SmtpHost)
		{
			H.WriteFiles(2, SmtpHost, "Local Host\nlocalhost\nNowhere\nno.such.host.invalid\n");
			Form1 Main = H.Start();
			Assert.Empty(Main.CurrentAlertStrings);
			Harness.Set(Main, "AlertCondition", AlertCondition);
			return Main;
		}

		[Fact]
		public void FailureIsMailedOnceUntilCleared()
		{
			Form1 Main = Start(0, "localhost");
			int Before = Smtp.Messages();
			// Marks where this test's mail starts in the fixture's transcript, since earlier tests
			// may already have written to it.
			int Printed = Smtp.Received.Length;
			Main.PingServerThreadFunction();
			Assert.Equal(Before + 1, Smtp.WaitForMessages(Before + 1));
			string Mail = Smtp.Received.Substring(Printed);
			Assert.Contains("Subject: Server Alerts (1) Pending", Mail);
			Assert.Contains("From: monitor@localhost", Mail);
			Assert.Contains("To: admin@localhost", Mail);
			Assert.Contains("Nowhere (no.such.host.invalid) shows a failure: ", Mail);

			// A second pass finds the failure already raised, so it queues nothing new while the
			// status bar still counts one.
			Main.PingServerThreadFunction();
			Assert.Empty(Main.CurrentAlertStrings);
			Assert.Equal("There is currently 1 alert!", ((StatusBar)Harness.Get(Main, "stsAlerts")).Text);

			// Clearing drops the count to zero, so the next pass raises the same failure afresh
			// and sends a second mail.
			H.Call("lnkClear_LinkClicked", null, null);
			Assert.Equal("There are currently no alerts.", ((StatusBar)Harness.Get(Main, "stsAlerts")).Text);
			Main.PingServerThreadFunction();
			Assert.Equal(Before + 2, Smtp.WaitForMessages(Before + 2));
			Assert.Empty(H.Captions);
		}

		[Fact]
		public void ConditionChoosesWhichStatesAlert()
		{
			Form1 Main = Start(1, "localhost");
			// A MaxTimeOut of 0 makes every reply too slow, so localhost steps to a warning.
			Harness.Set(Main, "MaxTimeOut", 0);
			Harness.Set(Main, "ForceListRefresh", true);
			Main.PingServerThreadFunction();
			Assert.Equal(Main.Yellow, H.Item("Local Host").ImageIndex);
			Assert.Equal(new object[] { "Nowhere (no.such.host.invalid) shows a failure: " }, AlertPrefixes(Main));

			Harness.Set(Main, "AlertCondition", Main.Never);
			H.Call("lnkClear_LinkClicked", null, null);
			Main.PingServerThreadFunction();
			Assert.Empty(Main.CurrentAlertStrings);
			Assert.Equal(0, Main.AlertCount);

			Harness.Set(Main, "AlertCondition", Main.AllErrors);
			Main.PingServerThreadFunction();
			Assert.Equal(new object[] { "Local Host (localhost) shows a warning: ", "Nowhere (no.such.host.invalid) shows a failure: " }, AlertPrefixes(Main));
		}

		/// <summary>
		/// Cuts each alert after its ': ', since the ping detail that follows varies. An alert
		/// without ': ' would keep only its first character, because -1 plus 2 is 1.
		/// </summary>
		private object[] AlertPrefixes(Form1 Main)
		{
			object[] Prefixes = Main.CurrentAlertStrings.ToArray();
			for (int i = 0; i < Prefixes.Length; i++)
			{
				string Alert = (string)Prefixes[i];
				Prefixes[i] = Alert.Substring(0, Alert.IndexOf(": ") + 2);
			}
			return Prefixes;
		}

		[Fact]
		public void UnreachableSmtpServerIsReported()
		{
			// The send to an unresolvable mail host fails; that failure surfaces as one message
			// box, and the alert is still counted.
			Form1 Main = Start(0, "no.such.host.invalid");
			Main.PingServerThreadFunction();
			Assert.Equal(new object[] { "Error sending alert" }, H.Captions.ToArray());
			Assert.Equal(1, Main.AlertCount);
		}
	}
}
