/*
 * Account-table access built on SqlHelper. It reads a year's accounts into bindable models, counts
 * names, inserts under the current year, and adds the UpdateTime column to tables that lack it.
 * Passwords are stored as text and converted to and from SecureString here, with the decoded copy
 * blanked after an insert.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Security;
using Beldevo.Year_2019_Rep.Common;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.Model.Account;

namespace Beldevo.Year_2019_Rep.DataAccess
{
    /// <summary>
    /// 账套数据访问（Account 表）
    /// </summary>
    public class AccountDAL : IAccountDAL
    {
        public void AddTimeStamp()
        {
            // MariaDB's IF NOT EXISTS makes this safe to repeat. Select reads row["UpdateTime"],
            // so on a table without that column this must run before Select.
            SqlHelper.ExecuteNonQuery("ALTER TABLE Account ADD COLUMN IF NOT EXISTS UpdateTime DATETIME NULL");
        }

        public ObservableCollection<ModelAccountInfo> Select(int year)
        {
            ObservableCollection<ModelAccountInfo> accounts = new ObservableCollection<ModelAccountInfo>();
            // The year binds as @p0, and ORDER BY AccountID returns the accounts in ascending ID
            // order.
            foreach (DataRow row in SqlHelper.Query("SELECT * FROM Account WHERE Year = @p0 ORDER BY AccountID", year).Rows)
            {
                // The "as" casts turn DBNull into null, so a NULL password becomes a null
                // SecureString and a NULL time a null UpdateTime.
                accounts.Add(new ModelAccountInfo()
                {
                    AccountID = Convert.ToInt32(row["AccountID"]),
                    Name = row["Name"] as string,
                    Type = Convert.ToSByte(row["Type"]),
                    DQDM = row["DQDM"] as string,
                    DQMC = row["DQMC"] as string,
                    DWDM = row["DWDM"] as string,
                    DWMC = row["DWMC"] as string,
                    Password = ToSecureString(row["Password"] as string),
                    UpdateTime = row["UpdateTime"] as DateTime?
                });
            }
            return accounts;
        }

        public int Count(string name, int year)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM Account WHERE Name = @p0 AND Year = @p1", name, year));
        }

        public int Insert(ModelAccountInfo account)
        {
            // Decoded only for the INSERT parameter. A null password stays null, and SqlHelper
            // sends it as SQL NULL.
            string password = account.Password == null ? null : SecureStringHelper.SecureStringToString(account.Password);
            try
            {
                // The year comes from UserContext, not from the model. LAST_INSERT_ID runs on the
                // same connection, so it returns the ID just generated.
                return Convert.ToInt32(SqlHelper.ExecuteScalar(
                    "INSERT INTO Account (Year, Name, Type, DQDM, DQMC, DWDM, DWMC, Password, UpdateTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8); SELECT LAST_INSERT_ID()",
                    UserContext.Instance.CurrentYear, account.Name, account.Type, account.DQDM, account.DQMC, account.DWDM, account.DWMC, password, account.UpdateTime));
            }
            finally
            {
                if (password != null) SecureStringHelper.ResetStringMemory(password);
            }
        }

        /// <summary>
        /// 库中保存的密码转为 SecureString，没有密码时为 null
        /// </summary>
        private static SecureString ToSecureString(string value)
        {
            if (value == null) return null;
            SecureString secure = new SecureString();
            foreach (char c in value)
            {
                secure.AppendChar(c);
            }
            // Made read-only so code holding the model's password cannot append to or change it.
            secure.MakeReadOnly();
            return secure;
        }
    }
}
