using System;
using System.Collections.Generic;
using System.Collections;

namespace Shared
{
    /// <summary>
    /// Serializable lets the message, and every object placed in items, be sent over the wire.
    /// </summary>
    [Serializable]
    public class Message
    {
        /// <summary>
        /// Codes 0 to 2 report failures.
        /// </summary>
        public const int ERROR = 0;
        public const int BAD_ELECTION = 1;
        public const int BAD_CANDIDATE = 2;

        public const int QUERY_CANDIDATES = 3;
        public const int LIST_CANDIDATES = 4;
        public const int SEND_VOTE = 5;
        public const int ACK_VOTE = 6;

        public int type; // Type of message.
        public ArrayList items; // List of objects.

        // Creates a message with no objects.
        public Message(int type)
        {
            this.type = type;
            // items stays null here, not an empty list, so readers must check for null before
            // iterating.
            items = null;
        }
        // Creates a message with objects.
        public Message(int type, ArrayList items)
        {
            this.type = type;
            this.items = items;
        }
    }
}
