using System;
using System.Collections.Generic;
using System.IO;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.Configuration.model;
using Beldevo.Year_2019_Rep.Module.nfsjbgl;
using Beldevo.Year_2019_Rep.Unity;
using Xunit;

namespace Beldevo.Year_2019_Rep.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void YearWithoutConfigurationIsRefusedAndTheYearKept()
        {
            Assert.Contains(2019, nfqh.Instance.YearList);
            Exception e = Assert.ThrowsAny<Exception>(() => nfqh.Instance.Switch(2018));
            Assert.Contains("2018", e.Message);
            Assert.Equal(2019, UserContext.Instance.CurrentYear);
            nfqh.Instance.Switch(2019);
            Assert.Equal(2019, UserContext.Instance.CurrentYear);
        }

        [Fact]
        public void ShippedModulesConfigHasTheYear()
        {
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "2019", "modules.config"));
            List<ModelYearModule> modules = XmlSerializerHelper.XmlToObject<List<ModelYearModule>>(xml, null);
            Assert.Equal(2019, Assert.Single(modules).Year);
        }
    }
}
