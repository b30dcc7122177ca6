/*
 * Turns a template into text for each of a set of object values. The template is compiled into a
 * list of items: literal strings, AtfMetaData placeholders written %name%, and Func objects
 * written $name(arg,...), where each function argument is itself such a list. Text in single
 * quotes is taken literally. The compiled list is cached until AtfString changes and its adjacent
 * strings are merged. EvaluatValue then evaluates it once per object value and stores the text
 * with SetResultValue. Functions are found by reflection and cloned per call, so each occurrence
 * keeps its own arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// Resolve value usage: '%name%' for AtfMetaData,$function(param1,param2,...) for func and '...' to put string value.
    /// </summary>
    public class AtfStringManager
    {
        #region member variable
        /// <summary>
        /// Placeholder lookup by exact name, filled once by the constructor; names must be unique.
        /// </summary>
        private Dictionary<string, AtfMetaData> _dicoName2MetaData;
        /// <summary>
        /// One prototype instance per function name, keyed by GetName; lookups are case-sensitive,
        /// so $Add( does not match "add".
        /// </summary>
        private Dictionary<string, Func> _dicoName2Func;
        /// <summary>
        /// Cached compiled template; null means the next EvaluatValue must rebuild it.
        /// </summary>
        private List<Object> _AtfStruct;
        #endregion

        #region Property.
        public Dictionary<string, Func> DicoName2Func
        {
            get
            {
                return _dicoName2Func;
            }
        }

        /// <summary>
        /// Registers every type in Func's assembly whose direct base class is Func. A class
        /// deriving from another function class is not picked up. Each registered class needs a
        /// public parameterless constructor, and two classes returning the same GetName make
        /// Dictionary.Add throw.
        /// </summary>
        private void initDicoName2Func()
        {
            _dicoName2Func.Clear();

            Type[] types = Assembly.GetAssembly(typeof(Func)).GetTypes();
            Type t = typeof(Func);
            foreach (Type type in types)
            {
                if ((type.BaseType != null) && type.BaseType.Equals(t))
                {
                    // Invoke(null) runs the parameterless constructor; the instance only serves as
                    // a prototype for CreateNewObject.
                    Func func = type.GetConstructor(new Type[] { }).Invoke(null) as Func;
                    _dicoName2Func.Add(func.GetName(), func);
                }
            }
        }

        private AtfObjectValue[] _objectValues;
        public AtfObjectValue[] ObjectValue
        {
            get
            {
                return _objectValues;
            }
        }

        private AtfMetaData[] _metaDatas;
        public AtfMetaData[] MetaDatas
        {
            get
            {
                return _metaDatas;
            }
        }

        public event EventHandler PreviewAtfStringChange;
        public event EventHandler OnAtfStringChange;

        private string _AtfString;
        public string AtfString
        {
            get
            {
                return _AtfString;
            }
            set
            {
                // Dropping the compiled form before raising the events makes the next EvaluatValue
                // recompile; results are not refreshed until that call.
                if (_AtfString != value)
                {
                    _AtfStruct = null;
                    if (PreviewAtfStringChange != null)
                    {
                        PreviewAtfStringChange.Invoke(this, new EventArgs());
                    }
                    _AtfString = value;
                    if (OnAtfStringChange != null)
                    {
                        OnAtfStringChange.Invoke(this, new EventArgs());
                    }
                }
            }
        }
        #endregion

        #region constructor
        public AtfStringManager(string atfStringDefault, AtfObjectValue[] objectValues, AtfMetaData[] metaDatas)
        {
            if ((atfStringDefault == null) || (objectValues == null) || (metaDatas == null))
            {
                throw new NullReferenceException();
            }
            _objectValues = objectValues;
            // The object values passed in are modified in place: each is given its array position.
            for (int i = 0; i < _objectValues.Length; i++)
            {
                _objectValues[i].index = i;
            }
            _metaDatas = metaDatas;
            _AtfString = atfStringDefault;
            _AtfStruct = null;
            _dicoName2MetaData = new Dictionary<string, AtfMetaData>();
            foreach (AtfMetaData metainfo in _metaDatas)
            {
                // A duplicate placeholder name throws, since lookup by name could not tell the two
                // apart.
                if (_dicoName2MetaData.ContainsKey(metainfo.Name))
                {
                    throw new Exception("Two AtfMetaData have the same name.");
                }
                _dicoName2MetaData.Add(metainfo.Name, metainfo);
            }

            _dicoName2Func = new Dictionary<string, Func>();
            initDicoName2Func();
        }
        #endregion

        public void EvaluatValue()
        {
            if (_AtfStruct == null)
            {
                _AtfStruct = EvaluateAtfString(_AtfString);
                // A template that ends in a bracket has no compiled form yet: the results stay as
                // they are until it is completed.
                if (_AtfStruct == null)
                    return;
                OptimizeAtfStruct(ref _AtfStruct);
            }
            for (int i = 0; i < _objectValues.Length; i++)
            {
                // Every object value is evaluated against the same compiled list, with its array
                // position passed as the index.
                string value = EvaluateObjectValue(i, _AtfStruct);
                // A null result, meaning no item produced text, is stored as an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    _objectValues[i].SetResultValue(string.Empty);
                }
                else
                {
                    _objectValues[i].SetResultValue(value);
                }
            }
        }
        /// <summary>
        /// Compiles a template at top level, where ',' and ')' are ordinary text; returns null when
        /// the template ends in a bracket that starts a token.
        /// </summary>
        public List<Object> EvaluateAtfString(string atfString)
        {
            int index = 0;
            return EvaluateAtfString(ref atfString, ref index, false);
        }

        /// <summary>
        /// Recursive scanner shared by the top level and by function arguments. index is advanced
        /// past everything consumed, so callers continue from where it stopped. When bIsFunc is
        /// set, a ',' or ')' at a token start ends the argument and is consumed, and the caller
        /// reads atfString[index - 1] to tell which one it was. Unrecognised constructs are kept as
        /// their raw text from posBegin, so a malformed template still renders.
        /// </summary>
        private List<Object> EvaluateAtfString(ref string atfString, ref int index, bool bIsFunc)
        {
            List<Object> atfStringCompiled = new List<Object>();
            char c;
            while (index < atfString.Length)
            {
                //check if it's a special key already defined.  
                StringBuilder keyString;
                int posBegin = index;
                c = atfString[index++];
                // Example: in $add(1,2) the argument scan for "1" returns here on ',' with index
                // just past it.
                if (bIsFunc && ((c == ',') || (c == ')')))
                {
                    return atfStringCompiled;
                }
                switch (c)
                {
                    #region default
                    // Plain text runs up to the next quote, percent or dollar sign, or inside an
                    // argument up to the next comma or closing parenthesis, and the stopping
                    // character is pushed back. A '[' met inside a run stays text, so a bracket is
                    // special only when it starts a token.
                    default:
                        keyString = new StringBuilder();
                        keyString.Append(c);
                        while (index < atfString.Length)
                        {
                            c = atfString[index++];
                            if ((c == '\'') || (c == '%') || (c == '$') || (bIsFunc && ((c == ',') || (c == ')'))))
                            {
                                index--;
                                break;
                            }
                            else
                            {
                                keyString.Append(c);
                            }
                        }
                        atfStringCompiled.Add(keyString.ToString());
                        break;
                    #endregion

                    #region case '\''
                    // '' gives one quote, and 'abc' gives abc with no interpretation of % or $
                    // inside. An unclosed quote keeps the rest of the template, quote included, as
                    // raw text.
                    case '\'':
                        keyString = new StringBuilder();
                        if (index < atfString.Length)
                        {
                            c = atfString[index++];
                            if (c == '\'')
                            {
                                atfStringCompiled.Add("'");
                                break;
                            }
                            keyString.Append(c);
                            bool bNotString2Add = true;
                            while (index < atfString.Length)
                            {
                                c = atfString[index++];
                                if (c == '\'')
                                {
                                    bNotString2Add = false;
                                    break;
                                }
                                keyString.Append(c);
                            }
                            if (bNotString2Add)
                            {
                                atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                                break;
                            }
                            atfStringCompiled.Add(keyString.ToString());
                            break;
                        }
                        atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                        break;
                    #endregion

                    #region case '%'
                    // %name% becomes the registered AtfMetaData. An unknown name keeps the text
                    // with both percent signs, and an unclosed percent keeps the rest of the
                    // template as text.
                    case '%':
                        keyString = new StringBuilder();
                        if (index < atfString.Length)
                        {
                            while (index < atfString.Length)
                            {
                                c = atfString[index++];
                                if (c == '%')
                                {
                                    break;
                                }
                                keyString.Append(c);
                            }
                            if (c == '%')
                            {
                                string keyName = keyString.ToString();
                                AtfMetaData metaData;
                                if (_dicoName2MetaData.TryGetValue(keyName, out metaData))
                                {
                                    atfStringCompiled.Add(metaData);
                                    break;
                                }
                                atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                            }
                            else
                            {
                                atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                            }
                        }
                        else
                        {
                            atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                        }
                        break;
                    #endregion

                    #region case '$'
                    // $name( is followed by arguments, each compiled by a recursive call until one
                    // ends at ')'. Example: $add(1,$add(2,3)) nests a second Func inside the
                    // second argument list.
                    case '$':
                        keyString = new StringBuilder();
                        if (index < atfString.Length)
                        {
                            while (index < atfString.Length)
                            {
                                c = atfString[index++];
                                if (c == '(')
                                {
                                    break;
                                }
                                keyString.Append(c);
                            }
                            if (c == '(')
                            {
                                List<Object> funcParams = new List<Object>();
                                while (index < atfString.Length)
                                {
                                    List<Object> param = EvaluateAtfString(ref atfString, ref index, true);
                                    // An argument that ends in a bracket leaves the whole
                                    // template without a compiled form yet.
                                    if (param == null)
                                    {
                                        return null;
                                    }
                                    funcParams.Add(param);
                                    // The recursive call consumed the terminating ',' or ')', so
                                    // the character before index tells whether the argument list
                                    // is closed.
                                    c = atfString[index - 1];
                                    if (c == ')')
                                    {
                                        break;
                                    }
                                }
                                if (c == ')')
                                {
                                    string funcName = keyString.ToString();
                                    Func func;
                                    if (_dicoName2Func.TryGetValue(funcName, out func))
                                    {
                                        // A fresh instance is made per occurrence because the
                                        // arguments are stored on the object.
                                        func = func.CreateNewObject();
                                        func.SetParams(funcParams);
                                        atfStringCompiled.Add(func);
                                        break;
                                    }
                                }
                            }
                            // Reached for an unknown name or a missing ')'. Everything consumed
                            // since the dollar sign, arguments included, is kept as literal text.
                            atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                        }
                        else
                        {
                            atfStringCompiled.Add(atfString.Substring(posBegin, index - posBegin));
                        }
                        break;
                    #endregion
                    
                    #region case '['
                    case '[': 
                        keyString = new StringBuilder();
                        // A doubled bracket gives a dollar sign; a single bracket is kept as
                        // literal text. A template ending in a bracket is not complete yet.
                        if (index >= atfString.Length)
                        {
                            return null;
                        }
                        // The next character is only peeked at, so after a single bracket it
                        // starts the next token. Example: [[x compiles to "$" then "x", and [x to
                        // "[" then "x".
                        c = atfString[index];
                        if (c == '[')
                        {
                            index++;
                            keyString.Append('$');
                            atfStringCompiled.Add(keyString.ToString());
                        }
                        else
                        {
                            keyString.Append('[');
                            if (keyString.Length > 0)
                            {
                                atfStringCompiled.Add(keyString.ToString());
                                keyString = new StringBuilder();
                            }
                        }
                        break;
                    #endregion
                }
            }
            return atfStringCompiled;
        }

        /// <summary>
        /// Joins runs of adjacent strings into one, e.g. ["a","b",meta,"c"] becomes
        /// ["ab",meta,"c"]. The i-- after RemoveAt re-examines the merged item, so longer runs
        /// collapse fully. A function that does not directly follow a string has its argument lists
        /// optimized recursively.
        /// </summary>
        public void OptimizeAtfStruct(ref List<Object> atfStruct)
        {
            bool isPreviousStr = false;
            ///make sure all string is only declared in once occurence -> easier to fetch and simplify the treatment.
            for (int i = 0; i < atfStruct.Count; i++)
            {
                if (isPreviousStr)
                {
                    isPreviousStr = atfStruct[i] is string;
                    if (isPreviousStr)
                    {
                        atfStruct[i - 1] = (atfStruct[i - 1] as string) + (atfStruct[i] as string);
                        atfStruct.RemoveAt(i--);
                    }
                }
                else
                {
                    isPreviousStr = atfStruct[i] is string;
                    if (!isPreviousStr)
                    {
                        if (atfStruct[i] is Func)
                        {
                            List<Object> funcParam = (atfStruct[i] as Func).GetParams();
                            for (int j = 0; j < funcParam.Count; j++)
                            {
                                List<Object> param = funcParam[j] as List<Object>;
                                OptimizeAtfStruct(ref param);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates the output of each compiled item for the object value at index. Each
        /// function argument is evaluated to a string first, or to null when it produced nothing,
        /// and is then handed to GetReplacedValue. Returns null rather than an empty string when no
        /// item contributed, which lets functions tell a missing argument from an empty one.
        /// </summary>
        public string EvaluateObjectValue(int index, List<Object> atfStringCompiled)
        {
            StringBuilder result = new StringBuilder();
            bool bUsed = false;
            foreach (Object obj in atfStringCompiled)
            {
                if (obj is string)
                {
                    result.Append(obj as string);
                    bUsed = true;
                    continue;
                }
                if (obj is AtfMetaData)
                {
                    //if null, that mean continue to next into the atf compiled string.
                    string value = (obj as AtfMetaData).GetReplacedValue(_objectValues[index], index);
                    if (value != null)
                    {
                        result.Append(value);
                        bUsed = true;
                    }
                }
                else //it's a function.
                {
                    Func func = obj as Func;
                    List<Object> funcParam = func.GetParams();
                    List<Object> stringParams = new List<Object>();
                    foreach (Object item in funcParam)
                    {
                        stringParams.Add(EvaluateObjectValue(index, item as List<Object>));
                    }
                    string value = func.GetReplacedValue(stringParams);
                    if (value != null)
                    {
                        result.Append(value);
                        bUsed = true;
                    }
                }
            }
            if (bUsed)
            {
                return result.ToString();
            }
            return null;
        }
    }
}
