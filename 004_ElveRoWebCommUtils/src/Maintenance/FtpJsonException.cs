namespace ElveRo.WebCommUtils.Maintenance {
   using System;
   using LitJson;

   /// <summary>
   /// The device's ftp.json endpoint reported an error; Json is its answer ({"status":n,"desc":...}).
   /// </summary>
   public class FtpJsonException : Exception {
      public string StatusCode { get; private set; }
      public JsonData Json { get; private set; }

      public FtpJsonException(string msg, string statusCode, JsonData json) : base(msg) {
         StatusCode = statusCode;
         Json = json;
      }

      public FtpJsonStatus Status {
         get { return (FtpJsonStatus)(int)Json["status"]; }
      }
   }
}
