using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace ElveRo.PG5.Diagnostics
{
	/// <summary>
	/// Line prefix for the trace listeners: time, thread and the method that wrote the trace.
	/// </summary>
	public static class StackInfo
	{
		/// <summary>
		/// e.g. "13/12/26 18:44:46 [1] Program.Main : ".
		/// </summary>
		public static string GetPreambleMessage()
		{
			string sCaller = "?";
			foreach (StackFrame frame in new StackTrace(1, false).GetFrames())
			{
				MethodBase method = frame.GetMethod();
				Type type = method == null ? null : method.DeclaringType;
				if (type == null || type.Namespace == "System.Diagnostics" || typeof(TraceListener).IsAssignableFrom(type))
					continue;
				sCaller = type.Name + "." + method.Name;
				break;
			}
			return string.Format("{0} [{1}] {2} : ", DateTime.Now.ToString("dd/MM/yy HH:mm:ss"), Thread.CurrentThread.ManagedThreadId, sCaller);
		}
	}
}
