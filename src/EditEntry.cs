/*
 * Opens with the entry's current name and address filled in; Name and IP return whatever is in the
 * boxes, even after Cancel, so EditClicked is what marks a real edit.
 */
using System;
using System.Windows.Forms;

namespace AutoAlert
{
	/// <summary>
	/// Asks for a server's name and address. EditClicked tells whether OK closed it.
	/// </summary>
	public class EditEntry : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblIP;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtIP;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public EditEntry(string name, string ip)
		{
			InitializeComponent();
			txtName.Text = name;
			txtIP.Text = ip;
		}

		/// <summary>
		/// The server name entered. It hides Control.Name, so the form's own name is left unset.
		/// </summary>
		public new string Name
		{
			get
			{
				return txtName.Text;
			}
		}

		public string IP
		{
			get
			{
				return txtIP.Text;
			}
		}

		/// <summary>
		/// OK and Cancel set DialogResult through their buttons, and closing the window gives
		/// Cancel, so only OK yields true.
		/// </summary>
		public bool EditClicked
		{
			get
			{
				return DialogResult == DialogResult.OK;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.lblIP = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtIP = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 11);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(72, 16);
			this.lblName.Text = "Server";
			// 
			// lblIP
			// 
			this.lblIP.Location = new System.Drawing.Point(8, 43);
			this.lblIP.Name = "lblIP";
			this.lblIP.Size = new System.Drawing.Size(72, 16);
			this.lblIP.Text = "IP Address";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(88, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(160, 20);
			this.txtName.TabIndex = 0;
			// 
			// txtIP
			// 
			this.txtIP.Location = new System.Drawing.Point(88, 40);
			this.txtIP.Name = "txtIP";
			this.txtIP.Size = new System.Drawing.Size(160, 20);
			this.txtIP.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(88, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(173, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// EditEntry
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(258, 104);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblIP);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtIP);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Server Entry";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
