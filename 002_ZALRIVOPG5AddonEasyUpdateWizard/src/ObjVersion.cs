/*
 * Represents a version made of major, minor, build and release type. It converts to and from a
 * string form such as `V2.3.015` and a packed integer form such as 203015. Parsing goes through
 * the private `TryParse`; the string constructor and conversions all build on it. Equality and
 * hashing cover all four parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    public class ObjVersion
    {
        /// <summary>
        /// The setters keep `Minor` below 100 and `Build` below 1000, but the private `TryParse`
        /// writes these fields directly.
        /// </summary>
        private uint _major;
        private uint _minor;
        private uint _build;
        /// <summary>
        /// The packed form is `Major*100000 + Minor*1000 + Build`.
        /// </summary>
        private const int minorModulo = 100;
        private const int buildModulo = 1000;
        private const int majorFactor = 100000;
        private const int minorFactor = 1000;
        
        public enum PropertyName { MajorValue, MinorValue, BuildValue, ReleaseType };
        
        public uint Major
        {
            get
            {
                return _major;
            }
            set
            {
                _major = value;
            }
        }

        public uint Minor
        {
            get { return _minor; }
            set { _minor = value % minorModulo; }
        }

        public uint Build
        {
            get { return _build; }
            set { _build = value % buildModulo; }
        }

        public ReleaseType Type = ReleaseType.Final;

        public ObjVersion()
        {
            Major = 0;
            Minor = 0;
            Build = 0;
        }

        /// <summary>
        /// When parsing fails, the object stays at 0.0.000 with type Final and no exception is
        /// thrown.
        /// </summary>
        public ObjVersion(string value)
        {
            ObjVersion version;
            if (!TryParse(value, out version)) return;
            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
            Type = version.Type;
        }

        public ObjVersion(ObjVersion vers)
        {
            Major = vers.Major;
            Minor = vers.Minor;
            Build = vers.Build;
            Type = vers.Type;
        }

        /// <summary>
        /// Reached only through the explicit `uint` conversion.
        /// </summary>
        private ObjVersion(uint iValue)
        {
            FromInt(iValue);
        }

        public static explicit operator ObjVersion(String value)
        {
            return new ObjVersion(value);
        }

        public static implicit operator String(ObjVersion vers)
        {
            return vers.ToString();
        }

        public static explicit operator ObjVersion(uint value)
        {
            return new ObjVersion(value);
        }

        public static explicit operator int(ObjVersion vers)
        {
            return vers.ToInt();
        }

        /// <summary>
        /// For example, 2.3.15 gives 200000 + 3000 + 15 = 203015.
        /// </summary>
        public int ToInt()
        {
            return (int)(Major * majorFactor + Minor * minorFactor + Build);
        }

        /// <summary>
        /// Values below 100000 are taken as a major number alone, so 5 becomes 5.0.000. Otherwise
        /// the setters' modulo trims the quotients. For example, 203015 gives Major 2, Minor 203 %
        /// 100 = 3 and Build 203015 % 1000 = 15.
        /// </summary>
        private void FromInt(uint value)
        {
            if (value < majorFactor)
            {
                Major = value;
                Minor = 0;
                Build = 0;
                return;
            }
            Major = value / majorFactor;
            Minor = value / minorFactor;
            Build = value;
        }

        /// <summary>
        /// The build is padded to three digits with the release label in front. For example, Final
        /// 2.3.15 prints as `V2.3.015`.
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0}{1}.{2}.{3}", GetReleaseTypeString(Type), Major, Minor, Build.ToString("000"));
        }

        /// <summary>
        /// Ignores `Type`, so a version with all zero numbers counts as undefined whatever its
        /// label.
        /// </summary>
        public bool IsDefined()
        {
            return Major != 0 || Minor != 0 || Build != 0;
        }

        /// <summary>
        /// Sets `version` to null on failure.
        /// </summary>
        public static Boolean TryParse(String value, out ObjVersion version)
        {
            version = new ObjVersion();
            if (TryParse(value, version)) return true;
            version = null;
            return false;
        }

        private static Boolean TryParse(String value, ObjVersion version)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // if value is digits only: no release type and not dot separators;
            // value contains only int version value: not  the string representation
            if (value.All(c => Char.IsNumber(c)))
            {
                // Digits that overflow `uint` fail here.
                uint iValue;
                if (!UInt32.TryParse(value, out iValue)) return false;

                version.FromInt(iValue);
                return true;
            }

            // value is string version
            String[] vers = value.Split('.');
            Boolean hasRelLabel = false;
            // Labels are tried longest first and without regard to case, so `sp2.1` becomes
            // Service. A release type with an empty label would match any string, which is why it
            // comes last.
            foreach (ReleaseType release in ((ReleaseType[])Enum.GetValues(typeof(ReleaseType))).OrderByDescending(r => GetReleaseTypeString(r).Length))
            {
                if (vers[0].StartsWith(GetReleaseTypeString(release), StringComparison.OrdinalIgnoreCase))
                {
                    hasRelLabel = true;
                    version.Type = release;
                    vers[0] = vers[0].Remove(0, GetReleaseTypeString(release).Length);
                    break;
                }
            }

            // there is no any release type
            // check the beginnig of the string: it has be a number
            if (!hasRelLabel)
            {
                // Without a label, the string must start with a digit. For example, `X2.3` fails.
                if (vers[0].Take(1).All(c => !Char.IsNumber(c))) return false;
            }

            // check all the 3 elements if they keep valid version values
            if (!UInt32.TryParse(vers[0], out version._major)) return false;
            // Minor is required and build is optional. Because the fields are written directly,
            // `V2.250` keeps Minor 250 here, and `ToInt` then gives 450000.
            if (vers.Length < 2 || !UInt32.TryParse(vers[1], out version._minor)) return false;
            if (vers.Length > 2 && !UInt32.TryParse(vers[2], out version._build)) return false;

            return true;
        }
        
        /// <summary>
        /// Beta is `$`, Final is `V`, Service is `SP`, and any other type has an empty label.
        /// </summary>
        public static string GetReleaseTypeString(ReleaseType release)
        {
            if (release == ReleaseType.Beta) return "$";
            if (release == ReleaseType.Final) return "V";
            if (release == ReleaseType.Service) return "SP";
            return string.Empty;
        }

        #region Object Overrides and Operators
        /// <summary>
        /// The release type counts, so `V2.3.000` and `SP2.3.000` are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ObjVersion verNew = obj as ObjVersion;

            if (verNew == null)
                return false;

            // If this and obj do refer to the same object, then return true.
            if (this == obj)
            {
                return true;
            }

            // Compare members of this against members of obj.
            return (this.Major == verNew.Major) &&
                (this.Minor == verNew.Minor) &&
                (this.Build == verNew.Build) &&
                (this.Type == verNew.Type);
        }

        /// <summary>
        /// Uses the same four fields as `Equals`, so equal versions hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // GetHashCode for ints is the int itself.
            // Combine with prime numbers to keep hash unique per obj
            return ((((int)Major * 397) ^ (int)Minor) * 397 ^ (int)Build) * 397 ^ (int)Type;
        }

        #endregion

    }
}
