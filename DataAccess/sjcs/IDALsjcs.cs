/*
 * Removes the signed-in account's J2-4 rows with one parameterised DELETE keyed on the current
 * account ID.
 */
using Beldevo.Year_2019_Rep.Configuration;

namespace Beldevo.Year_2019_Rep.DataAccess.sjcs
{
    /// <summary>
    /// 系统维护
    /// </summary>
    public interface IDALsjcs
    {
        /// <summary>
        /// 删除当前账套的 J2-4 单位管理费数据
        /// </summary>
        void DeleteJ2_4dwglfy();
    }

    public class DALsjcs : IDALsjcs
    {
        public void DeleteJ2_4dwglfy()
        {
            // Account must be set before this call, since its AccountID is read here; rows of
            // other accounts stay, as MaintenanceDeletesOnlyTheLoggedInAccountsRows checks.
            SqlHelper.ExecuteNonQuery("DELETE FROM J2_4dwglfy WHERE AccountID = @p0", UserContext.Instance.Account.AccountID);
        }
    }
}
