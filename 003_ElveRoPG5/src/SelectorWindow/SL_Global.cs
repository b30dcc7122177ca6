using System.Diagnostics;

namespace ElveRo.PG5.SelectorWindow
{
	//+++INICSBUILDER <Namespace>SelectorWindow</Namespace>
	//+++INICSBUILDER <ApplicationName>Lanverex.SelectorWindow</ApplicationName>

	/// <summary>
	/// This class contains all the global symbols for this Lanverex project.
	/// This class is referenced in all other classes in this project.
	/// </summary>
	public sealed class SL_Global
	{
		//+++INIGLOBAL sHELPTOPIC(Value="TPC_SelectorWindow")

        /// <summary>
        /// Contains the name of the help topic, defined in the Help Manager.
        /// </summary>
		public const string sHELPTOPIC = "TPC_SelectorWindow";

		//+++INIGLOBAL SelectorWindowSwitch(AddSymbol)
		public static TraceSwitch SelectorWindowSwitch = new TraceSwitch("SelectorWindowSwitch", "Selector window trace switch");
		
	}
}
