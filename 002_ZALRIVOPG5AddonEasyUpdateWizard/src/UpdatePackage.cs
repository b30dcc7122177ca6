/*
 * Describes the update package to be produced: a file path and a password that must reach a
 * minimum strength score. Initialize derives the path from a device file by swapping its extension
 * to .saiaupd. Validate then checks the path and the password in that order, throwing a
 * DeviceException with the first failing error code rather than returning false. CreatePassword
 * generates candidates until one passes ValidatePassword, and CheckPassword maps the same score
 * onto five levels. Only FileName is a data member, so the password is not serialized with the
 * package.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Text.RegularExpressions;
using System.Web.Security;
using ElveRo.PG5.PasswordEval;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    [DataContract]
    class UpdatePackage
    {
        [DataMember]
        public string FileName{get;set;}
        public string Password{get;set;}

        public static string Title { get { return "@PackageFilter"; } }
        public static string Extension { get { return ".saiaupd"; } }

        public static string CreatePassword()
        {
            string pwd;
            // Each candidate has 12 characters with at least one non-alphanumeric character; up to
            // 100 candidates are tried, and the fixed value below is returned only when none
            // scores at least 40.
            for (int ix = 0; ix < 100; ix++)
            {
                pwd = Membership.GeneratePassword(12, 1);
                if (ValidatePassword(pwd) == DeviceException.ErrorCodes.None) return pwd;
            }
            return "aAbC1D.E12"; //default password
        }

        public static DeviceException.ErrorCodes ValidatePassword(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return DeviceException.ErrorCodes.EmptyPassword;
            //we need at least a "GOOD" password
            if (PasswordEval.Eval(input.ToLowerInvariant()) < 40)
                return DeviceException.ErrorCodes.WeakPassword;

            return DeviceException.ErrorCodes.None;
        }

        public bool Initialize(string devicefile)
        {
            FileName = Path.ChangeExtension(devicefile, Extension);
            return true;
        }

        public bool Validate()
        {
            //a) filename must not be empty
            if (string.IsNullOrEmpty(FileName))
                throw new DeviceException(DeviceException.ErrorCodes.EmptyPackageFileName, null, null);
            //b) The directory in the filename must exist
            if (!Directory.Exists(Path.GetDirectoryName(FileName)))
                throw new DeviceException(DeviceException.ErrorCodes.InvalidPackageFileName, null, null);

            //c) filename may not contain invalid characters
            var r = new Regex(string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()))));
            if (r.IsMatch(Path.GetFileName(FileName)))
                throw new DeviceException(DeviceException.ErrorCodes.InvalidPackageFileName, null, null);

            //d) a password must be given and be strong enough
            DeviceException.ErrorCodes error = ValidatePassword(Password);
            if (error != DeviceException.ErrorCodes.None)
                throw new DeviceException(error, null, null);

            return true;
        }

        public string GetCommandLine(bool energyMeter, bool factory)
        {
            // Unset switches become empty strings, so for FileName C:\p\a.saiaupd with energyMeter
            // true and factory false the result is EasyUpdate.exe "C:\p\a.saiaupd" -em with a
            // trailing space; quoting keeps paths with spaces intact.
            return string.Format("EasyUpdate.exe \"{0}\" {1} {2}", FileName, energyMeter ? "-em" :"", factory ? "-factory" : "");
        }

        internal PasswordStrength CheckPassword()
        {
            if (string.IsNullOrEmpty(Password))
                return PasswordStrength.Required;
            int eval = PasswordEval.Eval(Password.ToLowerInvariant());
            // Bands are: below 20 VeryWeak, 20 to 39 Weak, 40 to 59 Good, 60 to 79 Strong, 80 and
            // up VeryStrong. Only Good and above pass ValidatePassword, which also rejects
            // whitespace-only input that this method still scores.
            if (eval < 20) return PasswordStrength.VeryWeak;
            if (eval < 40) return PasswordStrength.Weak;
            if (eval < 60) return PasswordStrength.Good;
            if (eval < 80) return PasswordStrength.Strong;
            return PasswordStrength.VeryStrong;
        }
    }
}
