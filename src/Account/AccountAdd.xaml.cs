/*
 * A WPF user control that gathers a new account's fields by binding to itself, checks them when
 * the "ok" command runs, and inserts the record through the resolved account data-access object.
 * Every button goes through StringCommand to OnStringCommand, which picks a branch from the
 * parameter's text: save, cancel, or open the modal region or school code picker. Each picker is
 * loaded as a module, and its select and cancel events close the dialog window kept in a field and
 * copy chosen codes into Account. OnAccountCreatedHandler reports the outcome: the inserted
 * account after a save, null after cancel.
 */
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.Configuration.Interface;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.Model.Account;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;

namespace Beldevo.Year_2019_Rep.General.Account
{
    /// <summary>
    /// AccountAdd.xaml 的交互逻辑
    /// </summary>
    public partial class AccountAdd : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 新增账套人完成事件
        /// 
        /// 参数1：AccountAdd窗体
        /// 参数2：新创建的账套
        /// </summary>
        public event System.Action<object, ModelAccountInfo> OnAccountCreatedHandler;

        /// <summary>
        /// XAML binds to this through DataContext; the parameter string it carries picks the branch
        /// in OnStringCommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> StringCommand { get; set; }


        /// <summary>
        /// Each field holds the dialog opened by ShowDQDM or ShowXXDM so the picker's event
        /// handlers can close it; both handlers set it back to null afterwards.
        /// </summary>
        private Window dqdmWin = null;   //地区代码管理界面所在的窗体
        private Window xxdmWin = null;   //学校代码管理界面所在的窗体

        ModelAccountInfo _Account = new ModelAccountInfo();

