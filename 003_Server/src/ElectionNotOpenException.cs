/*
 * Raised when a closed election is queried or voted in; Worker replies BAD_ELECTION.
 */
using System;


namespace Server
{
    public class ElectionNotOpenException : Exception
    {
        public ElectionNotOpenException()
        {
        }

        public ElectionNotOpenException(string e)
            : base(e)
        {
        }
    }
}
