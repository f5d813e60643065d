/*
 * Raised by Worker for a wrong message type or too few items.
 */
using System;
namespace Server
{
    public class MalformedMessageException : Exception
    {
        public MalformedMessageException()
        {
        }

        public MalformedMessageException(string e)
            : base(e)
        {
        }
    }
}