        /// <summary>
        /// The setter announces only a replaced object; edits to fields inside the current Account
        /// raise nothing here.
        /// </summary>
        public ModelAccountInfo Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
                RaiseChanged("Account");
            }
        }

        /// <summary>
        /// Defaults to true, so the school code check applies until a binding sets it to false.
        /// </summary>
        bool _IsDWUser = true;

        public bool IsDWUser
        {
            get
            {
                return _IsDWUser;
            }
            set
            {
                _IsDWUser = value;
                RaiseChanged("IsDWUser");
            }
        }
        public AccountAdd()
        {
            this.InitializeComponent();
            this.StringCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(OnStringCommand);
            // The command is created before the control becomes its own DataContext; since
            // StringCommand raises no change notice, creating it later would leave the bindings
            // holding null.
            this.DataContext = this;
        }

        //按钮命令按钮
        private void OnStringCommand(object obj)
        {
            // A null command parameter makes ToString throw here.
            switch (obj.ToString())
            {
                case "ok":
                    //外部接口中账套会有一段时间存在密码为空的情况，因为外部系统会调用新增账套的接口
                    //但是此时密码还没来得及赋值就返回账套对象了
                    //所以这种场景增加一个常量开关IsAddPasswordToAccount禁用密码校验和携带
                    if (CommentConfig.IsAddPasswordToAccount && !PasswordCtrl.IsPasswordValid)
                    {
                        MessageBox.Show("密码最小长度为8位，最大长度为16位，且要包含大写字母、小写字母、数字和特殊字符", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // All later checks and derived fields go to the object DeepClone returns, not
                    // to the bound Account, and that object is what gets inserted and handed to
                    // subscribers.
                    ModelAccountInfo account = this.Account.DeepClone();
                    if (string.IsNullOrEmpty(account.Name))
                    {
                        MessageBox.Show("需要填写账套名称", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    DataAccess.IAccountDAL dalAccount = DataAccess.DALResolver.Instance.Resolve<DataAccess.IAccountDAL>();
                    // A name already used in the current year is refused; the same name under
                    // another year passes this check.
                    if (dalAccount.Count(account.Name, UserContext.Instance.CurrentYear) > 0)
                    {
                        MessageBox.Show(string.Format("账套名称【{0}】重复", account.Name), "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Both region code and region name are required whatever the account type.
                    if (string.IsNullOrEmpty(account.DQDM) || string.IsNullOrEmpty(account.DQMC))
                    {
                        MessageBox.Show("需要填写地区代码", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Type 0 when IsDWUser is set, otherwise 1; MainView reads Type 1 as a
                    // region-level account.
                    account.Type = IsDWUser ? (sbyte)0 : (sbyte)1;

                    //业务类型必须填写
                    if (IsDWUser)
                    {
                        if (string.IsNullOrEmpty(account.DWDM) || string.IsNullOrEmpty(account.DWMC))
                        {
                            MessageBox.Show("需要填写学校代码", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                    }

                    //没有选择业务类型，则这里做一下处理，防止保存时为空
                    if (!IsDWUser)
                    {
                        // For Type 1 the school fields take the region's values, so region code
                        // "A" gives DWDM "A" and neither is empty when saved.
                        account.DWDM = account.DQDM;
                        account.DWMC = account.DQMC;
                    }

                    account.UpdateTime = DateTime.Now;

                    if (CommentConfig.IsAddPasswordToAccount)
                    {
                        // With the switch off, Password is left as the copied account holds it.
                        account.Password = PasswordCtrl.SecurePassWord;
                    }

                    // Insert's return value becomes the new AccountID before subscribers see the
                    // account.
                    int ret = dalAccount.Insert(account);
                    account.AccountID = ret;
                    MessageBox.Show(string.Format("账套【{0}】已创建", account.Name), "提示", MessageBoxButton.OK, MessageBoxImage.Information);

                    OnAccountCreatedHandler?.Invoke(this, account);

                    break;
                case "cancel":
                     // Cancel fires the same event with null, so one handler can close the host
                     // and tell the two outcomes apart.
                     OnAccountCreatedHandler?.Invoke(this, null);

                    break;

                case "dqdm":
                    this.ShowDQDM();
                    break;

                case "xxdm":
                    this.ShowXXDM();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 弹出单行学校代码管理界面
        /// </summary>
        private void ShowXXDM()
        {
            // The module is assumed to implement both IXXDMSingle and MdiChild; the casts are used
            // without a check.
            Control xxdmUC = ModuleHelper.Instance.LoadModule(UserContext.Instance.CurrentYear, "xxdmsingle");
            IXXDMSingle single = xxdmUC as IXXDMSingle;

            // Double-click and OK go to one handler, so either way of picking a row ends the same
            // way.
            single.OnMouseDoubleClickHandler += new System.Action<object, ModelSchoolInfo>(xxdmSingle_OnMouseDoubleClickHandler);
            single.OnOKHandler += new System.Action<object, ModelSchoolInfo>(xxdmSingle_OnMouseDoubleClickHandler);
            single.OnCancelHandler += new System.Action<object>(xxdmSingle_OnCancelHandler);

            // The picker receives the account's current region code before it is shown.
            single.LoadData(this.Account.DQDM, true);
            (single as WPF.MDI.MdiChild).NotMdiWindow = true;

            // ShowDialog blocks until one of the handlers below closes xxdmWin.
            xxdmWin = PopupHelper.PopDialog(Application.Current.MainWindow, xxdmUC, double.NaN, double.NaN);
            xxdmWin.Title = "学校代码管理";
            xxdmWin.ShowDialog();
        }

        /// <summary>
        /// 学校代码管理单行界面取消时的处理
        /// </summary>
        /// <param name="obj"></param>
        private void xxdmSingle_OnCancelHandler(object obj)
        {
            // Cancel closes the dialog and leaves Account unchanged.
            xxdmWin.Close();
            xxdmWin = null;
        }

        /// <summary>
        /// 选择学校代码后的处理
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void xxdmSingle_OnMouseDoubleClickHandler(object arg1, ModelSchoolInfo arg2)
        {
            xxdmWin.Close();
            if (arg2 != null)
            {
                // Picking a school sets the region code too, so both codes stay in step; the names
                // DWMC and DQMC are not touched here.
                this.Account.DWDM = arg2.XXDM;
                this.Account.DQDM = arg2.DQDM;
            }
            xxdmWin = null; //防止弹出子界面后不关闭父界面，再次查看权限时，会打开多个此界面
        }


        /// <summary>
        /// 弹出地区代码管理界面
        /// </summary>
        private void ShowDQDM()
        {
            // Same pattern as ShowXXDM with the "dqdmsingle" module, except NotMdiWindow is not
            // set on it.
            Control dqdmUC = ModuleHelper.Instance.LoadModule(UserContext.Instance.CurrentYear, "dqdmsingle");
            IDQDMSingle single = dqdmUC as IDQDMSingle;

            single.OnMouseDoubleClickHandler += new System.Action<object, ModelRegionInfo>(dqdmSingle_OnSelectedHandler);
            single.OnOKHandler += new System.Action<object, ModelRegionInfo>(dqdmSingle_OnSelectedHandler);
            single.OnCancelHandler += new System.Action<object>(dqdmSingle_OnCancelHandler);

            single.LoadData(this.Account.DQDM, true);

            dqdmWin = PopupHelper.PopDialog(Application.Current.MainWindow, dqdmUC, double.NaN, double.NaN);
            dqdmWin.Title = "地区代码管理";
            dqdmWin.ShowDialog();
            
        }

        /// <summary>
        /// 管理地区代码界面取消时的处理
        /// </summary>
        /// <param name="obj"></param>
        private void dqdmSingle_OnCancelHandler(object obj)
        {
            dqdmWin.Close();
            dqdmWin = null;
        }

        /// <summary>
        /// 选择地区代码后的处理
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void dqdmSingle_OnSelectedHandler(object arg1, ModelRegionInfo arg2)
        {
            dqdmWin.Close();
            if (arg2 != null)
            {
                // Only the region code is replaced; a school code chosen earlier is left as it is.
                this.Account.DQDM = arg2.DQDM;
            }
            dqdmWin = null; //防止弹出子界面后不关闭父界面，再次查看权限时，会打开多个此界面
        }

        //地区代码发生变化会导致学校代码不联动，因为这2个控件是2个独立的wpf用户控件，需要自己做联动
        private void TbDqdm_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any key released in the region box clears the school code, including keys that do
            // not change the text.
            Account.DWDM = null;
        }

        /// <summary>
        /// When a school is picked in the code box, the region code follows the school's region.
        /// </summary>
        private void tbxxdm_OnValueChangedHandler(object arg1, ModelSchoolInfo arg2, string arg3)
        {
            if (null == arg2) //null == arg2 表示用户清空了学校代码
            {
                return;
            }
            Account.DQDM = arg2.DQDM;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if(!CommentConfig.IsAddPasswordToAccount)
            {
                // When the password switch is off, the password row and its margin row collapse to
                // zero height, matching the ok branch that then skips the password check.
                this.rowMargin.Height = this.rowPassword.Height = new GridLength(0d);
            }
        }

        #region INotifyPropertyChanged 接口的实现

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly for bindings to refresh.
        /// </summary>
        private void RaiseChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
