/*
 * Process-wide singleton holding the current year, the logged-in account and the comparison
 * setting. It also relays two notifications from callers to whoever subscribes; for example,
 * ArchiveHelpser.Import uses it to request an account-information refresh.
 */
using System;
using System.Reflection;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.Model.Account;

namespace Beldevo.Year_2019_Rep.Configuration
{
    /// <summary>
    /// 当前用户上下文（单例）
    /// </summary>
    public class UserContext
    {
        private static readonly UserContext _Instance = new UserContext();

        public static UserContext Instance
        {
            get { return _Instance; }
        }

        private UserContext()
        {
        }

        #region 自定义属性

        /// <summary>
        /// 当前年度，本程序为2019年度
        /// </summary>
        public int CurrentYear { get; private set; } = 2019;

        /// <summary>
        /// 当前登录的账套
        /// </summary>
        public ModelAccountInfo Account { get; set; }

        /// <summary>
        /// 上年数据对比设置，未设置时为 null
        /// </summary>
        public ModelComparSetting ComparSetting { get; set; }

        /// <summary>
        /// 程序版本
        /// </summary>
        public string Version
        {
            get
            {
                // GetEntryAssembly can return null, for example when the program is hosted from
                // unmanaged code. In that case Version is null instead of throwing.
                Assembly entry = Assembly.GetEntryAssembly();
                return entry == null ? null : entry.GetName().Version.ToString();
            }
        }

        #endregion

        #region 自定义事件

        /// <summary>
        /// 显示模块，参数为模块名
        /// </summary>
        public event Action<string> OnShowModuleHandler;

        /// <summary>
        /// 刷新账套信息
        /// </summary>
        public event Action<object> OnRefreshAccountInformationHandler;

        #endregion

        #region 自定义方法

        public void SetCurrentYear(int year)
        {
            // Accepts any integer without checks. nfqh.Switch validates the year against available
            // configuration before calling here.
            this.CurrentYear = year;
        }

        /// <summary>
        /// 通知主界面显示模块
        /// </summary>
        public void ShowModule(string moduleName)
        {
            // With no subscriber the call does nothing. Handlers run synchronously on the caller's
            // thread, in subscription order.
            if (OnShowModuleHandler != null) OnShowModuleHandler(moduleName);
        }

        /// <summary>
        /// 通知主界面刷新账套信息
        /// </summary>
        public void RefreshAccountInformation(object arg)
        {
            // Same pattern as ShowModule: the argument passes through unchanged, for example the
            // imported archive from ArchiveHelpser.Import.
            if (OnRefreshAccountInformationHandler != null) OnRefreshAccountInformationHandler(arg);
        }

        #endregion
    }
}
