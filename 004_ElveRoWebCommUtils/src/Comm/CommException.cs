using System;

namespace ElveRo.WebCommUtils.Comm {
   /// <summary>
   /// A communication failure; Where names the operation that failed.
   /// </summary>
   public class CommException : Exception {
      public string Where { get; private set; }

      public CommException(string msg, string where) : base(msg) {
         Where = where;
      }
   }
}
