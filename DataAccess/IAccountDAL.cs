using System.Collections.ObjectModel;
using Beldevo.Year_2019_Rep.Model.Account;

namespace Beldevo.Year_2019_Rep.DataAccess
{
    /// <summary>
    /// 账套数据访问
    /// </summary>
    public interface IAccountDAL
    {
        /// <summary>
        /// 旧库的 Account 表没有 UpdateTime 列时补上
        /// </summary>
        void AddTimeStamp();

        /// <summary>
        /// 该年度的账套，按 AccountID 排序
        /// </summary>
        ObservableCollection<ModelAccountInfo> Select(int year);

        /// <summary>
        /// 该年度同名账套的个数
        /// </summary>
        int Count(string name, int year);

        /// <summary>
        /// 在当前年度下新增账套，返回新的 AccountID
        /// </summary>
        int Insert(ModelAccountInfo account);
    }
}
