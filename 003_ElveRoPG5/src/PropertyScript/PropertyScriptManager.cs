/*
 * Turns the script content of a PropertyList element into a compiled assembly and runs its
 * validation or notification method. Name is copied to the source builder, compiler and runner at
 * each setup, so it should be set before CheckScript or SetScript. CheckScript reports failures as
 * exceptions, while SetScript only traces them and clears ReadyToRun. Until a setup has produced
 * an assembly, the Run methods return null or false.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.PropertyScript
{
    public class PropertyScriptManager
    {
        /// <summary>
        /// Becomes true only when a setup gets a non-null assembly; only a failing SetScript sets
        /// it back to false.
        /// </summary>
        private bool bReadyToRun;
        private PropertyScritpRunner runner;
        private string sName;

        public PropertyScriptManager()
        {
            runner = new PropertyScritpRunner();
            sName = string.Empty;
        }

        public void CheckScript(XmlElement xPropertyList)
        {
            SetCheckScript(xPropertyList, true);
        }

        public void SetScript(XmlElement xPropertyList)
        {
            SetCheckScript(xPropertyList, false);
        }

        /// <summary>
        /// The check flag selects three things: whether the root name is tested, whether
        /// compiler.Check or Compile is used, and whether errors are thrown or traced. Empty
        /// generated source leaves the runner and the ready flag unchanged.
        /// </summary>
        private void SetCheckScript(XmlElement xPropertyList, bool check)
        {
            if (check)
            {
                if (xPropertyList.Name != "PropertyList")
                    throw new Exception("Tag not a PropertyList");
            }
            PropertyScriptSourceBuilder builder = new PropertyScriptSourceBuilder();
            PropertyScriptCompiler compiler = new PropertyScriptCompiler();
            builder.Name = sName;
            compiler.Name = sName;
            runner.Name = sName;

            try
            {
                string sSourceCode = builder.GetSourceCodeFromXmlProperty(xPropertyList);
                if (!String.IsNullOrEmpty(sSourceCode))
                {
                    Assembly testAssembly;
                    if (check)
                        testAssembly = compiler.Check(sSourceCode);
                    else
                        testAssembly = compiler.Compile(sSourceCode);
                    if (testAssembly != null)
                    {
                        runner.SetClassAssembly(testAssembly);
                        bReadyToRun = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // In check mode the error is thrown again with the original as inner exception;
                // otherwise it is traced and the script is marked not ready.
                if (check)
                    throw new Exception(String.Format("Error: assembly setup fail for '{0}' ({1}).", sName, ex.Message), ex);
                else
                {
                    Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, String.Format("Error: assembly setup fail for '{0}' ({1}).", sName, ex.Message));
                    bReadyToRun = false;
                }
            }
        }

        /// <summary>
        /// The argument order must match the generated PropertyValidation parameters. Returns null,
        /// not an empty list, when no script is ready.
        /// </summary>
        public MessageList RunValidation(XmlElement xRoot, string sItem, string sItemLocation, string sCurrentSlotFullPath)
        {
            if (bReadyToRun)
            {
                object[] arguments = { xRoot, sItem, sItemLocation, sCurrentSlotFullPath };
                MessageList reply = runner.RunValidation(arguments);
                return reply;
            }
            return null;
        }

        /// <summary>
        /// The argument order must match the generated PropertyNotification parameters; returns
        /// false when no script is ready.
        /// </summary>
        public bool RunNotification(XmlElement xRoot, string sModifiedPropertyName, XmlElement xDevice, string sCurrentSlotCat, string sCurrentSlot, string sCurrentSlotFullPath)
        {
            if (bReadyToRun)
            {
                object[] arguments = { xRoot, sModifiedPropertyName, xDevice, sCurrentSlotCat, sCurrentSlot, sCurrentSlotFullPath };
                bool reply = runner.RunNotification(arguments);
                return reply;
            }
            return false;
        }

        #region Properties

        public bool ReadyToRun
        {
            get { return bReadyToRun; }
        }

        public string Name
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        #endregion
    }
}
