using System;

namespace HmiApplication.DataService.Exceptions
{
    /// <summary>
    /// Session Exception
    /// </summary>
    public class SessionException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SessionException()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public SessionException(string message) : base(message)
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public SessionException(string message, Exception inner) : base(message, inner)
        {

        }
    }
}
