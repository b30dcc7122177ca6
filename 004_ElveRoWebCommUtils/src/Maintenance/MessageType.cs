/*
 * Kinds of user-intervention message; Retry is currently the only kind.
 */
namespace ElveRo.WebCommUtils.Maintenance {
	public enum MessageType {
		Retry
	}
}
