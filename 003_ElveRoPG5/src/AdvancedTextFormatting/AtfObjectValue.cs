/*
 * Holds one value to be formatted: its original text, a tag of any type passed to placeholder
 * delegates, a validity flag, and the result text that AtfStringManager writes back after
 * evaluating the template. The result starts equal to the original text. Changes to the result and
 * to the validity flag each raise a Preview event before the field changes and an On event after
 * it, and only when the new value differs.
 */
using System;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    public class AtfObjectValue
    {
        #region member variable
        private string _OriginalValue;
        /// <summary>
        /// Set by the AtfStringManager constructor to this object's position in its array.
        /// </summary>
        internal int index;
        private string _ResultValue;
        private bool _IsValueValide;
        private Object _Tag;
        #endregion

        #region Constructor
        public AtfObjectValue(string originalValue, Object tag, bool isValueValide)
        {
            // A null original text is refused, but the tag may be null.
            if (originalValue == null)
            {
                throw new NullReferenceException();
            }
            _OriginalValue = originalValue;
            _ResultValue = originalValue;
            _Tag = tag;
            _IsValueValide = isValueValide;
        }
        #endregion

        #region Property
        public string OriginalValue
        {
            get
            {
                return _OriginalValue;
            }
        }

        public event EventHandler PreviewResultValueChange;
        public event EventHandler OnResultValueChange;

        public string ResultValue
        {
            get
            {
                return _ResultValue;
            }
        }
        internal void SetResultValue(string resultValue)
        {
            // Strings compare by value here, so writing the same text again raises no events.
            if (_ResultValue != resultValue)
            {
                if (PreviewResultValueChange != null)
                {
                    // Handlers of the Preview event still see the old ResultValue.
                    PreviewResultValueChange.Invoke(this, new EventArgs());
                }
                _ResultValue = resultValue;
                if (OnResultValueChange != null)
                {
                    OnResultValueChange.Invoke(this, new EventArgs());
                }
            }
        }

        public event EventHandler PreviewIsValueValideChange;
        public event EventHandler OnIsValueValideChange;

        public bool IsValueValide
        {
            get
            {
                return _IsValueValide;
            }
            set
            {
                if (_IsValueValide != value)
                {
                    if (PreviewIsValueValideChange != null)
                    {
                        PreviewIsValueValideChange.Invoke(this, new EventArgs());
                    }
                    _IsValueValide = value;
                    if (OnIsValueValideChange != null)
                    {
                        OnIsValueValideChange.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        public Object Tag
        {
            get
            {
                return _Tag;
            }
        }
        #endregion
    }
}
