/*
 * Shows a serial connection's settings in read-only text boxes; UpdateComPortSettings writes each
 * value as text, or blanks every box when given null.
 */
using System.Windows.Forms;

namespace IXNODEX.Com.GUI
{
  public partial class SerialComPortControl : UserControl
  {
    public SerialComPortControl()
    {
      InitializeComponent();
    }

    public void UpdateComPortSettings(SerialComPortSettings comSettings)
    {
      // Null clears all six boxes instead of throwing, so passing null resets the panel.
      if (comSettings == null)
      {
        tbPort.Text = "";
        tbBaud.Text = "";
        tbDataBits.Text = "";
        tbStopBits.Text = "";
        tbParity.Text = "";
        tbHandshake.Text = "";
      }
      else
      {
        tbPort.Text = comSettings.PortString;
        // Values other than the port string appear as their ToString text.
        tbBaud.Text = comSettings.BaudRate.ToString();
        tbDataBits.Text = comSettings.DataBits.ToString();
        tbStopBits.Text = comSettings.StopBits.ToString();
        tbParity.Text = comSettings.Parity.ToString();
        tbHandshake.Text = comSettings.Handshake.ToString();
      }
    }
  }
}
