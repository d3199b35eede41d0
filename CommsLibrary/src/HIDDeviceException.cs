using System;
using System.Runtime.InteropServices;

namespace CommsLibrary
{
    /// <summary>
    /// A static helper class to provide quick and easy creation of exceptions along with window system erorr messages
    /// </summary>
    internal class HIDDeviceException : ApplicationException
    {
        #region Constructors

        /// <summary>
        /// Constructor that takes a message
        /// </summary>
        /// <param name="strMessage">Error message</param>
        public HIDDeviceException(string strMessage)
            : base(strMessage)
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Generates an exception with a Windows System error code included
        /// </summary>
        /// <param name="strMessage">The message</param>
        /// <returns>An instance of HIDDeviceException with the error message provided as well as the system error code</returns>
        public static HIDDeviceException GenerateWithWinError(string strMessage)
        {
            // Call this straight after the failing API call so the last error code is not
            // overwritten. The code is shown as 8 hex digits, so 5 becomes "WinEr:00000005".
            return new HIDDeviceException(String.Format("Msg:{0} WinEr:{1:X8}", strMessage, Marshal.GetLastWin32Error()));
        }

        /// <summary>
        /// Generates an exception with just a string error message
        /// </summary>
        /// <param name="strMessage">The message</param>
        /// <returns>An instance of HIDDeviceException with the error message provided</returns>
        public static HIDDeviceException GenerateError(string strMessage)
        {
            // Same "Msg:" prefix as GenerateWithWinError, but without an error code.
            return new HIDDeviceException(String.Format("Msg:{0}", strMessage));
        }
        #endregion
    }
}
