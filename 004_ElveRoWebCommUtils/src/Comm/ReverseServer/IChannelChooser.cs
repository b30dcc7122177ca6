namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   /// <summary>
   /// Algorithm to separate a suitable Channel from a List of available Channels
   /// </summary>
   public interface IChannelChooser {
      /// <summary>
      /// Gets a suitable Channel from the List of Channels
      /// </summary>
      /// <param name="from">Available Channels.</param>
      /// <returns>Suitable Channel</returns>
      IChannel Choose(IChannel[] from);
   }
}
