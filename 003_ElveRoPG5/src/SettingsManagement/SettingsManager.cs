/*
 * Keeps one application's settings as an XML PropertyList element in static state shared by all
 * callers. Init names the file after the calling object's assembly, with a .saiaopt extension, in
 * the user's local application data folder. When that file is missing or unreadable, or its
 * version differs from the embedded default, the default is read from assembly resources and
 * written out. Init must succeed before Read or Edit calls, since those use the element and path
 * it stores. Edit calls save the whole document unless asked not to.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;

namespace ElveRo.PG5.SettingsManagement
{
    #region SettingsManager
    public static class SettingsManager
    {
        /// <summary>
        /// The Settings/PropertyList element of the loaded document; it is written by
        /// GetSettingsNodeFromDocument through its out parameter and stays null until Init
        /// succeeds.
        /// </summary>
        static XmlElement xSettings;
        /// <summary>
        /// Full path of the user settings file, filled during Init and reused by every save.
        /// </summary>
        static string sSettingsFilePath;

        static public TraceSwitch SettingsManagerSwitch = new TraceSwitch("SettingsManagerSwitch","Settings manager trace switch");

        #region static public methodes
        static public bool Init(object Object, string sApplicationRootNamespace)
        {
            return LoadXmlSettingNode(Object, sApplicationRootNamespace, false);
        }

        /// <summary>
        /// With bCheckVersion true, an existing file whose version attribute differs from the
        /// embedded default's is overwritten by that default.
        /// </summary>
        static public bool Init(object Object, string sApplicationRootNamespace, bool bCheckVersion)
        {
            return LoadXmlSettingNode(Object, sApplicationRootNamespace, bCheckVersion);
        }

        static public string Read(string sName)
        {
            // xPropertiesRoot is static on PropTool, so every accessor sets it to this element
            // before each use.
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            return PG5.XMLTools.PropTool.GetPropertyValueString(sName);
        }

        static public Size ReadSize(string sName)
        {
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            uint[] ip = PG5.XMLTools.PropTool.GetPropertyValueUintPair(sName);
            // When the pair lookup returns null the result is a 0 by 0 Size.
            if (ip != null)
                return new Size((int)ip[0], (int)ip[1]);
            else
                return new Size(0, 0);
        }

        static public bool ReadBool(string sName)
        {
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            // Only the exact string "1" is true; "0" and any other returned value read as false.
            if (PG5.XMLTools.PropTool.GetPropertyValueString(sName) == "1")
                return true;
            else
                return false;
        }

        static public bool Edit(string sName, string sValue)
        {
            return Edit(sName, sValue, true);
        }

        /// <summary>
        /// With bSave false the value changes only in memory and true is returned; it reaches the
        /// file with the next Edit call that saves.
        /// </summary>
        static public bool Edit(string sName, string sValue, bool bSave)
        {
            bool bRet;
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            PG5.XMLTools.PropTool.SetPropertyValueString(sName, sValue);
            if (bSave == false)
                bRet = true;
            else
                bRet = SaveXmlSettingDocument();
            return bRet;
        }

        static public bool EditSize(string sName, Size value)
        {
            return EditSize(sName, value, true);
        }

        static public bool EditSize(string sName, Size value, bool bSave)
        {
            bool bRet;
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            // Stored as width and height joined by a comma, so 800 by 600 becomes "800,600".
            PG5.XMLTools.PropTool.SetPropertyValueString(sName, string.Format("{0},{1}", value.Width, value.Height));
            if (bSave == false)
                bRet = true;
            else
                bRet = SaveXmlSettingDocument();
            return bRet;
        }

        static public bool EditBool(string sName, bool bValue)
        {
            return EditBool(sName, bValue, true);
        }

        static public bool EditBool(string sName, bool bValue, bool bSave)
        {
            bool bRet;
            ElveRo.PG5.XMLTools.PropTool.xPropertiesRoot = xSettings;
            // Written as "1" or "0" to match ReadBool, which treats only "1" as true.
            PG5.XMLTools.PropTool.SetPropertyValueString(sName, bValue ? "1" : "0");
            if (bSave == false)
                bRet = true;
            else
                bRet = SaveXmlSettingDocument();
            return bRet;
        }
        #endregion

        #region inner methodes
        static private bool LoadXmlSettingNode(object Object, string sApplicationRootNamespace, bool bCheckVersion)
        {
            string sAssemblyName;
            Assembly assembly;
            // The out argument is the static sSettingsFilePath field, so the path is stored for
            // later saves even if loading fails afterwards.
            if (GetResourcesInfosFromObject(Object, out sSettingsFilePath, out sAssemblyName, out assembly) == false)
                return false;

            // The Xml setting doc
            if (File.Exists(sSettingsFilePath))
            {
                if (bCheckVersion == true)
                {
                    XmlDocument xDocSettings;
                    // An unreadable file is replaced with the embedded default, as when no file
                    // exists.
                    if (GetXmlDocumentFromFile(sSettingsFilePath, out xDocSettings) == false)
                        return GetAndStoreSettingsFromResources(sApplicationRootNamespace, sSettingsFilePath, sAssemblyName, assembly);

                    string sOldVersion;
                    GetSettingsVersionFromDocument(xDocSettings, out sOldVersion);

                    XmlDocument xDocFromResources;
                    GetXmlDocFromAssemblyResources(sApplicationRootNamespace, assembly, sAssemblyName, out xDocFromResources);

                    string sVersion;
                    GetSettingsVersionFromDocument(xDocFromResources, out sVersion);

                    // Equal version attributes keep the user's file. Otherwise the embedded
                    // default overwrites the file and its values are used, so earlier edits are
                    // dropped. Versions are compared as exact strings, so any textual difference
                    // counts as a new version.
                    if (sOldVersion == sVersion)
                        return GetSettingsNodeFromDocument(xDocSettings, out xSettings);
                    else
                    {
                        if (SaveSettingsDocumentInFile(sSettingsFilePath, xDocFromResources) == false)
                            return false;
                        return GetSettingsNodeFromDocument(xDocFromResources, out xSettings);
                    }
                }
                else
                {
                    XmlDocument doc;
                    if (GetXmlDocumentFromFile(sSettingsFilePath, out doc) == true)
                    {
                        return GetSettingsNodeFromDocument(doc, out xSettings);
                    }
                    else
                        return GetAndStoreSettingsFromResources(sApplicationRootNamespace, sSettingsFilePath, sAssemblyName, assembly);
                }
            }
            else
                return GetAndStoreSettingsFromResources(sApplicationRootNamespace, sSettingsFilePath, sAssemblyName, assembly);
        }

        /// <summary>
        /// Reads the default settings from resources, writes them to the user file and takes their
        /// PropertyList. A failure at any step returns false, and a failed write stops loading even
        /// though the default document was read.
        /// </summary>
        static private bool GetAndStoreSettingsFromResources(string sApplicationRootNamespace, string sSettingsFilePath, 
                                                            string sAssemblyName, Assembly assembly)
        {
            XmlDocument xDocFromResources;
            if (GetXmlDocFromAssemblyResources(sApplicationRootNamespace, assembly, sAssemblyName, out xDocFromResources) == false)
                return false;
            if (SaveSettingsDocumentInFile(sSettingsFilePath, xDocFromResources) == false)
                return false;
            if (GetSettingsNodeFromDocument(xDocFromResources,out xSettings)==false)
                return false;
            return true;
        }

        static private bool SaveSettingsDocumentInFile(string sSettingsFilePath, XmlDocument xSettingsDoc)
        {
            try
            {
                // The parent folder is created first because XmlDocument.Save does not create
                // missing directories.
                DirectoryInfo dirInfo = System.IO.Directory.GetParent(sSettingsFilePath);
                if (dirInfo.Exists == false)
                    System.IO.Directory.CreateDirectory(dirInfo.FullName);
                xSettingsDoc.Save(sSettingsFilePath);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to store the settings file in '{0}' ('{1}').", sSettingsFilePath, ex.Message));
                return false;
            }
            return true;
        }

        static private bool GetResourcesInfosFromObject(object Object, out string sSettingsFilePath, out string sAssemblyName, out Assembly assembly)
        {
            assembly = null;
            try
            {
                assembly = Object.GetType().Assembly;
                string sName = assembly.FullName;
                // FullName starts with the simple name followed by a comma, so "Demo.Lib,
                // Version=..., Culture=..." yields "Demo.Lib" and the file Demo.Lib.saiaopt. A
                // null Object throws here and is reported as false.
                int i = sName.IndexOf(",");
                sAssemblyName = sName.Substring(0, i);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to get assembly name ('{0}').", ex.Message));
                sSettingsFilePath = String.Empty;
                sAssemblyName = String.Empty;
                return false;
            }
            sSettingsFilePath = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), sAssemblyName + ".saiaopt");
            return true;
        }

        static private bool GetXmlDocumentFromFile(string sSettingsFilePath, out XmlDocument xDoc)
        {
            // Create the secur setting
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD processing is refused, external resolution is turned off and entity expansion is
            // capped at 6000 characters; any load failure returns false so the caller falls back
            // to the embedded default.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.MaxCharactersFromEntities = 6000;

            xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            
            try
            {
                using (XmlReader reader = XmlReader.Create(sSettingsFilePath, settings))
                    xDoc.Load(reader);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to store the settings file in '{0}' ('{1}').", sSettingsFilePath, ex.Message));
                return false;
            }
            return true;
        }

        static private bool GetXmlDocFromAssemblyResources(string sApplicationRootNamespace, Assembly assembly, string sAssemblyName, out XmlDocument xDocFromResources)
        {
            // Create the secur setting
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.MaxCharactersFromEntities = 6000;

            xDocFromResources = new XmlDocument();
            xDocFromResources.XmlResolver = null;
            
            Stream streamSettings;
            try
            {
                // The resource name joins the root namespace, the assembly name and the extension:
                // "Root.Ns" and "Demo.Lib" give "Root.Ns.Demo.Lib.saiaopt". A missing resource
                // yields a null stream rather than an exception, hence the separate check below.
                streamSettings = assembly.GetManifestResourceStream(String.Format("{0}.{1}.saiaopt", sApplicationRootNamespace, sAssemblyName));
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to get settings file in assembly resources ('{0}').", ex.Message));
                return false;
            }
            if (streamSettings == null)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, "Error: unable to get settings file in assembly resources.");
                return false;
            }
            try
            {
                using (XmlReader reader = XmlReader.Create(streamSettings, settings))
                    xDocFromResources.Load(reader);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to load the xml settings document from resources ('{0}').", ex.Message));
                return false;
            }
            return true;
        }

        static private bool GetSettingsNodeFromDocument(XmlDocument xDocSettings, out XmlElement xSettings)
        {
            // The path is relative to the document, so the root element must be Settings with a
            // PropertyList child, and the first such child is used. On failure the out value is
            // null.
            xSettings = (XmlElement)xDocSettings.SelectSingleNode("Settings/PropertyList");
            if (xSettings == null)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, "Error: unable to get the Xml settings node.");
                return false;
            }
            return true;
        }

        static private bool GetSettingsVersionFromDocument(XmlDocument xDocSettings, out string sVersion)
        {
            sVersion = String.Empty;
            XmlNode xSettingsNode = xDocSettings.SelectSingleNode("Settings");
            if (xSettingsNode == null)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, "Error: unable to get the Xml settings node.");
                return false;
            }
            XmlElement xSettingsElement = (XmlElement)xSettingsNode;
            sVersion = xSettingsElement.GetAttribute("version");
            return true;
        }

        static private bool SaveXmlSettingDocument()
        {
            // Saves the whole document that owns the settings element to the path stored by Init;
            // this needs a successful Init, since both xSettings and the path come from it.
            XmlDocument xSettingsDoc = xSettings.OwnerDocument;
            if (xSettingsDoc == null)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, "Error: unable to get the Xml settings document from node.");
                return false;
            }

            try
            {
                xSettingsDoc.Save(sSettingsFilePath);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(SettingsManagerSwitch.TraceError, String.Format("Error: unable to save the Xml settings document into '{0} ('{1}').", sSettingsFilePath, ex.Message));
                return false;
            }
            return true;
        }
        #endregion
    }
    #endregion
}
