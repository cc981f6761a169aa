/*
 * Modal tutorial prompt for one output that shows a thumbnail, the video link and a do-not-show
 * check box. Clicking the thumbnail opens the link through the shell. Results are left in Skipped
 * and DoNotShow for the caller to read after the form closes; the form itself saves nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Output.Commons
{
    using IXNODEX.BalanceConnection.GUI.Theme;

    public class VideoTutorialPopup : Form
    {
        private System.Windows.Forms.Label lbNote;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.CheckBox chkDoNotShow;
        private System.Windows.Forms.Label linkVideo;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.PictureBox pbVideoThumbnail;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only btnSkip_Click sets these two values; the hidden control box leaves Skip as the
        /// visible way out.
        /// </summary>
        public bool DoNotShow { get; private set; }
        public bool Skipped { get; private set; }
        public VideoTutorialPopup(
            string outputName,
            string videoUrl,
            Image tutorialImage,
            VideoTutorialPreference pref)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = outputName + " - Tutorial";
            pbVideoThumbnail.Image = tutorialImage;
            linkVideo.Text = videoUrl;
            // An already-set preference hides the check box so it cannot be unchecked, and Skip
            // then reports true again.
            chkDoNotShow.Checked = pref.DoNotShow;
            if (chkDoNotShow.Checked)
                chkDoNotShow.Visible = false;
            else
                chkDoNotShow.Visible = true;
            ThemeManager.ApplyTheme(this, this.Handle);
            // In light mode these surfaces are set to white after the theme is applied, overriding
            // it.
            if (!ThemeManager.IsDarkMode)
            {
                this.BackColor = lbNote.BackColor = chkDoNotShow.BackColor = lbDescription.BackColor = Color.White;
            }
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            Skipped = true;
            DoNotShow = chkDoNotShow.Checked;
            Close();
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            OpenTutorial();
        }


        /// <summary>
        /// Empty link text does nothing. A launch failure shows the exception message instead of
        /// propagating.
        /// </summary>
        private void OpenTutorial()
        {
            if (!string.IsNullOrEmpty(linkVideo.Text))
            {
                try
                {
                    // UseShellExecute lets the system open the link with its registered handler.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(linkVideo.Text)
                    {
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    CustomMessageBox.Show("Could not open tutorial:\n\n" + ex.Message, "Error", MessageBoxButtons.OK);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoTutorialPopup));
            this.lbNote = new System.Windows.Forms.Label();
            this.btnSkip = new System.Windows.Forms.Button();
            this.chkDoNotShow = new System.Windows.Forms.CheckBox();
            this.linkVideo = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.pbVideoThumbnail = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbVideoThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // lbNote
            // 
            resources.ApplyResources(this.lbNote, "lbNote");
            this.lbNote.Name = "lbNote";
            // 
            // btnSkip
            // 
            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // chkDoNotShow
            // 
            resources.ApplyResources(this.chkDoNotShow, "chkDoNotShow");
            this.chkDoNotShow.Name = "chkDoNotShow";
            this.chkDoNotShow.UseVisualStyleBackColor = true;
            // 
            // linkVideo
            // 
            resources.ApplyResources(this.linkVideo, "linkVideo");
            this.linkVideo.Name = "linkVideo";
            // 
            // lbDescription
            // 
            resources.ApplyResources(this.lbDescription, "lbDescription");
            this.lbDescription.Name = "lbDescription";
            // 
            // pbVideoThumbnail
            // 
            resources.ApplyResources(this.pbVideoThumbnail, "pbVideoThumbnail");
            this.pbVideoThumbnail.Name = "pbVideoThumbnail";
            this.pbVideoThumbnail.TabStop = false;
            this.pbVideoThumbnail.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // VideoTutorialPopup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lbNote);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.chkDoNotShow);
            this.Controls.Add(this.linkVideo);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.pbVideoThumbnail);
            this.Name = "VideoTutorialPopup";
            ((System.ComponentModel.ISupportInitialize)(this.pbVideoThumbnail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
