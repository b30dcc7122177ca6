/*
 * Static helpers that write an object graph to a file in SOAP format and read it back. Serialize
 * reports a failure by throwing, and Deserialize reports one by returning null.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Serialization;
using System.IO;

namespace ElveRo.PG5.Serialization
{
	public sealed class Serializer
	{
		public static void Serialize(string sFileName, object objectToSerialize)
		{
			try
			{
				IFormatter formatter = new SoapFormatter();
				// FileMode.Create truncates an existing file, and FileShare.None blocks other
				// access while writing.
				Stream stream = new FileStream(sFileName, FileMode.Create,
					FileAccess.Write, FileShare.None);
				formatter.Serialize(stream, objectToSerialize);
				stream.Close();
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(SR_Global.SerializerSwitch.TraceError, String.Format("Error : Serialization failed ('{0}').", ex.Message));
				// The failure is traced when the switch enables errors, then rethrown as a plain
				// Exception that carries only the message.
				throw new Exception("Serializer error: " + ex.Message);
			}
		}

		public static object Deserialize(string sFileName)
		{
			object objectSer = null;
			try
			{
				// A missing file is not an error: null is returned, the same result as a failed
				// read, so callers cannot tell the two apart.
				if (File.Exists(sFileName) == true)
				{
					IFormatter formatter = new SoapFormatter();
					Stream stream = new FileStream(sFileName, FileMode.Open,
						FileAccess.Read, FileShare.Read);
					objectSer = formatter.Deserialize(stream);
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(SR_Global.SerializerSwitch.TraceError, String.Format("Error : Deserialization failed ('{0}').", ex.Message));
				objectSer = null;
			}
			return objectSer;
		}
	}
}
