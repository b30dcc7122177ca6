/*
 * Fixed version strings in several formats, all built from major 2, minor 3 and build 196, plus a
 * dollar-version flag set to false.
 */
using System;

namespace ElveRo.PG5
{
    class VERSION_INFO
    {
        public const String PG5_MAJOR_MINOR = "23";
        public const String PG5_V_MAJOR_MINOR = "V23";
        public const String PG5_MAJOR_DOT_MINOR = "2.3";
        public const String PG5_V_MAJOR_DOT_MINOR = "V2.3";
        public const String PG5_MAJOR_DOT_MINOR_DOT_BUILD = "2.3.196";
        public const String PG5_V_MAJOR_DOT_MINOR_DOT_BUILD = "V2.3.196";
        public const bool PG5_DOLLAR_VERSION = false;
    }
}
