/*
 * Exception that keeps the status code of a failed device response, readable afterwards as
 * ResponseCode.
 */
namespace ElveRo.WebCommUtils.Maintenance {
    using System;

    public class ResponseException : Exception {
        public string ResponseCode { get; private set; }

        public ResponseException(string msg, string respCode) : base(msg) {
            ResponseCode = respCode;
        }
    }
}
