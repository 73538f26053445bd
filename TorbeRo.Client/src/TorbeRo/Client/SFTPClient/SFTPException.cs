/*
 * Wraps SBUtils errors in an exception whose message puts the Windows system text for the error
 * code ahead of the library's own message. GetWin32Message looks that text up through
 * FormatMessage and frees the buffer Windows allocates.
 */
namespace TorbeRo.Client.SFTPClient
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Text;
    using Resources2;

    [Serializable, Obfuscation(ApplyToMembers=false)]
    public class SFTPException : Exception
    {
        private const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
        private const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int FormatMessage(int dwFlags, int lpSource, int dwMessageId, int dwLanguageId, out IntPtr lpBuffer, int dwSize, IntPtr lpArguments);
        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);
        internal static string GetWin32Message(int errorCode)
        {
            IntPtr lpMsgBuf;
            // 0x1300 combines the allocate-buffer, ignore-inserts and from-system flags (0x100 +
            // 0x200 + 0x1000), so Windows allocates lpMsgBuf and num is its length in characters.
            int num = FormatMessage(0x1300, 0, errorCode, 0, out lpMsgBuf, 0, IntPtr.Zero);
            try
            {
                // A zero result is raised and caught here only to log the last Win32 error.
                // Execution then continues, and the method returns null.
                if (num == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            catch (Win32Exception exception)
            {
                string description = string.Format(StringTable.GetString460(), errorCode);
                Logger.Error(description, exception);
            }
            string str2 = null;
            if (num != 0 && lpMsgBuf != IntPtr.Zero)
            {
                // Trim drops surrounding whitespace such as a trailing line break before the
                // buffer is freed.
                str2 = Marshal.PtrToStringAuto(lpMsgBuf, num).Trim();
                LocalFree(lpMsgBuf);
            }
            return str2;
        }

        private static string GetErrorMessage(SBUtils.ESecureBlackboxError ex) 
        {
            var s = GetWin32Message(ex.ErrorCode);

            // Without system text the message is the library's alone; otherwise the two are joined
            // by a newline.
            if (string.IsNullOrEmpty(s))
            {
                return ex.Message;
            }
            else 
            {
                return s + Environment.NewLine + ex.Message;
            }
        }

        public SFTPException(SBUtils.ESecureBlackboxError ex)
            : base(GetErrorMessage(ex), ex)
        {
        }
    }
    
}
