/*
 * Plain exception type with an optional message and no extra data.
 */
using System;


namespace Server
{
    public class ServerUnreachableException : Exception
    {
        public ServerUnreachableException()
        {
        }

        public ServerUnreachableException(string e)
            : base(e)
        {
        }
    }
}
