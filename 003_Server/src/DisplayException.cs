/*
 * Signals an operator mistake whose message ServerDisplay shows in an error box.
 */
using System;
namespace Server
{
    public class DisplayException : Exception
    {
        public DisplayException()
        {
        }

        public DisplayException(string e)
            : base(e)
        {
        }
    }
}
