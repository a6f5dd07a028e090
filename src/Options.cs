/*
 * Opens with the caller's current values copied into its controls, with numbers shown as text. The
 * mail login, password and sender are read back through User, Pass and Sender, and the rest
 * straight from the public controls. Nothing is parsed or checked here, so the text boxes return
 * whatever was typed.
 */
using System;
using System.Windows.Forms;

namespace AutoAlert
{
	/// <summary>
	/// Shows every setting for the user to change. Form1 reads the controls back after
	/// ShowDialog.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInterval;
		public System.Windows.Forms.TextBox txtInterval;
		private System.Windows.Forms.Label lblRetryTime;
		public System.Windows.Forms.TextBox txtRetryTime;
		private System.Windows.Forms.Label lblRetries;
		public System.Windows.Forms.TextBox txtRetries;
		private System.Windows.Forms.Label lblMaxTimeOut;
		public System.Windows.Forms.TextBox txtMaxTimeOut;
		private System.Windows.Forms.Label lblAlertCondition;
		public System.Windows.Forms.ComboBox cboAlertCondition;
		private System.Windows.Forms.Label lblAlertAddress;
		public System.Windows.Forms.TextBox txtAlertAddress;
		private System.Windows.Forms.Label lblServerFile;
		public System.Windows.Forms.TextBox txtServerFile;
		private System.Windows.Forms.Label lblSMTP;
		public System.Windows.Forms.TextBox txtSMTP;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblPass;
		private System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Label lblSender;
		private System.Windows.Forms.TextBox txtSender;
		public System.Windows.Forms.CheckBox chkEncrypt;
		public System.Windows.Forms.CheckBox chkOnTop;
		/// <summary>
		/// This is the only button; closing by the title bar instead ends the dialog with a result
		/// other than OK, and the controls keep their edits.
		/// </summary>
		private System.Windows.Forms.Button btnOK;

		public Options(int Interval, int RetryTime, int Retries, int MaxTimeOut, int AlertCondition, string AlertAddress, string ServerFile, bool Encrypt, bool TopMost, string SMTP, string UserName, string Password, string SenderAddress)
		{
			InitializeComponent();
			txtInterval.Text = Interval.ToString();
			txtRetryTime.Text = RetryTime.ToString();
			txtRetries.Text = Retries.ToString();
			txtMaxTimeOut.Text = MaxTimeOut.ToString();
			// Indexes the combo's three items in order: 0 Always, 1 Failures Only, 2 Never, so 1
			// selects Failures Only. A value outside -1 to 2 throws, and -1 leaves nothing
			// selected.
			cboAlertCondition.SelectedIndex = AlertCondition;
			txtAlertAddress.Text = AlertAddress;
			txtServerFile.Text = ServerFile;
			chkEncrypt.Checked = Encrypt;
			chkOnTop.Checked = TopMost;
			txtSMTP.Text = SMTP;
			txtUser.Text = UserName;
			// The password box masks its text with asterisks, but the Pass property returns it in
			// full.
			txtPass.Text = Password;
			txtSender.Text = SenderAddress;
		}

		public string User
		{
			get
			{
				return txtUser.Text;
			}
		}

		public string Pass
		{
			get
			{
				return txtPass.Text;
			}
		}

