/*
 * Hosts the main workspace: it fills text blocks with the current account's details, builds the
 * menu, and opens modules chosen from the menu or requested through UserContext's
 * OnShowModuleHandler. Show dispatches on the module name: some names open folders or files
 * through WindowAdministratorHelper, one runs a maintenance delete, and the rest load a module
 * that, if it is an MdiChild, is added modally to mdiContainer with the menu disabled until it
 * closes. CurrentMdiChild carries the open child from Show to its Closed handler. UserContext
 * subscriptions made in the constructor are removed on Unloaded.
 */
using Beldevo.Year_2019_Rep.Common;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.DataTransService;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using WPF.MDI;
using Beldevo.Year_2019_Rep.Unity;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.DataAccess.sjcs;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Set only when the loaded module is an MdiChild and cleared in mdic_Closed; while it is
        /// set the menu is disabled, so the menu cannot open a second child.
        /// </summary>
        private MdiChild CurrentMdiChild { set; get; }

        /// <summary>
        /// Created in Loaded, before InitMenus receives it.
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand<string> MenuCommand { get; set; }
        public MainView()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainView_Loaded);
            this.Unloaded += new RoutedEventHandler(mainViewUnloaded);
            // Module requests raised elsewhere through UserContext reach the same path as menu
            // clicks.
            UserContext.Instance.OnShowModuleHandler += new Action<string>(MenuCommandExecute);
            UserContext.Instance.OnRefreshAccountInformationHandler += new Action<object>(Instance_OnRefreshAccountInformationHandler);

        }
        /// <summary>
        /// 第一次界面加载完成后系统自动下载数据，刷新账套信息
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnRefreshAccountInformationHandler(object obj)
        {
            this.ShowAccountMessage();
        }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            this.MenuCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>(MenuCommandExecute);
            this.ShowAccountMessage();
            // The menu is built from the account's Type and region code, with each item running
            // MenuCommand.
            MenuHelper.InitMenus(this.menu, UserContext.Instance.Account.Type, this.MenuCommand, null,UserContext.Instance.Account.DQDM);
        }
        private void mainViewUnloaded(object sender, RoutedEventArgs args)
        {
            // Removing with new delegate instances works because delegates compare equal by target
            // and method.
            UserContext.Instance.OnShowModuleHandler -= new Action<string>(MenuCommandExecute);
            UserContext.Instance.OnRefreshAccountInformationHandler -= new Action<object>(Instance_OnRefreshAccountInformationHandler);
        }

        /// <summary>
        /// 显示账套信息
        /// </summary>
        private void ShowAccountMessage()
        {
            this.txt_danweiname.Text = UserContext.Instance.Account.DWMC;
            this.txt_zhangtaoname1.Text = UserContext.Instance.Account.Name;
            this.txt_year.Text = UserContext.Instance.CurrentYear.ToString();
            UserContext.Instance.SetCurrentYear(UserContext.Instance.CurrentYear);
            // Type 1 reads version and update time from the region record by DQDM, any other type
            // from the school record by DWDM; when the lookup gives null, both text blocks keep
            // their previous text.
            if (1 == UserContext.Instance.Account.Type)  //地方
            {
                ModelRegionInfo region = ArchiveHelpser.GetModelRegionInfo(UserContext.Instance.Account.DQDM);
                if (region != null)
                {
                    this.CodeVer.Text = region.Ver.ToString();
                    // Four-digit year, month and day, then 24-hour time to the second.
                    this.txt_updatetime.Text = region.UpdateTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
            }
            else
            {
                ModelSchoolInfo school = ArchiveHelpser.GetModelSchoolInfo(UserContext.Instance.Account.DWDM);
                if (school != null)
                {
                    this.CodeVer.Text = school.Ver.ToString();
                    this.txt_updatetime.Text = school.UpdateTime.ToString("yyyy/MM/dd HH:mm:ss");
                }

            }
            // A placeholder is shown when there is no comparison setting or its last account name
            // is empty.
            if(null == UserContext.Instance.ComparSetting || string.IsNullOrEmpty(UserContext.Instance.ComparSetting.LastAccountName))
            {
                this.txt_lastAccount.Text = "请选择上年数据";
            }
            else
            {
                this.txt_lastAccount.Text = UserContext.Instance.ComparSetting.LastAccountName;
            }

            this.txt_comour.Text = UserContext.Instance.Version;
        }

        /// <summary>
        /// 路由菜单执行命令
        /// </summary>
        /// <param name="arg"></param>
        private void MenuCommandExecute(string arg)
        {
            // Menu and UserContext requests both go through here, always with the current year.
            this.Show(UserContext.Instance.CurrentYear, arg);
        }


        /// <summary>
        /// 加载并显示模块
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="moduleName">模块名</param>
        public void Show(int year, string moduleName)
        {
            switch(moduleName)
            {
                // Both folder entries look in Plugins under the parent of the base directory; a
                // missing folder does nothing and shows no message.
                case "tjbbgzsc":
                    DirectoryInfo parentDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    string path = Path.Combine(parentDir.Parent.FullName,"Plugins","统计编报工作手册");
                    if (Directory.Exists(path))
                    {
                        WindowAdministratorHelper.ExecuteStart("ExpLore", path);
                    }
                    break;
                case "yhsc":
                    // The file name starts with the current year, so year 2019 gives a name
                    // beginning "2019年".
                    string manualPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,string.Format("{0}年全国教育经费统计年报系统用户使用手册.chm",UserContext.Instance.CurrentYear));
                    if (File.Exists(manualPath))
                    {
                        WindowAdministratorHelper.ExecuteStart(AppDomain.CurrentDomain.BaseDirectory, manualPath);
                    }
                    break;
                case "pxcl":
                    DirectoryInfo parent = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    string path_PXCL = Path.Combine(parent.Parent.FullName, "Plugins", "培训材料");
                    if (Directory.Exists(path_PXCL))
                    {
                        WindowAdministratorHelper.ExecuteStart("ExpLore", path_PXCL);
                    }
                    break;
                case "czrz":
                    //操作日志
                    string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "jyjf.txt");
                    if (File.Exists(logPath))
                    {
                        WindowAdministratorHelper.ExecuteStart("ExpLore", logPath);
                    }
                    break;
                case "xtwh":
                    IDALsjcs dalSjcs = DALResolver.Instance.Resolve<IDALsjcs>();
                    // Runs the delete at once with no confirmation, then reports completion.
                    dalSjcs.DeleteJ2_4dwglfy();
                    MessageBox.Show("维护完成！", "提示", MessageBoxButton.OK);
                    break;
                default:
                    // Any other name is loaded as a module for the given year; a null result shows
                    // the name and the config file to fix, then returns.
                    Control module = ModuleHelper.Instance.LoadModule(year, moduleName);
                    if (module == null)
                    {
                        MessageBox.Show(string.Format("找不到模块名为{0}的模块，请配置Configuration/config/Menu.config 文件的module属性",moduleName));
                        return;
                    }
                    if (module is MdiChild)
                    {
                        this.CurrentMdiChild = (MdiChild)module;
                        //计算子窗体的宽高
                        //经过测试发现WPF加载的用户控件两个参数为非数字(NaN)，用户控件强制类型转MdiChild也为非数字(NaN)，但添加MdiChild显示运行无问题，
                        //为了保证系统中各子窗体的显示正常，添加以下代码
                        if (double.IsNaN(CurrentMdiChild.Width) || double.IsNaN(CurrentMdiChild.Height))
                        {
                            // Either dimension being NaN makes the child take the container's full
                            // child area.
                            CurrentMdiChild.Width = mdiContainer.ChildContainerWidth;
                            CurrentMdiChild.Height = mdiContainer.ChildContainerHeight;
                        }
                        // Closed is detached in mdic_Closed, but Loaded stays attached to the
                        // child.
                        this.CurrentMdiChild.Closed += new RoutedEventHandler(mdic_Closed);
                        this.CurrentMdiChild.Loaded += new RoutedEventHandler(child_Loaded);
                        (module as MdiChild).IsModal = true;
                        mdiContainer.Children.Add(module as MdiChild);
                        menu.IsEnabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 子窗体被关闭时重置当前菜单和菜单加载者
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mdic_Closed(object sender, RoutedEventArgs e)
        {
            // Detaches through CurrentMdiChild, which is the child Show stored and not necessarily
            // the sender.
            this.CurrentMdiChild.Closed -= new RoutedEventHandler(mdic_Closed);
            menu.IsEnabled = true;
            this.CurrentMdiChild = null;
        }

        /// <summary>
        /// 窗体加载后计算位置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void child_Loaded(object sender, RoutedEventArgs e)
        {
            MdiChild mc = sender as MdiChild;
            if (mc != null)
            {
                // The child is positioned once it has loaded inside the container.
                mc.AdjustPostion();
            }
        }

    }
}
