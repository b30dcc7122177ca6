using System;
using System.Windows.Forms;

namespace EasyUpdate
{
  /// <summary>
  /// Asks for the password of an encrypted package; psw holds it after OK. On a second try the
  /// dialog says that the last password was wrong.
  /// </summary>
  public partial class PasswordDlg : Form
  {
    public string psw;

    public PasswordDlg(bool secondTime, string previousPwd)
    {
      InitializeComponent();
      if (secondTime)
        this.lblPrompt.Text = "Wrong password. Please enter the package password again:";
      this.tbPassword.Text = previousPwd ?? string.Empty;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      psw = this.tbPassword.Text;
    }
  }
}
