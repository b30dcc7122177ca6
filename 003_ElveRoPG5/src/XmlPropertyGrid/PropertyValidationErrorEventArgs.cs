/*
 * Hands a list of validation messages to handlers of a property validation error.
 */
using System;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.XmlPropertyGrid
{
	public class PropertyValidationErrorEventArgs : EventArgs
	{
		private MessageList messageList;
		public PropertyValidationErrorEventArgs(MessageList messageList)
		{
			this.messageList = messageList;
		}

		public MessageList Messages
		{
			get { return messageList; }
		}
	}
}
