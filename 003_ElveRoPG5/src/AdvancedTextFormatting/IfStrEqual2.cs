/*
 * Picks the third or fourth argument depending on whether the first two evaluated arguments are
 * equal. Strings compare by value and two null arguments count as equal. With fewer than four
 * arguments it yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// This function check if 1st param and 2nd param are equals
    /// and return the 3rd param else return the 4th param.
    /// </summary>
    public class IfStrEqual2 : Func
    {
        public IfStrEqual2()
            : base()
        {
        }

        public override Func CreateNewObject()
        {
            return new IfStrEqual2();
        }
        
        public override string GetReplacedValue(List<Object> _params)
        {
            if (_params.Count < 4)
            {
                return null;
            }
            if (_params[0] == null)
            {
                if (_params[1] == null)
                    return (string)_params[2];
                return (string)_params[3];
            }
            // Example: $IfStrEqual2(%original%,ON,1,0) gives "1" for an original value of ON and
            // "0" otherwise; arguments past the fourth are ignored.
            if (_params[0].Equals(_params[1]))
                return (string)_params[2];
            return (string)_params[3];
        }

        public override string GetName()
        {
            return "IfStrEqual2";
        }

        public override string GetTemplate()
        {
            return "$IfStrEqual2(A,B,then,else)";
        }

        public override string GetHelp()
        {
            return "";
        }
    }
}
