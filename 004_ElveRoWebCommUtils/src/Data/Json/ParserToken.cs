/*
 * Internal parser symbols numbered from 0x10000 upward, with names such as Number, Pair and
 * Epsilon.
 */
namespace ElveRo.WebCommUtils.Data.Json {
   internal enum ParserToken {
      None = 0x10000,
      Number,
      True,
      False,
      Null,
      CharSeq,
      Char,

      Text,
      Object,
      ObjectPrime,
      Pair,
      PairRest,
      Array,
      ArrayPrime,
      Value,
      ValueRest,
      String,

      End,
      Epsilon
   }
}
