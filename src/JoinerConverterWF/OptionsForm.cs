/*
 * Dialog that edits a caller-owned ConfigOptions struct through a pointer. setOptions copies the
 * struct into the controls when the form is built. OK writes the controls back into the struct,
 * saves it through Module1.writeOptions with the Xml profile, and closes. Cancel closes without
 * touching the struct.
 */
using System;
using AMS.Profile;

namespace JoinerConverterWF
{
	/// <summary>
	/// Summary description for OptionsForm.
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton outputFiles;
		private System.Windows.Forms.RadioButton inputFiles;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton showResAsk;
		private System.Windows.Forms.RadioButton showResNo;
		private System.Windows.Forms.RadioButton showResYes;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton deleteFilesAsk;
		private System.Windows.Forms.RadioButton deleteFilesNo;
		private System.Windows.Forms.RadioButton deleteFilesYes;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton clearListAsk;
		private System.Windows.Forms.RadioButton clearListNo;
		private System.Windows.Forms.RadioButton clearListYes;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton sortFilesAsk;
		private System.Windows.Forms.RadioButton sortFilesNo;
		private System.Windows.Forms.RadioButton sortFilesYes;
		/// <summary>
		/// Points at the caller's struct, which OK edits in place. It must stay valid and unmoved
		/// while the form is open.
		/// </summary>
		unsafe ConfigOptions	*configOptions;
		private Xml	xmlConfig;
		private System.Windows.Forms.CheckBox forceEncodeCbx;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first so the controls exist before setOptions checks them.
		/// </summary>
		public unsafe OptionsForm(AMS.Profile.Xml xmlConfig, ConfigOptions* configOptions)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.configOptions = configOptions;
			this.xmlConfig = xmlConfig;

