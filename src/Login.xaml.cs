/*
 * Drives the login screen. Once the control loads, a background worker makes sure the formula
 * assembly exists, reads the current year's account sets and checks the database. The completion
 * handler then runs on the UI thread and fills the account list with sentinel entries, restores
 * the last-used account and fills the year list. Command strings from the view model are routed to
 * login, network login, year switch or events raised for the host. Login takes a named mutex per
 * account ID, checks the optional account password, stores the account ID in a per-user text file
 * and raises OnLoginHandler.
 */
using Beldevo.Model;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.JTableLib.Common;
using Beldevo.Year_2019_Rep.JTableLibUnity.Model;
using Beldevo.Year_2019_Rep.Common;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.DataAccess.Controller;
using Beldevo.Year_2019_Rep.Formula.View;
using Beldevo.Year_2019_Rep.Module;
using Beldevo.Year_2019_Rep.Module.nfsjbgl;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.Model.Account;
using Beldevo.Year_2019_Rep.BusinessRelatedControl;
using Beldevo.Year_2019_Rep.Unity;
using Beldevo.Year_2019_Rep.View;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Beldevo.Year_2019_Rep.General.Account;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : System.Windows.Controls.UserControl
    {
        #region private member
        /// <summary>
        /// Holds the dialog that hosts AccountAdd, so the created-account callback can close it.
        /// </summary>
        Window accountWin;
        LoginViewModel viewModel;
        /// <summary>
        /// Static, so it holds only the mutex from the most recent StartLogin call, and
        /// ReleaseMutex acts on that one. Keeping it owned while the account is open is what makes
        /// a later WaitOne for the same name time out in another process.
        /// </summary>
        static Mutex _singleLock;
        /// <summary>
        /// Set by the created-account callback so the code after ShowDialog knows whether the
        /// selection was already handled.
        /// </summary>
        private bool accountAddHandled = false;
        /// <summary>
        /// true:开启联网模式,false:单机模式
        /// </summary>
        private bool NetworkReport = false;
        #endregion

        #region events
        ILog log = LogManager.GetLogger("Login");
        public event Action<object> OnCodeImportHandler;
        public event Action<object> OnDBTypeChangeHandler;
        public event Action<object, ModelAccountInfo> OnLoginHandler;
        public event Action OnDBConnectFailded;
        /// <summary>
        /// Path of the text file that holds the last logged-in account ID as plain digits.
        /// </summary>
        private string lastZTFilePath = string.Empty;
        #endregion

        #region constructor
        public Login()
        {
            // Built under LocalApplicationData, so each Windows user keeps a separate last-account
            // record.
            lastZTFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Beldevo/jyjf2015LoginAccount.txt");
            InitializeComponent();
            viewModel = new LoginViewModel();
            // Bound buttons pass a string argument that CommandObjectArgHandler switches on.
            viewModel.CommandObjectArg = new GalaSoft.MvvmLight.Command.RelayCommand<object>(CommandObjectArgHandler);
            this.DataContext = viewModel;
            this.KeyDown += Login_KeyDown;
            this.Loaded += Login_Loaded;

            viewModel.OnAccountAddHandler += viewModel_OnAccountAddHandler;
            // The add-account button and the view model's event both open the same dialog.
            addAccount.Click += (sender, e) => viewModel_OnAccountAddHandler();
        }
        #endregion

        #region public method
        /// <summary>
        /// 隐藏一些视图
        /// </summary>
        public void HideSomeView()
        {
            this.ImageMain.Visibility = System.Windows.Visibility.Collapsed;
            this.canvasMain.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 开始登陆前的账套加载
        /// </summary>
        public void LoadAccountAsync()
        {
            // While this is true, CommandObjectArgHandler ignores every command; only the
            // completion handler clears it.
            viewModel.LoadingVisible = true;
            BackgroundWorker backgroundworder = new BackgroundWorker();
            // Handlers run in subscription order, so the formula check runs first. If it throws,
            // the account-loading handler never runs and the exception reaches RunWorkerCompleted
            // as e.Error.
            backgroundworder.DoWork += backgroundworder_DoWork;
            // Captured by both closures. It stays empty if loading fails, which leads to the blank
            // sentinel below.
            ObservableCollection<ModelAccountInfo> accounts = new ObservableCollection<ModelAccountInfo>();
            backgroundworder.DoWork += (sender, e) =>
                   {
                       viewModel.LoadingTip = "正在获取账套...";
                       try
                       {
                           IAccountDAL dal = DALResolver.Instance.Resolve<IAccountDAL>();
                           dal.AddTimeStamp();
                           // The current year in UserContext decides which year's account sets are
                           // read.
                           accounts = dal.Select(UserContext.Instance.CurrentYear);
                           IDALController controller = DALResolver.Instance.Resolve<IDALController>();
                           // A missing database raises OnDBTypeChangeHandler so the host can offer
                           // database setup. Dispatcher.Invoke runs it on the UI thread and blocks
                           // the worker until it returns.
                           if (!controller.DatabaseExists(SqlHelper.DBCodeName))//数据库不存在
                           {
                               base.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                               {
                                   if (OnDBTypeChangeHandler != null) OnDBTypeChangeHandler(this);
                               });
                           }
                       }
                       catch (Exception ex)
                       {
                           // Failures here are logged and reported to the host but not rethrown,
                           // so RunWorkerCompleted sees no error and still builds a list holding
                           // only the sentinels.
                           log.Error(ex);
                           base.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                           {
                               if (OnDBConnectFailded != null) OnDBConnectFailded(); //加载数据库连接或配置文件初始化失败
                           });
                           return;
                       }
                   };
            backgroundworder.RunWorkerCompleted += (sender, e) =>
                   {
                       // Only the formula-compilation handler can leave an error here, because the
                       // account handler catches its own exceptions.
                       if (e.Error != null)
                       {
                           log.Error(e.Error);
                           System.Windows.MessageBox.Show(e.Error.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                       }
                       // In networked mode without an earlier network login, the network login
                       // grid is shown and the main grid stays hidden until netloginHandle
                       // succeeds.
                       if (this.NetworkReport && FTPConfig.Netlogined == false)
                       {
                           GridNetLogin.Visibility = Visibility.Visible;
                       }

                       if (GridNetLogin.Visibility == Visibility.Visible)
                       {
                           GridMain.Visibility = Visibility.Collapsed;
                       }
                       // Example: two accounts from the database give a list of three, ending with
                       // the add-account entry (ID -1). No accounts give a blank entry (ID -2)
                       // followed by the add-account entry.
                       viewModel.Accounts = new ObservableCollection<ModelAccountInfo>();
                       if (accounts.Count == 0)
                       {
                           viewModel.Accounts.Add(new ModelAccountInfo() { AccountID = -2, Name = "" });
                       }
                       else
                       {
                           viewModel.Accounts.AddRange(accounts);
                       }
                       viewModel.Accounts.Add(new ModelAccountInfo() { AccountID = -1, Name = "新增账套" });

                       // Must run after the list is rebuilt, since it searches viewModel.Accounts.
                       SelectLastAccount();
                       viewModel.Years = new ObservableCollection<int>();
                       // Years come from nfqh's YearList; the selected year is then set to 2019
                       // whatever UserContext's current year is.
                       foreach (var y in Module.nfsjbgl.nfqh.Instance.YearList)
                       {
                           viewModel.Years.Add(y);
                       }
                       viewModel.SelectedYear = 2019;
                       viewModel.LoadingVisible = false;
                   };
            backgroundworder.RunWorkerAsync();
        }
        /// <summary>
        /// 加载账套
        /// </summary>
        public void LoadAccount()
        {
            // Synchronous variant used after a year switch. It appends the sentinels to the
            // collection the DAL returned and does no database-existence check.
            IAccountDAL dal = DALResolver.Instance.Resolve<IAccountDAL>();
            viewModel.Accounts = dal.Select(UserContext.Instance.CurrentYear);
            if (viewModel.Accounts.Count == 0)
            {
                viewModel.Accounts.Add(new ModelAccountInfo() { AccountID = -2, Name = "" });
            }
            viewModel.Accounts.Add(new ModelAccountInfo() { AccountID = -1, Name = "新增账套" });
            SelectLastAccount();
        }
        /// <summary>
        /// 选中最近登录的账套
        /// </summary>
        public void SelectLastAccount()
        {
            string lastZTAccountID = string.Empty;
            try
            {
                // A missing or unreadable file leaves the ID empty, which matches no account, so
                // the first entry gets selected.
                if (File.Exists(lastZTFilePath))
                {
                    lastZTAccountID = File.ReadAllText(lastZTFilePath, UTF8Encoding.UTF8).Trim();
                }
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
            //判断账套是否存在
            if (viewModel.Accounts != null && viewModel.Accounts.Count > 0)
            {
                // IDs are compared as strings, so the trimmed file content must be exactly the
                // digits. Example: a file holding 12 selects the account with AccountID 12; if
                // none exists, entry 0 is selected, which may be the -2 blank.
                ModelAccountInfo targetAccountInfo = viewModel.Accounts.Find(itor => itor.AccountID.ToString() == lastZTAccountID);
                if (targetAccountInfo == null)
                {
                    viewModel.SelectedAccount = viewModel.Accounts[0];
                }
                else
                {
                    viewModel.SelectedAccount = targetAccountInfo;
                }
            }
        }
        /// <summary>
        /// 开始登陆
        /// </summary>
        /// <param name="account"></param>
        public void StartLogin(ModelAccountInfo account, bool isCreatedNewAccount)
        {
            // -2 marks the blank entry shown when no accounts exist; the -1 add-account entry
            // passes this check.
            if (account == null || account.AccountID == -2)
            {
                System.Windows.MessageBox.Show("请选择一个账套", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The mutex name is just the account ID, for example "7" for account 7. WaitOne waits
            // 100 ms, and a false result means another holder of that name still owns it.
            _singleLock = new Mutex(false, string.Format("{0}", account.AccountID));
            if (_singleLock.WaitOne(100) == false)
            {
                System.Windows.MessageBox.Show("您的账套已在当前电脑中登录，请核实！", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            //检测账套密码
            if (CommentConfig.IsAddPasswordToAccount && account.Password != null && isCreatedNewAccount == false)
            {
                string typed = SecureStringHelper.SecureStringToString(PasswordCtrl.SecurePassWord);
                string old = SecureStringHelper.SecureStringToString(account.Password);
                bool matches = (typed == old);
                // The plain-text copies are cleared with SecureStringHelper once the comparison
                // result is stored.
                SecureStringHelper.ResetStringMemory(typed);
                SecureStringHelper.ResetStringMemory(old);
                if (!matches)
                {
                    // On a wrong password the mutex is released and disposed, so the user can
                    // retry the same account.
                    _singleLock.ReleaseMutex();
                    _singleLock.Dispose();
                    System.Windows.MessageBox.Show("密码不正确，请重新输入！", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            try
            {
                // Only real accounts (ID > 0) are remembered, so sentinel IDs are never written to
                // the file.
                if (account != null && account.AccountID > 0)
                {
                    var parentDir = Path.GetDirectoryName(lastZTFilePath);
                    if (!Directory.Exists(parentDir))
                    {
                        Directory.CreateDirectory(parentDir);
                    }
                    File.WriteAllText(lastZTFilePath, account.AccountID.ToString(), Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                // A failed write is only logged, and login still proceeds.
                log.Error(ex.Message);
            }
            // The host performs the actual login; the mutex stays owned after this call.
            if (OnLoginHandler != null) OnLoginHandler(this, account);

        }
        /// <summary>
        /// Releases the mutex from the latest StartLogin. Mutex.ReleaseMutex throws unless the
        /// calling thread owns it.
        /// </summary>
        public void ReleaseMutex()
        {
            _singleLock.ReleaseMutex();
        }

        #endregion
        #region private method
        /// <summary>
        /// object类型命令处理器
        /// </summary>
        /// <param name="arg"></param>
        private void CommandObjectArgHandler(object arg)
        {
            if (viewModel.LoadingVisible) return;
            // Known values are login, netlogin, setdbtype, import and switchyear; any other string
            // does nothing.
            string strValue = arg.ToString();
            switch (strValue)
            {
                case "login":
                    StartLogin(viewModel.SelectedAccount, false);
                    break;
                case "netlogin":
                    netloginHandle();
                    break;
                case "setdbtype":
                    if (OnDBTypeChangeHandler != null) OnDBTypeChangeHandler(this);
                    break;
                case "import":
                    if (OnCodeImportHandler != null) OnCodeImportHandler(this);
                    break;
                case "switchyear":
                    int year = viewModel.SelectedYear;
                    // Choosing the current year does nothing. If the switch through nfqh throws,
                    // its message is shown and the account list is left unchanged.
                    if (year != UserContext.Instance.CurrentYear)
                    {
                        try
                        {
                            nfqh.Instance.Switch(year);
                        }
                        catch (Exception e)
                        {
                            System.Windows.MessageBox.Show(e.Message, "无法切换");
                            return;
                        }
                        // Reloads the account sets for the newly switched year.
                        LoadAccount();
                    }
                    break;
            }
        }
        private void netloginHandle()
        {
            string name = NetName.Text.Trim();
            // Both fields are trimmed, so whitespace-only input counts as empty.
            string pwd = NetPwd.Password.Trim();

            if (name == string.Empty || pwd == string.Empty)
            {
                System.Windows.MessageBox.Show("请输入用户名或者密码！");
                return;
            }
            // On success, Request has already filled FTPConfig and set Netlogined before the main
            // grid is shown.
            if (ValidateSucces(name, pwd)) //验证成功
            {
                GridNetLogin.Visibility = Visibility.Collapsed;
                GridMain.Visibility = Visibility.Visible;
            }
            else
            {
                System.Windows.MessageBox.Show("用户名或者密码错误！");
            }
        }
        /// <summary>
        ///  验证账户并获取FTP数据 
        /// </summary>
        /// <returns></returns>
        private bool ValidateSucces(string name, string passord)
        {
            // The name and password are URL-escaped into the query string, appended to the base
            // URL from configuration.
            string Url = string.Format("{2}?itname=login&loginname={0}&pwd={1}",
                 Uri.EscapeDataString(name),
                 Uri.EscapeDataString(passord), CommentConfig.NetworkUrl);
            // The debug log records the name but masks the password.
            log.Debug(string.Format("{1}?itname=login&loginname={0}&pwd=***", name, CommentConfig.NetworkUrl));
            string response = null;
            if (this.Request(Url, ref response))
            {
                log.Debug("联网登录验证成功");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Request(string Url, ref string response)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Url);
                WebResponse myResponse = request.GetResponse();

                Stream s = myResponse.GetResponseStream();

                using (StreamReader readerString = new StreamReader(s, Encoding.GetEncoding("utf-8")))
                {
                    response = readerString.ReadToEnd();
                }
                // Any body not starting with "true" counts as a rejected login and leaves
                // FTPConfig untouched.
                if (response.StartsWith("true"))
                {
                    string[] para = response.Split(';');
                    FTPConfig.IP = para[1];
                    FTPConfig.Port = Convert.ToInt32(para[2]);
                    FTPConfig.UserName = para[3];
                    FTPConfig.Password = para[4];
                    FTPConfig.ServerUrl = string.Format("ftp://{0}:{1}", FTPConfig.IP, FTPConfig.Port);
                    FTPConfig.Netlogined = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                log.Debug(exp);
                return false;
            }
        }

        void Login_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Holding left Ctrl, left Alt and D toggles the database settings control between
            // visible and collapsed.
            if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) && e.KeyboardDevice.IsKeyDown(Key.LeftAlt) && e.KeyboardDevice.IsKeyDown(Key.D))
            {
                setDatabase.Visibility = (setDatabase.Visibility == System.Windows.Visibility.Collapsed ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            } 
        }

        void Login_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading starts each time the control raises Loaded.
            LoadAccountAsync();
            this.Focus();
        }
        void viewModel_OnAccountAddHandler()
        {
            AccountAdd accountAdd = new AccountAdd();
            accountAdd.OnAccountCreatedHandler += accountAdd_OnAccountCreatedHandler;
            accountWin = new Window();
            accountWin.Owner = Window.GetWindow(this);
            accountWin.Content = accountAdd;
            accountWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            accountWin.WindowState = WindowState.Normal;
            accountWin.WindowStyle = WindowStyle.ToolWindow;
            accountWin.Height = 350;
            accountWin.Width = 600;
            accountWin.Title = "账套管理";
            // Reset before the dialog opens; ShowDialog blocks until the dialog closes.
            accountAddHandled = false;
            accountWin.ShowDialog();
            // If the dialog closed without the created callback running, the last account
            // selection is restored.
            if (!accountAddHandled) SelectLastAccount();
        }
        /// <summary>
        /// 在账套添加成功后
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        void accountAdd_OnAccountCreatedHandler(object arg1, ModelAccountInfo arg2)
        {
            // A newly created account logs in straight away, skipping the password check; a null
            // result only restores the selection.
            if (arg2 != null)
            {
                StartLogin(arg2, true);
            }
            else SelectLastAccount();
            accountAddHandled = true;
            accountWin.Close();
        }
        private void backgroundworder_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs first among the DoWork handlers, on the worker thread.
            NetworkReport = CommentConfig.NetworkReport;
            viewModel.LoadingTip = "正在初始化校验公式...";
            //加载公式
            string sourcefile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FormulaCSTemplate.DllFileName);
            // The formula assembly is compiled only when its file is missing from the application
            // directory.
            if (!System.IO.File.Exists(sourcefile))
            {
                // Sets the JTableContext year to 2019 before building the view models used for
                // compilation.
                JTableContext.Instance.Year = 2019;
                FormulaEditViewModel formulaViewModel = new FormulaEditViewModel();
                SelectCellViewModel mappingViewModel = new SelectCellViewModel();
                if (mappingViewModel != null)
                {
                    formulaViewModel.Mappings = mappingViewModel.Mappings;
                }
                string erroMsg = "";
                try
                {
                    // A false result is logged with the message that CompileAllFormulaToDll filled
                    // in. An exception is rethrown, which stops the remaining DoWork handlers and
                    // shows up in RunWorkerCompleted as an error message box.
                    if (formulaViewModel.CompileAllFormulaToDll(ref erroMsg))
                    {
                        erroMsg = "公式生成成功！";
                    }
                    else
                    {
                        log.Error(erroMsg);
                    }
                }
                catch (Exception ex)
                {
                    erroMsg = string.Format("生成失败：{0}", ex.Message);
                    log.Debug(erroMsg);
                    throw;
                }
            }
        }
        #endregion
    }
}
