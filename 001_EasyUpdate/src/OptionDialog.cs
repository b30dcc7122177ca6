using System.Windows.Forms;

namespace EasyUpdate
{
  /// <summary>
  /// Edits the package options in a property grid. The grid changes the options directly; the
  /// caller keeps a clone to restore on Cancel.
  /// </summary>
  public partial class OptionDialog : Form
  {
    public OptionDialog(Options options)
    {
      InitializeComponent();
      this.propertyGrid.SelectedObject = options;
    }
  }
}
