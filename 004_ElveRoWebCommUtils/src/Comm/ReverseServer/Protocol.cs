/*
 * Names two protocol choices: Http and Https.
 */
namespace ElveRo.WebCommUtils.Comm.ReverseServer {
   public enum Protocol {
      Http,
      Https,
   }
}
