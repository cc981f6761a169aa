using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// A resizable window that shows one image, scaled to fit and keeping its aspect ratio.
    /// </summary>
    public class FormImagePreviewer : Form
    {
        private readonly PictureBox _pictureBox;

        public FormImagePreviewer()
        {
            _pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            Controls.Add(_pictureBox);
            Text = "Image preview";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The image shown. The caller keeps ownership; the form does not dispose it.
        /// </summary>
        public Image Image
        {
            get { return _pictureBox.Image; }
            set { _pictureBox.Image = value; }
        }
    }
}
