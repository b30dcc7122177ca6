/*
 * Holds the trace switch that the INI handler tests before writing info, warning and error
 * messages.
 */
namespace ElveRo.PG5.IniHandler
{
	#region IniGlobal

	public sealed class Ini_Global
	{
		#region Ini_Global public variable and methods
		
		public static System.Diagnostics.TraceSwitch IniSwitch = new System.Diagnostics.TraceSwitch( "IniTraceSwitch", "Ini handler trace switch" );

		#endregion
	}

	#endregion
}
