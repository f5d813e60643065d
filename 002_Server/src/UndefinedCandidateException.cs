/*
 * Thrown by Election.vote when the named candidate is not in the election; Worker answers
 * INVALID_CAND.
 */
using System;

namespace Server {

        public class UndefinedCandidateException : Exception
        {

                public UndefinedCandidateException() : base()
                {
                }
                        
                public UndefinedCandidateException(String e) : base(e)
                {
                }
        }
}
