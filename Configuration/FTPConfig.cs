/*
 * Static, process-wide holder for FTP connection details. The properties are plain settable values
 * with no validation, so each keeps whatever was last stored until it is reassigned.
 */
namespace Beldevo.Year_2019_Rep.Configuration
{
    /// <summary>
    /// 联网登录成功后服务端返回的FTP信息
    /// </summary>
    public static class FTPConfig
    {
        public static string IP { get; set; }

        public static int Port { get; set; }

        public static string UserName { get; set; }

        public static string Password { get; set; }

        /// <summary>
        /// ftp://IP:Port
        /// </summary>
        public static string ServerUrl { get; set; }

        /// <summary>
        /// 是否已联网登录
        /// </summary>
        public static bool Netlogined { get; set; }
    }
}
