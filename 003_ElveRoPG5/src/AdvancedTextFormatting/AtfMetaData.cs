/*
 * Describes a %name% placeholder: a name, an info text and a delegate that turns an object value's
 * tag, original text and position into replacement text. AtfStringManager looks placeholders up by
 * Name when it compiles a template, then calls GetReplacedValue once per object value. A delegate
 * that returns null makes that placeholder add nothing. Two ready-made placeholders are provided,
 * one echoing the original value and one giving the position.
 */
using System;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// This called must define a function to get the value to replace "%name%" in the AtfString.
    /// </summary>
    public class AtfMetaData
    {
        private string _Name;
        private string _Info;
        #region Methode to get remplacement value.
        public delegate string MethodeGetReplacedValue(object tag, string originalValue, int index);

        private MethodeGetReplacedValue _MethodeGetReplacedValue;
        #endregion

        #region default AtfMetaData.
        public static AtfMetaData AtfMetaOrignialValue(string info)
        {
            return new AtfMetaData("original", info, AtfGetReplacedValueOriginal);
        }
        private static string AtfGetReplacedValueOriginal(object obj, string originalValue, int index)
        {
            return originalValue;
        }

        public static AtfMetaData AtfMetaPosition(string info)
        {
            return new AtfMetaData("position", info, AtfGetReplacedValuePosition);
        }
        /// <summary>
        /// Example: for the third object value the index is 2, so %position% gives "2".
        /// </summary>
        private static string AtfGetReplacedValuePosition(object obj, string originalValue, int index)
        {
            return index.ToString();
        }
        #endregion

        public string Name
        {
            get
            {
                return _Name;
            }
        }

        public string Info
        {
            get
            {
                return _Info;
            }
        }

        public AtfMetaData(string name, string info, MethodeGetReplacedValue methodeToGetReplacedValue)
        {
            // All three arguments are required; a missing one raises NullReferenceException rather
            // than ArgumentNullException.
            if ((name == null) || (info == null) || (methodeToGetReplacedValue == null))
            {
                throw new NullReferenceException();
            }
            _Name = name;
            _Info = info;
            _MethodeGetReplacedValue = methodeToGetReplacedValue;
        }

        public string GetReplacedValue(AtfObjectValue atfObjectValue, int index)
        {
            return _MethodeGetReplacedValue(atfObjectValue.Tag, atfObjectValue.OriginalValue, index);
        }
    }
}
