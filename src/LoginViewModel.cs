/*
 * Holds the bindable state of the login screen: the account list and selected account, the year
 * list and selected year, and the text and visibility of the loading overlay. Each setter stores
 * its value and then raises PropertyChanged with the property name, so bound controls refresh.
 * Picking the account whose AccountID is -1 queues OnAccountAddHandler on the UI dispatcher.
 * Setting SelectedYear runs CommandObjectArg with "switchyear", so the command must be assigned
 * before any year is set.
 */
using GalaSoft.MvvmLight.Command;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.Model.Account;
using Beldevo.Year_2019_Rep.Unity;
using Beldevo.Year_2019_Rep.Configuration.model;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// 登录界面ViewModel
    /// </summary>
    public class LoginViewModel : System.ComponentModel.INotifyPropertyChanged
    {

        #region 自定义属性

        private ObservableCollection<ModelAccountInfo> _Accounts = null;
        /// <summary>
        /// 账户集合
        /// </summary>
        public ObservableCollection<ModelAccountInfo> Accounts
        {
            get
            {
                return this._Accounts;
            }
            set
            {
                this._Accounts = value;
                this.RaisePropertyChanged("Accounts");
            }
        }

        private ModelAccountInfo _SelectedAccount = null;

        /// <summary>
        /// 选中账户
        /// </summary>
        public ModelAccountInfo SelectedAccount
        {
            get
            {
                return this._SelectedAccount;
            }
            set
            {
                // A null value is ignored, so the previous account stays selected and no change
                // notification is raised.
                if (value == null)
                {
                    return;
                }
                this._SelectedAccount = value;
                this.RaisePropertyChanged("SelectedAccount");
                // An account with ID -1 starts the add-account handler; BeginInvoke queues it so
                // it runs after this setter and its notification finish, and the -1 entry stays
                // selected.
                if (value.AccountID == -1&&OnAccountAddHandler!=null)
                {
                    Application.Current.Dispatcher.BeginInvoke(OnAccountAddHandler);
                }
            }
        }

        private ObservableCollection<int> _Years = null;
        /// <summary>
        /// 年度集合
        /// </summary>
        public ObservableCollection<int> Years
        {
            get
            {
                return this._Years;
            }
            set
            {
                this._Years = value;
                this.RaisePropertyChanged("Years");
            }
        }

        private int _SelectedYear;//选择年度
        /// <summary>
        /// 默认选择年度
        /// </summary>
        public int SelectedYear
        {
            get
            {
                return _SelectedYear;
            }
            set
            {
                this._SelectedYear = value;
                this.RaisePropertyChanged("SelectedYear");
                // The command runs on every set, even when the year is unchanged; if
                // CommandObjectArg is still null this throws NullReferenceException.
                CommandObjectArg.Execute("switchyear");
            }
        }

        private bool _loadingVisiable;//正在初始化界面
        /// <summary>
        /// 初始化界面是否显示
        /// </summary>
        public bool LoadingVisible 
        {
            get 
            {
                return this._loadingVisiable;
            }
            set 
            {
                this._loadingVisiable = value;
                this.RaisePropertyChanged("LoadingVisible");
            }
        }

        private string _loadingTip;//初始化提示
        /// <summary>
        /// 初始化界面的提示文字
        /// </summary>
        public string LoadingTip
        {
            get
            {
                return this._loadingTip;
            }
            set
            {
                this._loadingTip = value;
                this.RaisePropertyChanged("LoadingTip");
            }
        }

        public bool IsPasswordToolTipEnabled
        {
            get 
            {
                // Read from configuration on each get; no change notification is raised for it, so
                // bindings see only the value read when they evaluate.
                return CommentConfig.IsAddPasswordToAccount;
            }
        }

        #endregion

        #region 命令属性

        /// <summary>
        /// 传入字符串
        /// </summary>
        public RelayCommand<object> CommandObjectArg { get; set; }
        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region 自定义事件

        /// <summary>
        /// Raised from the SelectedAccount setter when the entry with AccountID -1 is chosen.
        /// </summary>
        public event Action OnAccountAddHandler;//增加账户

        #endregion

        #region 自定义方法

        #region 事件处理
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        #endregion

    }
}
