/*
 * Tests of the year configuration. Switching to a year that has no configuration must fail and
 * keep the current year. The shipped config/2019/modules.config must register the two code
 * pickers. nfqh.Instance and UserContext.Instance are shared singletons, so the first test
 * switches back to 2019 and leaves the year as it found it.
 */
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
            // ThrowsAny accepts any exception type; only the message must name 2018.
            Exception e = Assert.ThrowsAny<Exception>(() => nfqh.Instance.Switch(2018));
            Assert.Contains("2018", e.Message);
            Assert.Equal(2019, UserContext.Instance.CurrentYear);
            // Switching to the current year again must succeed and leave it at 2019.
            nfqh.Instance.Switch(2019);
            Assert.Equal(2019, UserContext.Instance.CurrentYear);
        }

        [Fact]
        public void ShippedModulesConfigListsTheCodePickers()
        {
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "2019", "modules.config"));
            List<ModelYearModule> modules = XmlSerializerHelper.XmlToObject<List<ModelYearModule>>(xml, null);
            // Single fails unless exactly one year is listed, and returns that year.
            ModelYearModule year = Assert.Single(modules);
            Assert.Equal(2019, year.Year);
            // Each pair holds the module name used in the config and the class name under
            // View.dmgl; both pickers must load from Beldevo.Year_2019_Rep.View.dll, which the
            // year must also list among its external assemblies.
            foreach (string[] picker in new[] { new[] { "dqdmsingle", "DQDMSingle" }, new[] { "xxdmsingle", "XXDMSingle" } })
            {
                // Find gives null for a missing module, and the next line then throws
                // NullReferenceException, which fails the test.
                ModelYearModuleDirect module = year.ModuleDirect.Find(m => m.Name == picker[0]);
                Assert.Equal("Beldevo.Year_2019_Rep.View.dmgl." + picker[1], module.ClassPath);
                Assert.Equal("Beldevo.Year_2019_Rep.View.dll", module.ExternalAssembly);
                Assert.Contains(module.ExternalAssembly, year.ExternalAssemblies);
            }
        }
    }
}
