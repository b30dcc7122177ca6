/*
 * Provides an exception type that wraps errors from the data provider, with or without an inner
 * cause.
 */
using System;

namespace ElveRo.PG5.ExcelManager
{
    public class AdoNetProviderException : Exception
    {
        public AdoNetProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public AdoNetProviderException(string message): base(message)
        {
        }
    }
}
