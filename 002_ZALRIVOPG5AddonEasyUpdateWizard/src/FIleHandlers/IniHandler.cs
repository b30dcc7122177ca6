/*
 * Reads and writes numbered fields in an IniFileEx document, each field mapped to a section name
 * and a key pattern. The document is loaded from disk or built in memory on first write, and saved
 * on request. Derived classes fill _inifields in their constructors and wrap the methods with
 * their own enums.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ElveRo.PG5;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class IniHandler
    {
        /// <summary>
        /// Field number to (section, key pattern); a {0} in the pattern is replaced by the index in
        /// GetValue and SetValue.
        /// </summary>
        protected Dictionary<int,Tuple<string,string>> _inifields;
        protected IniFileEx _ini;

        /// <summary>
        /// A missing file leaves _ini null, so reads return null instead of failing.
        /// </summary>
        public IniHandler(string filename)
        {
            if (File.Exists(filename))
                _ini = ElveRo.PG5.IniFileEx.Load(new FileInfo(filename), Encoding.Default);
            else
                _ini = null;
        }

        public IniHandler()
        {
        }

        protected string GetValue(int field, int index)
        {
            if (_inifields == null)
                return null;

            if (!_inifields.ContainsKey(field))
                return null;

            if (_ini == null)
                return null;

            IniFileEx.Section section = _ini.ContainsKey(_inifields[field].Item1) ? _ini[_inifields[field].Item1] : null;

            if (section != null)
            {
                var pair = section[string.Format(_inifields[field].Item2 ,index)];
                return pair != null ? pair.GetValue().Text : null;
            }

            return null;
        }

        public bool SetValue(int field, string value, int index)
        {
            if (_ini == null)
                _ini = new IniFileEx();

            if (!_inifields.ContainsKey(field))
                return false;
            
            IniFileEx.Section section = _ini.ContainsKey(_inifields[field].Item1) ? _ini[_inifields[field].Item1] : null;
            if (section == null)
                section = _ini.Add(_inifields[field].Item1);

            // A null value still creates the section but adds no key, and true is still returned.
            if (value != null)
                section.Add(string.Format(_inifields[field].Item2, index), value) ;

            return true;
        }

        public bool Save(string filename)
        {
            if (_ini == null)
                _ini = new IniFileEx();
            // Saves as ASCII, while the loading constructor reads with Encoding.Default; with
            // nothing set an empty document is written.
            _ini.Save(new FileInfo(filename), Encoding.ASCII);
            return true;
        }
    }
}
