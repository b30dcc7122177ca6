using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTabbedMdi;
using ElveRo.PG5.IniHandler;

namespace ElveRo.PG5.LanguageManagement
{
    /// <summary>
    /// This class manages the languages of an application.
    /// </summary>
    /// <remarks>
    /// !!! Warning !!!
    /// All languages-strings must always be Unicode !!!
    /// 
    /// IMPORTANT: Name of each window control (form as well as controls inside windows) must be unique throughout the whole application!!!
    /// 
    /// To Use:
    /// 
    /// 1. Declare the Language Manager near the top of your code
    ///     using ElveRo.PG5.LanguageManagement;
    /// 
    /// 2. Add Language Manger Class object to you window
    ///     private LanguageManager languageManager = null;
    ///     
    /// 3. Initialise the language manager the constructor of your top-level control (normally a winow or tabbed window):
    ///     InitializeComponent()     // The control-declarations of the window must have been generated already!
    ///     languageManager = new LanguageManager(this);
    ///     
    /// 4. At the end of the constructor add a call that iterates the control-tree and translates the controls accordingly:
    ///     languageManager.SetControlLanguage(this);
    ///     
    /// 5. For message boxes use the functions from languageManager, ie instead of
    ///     MessageBox.Show(this, "Default", "Test", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
    ///   use
    ///     languageManager.Show(this, "Default", "Test", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
    /// 
    /// 6. To dynamically set a control (ie create at runtime, or dynamic content, such as combobox fields, ...) use the following code, which
    ///    sets the control caption based upon its name in the .saiatext file. Control caption is set to the (english if != current lang) value named in the assembly dictionary
    ///    
    ///     myButton.Caption = languageManager.GetString("AW_DeviceManager","btSearchCPU");
    /// 
    /// 7. OPTIONAL: To add other-language strings to the message-file edit the file manually. Or load the dict in your editor of choice and do the editing!
    /// </remarks>
    public class LanguageManager
    {
        #region STATIC_Atributes

        // File storage for different language tables (.saiatext files)
        private static SortedList dictionaryList;

        // Global representation of current language
        private static string sLanguageName;

        #endregion

        // Local class members
        private IniStructure dictionary; // Root of assemblies language file
        private IniStructure baseDictionary; // Root of base language file (usually TalbeNor.saiatext)
        public bool CanCreateNewFile; // Developer flag that enables file creation

        // Class constructor
        static LanguageManager()
        {
            // Static variables
            dictionaryList = new SortedList();

            // Create base language dictionary:
            IniStructure dict = IniStructure.ReadIni(
                Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(), "TalbeNor.saiatext")
                );
            dictionaryList.Add("TalbeNor", dict);

            sLanguageName = "en";
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="Object">simply: this</param>
        public LanguageManager(Object Object)
        {
            DefaultLanguage = "en";

            // Get filename from assembly - can be overridden if filename is passed as string
            String assemblyFilename = Object is string 
                                    ? (string)Object
                                    : LanguageManager.GetLanguageFileName(Object);

            // Load local dictionary
            int iIndexOfAssemblyFile = dictionaryList.IndexOfKey(assemblyFilename);
            if (iIndexOfAssemblyFile >= 0)
            {
                dictionary = (IniStructure)dictionaryList.GetByIndex(iIndexOfAssemblyFile);
            }
            else
            {
                string sLanguageFile = Application.StartupPath + Path.DirectorySeparatorChar + assemblyFilename;
                dictionary = IniStructure.ReadIni(sLanguageFile);
                if (dictionary == null)
                { // No language file exist for this control; create emtpy dictionary
                    dictionary = new IniStructure();
                }
                dictionaryList.Add(assemblyFilename, dictionary);

            }

            // Load base-language dictionary (containing common data for all apps)
            int iIndexOfBaseFile = dictionaryList.IndexOfKey("TalbeNor");
            if (iIndexOfBaseFile >= 0)
            {
                baseDictionary = (IniStructure)dictionaryList.GetByIndex(iIndexOfBaseFile);
            }
            else
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceError, "Error : Basis dictionary not defined");
        }

