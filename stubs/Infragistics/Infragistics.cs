// Stand-in for the commercial Infragistics WinForms toolkit (toolbars, dock and tabbed-MDI managers,
// their resource customizers). Only the members LanguageManager calls; compiled into TalbeNor so
// that the assembly loads and reflects without the toolkit. Nothing here draws a toolbar or a pane.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Shared
{
    /// <summary>Strings a program puts in place of the toolkit's own texts, by resource id.</summary>
    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void SetCustomizedString(string id, string text)
        {
            strings[id] = text;
        }
    }
}

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbarsManager
    {
        public List<UltraToolbar> Toolbars { get; } = new List<UltraToolbar>();
        public List<ToolBase> Tools { get; } = new List<ToolBase>();
    }

    public class UltraToolbar
    {
        public UltraToolbar(string key) { Key = key; }
        public string Key { get; }
        public string Text { get; set; }
    }

    public class ToolBase
    {
        public ToolBase(string key) { Key = key; }
        public string Key { get; }
        public SharedProps SharedProps { get; } = new SharedProps();
    }

    public class SharedProps
    {
        public string Caption { get; set; }
        public string ToolTipText { get; set; }
    }
}

namespace Infragistics.Win.UltraWinDock
{
    public class UltraDockManager
    {
        public List<DockableControlPane> ControlPanes { get; } = new List<DockableControlPane>();
        public NavigatorSettings NavigatorSettings { get; } = new NavigatorSettings();
    }

    public class NavigatorSettings
    {
        public string MdiListCaption { get; set; }
        public string PaneListCaption { get; set; }
    }

    public class DockableControlPane
    {
        public DockableControlPane(Control control) { Control = control; }
        public Control Control { get; }
        public string Text { get; set; }
    }

    public static class Resources
    {
        public static Infragistics.Shared.ResourceCustomizer Customizer { get; } = new Infragistics.Shared.ResourceCustomizer();
    }
}

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class UltraTabbedMdiManager
    {
    }

    public static class Resources
    {
        public static Infragistics.Shared.ResourceCustomizer Customizer { get; } = new Infragistics.Shared.ResourceCustomizer();
    }
}
