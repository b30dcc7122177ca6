/*
 * Creates new HTTP requests, with or without a timeout argument, and is itself loggable through
 * ILoggable.
 */
using ElveRo.WebCommUtils.Comm.HttpClient;
using ElveRo.WebCommUtils.Logging;

namespace ElveRo.WebCommUtils.Maintenance {
	public interface IRequestFactory : ILoggable {
		IHttpRequest CreateNewRequest();
		IHttpRequest CreateNewRequest(int timeout);
	}
}
