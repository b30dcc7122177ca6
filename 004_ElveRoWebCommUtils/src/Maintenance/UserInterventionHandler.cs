/*
 * Callback given a message and its MessageType, answering with a bool.
 */
namespace ElveRo.WebCommUtils.Maintenance {
	public delegate bool UserInterventionHandler(string message, MessageType type);
}
