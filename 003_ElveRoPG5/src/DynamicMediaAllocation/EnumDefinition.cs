using System;

namespace ElveRo.PG5.DynamicMediaAllocation {
    /// <summary>
    /// Possible values as result of a media validation.
    /// </summary>
    public enum MediasValidationResults {
        /// <value>Validation ok, no error detected</value>
        Medias_Ok,
        ///<value>DBs are overlapping texts</value>
        DBsOverlappTexts,
        ///<value>RAMTEXT are overlapping each other</value>
        RAMTextsOverlappTexts,
        ///<value>RAMDBS are overlapping texts</value>
        RAMDBsOverlappTexts,
        ///<value>RAMtexts are overlapping  DBs (DIRECT, INDIRECT or STRUC)</value>
        RAMTextsOverlappDBs,
        ///<value>RAMDBS are overlapping  DBs (DIRECT, INDIRECT or STRUC)</value>
        RAMDBsOverlappDBs,
        ///<value>RAMDBS are overlapping RAMS</value>
        RAMDBsOverlappRAMTexts,
        ///<value>Timers are not inside the Timer range</value>
        TimersOverlappLastTimer,
        ///<value>Counters are not inside the Counter range</value>
        CountersOverlappLastTimer,
        ///<value>Vol flags are overlapping the last volatile flag</value>
        VolatileFlagsOverlappLastVolatileFlag,
        ///<value>Nonvolatile flags are overlapping the last volatile flag</value>
        NonVolatileFlagsOVerlappLastVolatileFlag
    }

    /// <summary>
    /// Return values from the Range Validation Manager
    /// </summary>
    public enum ValidationResult {
        ///<value>Values are valid</value>
        ValuesValid,
        ///<value>First value is under allowed range</value>
        FirstValueUnderRange,
        ///<value>First value is over allowed range</value>
        FirstValueOverRange,
        ///<value>Last value is under allowed range</value>
        LastValueUnderRange,
        ///<value>Last value is over allowed range</value>
        LastValueOverRange,
        ///<value>Last value is lower than first one</value>
        LastValueLowerFirstValue,
        ///<value>Range is containing not allowed values</value>
        RangeContainsNotAllowedValue
    }
}
