/*
 * Raised by Server when an election name has no entry in its table.
 */
using System;

namespace Server
{
    public class UndefinedElectionException : Exception
    {
        public UndefinedElectionException()
        {
		}

        public UndefinedElectionException(string e)
            : base(e)
        {
        }
    }
}
