/*
 * Base for template functions. A registered prototype is cloned with CreateNewObject for each
 * $name( occurrence. The clone holds its compiled argument lists and receives them evaluated as
 * strings in GetReplacedValue.
 */
using System;
using System.Collections.Generic;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    public abstract class Func
    {
        private List<Object> _params;

        public abstract Func CreateNewObject();

        public List<Object> GetParams()
        {
            return _params;
        }
        public void SetParams(List<Object> _params)
        {
            this._params = _params;
        }

        //return null if any arg isn't compliant.
        public abstract string GetReplacedValue(List<Object> _params);

        public abstract string GetName();
        public abstract string GetTemplate();
        public abstract string GetHelp();
        protected Func()
        { }
    }
}
