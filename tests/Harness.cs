using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoAlert.Tests
{
	/// <summary>
	/// Answers one of the program's own dialogs: fills its fields and clicks a button.
	/// </summary>
	public delegate void DialogHandler(Form Dialog);

	/// <summary>
	/// Runs Form1 in a temporary working folder. A WinForms timer answers every modal dialog it
	/// meets, so that no test hangs: the program's own dialogs with the queued handlers (closing
	/// them when none is left), message boxes with their first button. The captions met are kept
	/// in order.
	/// </summary>
	public class Harness : IDisposable
	{
		public Form1 Main;
		public ArrayList Captions = new ArrayList();
		private Queue Handlers = new Queue();
		private System.Windows.Forms.Timer Answerer = new System.Windows.Forms.Timer();
		private string OldFolder = Directory.GetCurrentDirectory();
		public string Folder = Path.Combine(Path.GetTempPath(), "autoalert-" + Guid.NewGuid().ToString("N"));

		public Harness()
		{
			Directory.CreateDirectory(Folder);
			Directory.SetCurrentDirectory(Folder);
			// As .NET does under a debugger: a control touched from another thread throws.
			Control.CheckForIllegalCrossThreadCalls = true;
			Answerer.Interval = 100;
			Answerer.Tick += new EventHandler(Answerer_Tick);
		}

		/// <summary>
		/// Writes Config.txt (comments shortened to "#") and Servers.txt in the working folder.
		/// </summary>
		public void WriteFiles(int AlertCondition, string Smtp, string Servers)
		{
			File.WriteAllText("Config.txt", "#\n60000\n#\n60000\n#\n3\n#\n1000\n#\n" + AlertCondition + "\n#\nadmin@localhost\n#\nServers.txt\n#\n0\n#\n" + Smtp + "\n#\nmonitor@localhost\n#\nuser\n#\npass\n#\n0\n#\n450\n250\n100\n100\n70\n");
			File.WriteAllText("Servers.txt", Servers);
		}

		/// <summary>
		/// Shows a new Form1, whose Load reads the files and starts the first pass, and waits for
		/// that pass to end.
		/// </summary>
		public Form1 Start()
		{
			Answerer.Start();
			if (Main != null)
			{
				Stop();
			}
			Main = new Form1();
			Main.Show();
			WaitForPass();
			return Main;
		}

		public void WaitForPass()
		{
			DateTime Limit = DateTime.Now.AddSeconds(30);
			while ((bool)Get(Main, "ThreadRunning"))
			{
				Assert.True(DateTime.Now < Limit, "the ping pass did not end");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public void Answer(DialogHandler Handler)
		{
			Answerer.Start();
			Handlers.Enqueue(Handler);
		}

		private void Answerer_Tick(object sender, EventArgs e)
		{
			Form Top = null;
			foreach (Form F in Application.OpenForms)
			{
				if (F.Modal && F.Visible)
				{
					Top = F;
				}
			}
			if (Top == null)
			{
				return;
			}
			Captions.Add(Top.Text);
			if (Top.GetType().Assembly == typeof(Form1).Assembly)
			{
				if (Handlers.Count > 0)
				{
					((DialogHandler)Handlers.Dequeue())(Top);
				}
				else
				{
					Top.Close();
				}
				return;
			}
			foreach (Control C in Top.Controls)
			{
				if (C is Button)
				{
					((Button)C).PerformClick();
					return;
				}
			}
		}

		public ListViewItem Item(string Name)
		{
			foreach (ListViewItem I in Items())
			{
				if (I.Text == Name)
				{
					return I;
				}
			}
			return null;
		}

		public ListView.ListViewItemCollection Items()
		{
			return ((ListView)Get(Main, "ListView")).Items;
		}

		/// <summary>
		/// Calls one of Form1's private handlers or methods.
		/// </summary>
		public object Call(string Method, params object[] Args)
		{
			return Main.GetType().GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Main, Args);
		}

		public static object Get(object Target, string Field)
		{
			return Target.GetType().GetField(Field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Target);
		}

		public static void Set(object Target, string Field, object Value)
		{
			Target.GetType().GetField(Field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(Target, Value);
		}

		public static void SetText(Form Dialog, string Field, string Text)
		{
			((Control)Get(Dialog, Field)).Text = Text;
		}

		/// <summary>
		/// Clicks once the timer's tick has returned, so that a message box the click opens is
		/// answered by the next tick.
		/// </summary>
		public static void Click(Form Dialog, string Field)
		{
			Dialog.BeginInvoke(new MethodInvoker(((Button)Get(Dialog, Field)).PerformClick));
		}

		/// <summary>
		/// Leaves Form1 without the Closing event, so nothing is saved.
		/// </summary>
		private void Stop()
		{
			Main.MainTimer.Stop();
			Main.Dispose();
			Main = null;
		}

		public void Dispose()
		{
			Answerer.Stop();
			if (Main != null)
			{
				Stop();
			}
			Directory.SetCurrentDirectory(OldFolder);
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// An SMTP server on 127.0.0.1:25 (Debian's python3-aiosmtpd) that prints every message
	/// it receives.
	/// </summary>
	public class SmtpServer : IDisposable
	{
		private Process Server = new Process();
		private StringBuilder Output = new StringBuilder();

		public SmtpServer()
		{
			Server.StartInfo = new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:25");
			Server.StartInfo.UseShellExecute = false;
			Server.StartInfo.RedirectStandardOutput = true;
			Server.OutputDataReceived += new DataReceivedEventHandler(Server_OutputDataReceived);
			Server.Start();
			Server.BeginOutputReadLine();
			DateTime Limit = DateTime.Now.AddSeconds(20);
			while (DateTime.Now < Limit)
			{
				try
				{
					new TcpClient("127.0.0.1", 25).Close();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
		}

		private void Server_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			lock (Output)
			{
				Output.AppendLine(e.Data);
			}
		}

		public string Received
		{
			get
			{
				lock (Output)
				{
					return Output.ToString();
				}
			}
		}

		/// <summary>
		/// Waits up to ten seconds for Count messages to have arrived, and gives the count then.
		/// </summary>
		public int WaitForMessages(int Count)
		{
			for (int i = 0; i < 100 && Messages() < Count; i++)
			{
				Thread.Sleep(100);
			}
			return Messages();
		}

		public int Messages()
		{
			return Received.Split(new string[] { "---------- MESSAGE FOLLOWS ----------" }, StringSplitOptions.None).Length - 1;
		}

		public void Dispose()
		{
			Server.Kill();
			Server.Dispose();
		}
	}

	[CollectionDefinition("Smtp")]
	public class SmtpCollection : ICollectionFixture<SmtpServer>
	{
	}
}
