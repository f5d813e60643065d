/*
 * Plain Exception subclass with a default and a message constructor.
 */
using System;

namespace Server {

	public class ParsingException : Exception {
                public ParsingException() : base()
                {
                }

                public ParsingException(String e) : base( e)
                {
                }

	}
}
