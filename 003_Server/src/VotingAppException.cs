/*
 * Marks fatal errors; Main and Network show its message and stack trace, then exit.
 */
using System;
namespace Server
{
    public class VotingAppException : Exception
    {
        public VotingAppException()
        {
        }

        public VotingAppException(string e)
            : base(e)
        {
        }
    }
}
