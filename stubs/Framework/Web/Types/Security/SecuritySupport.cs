// Stand-in for the Framework.Web library's security helpers, which aren't here.
namespace Framework.Web.Types.Security
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Helpers for secure strings.
    /// </summary>
    public static class SecuritySupport
    {
        /// <summary>
        /// Copies a secure string into a plain string.
        /// </summary>
        /// <param name="value">The secure string.</param>
        /// <returns>Its characters.</returns>
        public static string SecureStringToString(SecureString value)
        {
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
