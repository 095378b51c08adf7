/*
 * Shows a registration dialog that checks a 64-character code stored under the user's registry key
 * for the product against an email address. The constructor checks any stored code and email up
 * front. The Register button repeats the check with the typed email and saves that email when it
 * passes. The check splits the code in half and requires getRK of the second half, keyed by the
 * email and m_prodId, to equal the first half. Each button handler sets m_RegResult to 1, 0 or -1
 * before closing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;

namespace Aldato
{
	public partial class RegisterDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox email;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.Button exitBtn;
		private System.Windows.Forms.Button tryBtn;
		private System.Windows.Forms.Button registerBtn;
		private System.Windows.Forms.Button regPageBtn;
		private System.Windows.Forms.Button liecenseBtn;
		private System.Windows.Forms.TextBox regText;
		private System.ComponentModel.Container components;

		public void setIcon(System.Drawing.Icon icon) {
			this.Icon = icon;
		}
		
		public RegisterDlg(int prodId, string productName, string regText, string registerUrl, System.Drawing.Icon icon) {
			// If anything throws before construction finishes, the finally block disposes the
			// partly built form.
			bool constructed = false;
			try {
				m_prodId = prodId;
				m_RegResult=-1;
				m_registerUrl = registerUrl;
				m_productName = productName;
				Icon = icon;

				regPath = "HKEY_CURRENT_USER\\SOFTWARE\\PrivaRen\\" + m_productName;
				string code = (string) Microsoft.Win32.Registry.GetValue(regPath, "code", "");
				string email = (string) Microsoft.Win32.Registry.GetValue(regPath, "email", "");
				// A null value, a code that is not exactly 64 characters, or an email of three
				// characters or fewer leaves the result at -1 without hashing.
				if ((code != null) && (email != null) && (code.Length == 64) && email.Length > 3) {
					string tmp = code.Substring(0, 32);
					code = code.Substring(32, 32);
					if (String.Compare(getRK(code, email), tmp) == 0)
						m_RegResult = 1;
				}

				InitializeComponent();
				this.regText.Text = regText;
				constructed = true;
			}
			finally {
				if (!constructed)
					base.Dispose(true);
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.email = new System.Windows.Forms.TextBox();
			this.emailLabel = new System.Windows.Forms.Label();
			this.exitBtn = new System.Windows.Forms.Button();
			this.tryBtn = new System.Windows.Forms.Button();
			this.registerBtn = new System.Windows.Forms.Button();
			this.regPageBtn = new System.Windows.Forms.Button();
			this.liecenseBtn = new System.Windows.Forms.Button();
			this.regText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// email
			// 
			this.email.Location = new System.Drawing.Point(12, 198);
			this.email.Name = "email";
			this.email.Size = new System.Drawing.Size(368, 20);
			this.email.TabIndex = 8;
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new System.Drawing.Point(12, 182);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(197, 13);
			this.emailLabel.TabIndex = 15;
			this.emailLabel.Text = "Enter email which you use while register:";
			// 
			// exitBtn
			// 
			this.exitBtn.Location = new System.Drawing.Point(290, 233);
			this.exitBtn.Name = "exitBtn";
			this.exitBtn.Size = new System.Drawing.Size(90, 25);
			this.exitBtn.TabIndex = 11;
			this.exitBtn.Text = "Exit";
			this.exitBtn.UseVisualStyleBackColor = true;
			this.exitBtn.Click += new System.EventHandler(this.exitBtn_Click);
			// 
			// tryBtn
			// 
			this.tryBtn.Location = new System.Drawing.Point(151, 233);
			this.tryBtn.Name = "tryBtn";
			this.tryBtn.Size = new System.Drawing.Size(90, 25);
			this.tryBtn.TabIndex = 10;
			this.tryBtn.Text = "Try";
			this.tryBtn.UseVisualStyleBackColor = true;
			this.tryBtn.Click += new System.EventHandler(this.tryBtn_Click);
			// 
			// registerBtn
			// 
			this.registerBtn.Location = new System.Drawing.Point(12, 234);
			this.registerBtn.Name = "registerBtn";
			this.registerBtn.Size = new System.Drawing.Size(90, 25);
			this.registerBtn.TabIndex = 9;
			this.registerBtn.Text = "Register";
			this.registerBtn.UseVisualStyleBackColor = true;
			this.registerBtn.Click += new System.EventHandler(this.registerBtn_Click);
			// 
			// regPageBtn
			// 
			this.regPageBtn.Location = new System.Drawing.Point(12, 142);
			this.regPageBtn.Name = "regPageBtn";
			this.regPageBtn.Size = new System.Drawing.Size(368, 25);
			this.regPageBtn.TabIndex = 13;
			this.regPageBtn.Text = "Open registration page";
			this.regPageBtn.UseVisualStyleBackColor = true;
			this.regPageBtn.Click += new System.EventHandler(this.regPageBtn_Click);
			// 
			// liecenseBtn
			// 
			this.liecenseBtn.Location = new System.Drawing.Point(12, 102);
			this.liecenseBtn.Name = "liecenseBtn";
			this.liecenseBtn.Size = new System.Drawing.Size(368, 25);
			this.liecenseBtn.TabIndex = 12;
			this.liecenseBtn.Text = "License Agreement";
			this.liecenseBtn.UseVisualStyleBackColor = true;
			this.liecenseBtn.Click += new System.EventHandler(this.liecenseBtn_Click);
			// 
			// regText
			// 
			this.regText.Location = new System.Drawing.Point(12, 10);
			this.regText.Multiline = true;
			this.regText.Name = "regText";
			this.regText.ReadOnly = true;
			this.regText.Size = new System.Drawing.Size(368, 77);
			this.regText.TabIndex = 14;
			this.regText.Text = "regText";
			// 
			// RegisterDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(392, 273);
			this.Controls.Add(this.email);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.exitBtn);
			this.Controls.Add(this.tryBtn);
			this.Controls.Add(this.registerBtn);
			this.Controls.Add(this.regPageBtn);
			this.Controls.Add(this.liecenseBtn);
			this.Controls.Add(this.regText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterDlg";
			this.ShowIcon = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Set to 1 once registration checks out, 0 by Try, and -1 by Exit or at construction.
		/// </summary>
		public int m_RegResult;
		public int m_prodId;
		public string regPath;
		public string m_registerUrl;
		public string m_productName;
		
		private string coder(string data, string key)
		{
			string[] hexDigits = new string[] {
				"0", "1", "2", "3", "4", "5", "6", "7",
				"8", "9", "a", "b", "c", "d", "e", "f"
			};
			string result = "";
			char[] dataChars = data.ToCharArray();
			char[] keyChars = key.ToCharArray();
			for (int i = 0; i < data.Length; i++) {
				// Positions past the key length wrap around, so with a 5-character key, index 7
				// uses key position 2.
				int keyIndex = key.Length <= i ? i % key.Length : i;
				char keyChar = keyChars[keyIndex];
				char mixChar = keyChars[keyChar % key.Length];
				// Each step emits one hex digit, so the result has the same length as data; a
				// 32-character half code yields 32 digits.
				int index = (dataChars[i] + keyChar + mixChar + i + m_prodId) % 16;
				result += hexDigits[index];
			}
			return result;
		}
		
		/// <summary>
		/// Runs coder twice, first keyed by the email and then keyed by that first result, so the
		/// output depends on the email, the code and m_prodId.
		/// </summary>
		private string getRK(string code, string email) {
			string tmp = coder(code, email);
			string tmp1 = coder(code,tmp);
			return tmp1;
		}
		
		private void liecenseBtn_Click(object sender, System.EventArgs e)
		{
			// get the start up directory
			string exePath = Application.StartupPath;
			// start the text file as the process
			Process.Start(exePath+"\\license.txt");
		}
		private void regPageBtn_Click(object sender, System.EventArgs e)
		{
			Process.Start(m_registerUrl);
		}
		private void registerBtn_Click(object sender, System.EventArgs e)
		{
			string code = (string) Microsoft.Win32.Registry.GetValue(regPath, "code", "");
			if ((code != null) && (code.Length == 64) && email.Text.Length > 3 &&
				String.Compare(getRK(code.Substring(32, 32), email.Text), code.Substring(0, 32)) == 0) {
				// Only the email is written back; the code must already be in the registry for
				// this check to pass.
				Microsoft.Win32.Registry.SetValue(regPath, "email", email.Text);
				m_RegResult = 1;
				Close();
			}
			else
				MessageBox.Show("The registration data is wrong.", "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		private void tryBtn_Click(object sender, System.EventArgs e)
		{
			// 0 marks a trial run, as distinct from -1 for Exit.
			m_RegResult = 0;
			Close();
		}
		private void exitBtn_Click(object sender, System.EventArgs e)
		{
			m_RegResult = -1;
			Close();
		}
	}
}
