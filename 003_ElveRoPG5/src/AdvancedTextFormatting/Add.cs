/*
 * Sums its arguments as floats for the $add template function. Each argument is parsed with the
 * current culture. Any argument that is not a number, including one that evaluated to nothing,
 * makes the whole result null, so the call adds nothing to the output.
 */
using System;
using System.Collections.Generic;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// Functions to add all patams together
    /// </summary>
    public class Add : Func
    {
        public Add()
            : base()
        {
        }

        public override Func CreateNewObject()
        {
            return new Add();
        }

        public override string GetReplacedValue(List<Object> _params)
        {
            if (_params.Count == 0)
                return "0";

            float param0;
            if (!float.TryParse((string)_params[0],
                System.Globalization.NumberStyles.Float, null, out param0))
            {
                return null;
            }

            // Example: $add(1,2.5) gives "3.5"; the sum is formatted with the current culture.
            for (int i = 1; i < _params.Count; i++)
            {
                float param;
                if (!float.TryParse((string)_params[i],
                    System.Globalization.NumberStyles.Float, null, out param))
                {
                    return null;
                }
                param0 += param;
            }
            return param0.ToString();
        }

        public override string GetName()
        {
            return "add";
        }

        public override string GetTemplate()
        {
            return "$add(A,B,...)";
        }

        public override string GetHelp()
        {
            return "";
        }
    }
}
