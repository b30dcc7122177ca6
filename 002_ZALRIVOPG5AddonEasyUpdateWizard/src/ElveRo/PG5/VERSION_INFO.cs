/*
 * Holds compile-time version constants for the release, giving one version number in several text
 * forms, with and without a leading V.
 */
namespace ElveRo.PG5
{
    class VERSION_INFO
    {
        //
        // Setup these values before building the release!
        //
        public const bool PG5_DOLLAR_VERSION = false; // true or false

        public const string PG5_MAJOR_MINOR = "23";
        public const string PG5_V_MAJOR_MINOR = "V23";

        public const string PG5_MAJOR_DOT_MINOR = "2.3";
        public const string PG5_V_MAJOR_DOT_MINOR = "V2.3";

        public const string PG5_MAJOR_DOT_MINOR_DOT_BUILD = "2.3.196";
        public const string PG5_V_MAJOR_DOT_MINOR_DOT_BUILD = "V2.3.196";
    }
}
