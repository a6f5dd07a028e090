/*
 * The caller reads the public txtKey after ShowDialog; Enter presses OK and Escape presses Cancel.
 */
using System;
using System.Windows.Forms;

namespace AutoAlert
{
	/// <summary>
	/// Asks for the key that encrypts the servers file. CancelClicked tells whether it was closed
	/// without OK.
	/// </summary>
	public class GetKey : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblKey;
		public System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public GetKey()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Closing the window also gives a result other than OK, so it counts as cancelling.
		/// </summary>
		public bool CancelClicked
		{
			get
			{
				return DialogResult != DialogResult.OK;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(8, 11);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(72, 16);
			this.lblKey.Text = "Key";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(88, 8);
			this.txtKey.Name = "txtKey";
			this.txtKey.PasswordChar = '*';
			this.txtKey.Size = new System.Drawing.Size(160, 20);
			this.txtKey.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(88, 40);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(173, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// GetKey
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(258, 72);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GetKey";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Encryption Key";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
