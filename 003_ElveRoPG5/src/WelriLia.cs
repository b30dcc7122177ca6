using System.IO;
using System.Text;

namespace ElveRo.PG5
{
	/// <summary>
	/// Small string and path helpers.
	/// </summary>
	public static class WelriLia
	{
		/// <summary>
		/// Removes the white space at the end of the text.
		/// </summary>
		public static void TrimRight(ref StringBuilder sb)
		{
			int iLength = sb.Length;
			while (iLength > 0 && char.IsWhiteSpace(sb[iLength - 1]))
				iLength--;
			sb.Length = iLength;
		}

		public static string ChangeFileExtension(string sPath, string sExtension)
		{
			return Path.ChangeExtension(sPath, sExtension);
		}

		/// <summary>
		/// PCD password (letters A-Z and digits, up to 25) as a 32-bit value: the text read as a
		/// base-36 number, kept to its low 32 bits.
		/// </summary>
		public static uint PasswordToUInt32(string sPassword)
		{
			uint uValue = 0;
			foreach (char c in sPassword.ToUpperInvariant())
				unchecked { uValue = uValue * 36 + (uint)(char.IsDigit(c) ? c - '0' : c - 'A' + 10); }
			return uValue;
		}
	}
}
