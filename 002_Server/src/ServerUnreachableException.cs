/*
 * Plain Exception subclass offering a parameterless constructor and one that takes a message.
 */
using System;

namespace Server {

        public class ServerUnreachableException : Exception
        {

                public ServerUnreachableException() : base()
                {
                }
                        
                public ServerUnreachableException(String e) : base(e)
                {
                }
        }
}
