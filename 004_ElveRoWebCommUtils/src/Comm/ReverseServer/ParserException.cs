/*
 * Message-only exception that NameValueParser throws for malformed input, such as a missing '=' or
 * an empty name.
 */
namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;

    public class ParserException : Exception
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msg"></param>
        public ParserException(string msg)
            : base(msg)
        {
        }
    }
}
