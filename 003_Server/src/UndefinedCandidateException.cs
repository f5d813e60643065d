/*
 * Raised by Election.vote for a name not among its candidates.
 */
using System;

namespace Server
{
    public class UndefinedCandidateException : Exception
    {
        public UndefinedCandidateException()
        {
		}
    }
}