		public string Sender
		{
			get
			{
				return txtSender.Text;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblInterval = new System.Windows.Forms.Label();
			this.txtInterval = new System.Windows.Forms.TextBox();
			this.lblRetryTime = new System.Windows.Forms.Label();
			this.txtRetryTime = new System.Windows.Forms.TextBox();
			this.lblRetries = new System.Windows.Forms.Label();
			this.txtRetries = new System.Windows.Forms.TextBox();
			this.lblMaxTimeOut = new System.Windows.Forms.Label();
			this.txtMaxTimeOut = new System.Windows.Forms.TextBox();
			this.lblAlertCondition = new System.Windows.Forms.Label();
			this.cboAlertCondition = new System.Windows.Forms.ComboBox();
			this.lblAlertAddress = new System.Windows.Forms.Label();
			this.txtAlertAddress = new System.Windows.Forms.TextBox();
			this.lblServerFile = new System.Windows.Forms.Label();
			this.txtServerFile = new System.Windows.Forms.TextBox();
			this.lblSMTP = new System.Windows.Forms.Label();
			this.txtSMTP = new System.Windows.Forms.TextBox();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblPass = new System.Windows.Forms.Label();
			this.txtPass = new System.Windows.Forms.TextBox();
			this.lblSender = new System.Windows.Forms.Label();
			this.txtSender = new System.Windows.Forms.TextBox();
			this.chkEncrypt = new System.Windows.Forms.CheckBox();
			this.chkOnTop = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInterval
			// 
			this.lblInterval.Location = new System.Drawing.Point(8, 11);
			this.lblInterval.Name = "lblInterval";
			this.lblInterval.Size = new System.Drawing.Size(136, 16);
			this.lblInterval.Text = "Ping Interval (ms)";
			// 
			// txtInterval
			// 
			this.txtInterval.Location = new System.Drawing.Point(152, 8);
			this.txtInterval.Name = "txtInterval";
			this.txtInterval.Size = new System.Drawing.Size(160, 20);
			this.txtInterval.TabIndex = 0;
			// 
			// lblRetryTime
			// 
			this.lblRetryTime.Location = new System.Drawing.Point(8, 35);
			this.lblRetryTime.Name = "lblRetryTime";
			this.lblRetryTime.Size = new System.Drawing.Size(136, 16);
			this.lblRetryTime.Text = "Retry Time (ms)";
			// 
			// txtRetryTime
			// 
			this.txtRetryTime.Location = new System.Drawing.Point(152, 32);
			this.txtRetryTime.Name = "txtRetryTime";
			this.txtRetryTime.Size = new System.Drawing.Size(160, 20);
			this.txtRetryTime.TabIndex = 1;
			// 
			// lblRetries
			// 
			this.lblRetries.Location = new System.Drawing.Point(8, 59);
			this.lblRetries.Name = "lblRetries";
			this.lblRetries.Size = new System.Drawing.Size(136, 16);
			this.lblRetries.Text = "Retries";
			// 
			// txtRetries
			// 
			this.txtRetries.Location = new System.Drawing.Point(152, 56);
			this.txtRetries.Name = "txtRetries";
			this.txtRetries.Size = new System.Drawing.Size(160, 20);
			this.txtRetries.TabIndex = 2;
			// 
			// lblMaxTimeOut
			// 
			this.lblMaxTimeOut.Location = new System.Drawing.Point(8, 83);
			this.lblMaxTimeOut.Name = "lblMaxTimeOut";
			this.lblMaxTimeOut.Size = new System.Drawing.Size(136, 16);
			this.lblMaxTimeOut.Text = "Server Timeout (ms)";
			// 
			// txtMaxTimeOut
			// 
			this.txtMaxTimeOut.Location = new System.Drawing.Point(152, 80);
			this.txtMaxTimeOut.Name = "txtMaxTimeOut";
			this.txtMaxTimeOut.Size = new System.Drawing.Size(160, 20);
			this.txtMaxTimeOut.TabIndex = 3;
			// 
			// lblAlertCondition
			// 
			this.lblAlertCondition.Location = new System.Drawing.Point(8, 107);
			this.lblAlertCondition.Name = "lblAlertCondition";
			this.lblAlertCondition.Size = new System.Drawing.Size(136, 16);
			this.lblAlertCondition.Text = "Alert Condition";
			// 
			// cboAlertCondition
			// 
			this.cboAlertCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAlertCondition.Items.AddRange(new object[] {
														 "Always",
														 "Failures Only",
														 "Never"});
			this.cboAlertCondition.Location = new System.Drawing.Point(152, 104);
			this.cboAlertCondition.Name = "cboAlertCondition";
			this.cboAlertCondition.Size = new System.Drawing.Size(160, 20);
			this.cboAlertCondition.TabIndex = 4;
			// 
			// lblAlertAddress
			// 
			this.lblAlertAddress.Location = new System.Drawing.Point(8, 131);
			this.lblAlertAddress.Name = "lblAlertAddress";
			this.lblAlertAddress.Size = new System.Drawing.Size(136, 16);
			this.lblAlertAddress.Text = "Alert E-mail Address";
			// 
			// txtAlertAddress
			// 
			this.txtAlertAddress.Location = new System.Drawing.Point(152, 128);
			this.txtAlertAddress.Name = "txtAlertAddress";
			this.txtAlertAddress.Size = new System.Drawing.Size(160, 20);
			this.txtAlertAddress.TabIndex = 5;
			// 
			// lblServerFile
			// 
			this.lblServerFile.Location = new System.Drawing.Point(8, 155);
			this.lblServerFile.Name = "lblServerFile";
			this.lblServerFile.Size = new System.Drawing.Size(136, 16);
			this.lblServerFile.Text = "Servers File";
			// 
			// txtServerFile
			// 
			this.txtServerFile.Location = new System.Drawing.Point(152, 152);
			this.txtServerFile.Name = "txtServerFile";
			this.txtServerFile.Size = new System.Drawing.Size(160, 20);
			this.txtServerFile.TabIndex = 6;
			// 
			// lblSMTP
			// 
			this.lblSMTP.Location = new System.Drawing.Point(8, 179);
			this.lblSMTP.Name = "lblSMTP";
			this.lblSMTP.Size = new System.Drawing.Size(136, 16);
			this.lblSMTP.Text = "SMTP Server";
			// 
			// txtSMTP
			// 
			this.txtSMTP.Location = new System.Drawing.Point(152, 176);
			this.txtSMTP.Name = "txtSMTP";
			this.txtSMTP.Size = new System.Drawing.Size(160, 20);
			this.txtSMTP.TabIndex = 7;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 203);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(136, 16);
			this.lblUser.Text = "Mail Login";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(152, 200);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(160, 20);
			this.txtUser.TabIndex = 8;
			// 
			// lblPass
			// 
			this.lblPass.Location = new System.Drawing.Point(8, 227);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(136, 16);
			this.lblPass.Text = "Mail Password";
			// 
			// txtPass
			// 
			this.txtPass.PasswordChar = '*';
			this.txtPass.Location = new System.Drawing.Point(152, 224);
			this.txtPass.Name = "txtPass";
			this.txtPass.Size = new System.Drawing.Size(160, 20);
			this.txtPass.TabIndex = 9;
			// 
			// lblSender
			// 
			this.lblSender.Location = new System.Drawing.Point(8, 251);
			this.lblSender.Name = "lblSender";
			this.lblSender.Size = new System.Drawing.Size(136, 16);
			this.lblSender.Text = "Sender Address";
			// 
			// txtSender
			// 
			this.txtSender.Location = new System.Drawing.Point(152, 248);
			this.txtSender.Name = "txtSender";
			this.txtSender.Size = new System.Drawing.Size(160, 20);
			this.txtSender.TabIndex = 10;
			// 
			// chkEncrypt
			// 
			this.chkEncrypt.Location = new System.Drawing.Point(8, 272);
			this.chkEncrypt.Name = "chkEncrypt";
			this.chkEncrypt.Size = new System.Drawing.Size(136, 16);
			this.chkEncrypt.TabIndex = 11;
			this.chkEncrypt.Text = "Encrypt Servers File";
			// 
			// chkOnTop
			// 
			this.chkOnTop.Location = new System.Drawing.Point(152, 272);
			this.chkOnTop.Name = "chkOnTop";
			this.chkOnTop.Size = new System.Drawing.Size(136, 16);
			this.chkOnTop.TabIndex = 12;
			this.chkOnTop.Text = "Always On Top";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(122, 300);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 13;
			this.btnOK.Text = "OK";
			// 
			// Options
			// 
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(320, 332);
			this.Controls.Add(this.lblInterval);
			this.Controls.Add(this.txtInterval);
			this.Controls.Add(this.lblRetryTime);
			this.Controls.Add(this.txtRetryTime);
			this.Controls.Add(this.lblRetries);
			this.Controls.Add(this.txtRetries);
			this.Controls.Add(this.lblMaxTimeOut);
			this.Controls.Add(this.txtMaxTimeOut);
			this.Controls.Add(this.lblAlertCondition);
			this.Controls.Add(this.cboAlertCondition);
			this.Controls.Add(this.lblAlertAddress);
			this.Controls.Add(this.txtAlertAddress);
			this.Controls.Add(this.lblServerFile);
			this.Controls.Add(this.txtServerFile);
			this.Controls.Add(this.lblSMTP);
			this.Controls.Add(this.txtSMTP);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPass);
			this.Controls.Add(this.txtPass);
			this.Controls.Add(this.lblSender);
			this.Controls.Add(this.txtSender);
			this.Controls.Add(this.chkEncrypt);
			this.Controls.Add(this.chkOnTop);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
