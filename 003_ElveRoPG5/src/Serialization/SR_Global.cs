using System.Diagnostics;

namespace ElveRo.PG5.Serialization
{
	//+++INICSBUILDER <Namespace>Serialization</Namespace>
    //+++INICSBUILDER <ApplicationName>Lanverex.Serialization</ApplicationName>

    /// <summary>
	/// This class contains all the global symbols for this Lanverex project.
	/// This class is referenced in all other classes in this project.
	/// </summary>
 	public sealed class SR_Global
    {
		//+++INIGLOBAL SerializerSwitch(AddSymbol)

		public static TraceSwitch SerializerSwitch = new TraceSwitch("SerializerSwitch", "Serializer trace switch");
    }
}
