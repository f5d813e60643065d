/*
 * Thrown by Worker when a request has the wrong message type or lacks its items.
 */
namespace Server {
        using System;

        public class MalformedMessageException : Exception {
                public MalformedMessageException() : base()
                {
                }

                public MalformedMessageException(String e) : base(e)
                {
                }
        }
}
