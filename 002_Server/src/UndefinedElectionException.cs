/*
 * Thrown by Server when a name has no loaded election; workers reply INVALID_ELC and the manager
 * window exits.
 */
using System;

namespace Server {

        public class UndefinedElectionException : Exception
        {

                public UndefinedElectionException() : base()
                {
                }
                        
                public UndefinedElectionException(String e) : base(e)
                {
                }
        }
}
