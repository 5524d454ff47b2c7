/*
 * Converts a SecureString to an ordinary string through an unmanaged BSTR, and blanks a string's
 * characters in place. Callers decode, use the text, then call ResetStringMemory in a finally
 * block.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Beldevo.Year_2019_Rep.Common
{
    /// <summary>
    /// SecureString 帮助类
    /// </summary>
    public static class SecureStringHelper
    {
        /// <summary>
        /// SecureString 转明文，用完后应调用 ResetStringMemory 清除
        /// </summary>
        public static string SecureStringToString(SecureString value)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                // Zeroes and frees the unmanaged copy whether or not the conversion succeeded, so
                // only the returned managed string still holds the text.
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        /// <summary>
        /// 就地覆盖字符串的内容，使密码明文不再留在内存中
        /// </summary>
        public static unsafe void ResetStringMemory(string value)
        {
            // Pinning stops the garbage collector from moving the string while its chars are
            // written through the pointer.
            fixed (char* p = value)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    p[i] = '\0';
                }
            }
        }
    }
}
