/*
 * Fills the about dialog from the running assembly: the title from the application name, the
 * version from the assembly name, and the other labels from assembly attributes through one
 * generic lookup.
 */
using System.Reflection;
using System.Windows.Forms;

namespace EasyUpdate
{
  /// <summary>
  /// About box filled from the assembly attributes.
  /// </summary>
  partial class AboutBox1 : Form
  {
    public AboutBox1()
    {
      InitializeComponent();
      var assembly = Assembly.GetExecutingAssembly();
      this.Text = "About " + Program.AppName;
      this.lblProduct.Text = Attribute<AssemblyProductAttribute>(assembly, a => a.Product);
      this.lblVersion.Text = "Version " + assembly.GetName().Version;
      this.lblCopyright.Text = Attribute<AssemblyCopyrightAttribute>(assembly, a => a.Copyright);
      this.lblCompany.Text = Attribute<AssemblyCompanyAttribute>(assembly, a => a.Company);
      this.tbDescription.Text = Attribute<AssemblyDescriptionAttribute>(assembly, a => a.Description);
    }

    private static string Attribute<T>(Assembly assembly, System.Func<T, string> value) where T : System.Attribute
    {
      var attributes = assembly.GetCustomAttributes(typeof(T), false);
      // Only the first attribute of type T is read; an assembly without one shows an empty string.
      return attributes.Length == 0 ? string.Empty : value((T)attributes[0]);
    }
  }
}
