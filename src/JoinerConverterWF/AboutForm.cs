/*
 * Defines an About dialog whose controls are built in code. It closes when OK is pressed and frees
 * its component container when it is disposed.
 */
namespace JoinerConverterWF
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class AboutForm : Form
    {
        private Button okBtn;
        private PictureBox pictureBox1;
        private Label label1;
        private LinkLabel label2;
        private GroupBox groupBox1;
        private Label label3;
        private LinkLabel linkLabel1;
        private System.ComponentModel.Container components;

        public AboutForm()
        {
            // If building the controls throws, the half-built form is disposed before the
            // exception is rethrown to the caller.
            try
            {
                this.InitializeComponent();
            }
            catch
            {
                base.Dispose(true);

                throw;
            }
        }

        private void disposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));


            this.okBtn = new Button();
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.label2 = new LinkLabel();
            this.groupBox1 = new GroupBox();
            this.linkLabel1 = new LinkLabel();
            this.label3 = new Label();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();


            this.okBtn.Location = new Point(253, 110);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(70, 20);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new EventHandler(this.okBtn_Click);

            this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(6, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(26, 26);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;

            this.label1.AutoSize = true;
            this.label1.Location = new Point(58, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(67, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Movie Joiner";

            this.label2.AutoSize = true;
            this.label2.LinkArea = new LinkArea(4, 12);
            this.label2.Location = new Point(6, 61);
            this.label2.Name = "label2";
            this.label2.Size = new Size(122, 17);
            this.label2.TabIndex = 3;
            this.label2.TabStop = true;
            this.label2.Tag = "";
            this.label2.Text = "(c) PrivaRen, 2002";
            this.label2.UseCompatibleTextRendering = true;
            this.label2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.label2_LinkClicked);

            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(311, 92);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Development";
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkArea = new LinkArea(8, 21);
            this.linkLabel1.Location = new Point(143, 61);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(162, 17);
            this.linkLabel1.TabIndex = 6;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "e-mail: soft@privaren.com";
            this.linkLabel1.UseCompatibleTextRendering = true;
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(140, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(66, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Version 4.01";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(334, 138);
            base.Controls.Add(this.okBtn);
            base.Controls.Add(this.groupBox1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void label2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.video-tools.example/");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:soft@privaren.com");
        }

        /// <summary>
        /// When disposing, the component container is released first, and the base Dispose still
        /// runs in the finally block even if that release throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.disposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
