using System;

namespace HmiApplication.DataService.Exceptions
{
    /// <summary>
    /// Bindings Cache Exception
    /// </summary>
    public class BindingsCacheException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BindingsCacheException()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public BindingsCacheException(string message) : base(message)
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public BindingsCacheException(string message, Exception inner) :base(message, inner)
        {

        }
    }
}
