/*
 * Opens with the given path filled in; OK passes both boxes to Cryptography.DecryptFile, and
 * Cancel or Escape ends it with DialogResult.Cancel without touching the file.
 */
using System;
using System.Windows.Forms;

namespace AutoAlert
{
	/// <summary>
	/// Asks for the encrypted servers file and its key, and decrypts the file on OK. A key that
	/// fails keeps the dialog open.
	/// </summary>
	public class Decrypt : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.Label lblKey;
		public System.Windows.Forms.TextBox txtServer;
		public System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public Decrypt(string serverFile)
		{
			InitializeComponent();
			txtServer.Text = serverFile;
		}

		/// <summary>
		/// OK has no DialogResult of its own, so only the Close call below, reached after
		/// decryption returns, ends the dialog.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cryptography Crypto = new Cryptography();
				Crypto.DecryptFile(txtServer.Text, txtKey.Text);
				this.Close();
			}
			catch(Exception)
			{
				// Any exception lands here, whether it comes from the key or from reading or
				// writing the file.
				MessageBox.Show("Unable to decrypt " + txtServer.Text + " with the entered key.", "Decryption Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblServer = new System.Windows.Forms.Label();
			this.lblKey = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(8, 11);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(72, 16);
			this.lblServer.Text = "Servers File";
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(8, 43);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(72, 16);
			this.lblKey.Text = "Key";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(88, 8);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(160, 20);
			this.txtServer.TabIndex = 0;
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(88, 40);
			this.txtKey.Name = "txtKey";
			this.txtKey.PasswordChar = '*';
			this.txtKey.Size = new System.Drawing.Size(160, 20);
			this.txtKey.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(173, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// Decrypt
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(258, 104);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Decrypt";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Decrypt Servers File";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
