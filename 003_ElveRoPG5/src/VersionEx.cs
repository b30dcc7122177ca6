using System;
using System.Linq;

namespace ElveRo.PG5
{
	/// <summary>
	/// Version number of any number of parts (firmware, template structure and content). Parts that
	/// one version lacks count as 0 when two versions are compared, so 1.15 equals 1.15.0.0.
	/// </summary>
	public class VersionEx : ICloneable, IComparable<VersionEx>
	{
		private readonly int[] parts;

		public VersionEx(params int[] parts)
		{
			this.parts = (int[])parts.Clone();
		}

		/// <summary>
		/// Above every firmware version.
		/// </summary>
		public static VersionEx MaxVersion
		{
			get { return new VersionEx(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue); }
		}

		/// <summary>
		/// Reads parts separated by cSeparator, e.g. "1.24.67" with '.'; throws FormatException when a
		/// part is not a number.
		/// </summary>
		public static VersionEx Parse(string sVersion, char cSeparator)
		{
			return new VersionEx(sVersion.Split(cSeparator).Select(s => int.Parse(s.Trim())).ToArray());
		}

		public string ToString(char cSeparator)
		{
			return string.Join(cSeparator.ToString(), parts);
		}

		public override string ToString()
		{
			return ToString('.');
		}

		public object Clone()
		{
			return new VersionEx(parts);
		}

		public int CompareTo(VersionEx other)
		{
			for (int i = 0; i < Math.Max(parts.Length, other.parts.Length); i++)
			{
				int iDiff = Part(i).CompareTo(other.Part(i));
				if (iDiff != 0)
					return iDiff;
			}
			return 0;
		}

		private int Part(int i)
		{
			return i < parts.Length ? parts[i] : 0;
		}

		public override bool Equals(object obj)
		{
			VersionEx other = obj as VersionEx;
			return other != null && CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return Enumerable.Reverse(parts).SkipWhile(p => p == 0).Aggregate(17, (hash, p) => hash * 31 + p);
		}

		public static bool operator ==(VersionEx a, VersionEx b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(VersionEx a, VersionEx b) { return !(a == b); }
		public static bool operator <(VersionEx a, VersionEx b) { return a.CompareTo(b) < 0; }
		public static bool operator <=(VersionEx a, VersionEx b) { return a.CompareTo(b) <= 0; }
		public static bool operator >(VersionEx a, VersionEx b) { return a.CompareTo(b) > 0; }
		public static bool operator >=(VersionEx a, VersionEx b) { return a.CompareTo(b) >= 0; }
	}
}
