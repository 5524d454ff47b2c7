/*
 * Runs the program in one window whose content is swapped: the login control is shown first and,
 * once a login succeeds, replaced by the maximised main view. Logging is configured before
 * anything else. The login control raises four events handled here: success; a database connection
 * failure, which ends the program; a connection-string change, after which login reloads its
 * accounts; and import of a code file. mainWindow is the owner shared by the dialogs these
 * handlers open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.DataTransService;
using Beldevo.Year_2019_Rep.Model.Account;
using Microsoft.Win32;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// 程序入口：主窗体先显示登录界面，登录后显示主界面
    /// </summary>
    public static class App
    {
        private static Window mainWindow;

        [STAThread]
        public static void Main()
        {
            // XmlConfigurator.Configure reads the log4net settings from the application
            // configuration file.
            log4net.Config.XmlConfigurator.Configure();
            Application app = new Application();
            Login login = new Login();
            login.OnLoginHandler += login_OnLoginHandler;
            login.OnDBConnectFailded += login_OnDBConnectFailded;
            login.OnDBTypeChangeHandler += login_OnDBTypeChangeHandler;
            login.OnCodeImportHandler += login_OnCodeImportHandler;
            mainWindow = new Window();
            // The year comes from UserContext; with 2019 the title reads 2019年全国教育经费统计年报系统.
            mainWindow.Title = string.Format("{0}年全国教育经费统计年报系统", UserContext.Instance.CurrentYear);
            mainWindow.Content = login;
            mainWindow.Width = 800;
            mainWindow.Height = 500;
            mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Run shows mainWindow and blocks until the application shuts down.
            app.Run(mainWindow);
        }

        /// <summary>
        /// 登录成功后显示主界面
        /// </summary>
        private static void login_OnLoginHandler(object sender, ModelAccountInfo account)
        {
            // Account is set before MainView is created, so anything MainView reads from
            // UserContext during construction already sees the new account.
            UserContext.Instance.Account = account;
            mainWindow.Content = new MainView();
            mainWindow.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 数据库连接失败时提示并退出
        /// </summary>
        private static void login_OnDBConnectFailded()
        {
            MessageBox.Show("无法连接数据库，请检查程序配置文件中名为 jyjf 的连接字符串", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
            // Shutdown ends app.Run in Main.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 数据库设置：修改并保存连接字符串后重新加载账套
        /// </summary>
        private static void login_OnDBTypeChangeHandler(object sender)
        {
            // The box starts with the current connection string; its fixed width of 480 and the
            // NaN sizes below let the dialog size itself to the box.
            TextBox connection = new TextBox() { Text = SqlHelper.ConnectionString, Width = 480, Margin = new Thickness(10) };
            Window win = PopupHelper.PopDialog(mainWindow, connection, double.NaN, double.NaN);
            win.Title = "数据库设置";
            // ShowDialog blocks until the dialog closes; no result is checked, so the text is
            // saved however the dialog was closed.
            win.ShowDialog();
            // SaveConnectionString makes the new string current and writes it under jyjf to the
            // config file, as SavedConnectionStringIsUsedAndWrittenToTheConfigFile checks; the
            // accounts are then reloaded through it.
            SqlHelper.SaveConnectionString(connection.Text);
            ((Login)sender).LoadAccount();
        }

        /// <summary>
        /// 导入代码文件
        /// </summary>
        private static void login_OnCodeImportHandler(object sender)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "代码文件 (*.xml)|*.xml" };
            // ShowDialog returns bool?, so a cancelled or closed dialog gives false or null and
            // nothing is imported.
            if (dialog.ShowDialog(mainWindow) != true)
            {
                return;
            }
            try
            {
                // Import also raises UserContext's refresh event, as CodeTests shows; any
                // exception is shown as the failure message instead of ending the program.
                ArchiveHelpser.Import(dialog.FileName);
                MessageBox.Show("代码导入完成", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "导入失败", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
