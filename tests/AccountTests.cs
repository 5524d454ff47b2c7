/*
 * Integration tests against the configured database covering account storage, the account model,
 * the J2-4 deletion and saving of the connection string. Tests that write rows remove them in
 * finally blocks, so a failed assertion still cleans up. The account test names its account with a
 * fresh GUID, and the deletion test uses account IDs -101 and -102. UserContext.Instance is
 * shared, and the deletion test leaves its Account set to the -101 account.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security;
using Beldevo.Year_2019_Rep.Common;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.DataAccess.sjcs;
using Beldevo.Year_2019_Rep.Model.Account;
using Xunit;

namespace Beldevo.Year_2019_Rep.Tests
{
    public class AccountTests
    {
        [Fact]
        public void InsertedAccountIsCountedAndLoadedInItsYearOnly()
        {
            IAccountDAL dal = DALResolver.Instance.Resolve<IAccountDAL>();
            dal.AddTimeStamp();
            SecureString password = Secure("Abcdef1!");
            ModelAccountInfo account = new ModelAccountInfo() { Name = "test-" + Guid.NewGuid(), Type = 0, DQDM = "330122", DQMC = "桐庐县", DWDM = "2133012201", DWMC = "桐庐县实验小学", Password = password, UpdateTime = DateTime.Now };
            // The year comes from UserContext, so the account is checked in the current year and
            // in the year before, where it must not appear.
            int year = UserContext.Instance.CurrentYear;
            // Insert returns the new AccountID, used below to find the row and to delete it.
            int id = dal.Insert(account);
            try
            {
                // The GUID name makes the count exactly 1 in the current year and 0 in year - 1.
                Assert.Equal(1, dal.Count(account.Name, year));
                Assert.Equal(0, dal.Count(account.Name, year - 1));
                Assert.DoesNotContain(dal.Select(year - 1), a => a.AccountID == id);
                ModelAccountInfo loaded = dal.Select(year).Single(a => a.AccountID == id);
                Assert.Equal(account.DWMC, loaded.DWMC);
                // Both passwords are turned into plain strings so the stored one can be compared
                // with the one typed.
                string typed = SecureStringHelper.SecureStringToString(password);
                string stored = SecureStringHelper.SecureStringToString(loaded.Password);
                Assert.Equal(typed, stored);
                // ResetStringMemory overwrites the string's characters in place, so stored keeps
                // its length: the 8 characters of "Abcdef1!" become 8 '\0' characters.
                SecureStringHelper.ResetStringMemory(stored);
                Assert.Equal(new string('\0', typed.Length), stored);
            }
            finally
            {
                SqlHelper.ExecuteNonQuery("DELETE FROM Account WHERE AccountID = @p0", id);
            }
        }

        [Fact]
        public void FormRaisesChangesAndItsCloneStandsAlone()
        {
            // Only DQDM is set after the handler is attached, so exactly one change, "DQDM", is
            // expected; the initializer's Name and Password raise nothing it sees.
            ModelAccountInfo form = new ModelAccountInfo() { Name = "a", Password = Secure("Abcdef1!") };
            List<string> changed = new List<string>();
            form.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            form.DQDM = "330122";
            // The clone must not share state: renaming the copy leaves form.Name at "a", and
            // disposing form's SecureString must leave the copy's password readable.
            ModelAccountInfo copy = form.DeepClone();
            copy.Name = "b";
            form.Password.Dispose();
            Assert.Equal(new[] { "DQDM" }, changed);
            Assert.Equal("a", form.Name);
            Assert.Equal("330122", copy.DQDM);
            Assert.Equal("Abcdef1!", SecureStringHelper.SecureStringToString(copy.Password));
        }

        [Fact]
        public void MaintenanceDeletesOnlyTheLoggedInAccountsRows()
        {
            // Two rows for -101 and one for -102; after the deletion -101 must have 0 rows and
            // -102 still 1.
            SqlHelper.ExecuteNonQuery("INSERT INTO J2_4dwglfy (AccountID) VALUES (@p0), (@p0), (@p1)", -101, -102);
            UserContext.Instance.Account = new ModelAccountInfo() { AccountID = -101 };
            try
            {
                DALResolver.Instance.Resolve<IDALsjcs>().DeleteJ2_4dwglfy();
                // ExecuteScalar's result is compared as a boxed object, and a boxed int would not
                // equal a long, so the expected counts are written as long.
                Assert.Equal(0L, SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM J2_4dwglfy WHERE AccountID = -101"));
                Assert.Equal(1L, SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM J2_4dwglfy WHERE AccountID = -102"));
            }
            finally
            {
                SqlHelper.ExecuteNonQuery("DELETE FROM J2_4dwglfy WHERE AccountID IN (-101, -102)");
            }
        }

        [Fact]
        public void SavedConnectionStringIsUsedAndWrittenToTheConfigFile()
        {
            string old = SqlHelper.ConnectionString;
            // Appending Connection Timeout=20 keeps the string usable but makes it differ from the
            // original.
            string changed = old + ";Connection Timeout=20";
            try
            {
                SqlHelper.SaveConnectionString(changed);
                Assert.Equal(changed, SqlHelper.ConnectionString);
                // The config file is opened again from disk, so the assertion sees what was
                // written and not a cached section.
                ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                Assert.Equal(changed, ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).ConnectionStrings.ConnectionStrings["jyjf"].ConnectionString);
            }
            finally
            {
                // Restored in finally so the tests that follow run on the original string.
                SqlHelper.SaveConnectionString(old);
            }
        }

        /// <summary>
        /// SecureString has no constructor that takes a string, so it is built one character at a
        /// time.
        /// </summary>
        private static SecureString Secure(string text)
        {
            SecureString secure = new SecureString();
            foreach (char c in text) secure.AppendChar(c);
            return secure;
        }
    }
}
