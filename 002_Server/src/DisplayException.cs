namespace Server
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Execption used when a DisplayResults Form operation fails
    /// </summary>
    public class DisplayException : Exception
    {
        /// <summary>
        /// Thrown by Election open, close and view when the election's state forbids the request.
        /// </summary>
        public DisplayException () : base()
        {                
        }
        
        public DisplayException (String e) : base(e)
        {
        }
    }
}
