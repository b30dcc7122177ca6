/*
 * Stores messages and collects them in a list. A message ID string of the form "PREFIX_number" is
 * split into a severity level and a numeric ID. That ID and level are kept in MessageData together
 * with an item, a tag, a description and a context. MessageList builds each entry through its
 * AddMessage overloads. MessageIDString turns the level and number back into text.
 */
namespace ElveRo.PG5.Messages
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class MessageData
    {
        private int iMessageID;
        private MessageLevel messageLevel;
        private string sItem;
        private string sDescription;
        private object tag;
        private MessageContext context;

        public static int iINVALID_MESSAGE_ID = -1;

        /// <summary>
        /// Split is called with a count of 2, so only the first underscore separates the parts;
        /// "ER_12_3" gives "ER" and "12_3", the parse of "12_3" fails, and the ID stays 0.
        /// </summary>
        private readonly char[] cSEPARATOR = { '_' };

        public MessageData(string sMessageID, string sItem, object tag, MessageContext context)
        {
            // The ID string is parsed before the other fields are set; a null string makes Split
            // throw.
            SetMessageIDAndLevel(sMessageID);
            this.sItem = sItem;
            this.tag = tag;
            this.context = context;
        }

        public string Item
        {
            get
            {
                return sItem;
            }
            set
            {
                sItem = value;
            }
        }

        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public int MessageID
        {
            get
            {
                return iMessageID;
            }
            set
            {
                iMessageID = value;
            }
        }

        public string MessageIDString
        {
            get
            {
                // Level Error with ID 7 gives "ER_0007"; IDs above 9999 print all their digits,
                // and NotDefined prints "ZR", so an unknown prefix is not reproduced.
                return GetLevelIdentifier(Level) + "_" + iMessageID.ToString("0000");
            }
        }

        public MessageLevel Level
        {
            get
            {
                return messageLevel;
            }
            set
            {
                messageLevel = value;
            }
        }

        public string Description
        {
            get
            {
                return sDescription;
            }
            set
            {
                sDescription = value;
            }
        }
        public MessageContext Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
            }
        }

        private void SetMessageIDAndLevel(string sMessageID)
        {
            string[] sIDParts = sMessageID.Split(cSEPARATOR, 2);
            // With no underscore the method returns at once, and both the level and the ID keep
            // their default values.
            if (sIDParts.Length != 2)
            {
                // incorrect format
                return;
            }

            // The prefix match is case-sensitive, so "er_5" falls to the default case.
            switch (sIDParts[0])
            {
                case "ER":
                    messageLevel = MessageLevel.Error;
                    break;
                case "WR":
                    messageLevel = MessageLevel.Warning;
                    break;
                case "NT":
                    messageLevel = MessageLevel.Note;
                    break;
                case "OK":
                    messageLevel = MessageLevel.NoError;
                    break;
                default:
                    messageLevel = MessageLevel.NotDefined;
                    // An unknown prefix returns before the number is parsed, so the ID stays 0
                    // even if the digits are valid.
                    return;
            }
            try
            {
                // Empty, non-numeric or overflowing text makes the parse fail; the catch swallows
                // the error and the ID keeps its previous value.
                iMessageID = Int32.Parse(sIDParts[1]);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Maps each named level back to its prefix; any other enum value gives "Z".
        /// </summary>
        static private string GetLevelIdentifier(MessageLevel level)
        {
            switch (level)
            {
                case MessageLevel.Error:
                    return "ER";
                case MessageLevel.Warning:
                    return "WR";
                case MessageLevel.Note:
                    return "NT";
                case MessageLevel.NoError:
                    return "OK";
                case MessageLevel.NotDefined:
                    return "ZR";
                default:
                    return "Z";
            }

        }
    }

    public class MessageList
    {
        public MessageList()
        {
            Messages = new ArrayList();
        }

        /// <summary>
        /// Holds MessageData objects in a non-generic ArrayList, so readers must cast each entry.
        /// </summary>
        public System.Collections.ArrayList Messages;

        /// <summary>
        /// Only this overload sets Description; the others leave it null.
        /// </summary>
        public void AddMessage(string sMessageID, string sItem, object tag, string sDescription, MessageContext context)
        {
            MessageData messageData = new MessageData(sMessageID, sItem, tag, context);
            messageData.Description = sDescription;
            Messages.Add(messageData);
        }

        public void AddMessage(string sMessageID, string sItem, object tag, MessageContext context)
        {
            MessageData messageData = new MessageData(sMessageID, sItem, tag, context);
            Messages.Add(messageData);
        }

        /// <summary>
        /// Uses ItemContext when the caller gives no context.
        /// </summary>
        public void AddMessage(string sMessageID, string sItem, object tag)
        {
            MessageData messageData = new MessageData(sMessageID, sItem, tag, MessageContext.ItemContext);
            Messages.Add(messageData);
        }

        public void AddMessage(string sMessageID, string sItem, string sTag1, string sTag2)
        {
            List<string> tags = new List<string>();
            tags.Add(sTag1);
            tags.Add(sTag2);
            // The tag stored here is a List<string> holding both strings in order, so code that
            // reads Tag must handle that type.
            MessageData messageData = new MessageData(sMessageID, sItem, tags, MessageContext.ItemContext);
            Messages.Add(messageData);
        }

        public void Clear()
        {
            Messages.Clear();
        }

        public int Count
        {
            get
            {
                return Messages.Count;
            }
        }
    }
}
