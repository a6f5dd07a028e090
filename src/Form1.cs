/*
 * Watches a list of servers, shows each one's ping result and health icon, and emails alerts when
 * servers warn or fail. Form1_Load reads settings and the server list and starts a pass; after
 * that, MainTimer ticks every RetryTime ms and starts further passes. Each pass begins on a
 * background thread and then runs on the list's thread. Each server's Tag holds a retry counter
 * that DetermineServerState advances and DetermineIcon turns into a colour; DetermineAlerts and
 * SendAlertForServer decide which changes produce mail. Closing the form writes the settings and
 * servers back to disk, and can encrypt the server file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using AutoAlert;
using System.Diagnostics;
using AANetLib;

namespace AutoAlert
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView ListView;
		private System.Windows.Forms.ColumnHeader ColName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel lnkAdd;
		private System.Windows.Forms.LinkLabel lnkRefresh;
		private System.Windows.Forms.LinkLabel lnkEdit;
		private System.Windows.Forms.StatusBar stsAlerts;
		private System.Windows.Forms.LinkLabel lnkOptions;
		private System.Windows.Forms.LinkLabel lnkDelete;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		bool Ascending = true;
		string UserName;
		string Password;
		string Key = "";
		string ConfigFile = "Config.txt";
		private System.Threading.Thread PingThread;
		public int RetryCount = 0;
		private int CurrentColumn = 0;
		private bool ForceListRefresh = true;
		private bool ThreadRunning = false;
		public int AlertCount = 0;
		string SenderAddress;
		int Interval;
		int RetryTime;
		int Retries;
		int AlertCondition;
		string AlertAddress;
		string ServerFile = "Servers.txt";
		bool Encrypt;
		int MaxTimeOut;
		string SMTP;
		public ArrayList CurrentAlertStrings;
		ArrayList PreviouslyAlertedServers;
		public Ping Pinger;
		public System.Windows.Forms.Timer MainTimer;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ColumnHeader ColPing;
		/// <summary>
		/// These five values are image indexes into imageList1. Green also serves as the healthy
		/// state value held in an item's Tag.
		/// </summary>
		public int Green = 0;
		public int Yellow = 1;
		public int Red = 2;
		public int Bang = 3;
		public int White = 4;
		/// <summary>
		/// These negative values are the results from Pinger.PingHost that DeterminePingString and
		/// DetermineServerState treat as errors rather than times in milliseconds.
		/// </summary>
		public int TCPError = -1;
		public int HostNotResponding = -2;
		public int TimeOut = -3;
		/// <summary>
		/// This is the number of timer ticks between full passes, worked out as Interval /
		/// RetryTime. For example, 60000 / 10000 gives 6.
		/// </summary>
		public int RetryRatio;
		/// <summary>
		/// These are the AlertCondition values, which match the index of the options dialog's alert
		/// combo box and the codes written to the config file.
		/// </summary>
		public int AllErrors = 0;
		public int ConnectionFailed = 1;
		public int Never = 2;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ColumnHeader ColIP;
		private System.Windows.Forms.LinkLabel lnkAbout;
		private System.Windows.Forms.LinkLabel lnkClear;
		private System.Windows.Forms.LinkLabel lnkPing;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.ListView = new System.Windows.Forms.ListView();
			this.ColName = new System.Windows.Forms.ColumnHeader();
			this.ColIP = new System.Windows.Forms.ColumnHeader();
			this.ColPing = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.lnkAdd = new System.Windows.Forms.LinkLabel();
			this.lnkRefresh = new System.Windows.Forms.LinkLabel();
			this.lnkEdit = new System.Windows.Forms.LinkLabel();
			this.stsAlerts = new System.Windows.Forms.StatusBar();
			this.label2 = new System.Windows.Forms.Label();
			this.lnkOptions = new System.Windows.Forms.LinkLabel();
			this.lnkDelete = new System.Windows.Forms.LinkLabel();
			this.lnkPing = new System.Windows.Forms.LinkLabel();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.lnkAbout = new System.Windows.Forms.LinkLabel();
			this.lnkClear = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// ListView
			// 
			this.ListView.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.ListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.ColName,
																					   this.ColIP,
																					   this.ColPing});
			this.ListView.FullRowSelect = true;
			this.ListView.Location = new System.Drawing.Point(128, 0);
			this.ListView.MultiSelect = false;
			this.ListView.Name = "ListView";
			this.ListView.Size = new System.Drawing.Size(304, 198);
			this.ListView.SmallImageList = this.imageList1;
			this.ListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.ListView.TabIndex = 7;
			this.ListView.View = System.Windows.Forms.View.Details;
			this.ListView.DoubleClick += new System.EventHandler(this.ListView_DoubleClick);
			this.ListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
			// 
			// ColName
			// 
			this.ColName.Text = "Server";
			this.ColName.Width = 109;
			// 
			// ColIP
			// 
			this.ColIP.Text = "IP Address";
			this.ColIP.Width = 104;
			// 
			// ColPing
			// 
			this.ColPing.Text = "Ping Time";
			this.ColPing.Width = 71;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 6;
			this.label1.Text = "Server Management";
			// 
			// lnkAdd
			// 
			this.lnkAdd.Location = new System.Drawing.Point(32, 24);
			this.lnkAdd.Name = "lnkAdd";
			this.lnkAdd.Size = new System.Drawing.Size(64, 16);
			this.lnkAdd.TabIndex = 0;
			this.lnkAdd.TabStop = true;
			this.lnkAdd.Text = "Add Server";
			this.lnkAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdd_LinkClicked);
			// 
			// lnkRefresh
			// 
			this.lnkRefresh.Location = new System.Drawing.Point(32, 112);
			this.lnkRefresh.Name = "lnkRefresh";
			this.lnkRefresh.Size = new System.Drawing.Size(80, 16);
			this.lnkRefresh.TabIndex = 4;
			this.lnkRefresh.TabStop = true;
			this.lnkRefresh.Text = "Refresh All";
			this.lnkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRefresh_LinkClicked);
			// 
			// lnkEdit
			// 
			this.lnkEdit.Location = new System.Drawing.Point(32, 56);
			this.lnkEdit.Name = "lnkEdit";
			this.lnkEdit.Size = new System.Drawing.Size(64, 16);
			this.lnkEdit.TabIndex = 2;
			this.lnkEdit.TabStop = true;
			this.lnkEdit.Text = "Edit Server";
			this.lnkEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEdit_LinkClicked);
			// 
			// stsAlerts
			// 
			this.stsAlerts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.stsAlerts.Dock = System.Windows.Forms.DockStyle.None;
			this.stsAlerts.Location = new System.Drawing.Point(0, 198);
			this.stsAlerts.Name = "stsAlerts";
			this.stsAlerts.Size = new System.Drawing.Size(434, 16);
			this.stsAlerts.TabIndex = 1;
			this.stsAlerts.Text = "No current alerts";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 12;
			this.label2.Text = "Monitoring";
			// 
			// lnkOptions
			// 
			this.lnkOptions.Location = new System.Drawing.Point(32, 144);
			this.lnkOptions.Name = "lnkOptions";
			this.lnkOptions.Size = new System.Drawing.Size(56, 16);
			this.lnkOptions.TabIndex = 5;
			this.lnkOptions.TabStop = true;
			this.lnkOptions.Text = "Options";
			this.lnkOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOptions_LinkClicked);
			// 
			// lnkDelete
			// 
			this.lnkDelete.Location = new System.Drawing.Point(32, 40);
			this.lnkDelete.Name = "lnkDelete";
			this.lnkDelete.Size = new System.Drawing.Size(80, 16);
			this.lnkDelete.TabIndex = 1;
			this.lnkDelete.TabStop = true;
			this.lnkDelete.Text = "Delete Server";
			this.lnkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDelete_LinkClicked);
			// 
			// lnkPing
			// 
			this.lnkPing.Location = new System.Drawing.Point(32, 72);
			this.lnkPing.Name = "lnkPing";
			this.lnkPing.Size = new System.Drawing.Size(64, 16);
			this.lnkPing.TabIndex = 3;
			this.lnkPing.TabStop = true;
			this.lnkPing.Text = "Ping Server";
			this.lnkPing.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPing_LinkClicked);
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "Server Monitor Alpha";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
			// 
			// lnkAbout
			// 
			this.lnkAbout.Location = new System.Drawing.Point(24, 176);
			this.lnkAbout.Name = "lnkAbout";
			this.lnkAbout.Size = new System.Drawing.Size(88, 16);
			this.lnkAbout.TabIndex = 6;
			this.lnkAbout.TabStop = true;
			this.lnkAbout.Text = "About AutoAlert";
			this.lnkAbout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAbout_LinkClicked);
			// 
			// lnkClear
			// 
			this.lnkClear.Location = new System.Drawing.Point(32, 128);
			this.lnkClear.Name = "lnkClear";
			this.lnkClear.Size = new System.Drawing.Size(64, 16);
			this.lnkClear.TabIndex = 13;
			this.lnkClear.TabStop = true;
			this.lnkClear.Text = "Clear Alerts";
			this.lnkClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkClear_LinkClicked);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.ClientSize = new System.Drawing.Size(434, 214);
			this.Controls.Add(this.lnkClear);
			this.Controls.Add(this.lnkAbout);
			this.Controls.Add(this.lnkPing);
			this.Controls.Add(this.lnkDelete);
			this.Controls.Add(this.lnkOptions);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.stsAlerts);
			this.Controls.Add(this.lnkEdit);
			this.Controls.Add(this.lnkRefresh);
			this.Controls.Add(this.lnkAdd);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ListView);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(0, 248);
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "AutoAlert 1.0";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}


		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Both lists must exist before any pass runs, because the ping thread clears one list
			// and SendAlertForServer searches the other.
			PreviouslyAlertedServers = new ArrayList();
			CurrentAlertStrings = new ArrayList();
			LoadInformation();
			// Pinger and MainTimer are created before PingServers, which stops the timer and pings
			// with Pinger.
			Pinger = new Ping();
			MainTimer = new System.Windows.Forms.Timer();
			// Settings that failed to load leave RetryTime at 0, and the timer refuses 0 or less;
			// the shipped retry time stands in for it.
			if (RetryTime <= 0)
			{
				RetryTime = 10000;
			}
			// This is only a first value. lnkOptions_LinkClicked resets the interval later, but
			// LoadInformation does not.
			MainTimer.Interval = RetryTime;
			MainTimer.Tick += new System.EventHandler(MainTimer_Tick);
			PingServers();
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saving happens on every close, so settings changed in the Options window persist
			// only through this call.
			SaveInformation();
		}

		private void lnkAdd_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Empty strings make the dialog open blank. The item is added only if the user
			// confirms with EditClicked.
			EditEntry EditWindow = new EditEntry("","");
			EditWindow.ShowDialog();
			if (EditWindow.EditClicked)
			{
				ListViewItem NewItem = new ListViewItem(EditWindow.Name);
				NewItem.SubItems.Add(EditWindow.IP);
				NewItem.SubItems.Add("?");
				// A new server shows the Bang icon and "?" until it is pinged. Its Tag of 0 counts
				// as healthy, so it waits for the next full pass.
				NewItem.ImageIndex = Bang;
				NewItem.Tag = 0;
				NewItem.Selected = true;
				ListView.Items.Add(NewItem);
				RefocusList();
			}
		}

		private void lnkEdit_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (GetItemToEdit() != null)
			{
				ListViewItem Item = GetItemToEdit();
				EditEntry EditWindow = new EditEntry(Item.Text, Item.SubItems[1].Text);
				EditWindow.ShowDialog();
				if (EditWindow.EditClicked)
				{
					// Name, address and display are replaced, but Tag keeps its retry count, so a
					// server that was failing stays counted as failing until its next ping.
					Item.Text = EditWindow.Name;
					Item.SubItems[1].Text = EditWindow.IP;
					Item.SubItems[2].Text = "?";
					Item.ImageIndex = Bang;
					Item.Selected = true;
				}
			}
			else
			{
				MessageBox.Show("Please select an entry to edit.", "Editing Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
			RefocusList();
		}

		private void lnkOptions_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Options OptionWindow = new Options(Interval, RetryTime, Retries, MaxTimeOut, AlertCondition, AlertAddress, ServerFile, Encrypt, TopMost,SMTP,UserName,Password,SenderAddress);
			OptionWindow.ShowDialog();
			// The fields are assigned in order. A non-numeric entry throws partway through, which
			// leaves the earlier fields updated and the later ones unchanged.
			try{
				Interval = int.Parse(OptionWindow.txtInterval.Text);
				RetryTime = int.Parse(OptionWindow.txtRetryTime.Text);
				Retries = int.Parse(OptionWindow.txtRetries.Text);
				MaxTimeOut = int.Parse(OptionWindow.txtMaxTimeOut.Text);
				AlertCondition = OptionWindow.cboAlertCondition.SelectedIndex;
				AlertAddress = OptionWindow.txtAlertAddress.Text;
				ServerFile = OptionWindow.txtServerFile.Text;
				SMTP = OptionWindow.txtSMTP.Text;
				Encrypt = OptionWindow.chkEncrypt.Checked;
				TopMost = OptionWindow.chkOnTop.Checked;
				UserName = OptionWindow.User;
				Password = OptionWindow.Pass;
				SenderAddress = OptionWindow.Sender;
				MainTimer.Interval = RetryTime;
				// A RetryTime of 0 throws here and ends up in the catch. RetryRatio is recomputed
				// so the full-pass cadence follows the new times.
				RetryRatio = Interval / RetryTime;
			}
			catch(Exception)
			{
				MessageBox.Show("Something bad happened.  Please provide feedback.","Uh oh",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
		}


		private void lnkDelete_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (GetItemToEdit() != null)
			{
				ListViewItem Item = GetItemToEdit();
				DialogResult Result = DialogResult.No;
				Result = MessageBox.Show("Do you want to delete " + Item.Text + "?", "Confirm Deletion",MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation);
				if (Result == DialogResult.Yes)
				{
					int Index = Item.Index;
					ListView.Items.RemoveAt(Index);
				}
				// After the prompt, whether Yes or No, the first remaining item is selected.
				if (ListView.Items.Count != 0)
				{
					ListView.Items[0].Selected = true;
				}
			}
			else
			{
				MessageBox.Show("Please select an entry to delete.", "Deletion Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
			RefocusList();
		}

		private void lnkRefresh_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ForceListRefresh = true;
			PingServers();
		}

		private void lnkPing_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Any pass in progress is aborted so that it does not touch the list while the single
			// ping runs.
			if (PingThread != null)
			{
				PingThread.Abort();
				ThreadRunning = false;
			}
			if (GetItemToEdit() != null)
			{
				ListViewItem Item = GetItemToEdit();
				// This ping runs on the UI thread and uses the same state and icon rules as a
				// normal pass. It does not check for alerts.
				int PingTime = Pinger.PingHost(Item.SubItems[1].Text, MaxTimeOut);
				Item.SubItems[2].Text = DeterminePingString(PingTime);
				Item.Tag = DetermineServerState(PingTime, (int)Item.Tag);
				Item.ImageIndex = DetermineIcon((int)Item.Tag);
			}
		}

		private void lnkAbout_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			AboutBox AboutWindow = new AboutBox();
			AboutWindow.ShowDialog();
		}

		private void ListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The sorter uses the current direction and then flips the flag, so successive clicks
			// alternate ascending and descending whichever column is clicked.
			ListView.ListViewItemSorter = new Comparer(e.Column, Ascending);
			Ascending = !Ascending;
			CurrentColumn = e.Column;
		}

		private void ListView_DoubleClick(object sender, System.EventArgs e)
		{
			if (GetItemToEdit() != null) 
			{
				try
				{
					// This opens the Remote Desktop client pointed at the focused row's IP column.
					Process.Start("mstsc.exe", "/v:" + GetItemToEdit().SubItems[1].Text);
				}
				catch(Exception)
				{
					MessageBox.Show("Unable to launch mstsc.exe", "Remote Connection Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void MainTimer_Tick(object sender, System.EventArgs e)
		{
			// A tick that arrives while a pass is still marked as running is skipped, so passes
			// never overlap.
			if (!ThreadRunning)
			{
				PingServers();
			}
		}

		private string DeterminePingString(int PingTime)
		{
			if (PingTime == TCPError)
			{
				return "Invalid Host/IP";
			}
			if (PingTime == HostNotResponding)
			{
				return "Host Not Responding";
			}
			if (PingTime == TimeOut)
			{
				return "Timed Out";
			}
			return PingTime.ToString()+" ms";
		}

		private int DetermineServerState(int PingTime, int CurrentState)
		{
			// Worked example with Retries=3 and MaxTimeOut=500: a ping of 120 gives 0; a timeout
			// at state 1 gives 2; a timeout at state 3 gives 4; an invalid host gives 4 at once.
			if (PingTime < MaxTimeOut && PingTime >= 0)
			{
				return 0;
			}
			if (PingTime == TCPError || PingTime == HostNotResponding)
			{
				return Retries + 1;
			}
			if ((PingTime == TimeOut) && CurrentState < Retries)
			{
				return CurrentState + 1;
			}
			if (PingTime == TimeOut && CurrentState >= Retries)
			{
				return Retries + 1;
			}
			// This is reached by a reply that arrives at or above MaxTimeOut, or by any other
			// negative code. It advances the count the same way a timeout does.
			if (CurrentState < Retries)
			{
				return CurrentState + 1;
			}
			return Retries + 1;
		}

		private int DetermineIcon(int CurrentState)
		{
			if (CurrentState == Green)
			{
				return Green;
			}
			// With Retries=3, state 0 is Green, states 1 to 3 are Yellow, and state 4 is Red.
			if (CurrentState > Green && CurrentState <= Retries)
			{
				return Yellow;
			}
			return Red;
		}

		private void DetermineAlerts(ListViewItem L)
		{
			if ((int)L.Tag > Green)
			{
				// A server past Retries is a failure and is reported unless AlertCondition is
				// Never. A server from 1 to Retries is a warning and is reported only under
				// AllErrors.
				if ((int)L.Tag > Retries && AlertCondition < Never)
				{
					if (SendAlertForServer(L))
					{
						CurrentAlertStrings.Add(L.Text + " (" + L.SubItems[1].Text + ") shows a failure: " + DateTime.Now.ToString());
					}
					// The count rises even when SendAlertForServer suppresses a repeat. The status
					// bar therefore counts servers currently in alert, while CurrentAlertStrings
					// holds only new ones.
					AlertCount++;
				}
				if ((int)L.Tag <= Retries && AlertCondition == AllErrors)
				{
					if (SendAlertForServer(L))
					{
						CurrentAlertStrings.Add(L.Text + " (" + L.SubItems[1].Text + ") shows a warning: " + DateTime.Now.ToString());
					}
					AlertCount++;
				}
			}
			if (AlertCount == 1)
			{
				stsAlerts.Text = "There is currently 1 alert!";
			}
			else if (AlertCount > 1)
			{
				stsAlerts.Text = "There are currently " + AlertCount.ToString() + " alerts!";
			}
			else
			{
				stsAlerts.Text = "There are currently no alerts.";
			}
		}

		private void LoadInformation()
		{
			StreamReader srOptions = null;
			try
			{
				FileStream fsOptions = new FileStream(ConfigFile, FileMode.Open, FileAccess.Read);
				srOptions = new StreamReader(fsOptions);

				// Each value follows a header line that is read and thrown away. The order must
				// match SaveInformation exactly.
				srOptions.ReadLine();
				Interval = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				RetryTime = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				Retries = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				MaxTimeOut = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				AlertCondition = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				AlertAddress = srOptions.ReadLine();
				srOptions.ReadLine();
				ServerFile = srOptions.ReadLine();
				srOptions.ReadLine();
				int iEncrypt = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				SMTP = srOptions.ReadLine();
				srOptions.ReadLine();
				SenderAddress = srOptions.ReadLine();
				srOptions.ReadLine();
				UserName = srOptions.ReadLine();
				srOptions.ReadLine();
				Password = srOptions.ReadLine();
				srOptions.ReadLine();
				int iTopMost = int.Parse(srOptions.ReadLine());
				srOptions.ReadLine();
				// Window width, window height and the three column widths share a single header
				// line, with one value per line.
				this.Width = int.Parse(srOptions.ReadLine());
				this.Height = int.Parse(srOptions.ReadLine());
				ColName.Width = int.Parse(srOptions.ReadLine());
				ColIP.Width = int.Parse(srOptions.ReadLine());
				ColPing.Width = int.Parse(srOptions.ReadLine());

				RetryRatio = Interval / RetryTime;

				if (iTopMost == 0)
				{
					TopMost = false;
				}
				else
				{
					TopMost = true;
				}
				if(iEncrypt == 0)
				{
					Encrypt = false;
				}
				else
				{
					Encrypt = true;
				}

				srOptions.Close();
				fsOptions.Close();

				if (Encrypt)
				{
					Decrypt DecryptWindow = new Decrypt(ServerFile);
					DecryptWindow.ShowDialog();
					// The decrypt dialog supplies the server file name to open. The key is kept so
					// that SaveInformation can encrypt again without asking.
					ServerFile = DecryptWindow.txtServer.Text;
					Key = DecryptWindow.txtKey.Text;
				}

			}
			catch(Exception)
			{
				if (srOptions != null)
				{
					srOptions.Close();
				}
				MessageBox.Show("There was an error loading the settings file.","Error Loading Settings",MessageBoxButtons.OK,MessageBoxIcon.Stop);
			}
			StreamReader srServers = null;
			try
			{
				FileStream fsServers = new FileStream(ServerFile, FileMode.Open, FileAccess.Read);
				srServers = new StreamReader(fsServers);
				ClearList();
				// The server file holds pairs of lines: a name followed by an IP. Loaded servers
				// start Green with Tag 0 until they are pinged.
				string Text = srServers.ReadLine();
				while (Text != null)
				{
					ListViewItem Item = new ListViewItem(Text);
					Item.SubItems.Add(srServers.ReadLine());
					Item.SubItems.Add("?");
					Item.ImageIndex = Green;
					Item.Tag = 0;
					ListView.Items.Add(Item);
					Text = srServers.ReadLine();
				}
				srServers.Close();
				fsServers.Close();
			}
			catch(Exception)
			{
				if (srServers != null)
				{
					srServers.Close();
				}
				MessageBox.Show("There was an error loading the servers file.","Error Loading Servers",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				RefocusList();
			}
		}

		private void SaveInformation()
		{
			FileStream fsOptions = new FileStream(ConfigFile, FileMode.Create, FileAccess.Write);
			StreamWriter swOptions = new StreamWriter(fsOptions);
			// The header lines are never parsed on load, so their wording can change. Their count
			// and position cannot.
			swOptions.WriteLine("# Time Between Pings");
			swOptions.WriteLine(Interval.ToString());
			swOptions.WriteLine("# Time Between Failed Server Retry");
			swOptions.WriteLine(RetryTime.ToString());
			swOptions.WriteLine("# Number of Retries (Red Failure Condition)");
			swOptions.WriteLine(Retries.ToString());
			swOptions.WriteLine("# Server Timeout (Yellow Warning Level)");
			swOptions.WriteLine(MaxTimeOut.ToString());
			swOptions.WriteLine("# Alert Condition: 0 - Always, 1 - Failures Only, 2 - Never");
			swOptions.WriteLine(AlertCondition.ToString());
			swOptions.WriteLine("# Email Address for Alerts");
			swOptions.WriteLine(AlertAddress);
			swOptions.WriteLine("# Name of Servers File");
			swOptions.WriteLine(ServerFile);
			int iEncrypt = 0;
			int iTopMost = 0;
			if (Encrypt)
			{
				iEncrypt = 1;
			}
			if (TopMost)
			{
				iTopMost = 1;
			}
			swOptions.WriteLine("# Encypt Server FIle: 0 - Disabled, 1 - Enabled");
			swOptions.WriteLine(iEncrypt.ToString());
			swOptions.WriteLine("# SMTP Server Address");
			swOptions.WriteLine(SMTP);			
			swOptions.WriteLine("# Sender Address");
			swOptions.WriteLine(SenderAddress);
			swOptions.WriteLine(" Mail Server Login");
			swOptions.WriteLine(UserName);
			swOptions.WriteLine("# Mail Server Password");
			swOptions.WriteLine(Password);
			swOptions.WriteLine("# Always On Top: 0 - Disabled, 1- Enabled");
			swOptions.WriteLine(iTopMost.ToString());
			swOptions.WriteLine("# Display Options: Window Size (width, height), Column Sizes (Name, IP, Ping)");
			swOptions.WriteLine(this.Width.ToString());
			swOptions.WriteLine(this.Height.ToString());
			swOptions.WriteLine(ColName.Width.ToString());
			swOptions.WriteLine(ColIP.Width.ToString());
			swOptions.WriteLine(ColPing.Width.ToString());
			swOptions.Close();
			fsOptions.Close();

			// The server list is first written as plain text and then encrypted in place by
			// EncryptFile when Encrypt is on.
			FileStream fsServers = new FileStream(ServerFile, FileMode.Create, FileAccess.Write);
			swOptions = new StreamWriter(fsServers);
			foreach (ListViewItem Item in ListView.Items)
			{
				swOptions.WriteLine(Item.Text);
				swOptions.WriteLine(Item.SubItems[1].Text);
			}
			swOptions.Close();
			fsServers.Close();
			if (Encrypt)
			{
				try
				{
					Cryptography Crypto = new Cryptography();
					if (Key == "")
					{
						GetKey key = new GetKey();
						key.ShowDialog();
						// If the key prompt is cancelled, the file stays as written.
						if (!key.CancelClicked)
						{
							Crypto.EncryptFile(ServerFile, key.txtKey.Text);
						}
					}
					else
					{
						Crypto.EncryptFile(ServerFile, Key);
					}
				}
				catch(Exception)
				{
					MessageBox.Show("The entered key is cryptographically weak.", "Encryption Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
		}

		private void ClearList()
		{
			int Count = ListView.Items.Count;
			while (Count > 0)
			{
				ListView.Items.RemoveAt(Count - 1);
			}
		}

		private void PingServers()
		{
			
			// The timer is stopped while a pass is set up and then restarted, so its countdown
			// starts again from each pass.
			MainTimer.Stop();
			if (PingThread != null)
			{
				PingThread.Abort();
			}
			// The local host is pinged first as a check that networking works. The pass starts
			// only if that reply comes back within MaxTimeOut.
			int PingTime = Pinger.PingHost("localHost", MaxTimeOut);
			if(PingTime >= 0 && PingTime < MaxTimeOut)
			{
				PingThread = new Thread(new ThreadStart(PingServerThreadFunction));
				ThreadRunning = true;		
				PingThread.IsBackground = true;
				PingThread.Start();

			}
			else
			{
				MessageBox.Show("Outgoing connection unavailable.", "Connection Error",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			MainTimer.Start();
		}

		private void SendAlerts()
		{
						
			MailMessage NewAlert = new MailMessage();
			NewAlert.EmailFrom = SenderAddress;
			NewAlert.AddEmailTo(AlertAddress);
			NewAlert.EmailMessageType = MessageType.Plain;
			// The subject uses AlertCount, which includes suppressed repeats. The body lists only
			// the new alert lines, one per line.
			NewAlert.EmailSubject = "Server Alerts (" + AlertCount.ToString() + ") Pending";
			string AlText = "";
			foreach (string A in CurrentAlertStrings)
			{
				AlText += A + "\n";
			}
			NewAlert.EmailMessage = AlText;
			try
			{
			Smtp SendIt = new Smtp();
			SendIt.SmtpServer = SMTP;
				SendIt.SmtpUser = UserName;
				SendIt.SmtpPassword = Password;
				SendIt.SendEmail(NewAlert);
				
			}
			catch(System.Exception)
			{
				MessageBox.Show("Unable to connect to SMTP server " + SMTP, "Error sending alert", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private ListViewItem GetItemToEdit()
		{
			if (ListView.Items.Count > 0)
			{
				// The focused item is used rather than the selection, so a row can be acted on
				// when it has focus but is not selected.
				ListViewItem Item = ListView.FocusedItem;
				if (Item != null)
				{
					return Item;
				}
				return null;
			}
			return null;
		}

		public void PingServerThreadFunction()
		{
			// The pass changes the list, the status bar and the tray icon, so the background
			// thread hands it to the list's thread; the form's own may not be known yet while
			// Load, which starts the first pass, runs.
			if (ListView.InvokeRequired)
			{
				ListView.Invoke(new ThreadStart(PingServerThreadFunction));
				return;
			}
			AlertCount = 0;
			CurrentAlertStrings.Clear();
			foreach (ListViewItem Item in ListView.Items)
			{
				int PreviousState = (int)Item.Tag;
				string PreviousPingString = Item.SubItems[2].Text;
				// On most ticks only servers that are not Green are pinged. Every server is pinged
				// when RetryCount is 0 or a refresh is forced. Once one item changes,
				// ForceListRefresh also makes the remaining items in this pass get pinged.
				if ((int)Item.Tag > Green || RetryCount == 0 || ForceListRefresh)
				{
					int PingTime = Pinger.PingHost(Item.SubItems[1].Text, MaxTimeOut);
					Item.SubItems[2].Text = DeterminePingString(PingTime);
					Item.Tag = DetermineServerState(PingTime, (int)Item.Tag);
					Item.ImageIndex = DetermineIcon((int)Item.Tag);
					DetermineAlerts(Item);
				}
				if (PreviousState != (int)Item.Tag || PreviousPingString != Item.SubItems[2].Text)
				{
					ForceListRefresh = true;
				}
			}
			if (CurrentAlertStrings.Count > 0)
			{
				SendAlerts();
			}
			notifyIcon1.Text = stsAlerts.Text;
			// RetryCount runs from 0 to RetryRatio and then wraps. With RetryRatio 6 the counts go
			// 0 to 6, so a full pass happens every 7 ticks.
			RetryCount++;
			if (RetryCount > RetryRatio)
			{
				RetryCount = 0;
			}
			if (ForceListRefresh)
			{
				RefocusList();
				ForceListRefresh = false;
			}
			// Clearing this flag lets MainTimer_Tick start the next pass.
			ThreadRunning = false;
		}

		private void RefocusList()
		{
			ListView.Focus();
			ListView.Refresh();
			// Assigning a new sorter makes the ListView sort again with the stored column and
			// direction.
			ListView.ListViewItemSorter = new Comparer(CurrentColumn, Ascending);
		}

		private bool SendAlertForServer(ListViewItem Server)
		{
			bool SendAlert = true;

			if (Server.ImageIndex > Green)
			{
				// Each remembered entry is the icon index as one digit followed by the IP. The
				// digit is compared with the icon, and everything after it is compared with the
				// IP.
				foreach(string S in PreviouslyAlertedServers)
				{
					if (S.Substring(1,S.Length - 1) == Server.SubItems[1].Text)
					{
						if (int.Parse(S[0].ToString()) == Server.ImageIndex)
						{
							// The same server at the same colour is mailed only once. A move from
							// Yellow to Red still alerts, because the digit differs.
							SendAlert = false;
						}
					}
				}
			}
			if (SendAlert)
			{
				PreviouslyAlertedServers.Add(Server.ImageIndex.ToString() + Server.SubItems[1].Text);
			}
			return SendAlert;
		}

		private void lnkClear_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Forgetting the servers already alerted means that servers which are still warning or
			// failing are mailed again on the next pass that pings them.
			PreviouslyAlertedServers.Clear();
			stsAlerts.Text = "There are currently no alerts.";
			AlertCount = 0;
		}

		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking the tray icon brings the window up maximized. The form is not shown
			// in the taskbar.
			this.WindowState = FormWindowState.Maximized;
		}
	}
}
