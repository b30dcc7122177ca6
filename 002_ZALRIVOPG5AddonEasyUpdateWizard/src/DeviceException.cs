/*
 * Carries a wizard error as an enum code, optional format parameters and optional extra data.
 * `ToString(LanguageManager)` turns the code into a localized message.
 */
using ElveRo.PG5.LanguageManagement;
using System;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    public class DeviceException : Exception
    {

        private ErrorCodes _errorCode;
        protected object[] _params;

        public enum ErrorCodes 
        { 
            None, EmptyFileName, MissingFile, InvalidFile, MissingVersion, NotSupportedVersion, EmptyFwFileName, MissingFwFile, InvalidFw,
            EmptyWebFileName, MissingWebFile, InvalidWebFile, EmptyPassword, PasswordLen, PasswordLowerCharMissing, PasswordUpperCharMissing,
            PasswordNumberMissing, PasswordSpecialCharMissing, EmptyPackageFileName, InvalidHost, MissingServiceKey, InvalidPackageFileName, BuidRequired, WeakPassword
        };

        public ErrorCodes GetErrorCode()
        {
            return _errorCode;
        }

        public Object ExceptionData { get; private set; }

        public DeviceException(ErrorCodes error, object[] parameters, Object data)
        {
            _errorCode = error;
            _params = parameters;
            ExceptionData = data;
        }

        public string ToString(LanguageManager langman)
        {
            if (_params == null)
                return langman.GetMessage("@" + _errorCode.ToString());

            return string.Format(langman.GetMessage("@" + _errorCode.ToString()), _params);
        }
    }
}
