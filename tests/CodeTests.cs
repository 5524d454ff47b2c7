/*
 * Integration tests of the code database. One checks that DatabaseExists answers true for the code
 * database name and false for an unknown one. The other imports dm.xml from the test directory and
 * checks single-code lookups and region filtering on its contents. That test also listens to
 * UserContext's refresh event to see that Import raises it, and in finally removes the listener
 * and deletes the imported regions and schools from jyjfdm.
 */
using System;
using System.IO;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.DataAccess.Controller;
using Beldevo.Year_2019_Rep.DataTransService;
using Xunit;

namespace Beldevo.Year_2019_Rep.Tests
{
    public class CodeTests
    {
        [Fact]
        public void CodeDatabaseCheckAsksTheServer()
        {
            IDALController controller = DALResolver.Instance.Resolve<IDALController>();
            Assert.True(controller.DatabaseExists(SqlHelper.DBCodeName));
            // A name that does not exist must give false, so an answer of true for every name
            // fails the test.
            Assert.False(controller.DatabaseExists("jyjfdm_missing"));
        }

        [Fact]
        public void ImportedCodeFileIsLookedUpAndFilteredByRegion()
        {
            object refreshed = null;
            // The handler is kept in a variable so the same delegate can be removed in finally.
            Action<object> onRefresh = arg => refreshed = arg;
            UserContext.Instance.OnRefreshAccountInformationHandler += onRefresh;
            try
            {
                ArchiveHelpser.Import(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dm.xml"));
                Assert.NotNull(refreshed);
                Assert.Equal("桐庐县", ArchiveHelpser.GetModelRegionInfo("330122").DQMC);
                Assert.Equal("330127", ArchiveHelpser.GetModelSchoolInfo("2133012701").DQDM);
                // Codes missing from the file give null rather than an exception.
                Assert.Null(ArchiveHelpser.GetModelRegionInfo("999999"));
                Assert.Null(ArchiveHelpser.GetModelSchoolInfo("9999999999"));
                // Filtering by "3301" returns 330100 and the regions under it, in this order, but
                // not 330000.
                Assert.Equal(new[] { "330100", "330122", "330127" }, ArchiveHelpser.GetRegions("3301").ConvertAll(r => r.DQDM));
                // Schools are filtered by their own region code: 330122 gives two schools and
                // leaves out 2133012701, which belongs to 330127.
                Assert.Equal(new[] { "2133012201", "3133012201" }, ArchiveHelpser.GetSchools("330122").ConvertAll(s => s.XXDM));
                Assert.Equal(3, ArchiveHelpser.GetSchools(null).Count);
            }
            finally
            {
                UserContext.Instance.OnRefreshAccountInformationHandler -= onRefresh;
                SqlHelper.ExecuteNonQuery("DELETE FROM jyjfdm.Region WHERE DQDM IN ('330000', '330100', '330122', '330127')");
                SqlHelper.ExecuteNonQuery("DELETE FROM jyjfdm.School WHERE DQDM IN ('330122', '330127')");
            }
        }
    }
}
