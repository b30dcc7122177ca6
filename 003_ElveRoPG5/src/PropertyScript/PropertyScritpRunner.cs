/*
 * Holds a compiled script assembly and calls its static methods through reflection.
 * SetClassAssembly looks up the script type once. RunNotification and RunValidation then invoke
 * the method named in PS_Global with the caller's argument array, which must match the script
 * method's parameters. Failures do not leave these methods: they are traced and turned into false
 * for notifications or into an error message list for validations.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.PropertyScript
{
    class PropertyScritpRunner
    {
        private Assembly assembly;
        private Type scriptType;
        private string sName;

        public PropertyScritpRunner()
        {
            assembly = null;
            scriptType = null;
            sName = string.Empty;
        }

        /// <summary>
        /// Assembly.GetType returns null when the type is absent, so a script without the expected
        /// class leaves scriptType null without reaching the catch; a null assembly does reach it.
        /// </summary>
        public void SetClassAssembly(Assembly assembly)
        {
            this.assembly = assembly;
            try
            {
                scriptType = assembly.GetType(PS_Global.sTYPE_SCRIPT);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: '{0}' getting the type of the assembly failed ({1}).", sName, ex.Message));
                scriptType = null;
            }
        }

        public bool RunNotification(object[] arguments)
        {
            if (scriptType != null)
            {
                object reply = null;
                try
                {
                    // Static binding with a null target calls the class method; exceptions thrown
                    // inside the script reach the catch below, wrapped by reflection.
                    reply = scriptType.InvokeMember(
                        PS_Global.sMETHOD_NOTIFICATION,
                        BindingFlags.Static | BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod,
                        null, null, arguments);
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: run notification failed for '{0}' ({1}).", this.sName, ex.Message));
                    return false;
                }
                // Anything other than a boxed bool counts as a failure and gives false.
                if (reply != null && reply is bool)
                    return (bool)reply;
                Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, "Error: Return value of notification not valid.");
                return false;
            }
            else
            {
                Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: run notification failed for '{0}' (script type is not set).", sName));
                return false;
            }
        }

        /// <summary>
        /// Always returns a list: either the script's own or a new one holding a single error.
        /// arguments[1] and arguments[2] are the item and item location, in the order the manager
        /// builds the array.
        /// </summary>
        public MessageList RunValidation(object[] arguments)
        {
            MessageList messageList = new MessageList();
            if (scriptType != null)
            {
                object reply = null;
                try
                {
                    reply = scriptType.InvokeMember(
                        PS_Global.sMETHOD_VALIDATION,
                        BindingFlags.Static | BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod,
                        null, null, arguments);
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: run validation failed for '{0}' ({1}).", this.sName, ex.Message));
                    // ER_0001 marks a failed call or an invalid return value, and ER_0002 marks a
                    // missing script type; both use the ID context.
                    messageList.AddMessage("ER_0001", (string)arguments[1], (string)arguments[2], MessageContext.IDContext);
                    return messageList;
                }
                if (reply != null && reply is MessageList)
                    return (MessageList)reply;
                Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: run validation failed for '{0}' (return value is not valid).", sName));
                messageList.AddMessage("ER_0001", (string)arguments[1], (string)arguments[2], MessageContext.IDContext);
                return messageList;
            }
            else
            {
                Trace.WriteLineIf(PS_Global.PS_Switch.TraceError, string.Format("Error: run validation failed for '{0}' (script type is not set).", sName));
                messageList.AddMessage("ER_0002", (string)arguments[1], (string)arguments[2], MessageContext.IDContext);
                return messageList;
            }
        }

        #region Properties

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
