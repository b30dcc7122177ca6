using System;
using System.Windows.Forms;

namespace EasyUpdate
{
  /// <summary>
  /// Asks for the FTP user, FTP password and web password (factory mode) and writes them back
  /// into the options on OK.
  /// </summary>
  public partial class AuthDialog : Form
  {
    private readonly Options m_options;

    public AuthDialog(Options options)
    {
      InitializeComponent();
      m_options = options;
      this.tbFtpUser.Text = options.FtpUser;
      this.tbFtpPassword.Text = options.FtpPassword;
      this.tbWebPassword.Text = options.WebServerPassword;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      m_options.FtpUser = this.tbFtpUser.Text;
      m_options.FtpPassword = this.tbFtpPassword.Text;
      m_options.WebServerPassword = this.tbWebPassword.Text;
    }
  }
}
