using System;
using System.Windows.Forms;

namespace EasyUpdate
{
  /// <summary>
  /// Asks for the service key and the web password and writes them back into the options on OK.
  /// </summary>
  public partial class AuthDialogSk : Form
  {
    private readonly Options m_options;

    public AuthDialogSk(Options options)
    {
      InitializeComponent();
      m_options = options;
      this.tbServiceKey.Text = options.ServiceKey;
      this.tbWebPassword.Text = options.WebServerPassword;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      m_options.ServiceKey = this.tbServiceKey.Text;
      m_options.WebServerPassword = this.tbWebPassword.Text;
    }
  }
}
