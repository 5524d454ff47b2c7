/*
 * Singleton that finds which years have configuration on disk. Before switching, it checks the
 * requested year against that list and only then writes the year into UserContext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Beldevo.Year_2019_Rep.Configuration;

namespace Beldevo.Year_2019_Rep.Module.nfsjbgl
{
    /// <summary>
    /// 年份切换（单例）
    /// </summary>
    public class nfqh
    {
        private static readonly nfqh _Instance = new nfqh();

        public static nfqh Instance
        {
            get { return _Instance; }
        }

        private nfqh()
        {
        }

        /// <summary>
        /// 程序目录下有 config/{year}/modules.config 的年度，升序
        /// </summary>
        public List<int> YearList
        {
            get
            {
                List<int> years = new List<int>();
                string configDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
                if (Directory.Exists(configDir))
                {
                    foreach (string dir in Directory.GetDirectories(configDir))
                    {
                        int year;
                        // A folder counts only if its name parses as an integer and it holds
                        // modules.config. For example, config/2019 with the file qualifies, while
                        // config/old, or config/2020 without the file, does not.
                        if (int.TryParse(Path.GetFileName(dir), out year) && File.Exists(Path.Combine(dir, "modules.config")))
                        {
                            years.Add(year);
                        }
                    }
                }
                // The sort is numeric. The list is rebuilt from disk on every read and is empty
                // when the config folder is missing.
                years.Sort();
                return years;
            }
        }

        /// <summary>
        /// 切换年度，没有配置的年度抛出异常且年度不变
        /// </summary>
        public void Switch(int year)
        {
            // Rescans the disk, so a year folder added while the program runs is accepted.
            if (!YearList.Contains(year))
            {
                throw new InvalidOperationException(string.Format("{0}年度没有配置文件", year));
            }
            UserContext.Instance.SetCurrentYear(year);
        }
    }
}