			setOptions();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.showResAsk = new System.Windows.Forms.RadioButton();
			this.showResNo = new System.Windows.Forms.RadioButton();
			this.showResYes = new System.Windows.Forms.RadioButton();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.deleteFilesAsk = new System.Windows.Forms.RadioButton();
			this.deleteFilesNo = new System.Windows.Forms.RadioButton();
			this.deleteFilesYes = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.clearListAsk = new System.Windows.Forms.RadioButton();
			this.clearListNo = new System.Windows.Forms.RadioButton();
			this.clearListYes = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.sortFilesAsk = new System.Windows.Forms.RadioButton();
			this.sortFilesNo = new System.Windows.Forms.RadioButton();
			this.sortFilesYes = new System.Windows.Forms.RadioButton();
			this.forceEncodeCbx = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.showResAsk);
			this.groupBox1.Controls.Add(this.showResNo);
			this.groupBox1.Controls.Add(this.showResYes);
			this.groupBox1.Location = new System.Drawing.Point(16, 15);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(208, 49);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Show result after join";
			// 
			// showResAsk
			// 
			this.showResAsk.AutoSize = true;
			this.showResAsk.Checked = true;
			this.showResAsk.Location = new System.Drawing.Point(133, 23);
			this.showResAsk.Margin = new System.Windows.Forms.Padding(4);
			this.showResAsk.Name = "showResAsk";
			this.showResAsk.Size = new System.Drawing.Size(49, 21);
			this.showResAsk.TabIndex = 2;
			this.showResAsk.TabStop = true;
			this.showResAsk.Text = "Ask";
			this.showResAsk.UseVisualStyleBackColor = true;
			// 
			// showResNo
			// 
			this.showResNo.AutoSize = true;
			this.showResNo.Location = new System.Drawing.Point(73, 23);
			this.showResNo.Margin = new System.Windows.Forms.Padding(4);
			this.showResNo.Name = "showResNo";
			this.showResNo.Size = new System.Drawing.Size(44, 21);
			this.showResNo.TabIndex = 1;
			this.showResNo.Text = "No";
			this.showResNo.UseVisualStyleBackColor = true;
			// 
			// showResYes
			// 
			this.showResYes.AutoSize = true;
			this.showResYes.Location = new System.Drawing.Point(8, 23);
			this.showResYes.Margin = new System.Windows.Forms.Padding(4);
			this.showResYes.Name = "showResYes";
			this.showResYes.Size = new System.Drawing.Size(50, 21);
			this.showResYes.TabIndex = 0;
			this.showResYes.Text = "Yes";
			this.showResYes.UseVisualStyleBackColor = true;
			// 
			// okBtn
			// 
			this.okBtn.Location = new System.Drawing.Point(16, 267);
			this.okBtn.Margin = new System.Windows.Forms.Padding(4);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(100, 28);
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "OK";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.Location = new System.Drawing.Point(124, 267);
			this.cancelBtn.Margin = new System.Windows.Forms.Padding(4);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(100, 28);
			this.cancelBtn.TabIndex = 2;
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.deleteFilesAsk);
			this.groupBox2.Controls.Add(this.deleteFilesNo);
			this.groupBox2.Controls.Add(this.deleteFilesYes);
			this.groupBox2.Location = new System.Drawing.Point(16, 71);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox2.Size = new System.Drawing.Size(208, 49);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Delete files after join";
			// 
			// deleteFilesAsk
			// 
			this.deleteFilesAsk.AutoSize = true;
			this.deleteFilesAsk.Location = new System.Drawing.Point(133, 23);
			this.deleteFilesAsk.Margin = new System.Windows.Forms.Padding(4);
			this.deleteFilesAsk.Name = "deleteFilesAsk";
			this.deleteFilesAsk.Size = new System.Drawing.Size(49, 21);
			this.deleteFilesAsk.TabIndex = 2;
			this.deleteFilesAsk.Text = "Ask";
			this.deleteFilesAsk.UseVisualStyleBackColor = true;
			// 
			// deleteFilesNo
			// 
			this.deleteFilesNo.AutoSize = true;
			this.deleteFilesNo.Checked = true;
			this.deleteFilesNo.Location = new System.Drawing.Point(73, 23);
			this.deleteFilesNo.Margin = new System.Windows.Forms.Padding(4);
			this.deleteFilesNo.Name = "deleteFilesNo";
			this.deleteFilesNo.Size = new System.Drawing.Size(44, 21);
			this.deleteFilesNo.TabIndex = 1;
			this.deleteFilesNo.TabStop = true;
			this.deleteFilesNo.Text = "No";
			this.deleteFilesNo.UseVisualStyleBackColor = true;
			// 
			// deleteFilesYes
			// 
			this.deleteFilesYes.AutoSize = true;
			this.deleteFilesYes.Location = new System.Drawing.Point(8, 23);
			this.deleteFilesYes.Margin = new System.Windows.Forms.Padding(4);
			this.deleteFilesYes.Name = "deleteFilesYes";
			this.deleteFilesYes.Size = new System.Drawing.Size(50, 21);
			this.deleteFilesYes.TabIndex = 0;
			this.deleteFilesYes.Text = "Yes";
			this.deleteFilesYes.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.clearListAsk);
			this.groupBox3.Controls.Add(this.clearListNo);
			this.groupBox3.Controls.Add(this.clearListYes);
			this.groupBox3.Location = new System.Drawing.Point(16, 128);
			this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox3.Size = new System.Drawing.Size(208, 49);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Clear file list after join";
			// 
			// clearListAsk
			// 
			this.clearListAsk.AutoSize = true;
			this.clearListAsk.Location = new System.Drawing.Point(133, 23);
			this.clearListAsk.Margin = new System.Windows.Forms.Padding(4);
			this.clearListAsk.Name = "clearListAsk";
			this.clearListAsk.Size = new System.Drawing.Size(49, 21);
			this.clearListAsk.TabIndex = 2;
			this.clearListAsk.Text = "Ask";
			this.clearListAsk.UseVisualStyleBackColor = true;
			// 
			// clearListNo
			// 
			this.clearListNo.AutoSize = true;
			this.clearListNo.Location = new System.Drawing.Point(73, 23);
			this.clearListNo.Margin = new System.Windows.Forms.Padding(4);
			this.clearListNo.Name = "clearListNo";
			this.clearListNo.Size = new System.Drawing.Size(44, 21);
			this.clearListNo.TabIndex = 1;
			this.clearListNo.Text = "No";
			this.clearListNo.UseVisualStyleBackColor = true;
			// 
			// clearListYes
			// 
			this.clearListYes.AutoSize = true;
			this.clearListYes.Checked = true;
			this.clearListYes.Location = new System.Drawing.Point(8, 23);
			this.clearListYes.Margin = new System.Windows.Forms.Padding(4);
			this.clearListYes.Name = "clearListYes";
			this.clearListYes.Size = new System.Drawing.Size(50, 21);
			this.clearListYes.TabIndex = 0;
			this.clearListYes.TabStop = true;
			this.clearListYes.Text = "Yes";
			this.clearListYes.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.sortFilesAsk);
			this.groupBox4.Controls.Add(this.sortFilesNo);
			this.groupBox4.Controls.Add(this.sortFilesYes);
			this.groupBox4.Location = new System.Drawing.Point(16, 185);
			this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox4.Size = new System.Drawing.Size(208, 49);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Sort files automatically";
			// 
			// sortFilesAsk
			// 
			this.sortFilesAsk.AutoSize = true;
			this.sortFilesAsk.Location = new System.Drawing.Point(133, 23);
			this.sortFilesAsk.Margin = new System.Windows.Forms.Padding(4);
			this.sortFilesAsk.Name = "sortFilesAsk";
			this.sortFilesAsk.Size = new System.Drawing.Size(49, 21);
			this.sortFilesAsk.TabIndex = 2;
			this.sortFilesAsk.Text = "Ask";
			this.sortFilesAsk.UseVisualStyleBackColor = true;
			// 
			// sortFilesNo
			// 
			this.sortFilesNo.AutoSize = true;
			this.sortFilesNo.Location = new System.Drawing.Point(73, 23);
			this.sortFilesNo.Margin = new System.Windows.Forms.Padding(4);
			this.sortFilesNo.Name = "sortFilesNo";
			this.sortFilesNo.Size = new System.Drawing.Size(44, 21);
			this.sortFilesNo.TabIndex = 1;
			this.sortFilesNo.Text = "No";
			this.sortFilesNo.UseVisualStyleBackColor = true;
			// 
			// sortFilesYes
			// 
			this.sortFilesYes.AutoSize = true;
			this.sortFilesYes.Checked = true;
			this.sortFilesYes.Location = new System.Drawing.Point(8, 23);
			this.sortFilesYes.Margin = new System.Windows.Forms.Padding(4);
			this.sortFilesYes.Name = "sortFilesYes";
			this.sortFilesYes.Size = new System.Drawing.Size(50, 21);
			this.sortFilesYes.TabIndex = 0;
			this.sortFilesYes.TabStop = true;
			this.sortFilesYes.Text = "Yes";
			this.sortFilesYes.UseVisualStyleBackColor = true;
			// 
			// forceEncodeCbx
			// 
			this.forceEncodeCbx.AutoSize = true;
			this.forceEncodeCbx.Location = new System.Drawing.Point(16, 241);
			this.forceEncodeCbx.Name = "forceEncodeCbx";
			this.forceEncodeCbx.Size = new System.Drawing.Size(137, 21);
			this.forceEncodeCbx.TabIndex = 6;
			this.forceEncodeCbx.Text = "Always transcode";
			this.forceEncodeCbx.UseVisualStyleBackColor = true;
			// 
			// OptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(240, 307);
			this.Controls.Add(this.forceEncodeCbx);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Each three-way setting is stored as 1 for Yes, 0 for No and 2 for Ask.
		/// </summary>
		private unsafe void okBtn_Click(object sender, System.EventArgs e)
		{
			// Buttons in one group box are mutually exclusive, so at most one branch runs. If none
			// is checked, the field keeps its earlier value.
			if ( showResYes.Checked ){
				configOptions->showResult = 1;
			}
			else if ( showResNo.Checked ){
				configOptions->showResult = 0;
			}
			else if ( showResAsk.Checked ){
				configOptions->showResult = 2;
			}

			if ( deleteFilesYes.Checked ){
				configOptions->deleteFiles = 1;
			}
			else if ( deleteFilesNo.Checked ){
				configOptions->deleteFiles = 0;
			}
			else if ( deleteFilesAsk.Checked ){
				configOptions->deleteFiles = 2;
			}

			if ( clearListYes.Checked ){
				configOptions->clearList = 1;
			}
			else if ( clearListNo.Checked ){
				configOptions->clearList = 0;
			}
			else if ( clearListAsk.Checked ){
				configOptions->clearList = 2;
			}

			if ( sortFilesYes.Checked ){
				configOptions->sortFiles = 1;
			}
			else if ( sortFilesNo.Checked ){
				configOptions->sortFiles = 0;
			}
			else if ( sortFilesAsk.Checked ){
				configOptions->sortFiles = 2;
			}
			if ( forceEncodeCbx.Checked ) {
				configOptions->joinerForceEncode = 1;
			}else{
				configOptions->joinerForceEncode = 0;
			}

			// The struct is already updated before this call, so the caller sees the new values
			// even if saving fails.
			Module1.writeOptions(xmlConfig, configOptions);
			Close();
		}

		/// <summary>
		/// Reverses the mapping used by okBtn_Click.
		/// </summary>
		private unsafe void setOptions()
		{
			// A value outside 0 to 2 matches no case. The designer default then stays checked: Ask
			// for results, No for deleting, Yes for clearing and sorting.
			int result = configOptions->showResult;
			switch ( result ){
				case 0:
					showResNo.Checked = true;
					break;
				case 1:
					showResYes.Checked = true;
					break;
				case 2:
					showResAsk.Checked = true;
					break;
			}

			result = configOptions->deleteFiles;
			switch ( result ){
				case 0:
					deleteFilesNo.Checked = true;
					break;
				case 1:
					deleteFilesYes.Checked = true;
					break;
				case 2:
					deleteFilesAsk.Checked = true;
					break;
			}

			result = configOptions->clearList;
			switch ( result ){
				case 0:
					clearListNo.Checked = true;
					break;
				case 1:
					clearListYes.Checked = true;
					break;
				case 2:
					clearListAsk.Checked = true;
					break;
			}

			result = configOptions->sortFiles;
			switch ( result ){
				case 0:
					sortFilesNo.Checked = true;
					break;
				case 1:
					sortFilesYes.Checked = true;
					break;
				case 2:
					sortFilesAsk.Checked = true;
					break;
			}

			// Any nonzero value ticks the box. After OK it is written back as 1, so 5 becomes 1.
			if ( configOptions->joinerForceEncode != 0) {
				forceEncodeCbx.Checked = true;
			}else{
				forceEncodeCbx.Checked = false;
			}
		}

		/// <summary>
		/// Changes made in the dialog are discarded, because only OK writes to the struct.
		/// </summary>
		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
