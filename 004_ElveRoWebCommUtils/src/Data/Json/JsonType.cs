namespace ElveRo.WebCommUtils.Data.Json {
   /// <summary>
   /// Defines the possible Types in a Json value.
   /// </summary>
   public enum JsonType {
      /// <summary>
      /// None means that no type has been set yet.
      /// </summary>
      None,

      Object,
      Array,
      String,
      Int,
      Long,
      Double,
      Boolean
   }
}
