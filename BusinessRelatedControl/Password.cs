/*
 * Wraps a WPF PasswordBox as the control's only content and exposes the entered password as a
 * SecureString. It also offers a rule check that briefly decodes the password to plain text, tests
 * its length and character classes, and then blanks that plain text.
 */
using System.Linq;
using System.Security;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.Common;

namespace Beldevo.Year_2019_Rep.BusinessRelatedControl
{
    /// <summary>
    /// 密码输入框
    /// </summary>
    public class Password : UserControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();

        public Password()
        {
            this.Content = passwordBox;
        }

        /// <summary>
        /// 输入的密码
        /// </summary>
        public SecureString SecurePassWord
        {
            get { return passwordBox.SecurePassword; }
        }

        /// <summary>
        /// 密码长度为8到16位，且包含大写字母、小写字母、数字和特殊字符
        /// </summary>
        public bool IsPasswordValid
        {
            get
            {
                string text = SecureStringHelper.SecureStringToString(passwordBox.SecurePassword);
                try
                {
                    // Length is counted in UTF-16 chars, 8 to 16 inclusive. Upper and lower case
                    // are checked against ASCII ranges only, while "special" means any char that
                    // is not a Unicode letter or digit. For example, "Abcdef1!" passes, and
                    // "Abcdefg1" fails for lacking a special char.
                    return text.Length >= 8 && text.Length <= 16
                        && text.Any(c => c >= 'A' && c <= 'Z') && text.Any(c => c >= 'a' && c <= 'z')
                        && text.Any(c => c >= '0' && c <= '9') && text.Any(c => !char.IsLetterOrDigit(c));
                }
                finally
                {
                    // Runs in finally so the decoded text is blanked even if a check throws. Every
                    // read of the property decodes the password again.
                    SecureStringHelper.ResetStringMemory(text);
                }
            }
        }
    }
}
