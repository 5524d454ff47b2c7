/*
 * Bindable account record. Every property setter stores its value and raises PropertyChanged with
 * the property name, and DeepClone produces a detached copy whose password is an independent
 * SecureString.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security;

namespace Beldevo.Year_2019_Rep.Model.Account
{
    /// <summary>
    /// 账套信息
    /// </summary>
    public class ModelAccountInfo : INotifyPropertyChanged
    {
        #region 自定义属性

        private int _AccountID;
        /// <summary>
        /// 账套ID，-1 表示新增账套项，-2 表示空账套项
        /// </summary>
        public int AccountID { get { return _AccountID; } set { Set(ref _AccountID, value); } }

        private string _Name;
        /// <summary>
        /// 账套名称
        /// </summary>
        public string Name { get { return _Name; } set { Set(ref _Name, value); } }

        /// <summary>
        /// Kept as sbyte to match AccountDAL, which reads the column with Convert.ToSByte.
        /// </summary>
        private sbyte _Type;
        /// <summary>
        /// 用户类型，0：学校用户，1：地方用户
        /// </summary>
        public sbyte Type { get { return _Type; } set { Set(ref _Type, value); } }

        private string _DQDM;
        /// <summary>
        /// 地区代码
        /// </summary>
        public string DQDM { get { return _DQDM; } set { Set(ref _DQDM, value); } }

        private string _DQMC;
        /// <summary>
        /// 地区名称
        /// </summary>
        public string DQMC { get { return _DQMC; } set { Set(ref _DQMC, value); } }

        private string _DWDM;
        /// <summary>
        /// 单位（学校）代码
        /// </summary>
        public string DWDM { get { return _DWDM; } set { Set(ref _DWDM, value); } }

        private string _DWMC;
        /// <summary>
        /// 单位（学校）名称
        /// </summary>
        public string DWMC { get { return _DWMC; } set { Set(ref _DWMC, value); } }

        /// <summary>
        /// AccountDAL builds this as a read-only SecureString from the stored text and decodes it
        /// only briefly while inserting.
        /// </summary>
        private SecureString _Password;
        /// <summary>
        /// 账套密码，未设置时为 null
        /// </summary>
        public SecureString Password { get { return _Password; } set { Set(ref _Password, value); } }

        private DateTime? _UpdateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get { return _UpdateTime; } set { Set(ref _UpdateTime, value); } }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 深拷贝，密码一并复制，事件订阅者不复制
        /// </summary>
        public ModelAccountInfo DeepClone()
        {
            // MemberwiseClone copies every field, including the event delegate and the password
            // reference, so both are replaced below.
            ModelAccountInfo copy = (ModelAccountInfo)this.MemberwiseClone();
            // Clearing the copy's event stops the original's subscribers from being notified when
            // the copy's setters run.
            copy.PropertyChanged = null;
            // SecureString.Copy gives a separate, writable instance, so disposing either object
            // leaves the other usable.
            copy._Password = this._Password == null ? null : this._Password.Copy();
            return copy;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// CallerMemberName supplies the calling property's name; for example, setting Name raises
        /// "Name".
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
