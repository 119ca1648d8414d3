/*
 * An about dialog whose texts, positions and sizes come from the form's resource file, with a
 * picture, a read-only text box, a close button and several groups of link labels. Each clickable
 * link label has its own handler that passes a fixed web or mailto address to Process.Start, which
 * opens it in the program the system associates with that address. The constructor builds every
 * control through InitializeComponent before the form can be shown.
 */
namespace VistaBatterySaver
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class frmAbout : Form
    {
        private IContainer components = null;
        private LinkLabel llRSSDef;
        private LinkLabel llWebDef;
        private LinkLabel llEmailDef;
        private Label lblTDef;
        private Label lblCopy;
        private TextBox textBox1;
        private Label lblTitle;
        private PictureBox pictureBox1;
        private Button btClose;
        private LinkLabel linkLabel9;
        private LinkLabel llRssFR;
        private LinkLabel llMailFR;
        private Label lblTFR;
        private LinkLabel llWebFR;
        private Label lblDE;
        private LinkLabel llRSSDE;
        private LinkLabel llWebDE;
        private LinkLabel llEmailDE;
        private LinkLabel llWebIT;
        private Label lblIT;

        public frmAbout()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The button's DialogResult is Cancel and it is also the form's CancelButton, so Escape
        /// closes the dialog the same way as a click.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources looks up each control's properties by the key string passed with it, so
        /// renaming a control without renaming its resource key leaves it without its text and
        /// layout. The form itself uses the key "$this". SuspendLayout and BeginInit hold back
        /// layout until every property is set.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(frmAbout));
            this.llRSSDef = new LinkLabel();
            this.llWebDef = new LinkLabel();
            this.llEmailDef = new LinkLabel();
            this.lblTDef = new Label();
            this.lblCopy = new Label();
            this.textBox1 = new TextBox();
            this.lblTitle = new Label();
            this.pictureBox1 = new PictureBox();
            this.btClose = new Button();
            this.linkLabel9 = new LinkLabel();
            this.llRssFR = new LinkLabel();
            this.llMailFR = new LinkLabel();
            this.lblTFR = new Label();
            this.llWebFR = new LinkLabel();
            this.lblDE = new Label();
            this.llRSSDE = new LinkLabel();
            this.llWebDE = new LinkLabel();
            this.llEmailDE = new LinkLabel();
            this.llWebIT = new LinkLabel();
            this.lblIT = new Label();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.llRSSDef, "llRSSDef");
            this.llRSSDef.Name = "llRSSDef";
            this.llRSSDef.TabStop = true;
            this.llRSSDef.UseCompatibleTextRendering = true;
            this.llRSSDef.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llRSSDef_LinkClicked);
            manager.ApplyResources(this.llWebDef, "llWebDef");
            this.llWebDef.Name = "llWebDef";
            this.llWebDef.TabStop = true;
            this.llWebDef.UseCompatibleTextRendering = true;
            this.llWebDef.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llWebDef_LinkClicked);
            manager.ApplyResources(this.llEmailDef, "llEmailDef");
            this.llEmailDef.Name = "llEmailDef";
            this.llEmailDef.TabStop = true;
            this.llEmailDef.UseCompatibleTextRendering = true;
            this.llEmailDef.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llEmailDef_LinkClicked);
            manager.ApplyResources(this.lblTDef, "lblTDef");
            this.lblTDef.Name = "lblTDef";
            manager.ApplyResources(this.lblCopy, "lblCopy");
            this.lblCopy.Name = "lblCopy";
            manager.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            manager.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            this.pictureBox1.Image = Properties.Resources.battery;
            manager.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            manager.ApplyResources(this.btClose, "btClose");
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Name = "btClose";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new EventHandler(this.btClose_Click);
            manager.ApplyResources(this.linkLabel9, "linkLabel9");
            this.linkLabel9.Name = "linkLabel9";
            this.linkLabel9.UseCompatibleTextRendering = true;
            manager.ApplyResources(this.llRssFR, "llRssFR");
            this.llRssFR.Name = "llRssFR";
            this.llRssFR.TabStop = true;
            this.llRssFR.UseCompatibleTextRendering = true;
            this.llRssFR.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llRssFR_LinkClicked);
            manager.ApplyResources(this.llMailFR, "llMailFR");
            this.llMailFR.Name = "llMailFR";
            this.llMailFR.TabStop = true;
            this.llMailFR.UseCompatibleTextRendering = true;
            this.llMailFR.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llMailFR_LinkClicked);
            manager.ApplyResources(this.lblTFR, "lblTFR");
            this.lblTFR.Name = "lblTFR";
            manager.ApplyResources(this.llWebFR, "llWebFR");
            this.llWebFR.Name = "llWebFR";
            this.llWebFR.TabStop = true;
            this.llWebFR.UseCompatibleTextRendering = true;
            this.llWebFR.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llWebFR_LinkClicked);
            manager.ApplyResources(this.lblDE, "lblDE");
            this.lblDE.Name = "lblDE";
            manager.ApplyResources(this.llRSSDE, "llRSSDE");
            this.llRSSDE.Name = "llRSSDE";
            this.llRSSDE.TabStop = true;
            this.llRSSDE.UseCompatibleTextRendering = true;
            this.llRSSDE.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llRSSDE_LinkClicked);
            manager.ApplyResources(this.llWebDE, "llWebDE");
            this.llWebDE.Name = "llWebDE";
            this.llWebDE.TabStop = true;
            this.llWebDE.UseCompatibleTextRendering = true;
            this.llWebDE.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llWebDE_LinkClicked);
            manager.ApplyResources(this.llEmailDE, "llEmailDE");
            this.llEmailDE.Name = "llEmailDE";
            this.llEmailDE.TabStop = true;
            this.llEmailDE.UseCompatibleTextRendering = true;
            this.llEmailDE.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llEmailDE_LinkClicked);
            manager.ApplyResources(this.llWebIT, "llWebIT");
            this.llWebIT.Name = "llWebIT";
            this.llWebIT.TabStop = true;
            this.llWebIT.UseCompatibleTextRendering = true;
            this.llWebIT.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llWebIT_LinkClicked);
            manager.ApplyResources(this.lblIT, "lblIT");
            this.lblIT.Name = "lblIT";
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btClose;
            base.Controls.Add(this.llWebIT);
            base.Controls.Add(this.lblIT);
            base.Controls.Add(this.lblDE);
            base.Controls.Add(this.llRSSDE);
            base.Controls.Add(this.llWebDE);
            base.Controls.Add(this.llEmailDE);
            base.Controls.Add(this.llRssFR);
            base.Controls.Add(this.llMailFR);
            base.Controls.Add(this.lblTFR);
            base.Controls.Add(this.llWebFR);
            base.Controls.Add(this.lblCopy);
            base.Controls.Add(this.btClose);
            base.Controls.Add(this.linkLabel9);
            base.Controls.Add(this.llRSSDef);
            base.Controls.Add(this.llWebDef);
            base.Controls.Add(this.llEmailDef);
            base.Controls.Add(this.lblTDef);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.lblTitle);
            base.Controls.Add(this.pictureBox1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmAbout";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void llEmailDef_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The subject parameter in the mailto address fills in the new message's subject line.
            Process.Start("mailto:info@author.example?subject=VistaBatterySaver");
        }

        private void llWebDef_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://author.example/");
        }

        private void llRSSDef_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://blog.author.example/rss.aspx");
        }

        private void llEmailDE_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("mailto:contact@translator-de.example?subject=VistaBatterySaver");
        }

        private void llMailFR_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("mailto:contact@translator-fr.example?subject=VistaBatterySaver");
        }

        private void llRSSDE_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://blog.translator-de.example/feed.rss");
        }

        private void llRssFR_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://translator-fr.example/rss/news.xml");
        }

        private void llWebDE_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://translator-de.example/");
        }

        private void llWebFR_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://translator-fr.example/");
        }

        private void llWebIT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The group containing llWebIT has only a web link and its label.
            Process.Start("http://www.translator-it.example");
        }
    }
}
