namespace ElveRo.WebCommUtils.Data.Json {
   /// <summary>
   /// A Factory for the Json library to create a Wrapper Object for a Value with unknown Type.
   /// <para/>
   /// Use this to implement your own value type instead of the provided ones.
   /// </summary>
   /// <returns>A new JsonWrapper object</returns>
   /// <seealso cref="IJsonWrapper"/>
   public delegate IJsonWrapper WrapperFactory();
}