        // Helper to produce a language file name from a passed in object, which is the assembly where it is located
        #region GetLanguageFileName(Object, string)

        public static string GetLanguageFileName(Object Object)
        {
            string assemblyName = Object.GetType().Assembly.ToString();
            string assemblyFilename = assemblyName.Substring(0, assemblyName.IndexOf(","));
            if (String.IsNullOrEmpty(assemblyFilename))
                return string.Empty;

            return assemblyFilename + ".saiatext";
        }

        #endregion

        // Language getter & setter
        #region Language(get,set)
        public static string Language
        {
            get { return sLanguageName; }
            set { sLanguageName = value; }
        }

        #endregion

        #region SetControlLanguage
        /// <summary>
        /// Sets all Language elements
        /// </summary>
        /// <param name="mainControl">Window / Tabbed window</param>
        /// <param name="mainFrameBar">Toolbar-object</param>
        /// <param name="dockingManager">Window-docking-pane-object</param>
        /// <param name="contextMenu">Right-click opupmenu object</param>
        public void SetControlLanguage(Control mainControl, UltraToolbarsManager mainFrameBar, UltraDockManager dockingManager, ContextMenu contextMenu)
        {
            if (mainControl == null)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceError, "Error : main control not defined");
                return;
            }

            // Check if this dictionary exists
            if (dictionary.CategoryExist(mainControl.Name))
            {
                // Update controls
                UpdateControlLanguage(mainControl, mainControl.Name);

                if (mainFrameBar != null)
                    UpdateFrameBarLanguage(mainFrameBar, mainControl.Name);

                if (dockingManager != null)
                    UpdateDockingManagerLanguage(dockingManager, mainControl.Name);

                if (contextMenu != null)
                    UpdateContextMenuLanguage(contextMenu, mainControl.Name);
            }
            else
            {
                // Create control
                CreateControlLanguage(mainControl);

                if (mainFrameBar != null)
                    CreateFrameBarLanguage(mainFrameBar, mainControl.Name);

                if (dockingManager != null)
                    CreateDockingManagerLanguage(dockingManager, mainControl.Name);

                if (contextMenu != null)
                    CreateContextMenuLanguage(contextMenu, mainControl.Name);

                if (CanCreateNewFile)
                {
                    string sLanguageFile = Application.StartupPath + Path.DirectorySeparatorChar +
                                           LanguageManager.GetLanguageFileName(mainControl);
                    IniStructure.WriteIni(dictionary, sLanguageFile, "ElveRo Controls : Language file (do not edit)");
                }
            }
        }

        /// <summary>
        /// Set Window controls language (no toolbar, or context menu)
        /// </summary>
        /// <param name="mainControl">Main Window / Tabbed Window / Form</param>
        /// <param name="dockingManager">Docking-pane-object</param>
        public void SetControlLanguage(Control mainControl, UltraDockManager dockingManager)
        {
            SetControlLanguage(mainControl, null, dockingManager, null);
        }

        /// <summary>
        /// Set Window controls language (no docking pane, or context menu)
        /// </summary>
        /// <param name="mainControl">Main Window / Tabbed Window / Form</param>
        /// <param name="mainFrameBar">Toolbar object</param>
        public void SetControlLanguage(Control mainControl, UltraToolbarsManager mainFrameBar)
        {
            SetControlLanguage(mainControl, mainFrameBar, null, null);
        }

        /// <summary>
        /// Set Window controls language (no toolbar, toolbox, docking pane, or context menu)
        /// </summary>
        /// <param name="mainControl">Main Window / Tabbed Window / Form</param>
        /// <param name="contextMenu">Right-click popup window</param>
        public void SetControlLanguage(Control mainControl, ContextMenu contextMenu)
        {
            SetControlLanguage(mainControl, null, null, contextMenu);
        }

        /// <summary>
        /// Set Window controls language without any special object types on forms.
        /// </summary>
        /// <param name="mainControl">Main Window / Tabbed Window / Form</param>
        public void SetControlLanguage(Control mainControl)
        {
            SetControlLanguage(mainControl, null, null, null);
        }

        #endregion

        #region GetMessage

        /// <summary>
        /// translates a given string 
        /// </summary>
        /// <param name="sMessage">the untranslated message</param>
        /// <returns>the translated message</returns>
        public string GetMessage(string sMessage)
        {
            string sTemp;
            if (sMessage.IndexOf('@') == 0)
            {
                if (sMessage.IndexOf("@B.") == 0)
                {
                    sTemp = GetLanguageString("Messages", sMessage.Remove(0, 3), DictionarySource.Basis);
                    if (sTemp == null)
                        sTemp = sMessage.Remove(0, 3);
                }
                else
                {
                    sTemp = GetLanguageString("Messages", sMessage.Remove(0, 1), DictionarySource.Assembly);
                    if (sTemp == null)
                        sTemp = sMessage;
                }
            }
            else
            {
                sTemp = sMessage;
            }
            return sTemp;
        }

        public XmlNode GetXmlNode(XmlNode node, string childName)
        {
            // First try to find one which has the desired language
            var childNodes = node.SelectNodes(string.Format("{0}[@lang='{1}']", childName, CurrentLanguage));
            if (childNodes.Count == 0)
            {
                return node.SelectSingleNode(childName);
            }
            else
            {
                if (childNodes.Count > 1)
                {
                    Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, "Warning : More than one node has the same language");
                }
                return childNodes[0];
            }
        }

        /// <summary>
        /// Translates a given string (from a defined category)
        /// </summary>
        /// <param name="sCategory">the category of the message</param>
        /// <param name="sMessage">the untranslated message</param>
        /// <returns>the translated message</returns>
        public string GetMessage(string sCategory, string sMessage)
        {
            string sTemp;
            if (sMessage.IndexOf("@B.") == 0)
            {
                sTemp = GetLanguageString(sCategory, sMessage.Remove(0, 3), DictionarySource.Basis);
                if (sTemp == null)
                    sTemp = sMessage.Remove(0, 3);
            }
            else
            {
                sTemp = GetLanguageString(sCategory, sMessage, DictionarySource.Assembly);
                if (sTemp == null)
                    sTemp = sMessage;
            }
            return sTemp;
        }

        /// <summary>
        /// Gets a string localized for the currently selected language.
        /// </summary>
        /// <param name="sSection">Ini file section (ie window of control category)</param>
        /// <param name="sEntry">Locale name (ie com_bt_Cancel)</param>
        /// <returns>Locale string for the currently selected language.</returns>
        public string GetString(string sSection, string sEntry)
        {
            string sString = GetLanguageString(sSection, sEntry, DictionarySource.Assembly);
            if (String.IsNullOrEmpty(sString))
            {
                return null;
            }
            return sString;
        }

        #region Show

        // Shorthand methods (0-4 params only) to simply call MessageBox.Show

        #region IWin32Window

        public DialogResult Show(IWin32Window owner, string sMessage, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon, defaultButton);
        }


        public DialogResult Show(IWin32Window owner, string sMessage, object arg, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg), GetMessage(sTitel), buttons, icon, defaultButton);
            }
            catch(Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon, defaultButton);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg1, object arg2, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg1, arg2), GetMessage(sTitel), buttons, icon, defaultButton);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon, defaultButton);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object[] args, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), args), GetMessage(sTitel), buttons, icon, defaultButton);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon, defaultButton);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon);
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg), GetMessage(sTitel), buttons, icon);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg1, object arg2, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg1, arg2), GetMessage(sTitel), buttons, icon);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon);
            }
        }


        public DialogResult Show(IWin32Window owner, string sMessage, object[] args, string sTitel, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), args), GetMessage(sTitel), buttons, icon);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons, icon);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, string sTitel, MessageBoxButtons buttons)
        {
            return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons);
        }


        public DialogResult Show(IWin32Window owner, string sMessage, object arg, string sTitel, MessageBoxButtons buttons)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg), GetMessage(sTitel), buttons);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons);
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg1, object arg2, string sTitel, MessageBoxButtons buttons)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg1, arg2), GetMessage(sTitel), buttons);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons);
            }
        }


        public DialogResult Show(IWin32Window owner, string sMessage, object[] args, string sTitel, MessageBoxButtons buttons)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), args), GetMessage(sTitel), buttons);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel), buttons); 
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, string sTitel)
        {
            return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel));
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg, string sTitel)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg), GetMessage(sTitel));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel));
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg1, object arg2, string sTitel)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg1, arg2), GetMessage(sTitel));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel));
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object[] args, string sTitel)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), args), GetMessage(sTitel));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage), GetMessage(sTitel));
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage)
        {
            return MessageBox.Show(owner, GetMessage(sMessage));
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage));
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object arg1, object arg2)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), arg1, arg2));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage));
            }
        }

        public DialogResult Show(IWin32Window owner, string sMessage, object[] args)
        {
            try
            {
                return MessageBox.Show(owner, string.Format(GetMessage(sMessage), args));
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Error in formating message ('{0}').", e.Message));
                return MessageBox.Show(owner, GetMessage(sMessage));
            }
        }

        #endregion

        #endregion

        #endregion

        #region (public) Language handling

        /// <summary>
        /// Gets the currently selected language abbreviation (2-letter, ie "en")
        /// </summary>
        public string CurrentLanguage
        {
            get { return sLanguageName; }
        }

        /// <summary>
        /// Gets / sets the default language abbrevation (2-letter, ie "en") to be used when the current language
        /// is not found in the lang dictionary.
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// Gets a list of languages such as ["en", "fr"].
        /// </summary>
        public string[] AvailableLanguages
        {
            get
            {
                ArrayList languageList = new ArrayList();
                try
                {
                    // Read and split language list
                    foreach (string sTemp in baseDictionary.GetValue("Languages", "LanguageList").Split(','))
                    {
                        // Skip empty strings (ie after last ',')
                        if (sTemp.Length == 2)
                            languageList.Add(sTemp);
                    }
                }
                catch (Exception error)
                {
                    Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, string.Format("Warning : Get language list failed ('{0}').", error.Message));
                }
                finally
                {
                    if (languageList.Count == 0)
                        languageList.Add("en"); // Default = English
                }

                return (string[])languageList.ToArray(typeof(string));
            }
        }

        #endregion

        #region (private) SetControlLanguage and (recursively) Control-Handling functions

        /// <summary>
        /// Language manager handler for Forms, ContextMenu, and Controls.
        /// 
        /// Called via (recursive) SetControlLanguage().
        /// </summary>
        /// <param name="mainControl">Form/container container to iterate through Controls[] to set Text components.</param>
        private void UpdateControlLanguage(Control mainControl, string sMainControlName)
        {
            if (String.IsNullOrEmpty(mainControl.Name))
            {
                Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, "Warning : Main control main control name not set");
                if (!(mainControl is ToolStripPanel || mainControl is MdiClient))
                    // only tool strip panels and MDI clients are processed without a name
                    return;
            }

            // Update captions based upon Name property, (converted using lang data into text)
            if (!string.IsNullOrEmpty(mainControl.Text))
            {
                string str = GetLanguageString(sMainControlName, mainControl.Name);
                if (!String.IsNullOrEmpty(str))
                    mainControl.Text = str;
            }

            // Update main menu items
            if (mainControl is Form)
                if(((Form)mainControl).Menu != null)
                    UpdateMainMenu(((Form)mainControl).Menu, sMainControlName);

            // Update context menu items
            if(mainControl.ContextMenu != null)
                UpdateContextMenu(mainControl, sMainControlName);

            // Update context menu strip items
            if (mainControl.ContextMenuStrip != null)
                UpdateContextMenuStrip(mainControl, sMainControlName);

            if (mainControl is ToolStrip)
            {
                foreach (ToolStripItem tsi in ((ToolStrip)mainControl).Items)
                {
                    if (tsi is ToolStripButton)
                    {
                        if (tsi.Name == "btErrors" || tsi.Name == "btWarnings" || tsi.Name == "btMessages")
                        {
                            string[] s = tsi.Text.Split(' ');
                            tsi.Text = String.Format("{0} {1}", s[0], GetLanguageString(sMainControlName, tsi.Name));
                        }
                        else
                        {
                            string str = GetLanguageString(sMainControlName, tsi.Name);
                            if (!string.IsNullOrEmpty(str))
                                tsi.Text = str;
                        }
                    }

                    if (tsi is ToolStripLabel)
                    {
                        string str = GetLanguageString(sMainControlName, tsi.Name);
                        if (!string.IsNullOrEmpty(str))
                            tsi.Text = str;
                    }

                    if (tsi is ToolStripMenuItem)
                    {
                        string str = GetLanguageString(sMainControlName, tsi.Name);
                        if (!string.IsNullOrEmpty(str))
                            tsi.Text = str;
                        iterateThroughItems(sMainControlName, tsi as ToolStripMenuItem);
                    }

                    if (tsi is ToolStripDropDownButton)
                    {
                        string str = GetLanguageString(sMainControlName, tsi.Name);
                        if (!string.IsNullOrEmpty(str))
                            tsi.Text = str;
                        foreach (ToolStripItem btndd in ((ToolStripDropDownButton)tsi).DropDownItems)
                        {
                            string languageText = GetLanguageString(sMainControlName, btndd.Name);
                            if (!string.IsNullOrEmpty(languageText))
                                btndd.Text = languageText;
                        }
                    }

                    if (tsi is ToolStripSplitButton)
                    {
                        string str = GetLanguageString(sMainControlName, tsi.Name);
                        if (!string.IsNullOrEmpty(str))
                            tsi.Text = str;
                        foreach (ToolStripItem tsb in ((ToolStripSplitButton)tsi).DropDownItems)
                        {
                            string languageText = GetLanguageString(sMainControlName, tsb.Name);
                            if (!string.IsNullOrEmpty(languageText))
                                tsb.Text = languageText;
                        }
                    }
                }
            }
            else
                // Recursively iterate through child control list
                foreach (Control ctrl in mainControl.Controls)
                {
                    // Skip userControls, as their UpdateControlLanguage will be called by their containing form, ...
                    if (!(ctrl is UserControl))
                        UpdateControlLanguage(ctrl, sMainControlName);
                }
        }

        private void iterateThroughItems(string sMainControlName, ToolStripMenuItem tsb)
        {
            if (tsb.DropDownItems.Count >= 1)
            {
                foreach (ToolStripItem tsm in tsb.DropDownItems)
                {
                    string sText = GetLanguageString(sMainControlName, tsm.Name);
                    if (!String.IsNullOrEmpty(sText))
                        tsm.Text = sText;
                    ToolStripMenuItem tsm0 = tsm as ToolStripMenuItem;
                    if (tsm0 != null)
                        iterateThroughItems(sMainControlName, tsm0);
                }
            }
        }

        // Iterates through a collection of toolstrip items
        private void UpdateContextMenuStrip(Control mainControl, string sMainControlName)
        {
            foreach (ToolStripItem tsi in mainControl.ContextMenuStrip.Items)
            {
                if ((tsi.DisplayStyle == ToolStripItemDisplayStyle.Text) ||
                (tsi.DisplayStyle == ToolStripItemDisplayStyle.ImageAndText))
                    if (!string.IsNullOrEmpty(tsi.Text))
                    {
                        string str = GetLanguageString(sMainControlName, tsi.Name);
                        if (!string.IsNullOrEmpty(str))
                            tsi.Text = str;
                    }
            }
        }

        /// <summary>
        /// Language manager handler for Main Menus (not implemented).
        /// 
        /// Called via (recursive) SetControlLanguage().
        /// </summary>
        private void UpdateMainMenu(MainMenu mainMenu, string sMainControlName)
        {
            Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, "Warning : Translation not implemented for mainMenu");
        }


        /// <summary>
        /// Language manager handler for Toolbars
        /// 
        /// Called via (recursive) SetControlLanguage().
        /// </summary>
        /// <param name="mainFrameBar">Toolbar-object</param>
        private void UpdateFrameBarLanguage(UltraToolbarsManager mainFrameBar, string sMainControlName)
        {
            foreach (UltraToolbar toolBar in mainFrameBar.Toolbars)
            {
                string toolBarKey = toolBar.Key + "TOOLBARTEXT";
                string sTemp = GetLanguageString(sMainControlName, toolBarKey);
                if (!(string.IsNullOrEmpty(sTemp)) && (toolBar.Text != sTemp))
                    toolBar.Text = sTemp;
            }
            // Update tool captions and tooltips
            foreach (ToolBase tool in mainFrameBar.Tools)
            {
                string toolKey = tool.Key;
                string sTemp = GetLanguageString(sMainControlName, toolKey);
                if (!(string.IsNullOrEmpty(sTemp)) && (tool.SharedProps.Caption != sTemp))
                    tool.SharedProps.Caption = sTemp;
                if (!string.IsNullOrEmpty(tool.SharedProps.ToolTipText))
                {
                    sTemp = GetLanguageString(sMainControlName, toolKey + "TOOLTIP");
                    if (!(string.IsNullOrEmpty(sTemp)) && (tool.SharedProps.ToolTipText != sTemp))
                        tool.SharedProps.ToolTipText = sTemp;
                }
            }
        }

        /// <summary>
        /// Language manager handler for Docking manager.
        /// 
        /// Called via (recursive) SetControlLanguage().
        /// </summary>
        /// <param name="dockingManager">Window-docking-pane-object</param>
        private void UpdateDockingManagerLanguage(UltraDockManager dockingManager, string sMainControlName)
        {
            foreach (DockableControlPane pane in dockingManager.ControlPanes)
            {
                Control control = pane.Control;
                if (control != null)
                {
                    string sTemp = GetLanguageString(sMainControlName, control.Name + "DOCKLABEL");
                    if (!(string.IsNullOrEmpty(sTemp)) && (pane.Text != sTemp))
                        pane.Text = sTemp;
                }
            }

            // the translation for the MdiListCaption
            string mdiListCaptionText = GetLanguageString(sMainControlName, "MdiListCaption");
            dockingManager.NavigatorSettings.MdiListCaption = string.IsNullOrEmpty(mdiListCaptionText) ? "Files" : mdiListCaptionText; // Some default text if no entry found

            // the translation for the PaneListCaption
            string paneListCaptionText = GetLanguageString(sMainControlName, "PaneListCaption");
            dockingManager.NavigatorSettings.PaneListCaption = string.IsNullOrEmpty(paneListCaptionText) ? "Windows" : paneListCaptionText; // Some default text if no entry found

            var category = "UltraWinDock";
            var customizer = Infragistics.Win.UltraWinDock.Resources.Customizer;
            SetCustomizedString(customizer, category, "ContextMenuAutoHide");
            SetCustomizedString(customizer, category, "ContextMenuDockable");
            SetCustomizedString(customizer, category, "ContextMenuFloating");
            SetCustomizedString(customizer, category, "ContextMenuHide");
            SetCustomizedString(customizer, category, "PaneButtonToolTipMaximize");
            SetCustomizedString(customizer, category, "PaneButtonToolTipMenu");
            SetCustomizedString(customizer, category, "PaneButtonToolTipMinimize");
            SetCustomizedString(customizer, category, "PaneButtonToolTipPin");
            SetCustomizedString(customizer, category, "PaneButtonToolTipUnpin");
            SetCustomizedString(customizer, category, "PaneButtonToolTipClose");

        }

        protected void SetCustomizedString(ResourceCustomizer customizer, string category, string id)
        {
            var source = DictionarySource.Basis;
            string text = GetLanguageString(category, id, source);
            if (!string.IsNullOrEmpty(text))
            {
                customizer.SetCustomizedString(id, text);
            }
        }

        public void SetControlLanguage(UltraTabbedMdiManager tabbedMdiManager)
        {
            var category = "UltraTabbedMdiManager";
            var customizer = Infragistics.Win.UltraWinTabbedMdi.Resources.Customizer;
            SetCustomizedString(customizer, category, "MenuItemCancel");
            SetCustomizedString(customizer, category, "MenuItemClose");
            SetCustomizedString(customizer, category, "MenuItemMaximize");
            SetCustomizedString(customizer, category, "MenuItemMoveToNextGroup");
            SetCustomizedString(customizer, category, "MenuItemMoveToPreviousGroup");
            SetCustomizedString(customizer, category, "MenuItemNewHorizontalGroup");
            SetCustomizedString(customizer, category, "MenuItemNewVerticalGroup");
        }

        /// <summary>
        /// Language manager handler for ContextMenu
        /// 
        /// Called via (recursive) SetControlLanguage().
        /// </summary>
        /// <param name="mainControl">Control owning the context menu</param>
        private void UpdateContextMenu(Control mainControl, string sMainControlName)
        {
            UpdateContextMenuLanguage(mainControl.ContextMenu, sMainControlName);
        }

        // Context menu handler
        private void UpdateContextMenuLanguage(ContextMenu contextMenu, string sMainControlName)
        {
            foreach (MenuItem item in contextMenu.MenuItems)
            {
				if ( item.Text == "-" )
					// don't translate separators
					continue;
                string xamlKey = sMainControlName + "_CM_" + item.Index.ToString();
                string sText = GetLanguageString(sMainControlName, xamlKey);
                if (!string.IsNullOrEmpty(sText))
                {
                    item.Text = sText;
                }
            }
        }

        /// <summary>
        /// Reads the value for a given category and text ID from the language configuration file.
        /// </summary>
        /// <param name="sCategory">The category the text belongs to</param>
        /// <param name="sKey">The ID of the text</param>
        /// <returns>The translated text for the current language setting.</returns>
        private string GetLanguageString(string sCategory, string sKey, DictionarySource source)
        {
            switch (source)
            {
                case DictionarySource.Basis:
                    return GetTextEntry(baseDictionary, sCategory, sKey);

                case DictionarySource.Assembly:
                    return GetTextEntry(dictionary, sCategory, sKey);

                case DictionarySource.BasisAndAssembly:
                    return GetTextEntry(dictionary, sCategory, sKey) ?? GetTextEntry(baseDictionary, sCategory, sKey);

                default:
                    return GetTextEntry(dictionary, sCategory, sKey);
            }
        }

        private string GetTextEntry(IniStructure dict, string category, string keyText)
        {
            if (dict == null || keyText == null)
                return null;

            // Check forms dictionary
            string semanticEntry = string.Format("{0}.{1}", keyText, sLanguageName);
            var text = dict.GetValue(category, semanticEntry);

            if (String.IsNullOrEmpty(text))
            {
                semanticEntry = string.Format("{0}.{1}", keyText, DefaultLanguage);
                text = dict.GetValue(category, semanticEntry);

                if (String.IsNullOrEmpty(text))
                    return null;
            }

            // String post-processing
            if (text.Contains("\\r"))
                text = text.Replace("\\r", "");
            text = text.Replace("\\n", "\n");
            return text.Trim();
        }

        /// <summary>
        /// Gets the translated message for an error code.
        /// </summary>
        /// <param name="ID">The error code</param>
        /// <returns>The translated error message, or null if none is found.</returns>
        public string GetErrorMessage(string ID)
        {
            return GetLanguageString("ErrorCodes", ID);
        }

        // Looks up the text in the assembly dictionary first, then in the base dictionary
        private string GetLanguageString(string sCategory, string sKey)
        {
            return GetLanguageString(sCategory, sKey, DictionarySource.BasisAndAssembly);
        }

        #endregion

        #region (private) Language entry creation

        /// <summary>
        /// Adds the English text of a key to the assembly dictionary, unless it already exists.
        /// </summary>
        private void SetLanguageString(string sCategory, string sKey, string sValue)
        {
            // String pre-processing
            if (sValue.Contains("\r"))
                sValue = sValue.Replace("\r", "");
            sValue = sValue.Replace("\n", "\\n");

            string semanticEntry = sKey + ".en";
            if (dictionary.GetValue(sCategory, semanticEntry) == null)
                dictionary.AddValue(sCategory, semanticEntry, sValue);
        }

        // Creates the category of the main control and fills it with the texts of all its controls
        private void CreateControlLanguage(Control mainControl)
        {
            dictionary.AddCategory(mainControl.Name);
            SetLanguageString(mainControl.Name, mainControl.Name, mainControl.Text);
            CreateControlEntry(mainControl, mainControl.Name);
        }

        // Recursively adds the texts of a control and its children
        private void CreateControlEntry(Control mainControl, string sMainControlName)
        {
            if (!string.IsNullOrEmpty(mainControl.Text) && !string.IsNullOrEmpty(mainControl.Name))
                SetLanguageString(sMainControlName, mainControl.Name, mainControl.Text);

            // Main menu items
            if (mainControl is Form)
                if (((Form)mainControl).Menu != null)
                    CreateMainMenuEntries(((Form)mainControl).Menu, sMainControlName);

            // Context menu items
            if (mainControl.ContextMenu != null)
                CreateContextMenuEntries(mainControl, sMainControlName);

            // Context menu strip items
            if (mainControl.ContextMenuStrip != null)
                CreateContextMenuStripLanguage(mainControl.ContextMenuStrip, sMainControlName);

            foreach (Control ctrl in mainControl.Controls)
                CreateControlEntry(ctrl, sMainControlName);
        }

        private void CreateMainMenuEntries(MainMenu mainMenu, string sMainControlName)
        {
            Trace.WriteLineIf(LM_Global.LanguageManagerSwitch.TraceWarning, "Warning : Translation not implemented for mainMenu");
        }

        // Adds the toolbar texts, tool captions and tooltips
        private void CreateFrameBarLanguage(UltraToolbarsManager mainFrameBar, string sMainControlName)
        {
            foreach (UltraToolbar toolBar in mainFrameBar.Toolbars)
            {
                if (!string.IsNullOrEmpty(toolBar.Text))
                    SetLanguageString(sMainControlName, toolBar.Key + "TOOLBARTEXT", toolBar.Text);
            }

            foreach (ToolBase tool in mainFrameBar.Tools)
            {
                if (!string.IsNullOrEmpty(tool.SharedProps.Caption))
                    SetLanguageString(sMainControlName, tool.Key, tool.SharedProps.Caption);
                if (!string.IsNullOrEmpty(tool.SharedProps.ToolTipText))
                    SetLanguageString(sMainControlName, tool.Key + "TOOLTIP", tool.SharedProps.ToolTipText);
            }
        }

        private void CreateDockingManagerLanguage(UltraDockManager dockingManager, string sMainControlName)
        {
        }

        private void CreateContextMenuEntries(Control mainControl, string sMainControlName)
        {
            CreateContextMenuLanguage(mainControl.ContextMenu, sMainControlName);
        }

        private void CreateContextMenuLanguage(ContextMenu contextMenu, string sMainControlName)
        {
            if (contextMenu == null)
                return;

            foreach (MenuItem item in contextMenu.MenuItems)
            {
                string xamlKey = sMainControlName + "_CM_" + item.Index.ToString();
                SetLanguageString(sMainControlName, xamlKey, item.Text);
            }
        }

        private void CreateContextMenuStripLanguage(ContextMenuStrip contextMenuStrip, string sMainControlName)
        {
            if (contextMenuStrip == null)
                return;

            foreach (ToolStripItem tsi in contextMenuStrip.Items)
            {
                if ((tsi.DisplayStyle == ToolStripItemDisplayStyle.Text) ||
                (tsi.DisplayStyle == ToolStripItemDisplayStyle.ImageAndText))
                    SetLanguageString(sMainControlName, tsi.Name, tsi.Text);
            }
        }

        #endregion

    }
}
