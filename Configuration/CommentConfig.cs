/*
 * Static read-only access to three appSettings entries: two boolean switches parsed with
 * Convert.ToBoolean and one URL string returned as stored.
 */
using System;
using System.Configuration;

namespace Beldevo.Year_2019_Rep.Configuration
{
    /// <summary>
    /// 程序配置文件 appSettings 中的公共开关，每次读取时取配置文件的值
    /// </summary>
    public static class CommentConfig
    {
        /// <summary>
        /// 账套是否携带密码并校验
        /// </summary>
        public static bool IsAddPasswordToAccount
        {
            // A missing key yields null, which Convert.ToBoolean turns into false. Text other than
            // "true" or "false" (case-insensitive) throws FormatException.
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["IsAddPasswordToAccount"]); }
        }

        /// <summary>
        /// true:开启联网模式,false:单机模式
        /// </summary>
        public static bool NetworkReport
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["NetworkReport"]); }
        }

        /// <summary>
        /// 联网登录验证地址
        /// </summary>
        public static string NetworkUrl
        {
            // Returns null when the key is absent.
            get { return ConfigurationManager.AppSettings["NetworkUrl"]; }
        }
    }
}
