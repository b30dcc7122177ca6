namespace ElveRo.WebCommUtils.Maintenance {
   using System;
   using System.Security.Cryptography;
   using System.Text;

   /// <summary>
   /// Credentials derived from the service key and the device's serial number, salt and time.
   /// The device's own derivation is not known; this documented scheme is used instead:
   /// User = "service", Password = upper-case hex of the first 8 bytes of
   /// SHA-256(UTF-8(serviceKey + ":" + serial + ":" + salt + ":" + time)).
   /// </summary>
   public class ServiceKeyAuth {
      public string User { get; private set; }
      public string Password { get; private set; }

      public ServiceKeyAuth(string serviceKey, string serial, string salt, string time) {
         User = "service";
         using (var sha = SHA256.Create()) {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(serviceKey + ":" + serial + ":" + salt + ":" + time));
            Password = BitConverter.ToString(hash, 0, 8).Replace("-", "");
         }
      }
   }
}
