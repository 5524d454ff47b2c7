/*
 * Reads region and school codes from the code database named by SqlHelper.DBCodeName, and imports
 * code files into it. Exact-code lookups return the first row or null, and prefix searches use
 * LIKE with a trailing wildcard. Both go through shared query helpers that map rows to models
 * sorted by code. Import deserializes an XML file, upserts each record, and then raises the
 * account-refresh notification through UserContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Beldevo.Year_2019_Rep.Configuration;
using Beldevo.Year_2019_Rep.DataAccess;
using Beldevo.Year_2019_Rep.Model;
using Beldevo.Year_2019_Rep.Unity;

namespace Beldevo.Year_2019_Rep.DataTransService
{
    /// <summary>
    /// 代码库（地区代码、学校代码）的查询与导入
    /// </summary>
    public static class ArchiveHelpser
    {
        /// <summary>
        /// 按地区代码取地区，没有则为 null
        /// </summary>
        public static ModelRegionInfo GetModelRegionInfo(string dqdm)
        {
            List<ModelRegionInfo> regions = QueryRegions("DQDM = @p0", dqdm);
            // If several rows matched, they would be ordered by DQDM and the first taken; no rows
            // gives null.
            return regions.Count == 0 ? null : regions[0];
        }

        /// <summary>
        /// 按学校代码取学校，没有则为 null
        /// </summary>
        public static ModelSchoolInfo GetModelSchoolInfo(string xxdm)
        {
            List<ModelSchoolInfo> schools = QuerySchools("XXDM = @p0", xxdm);
            return schools.Count == 0 ? null : schools[0];
        }

        /// <summary>
        /// 代码以 dqdm 开头的地区，dqdm 为空时取全部
        /// </summary>
        public static List<ModelRegionInfo> GetRegions(string dqdm)
        {
            // A null prefix becomes empty, so the pattern is just '%' and every row matches. For
            // example, "11" matches "11" and "1101" but not "2111".
            return QueryRegions("DQDM LIKE CONCAT(@p0, '%')", dqdm ?? string.Empty);
        }

        /// <summary>
        /// 地区代码以 dqdm 开头的学校，dqdm 为空时取全部
        /// </summary>
        public static List<ModelSchoolInfo> GetSchools(string dqdm)
        {
            // Same prefix rule as GetRegions, applied to the school's region code rather than its
            // own code.
            return QuerySchools("DQDM LIKE CONCAT(@p0, '%')", dqdm ?? string.Empty);
        }

        /// <summary>
        /// 导入代码文件，同代码的记录被替换，完成后通知刷新账套信息
        /// </summary>
        public static void Import(string path)
        {
            // A null root means the ModelArchiveInfo mapping is used as is, and reading or parsing
            // errors propagate before anything is written.
            ModelArchiveInfo archive = XmlSerializerHelper.XmlToObject<ModelArchiveInfo>(File.ReadAllText(path), null);
            foreach (ModelRegionInfo region in archive.Regions)
            {
                // REPLACE removes any row with the same key and inserts the new one, so
                // re-importing a code overwrites it. Each record is its own statement on its own
                // connection, so a failure partway leaves earlier records written.
                SqlHelper.ExecuteNonQuery(string.Format("REPLACE INTO {0}.Region (DQDM, DQMC, Ver, UpdateTime) VALUES (@p0, @p1, @p2, @p3)", SqlHelper.DBCodeName),
                    region.DQDM, region.DQMC, region.Ver, region.UpdateTime);
            }
            foreach (ModelSchoolInfo school in archive.Schools)
            {
                SqlHelper.ExecuteNonQuery(string.Format("REPLACE INTO {0}.School (XXDM, XXMC, DQDM, Ver, UpdateTime) VALUES (@p0, @p1, @p2, @p3, @p4)", SqlHelper.DBCodeName),
                    school.XXDM, school.XXMC, school.DQDM, school.Ver, school.UpdateTime);
            }
            // Runs only after every record has been written, and passes the archive itself as the
            // notification argument.
            UserContext.Instance.RefreshAccountInformation(archive);
        }

        private static List<ModelRegionInfo> QueryRegions(string where, string code)
        {
            List<ModelRegionInfo> regions = new List<ModelRegionInfo>();
            // The WHERE fragment is one of the fixed clauses from the public methods, and the code
            // value binds as @p0.
            foreach (DataRow row in SqlHelper.Query(string.Format("SELECT * FROM {0}.Region WHERE {1} ORDER BY DQDM", SqlHelper.DBCodeName, where), code).Rows)
            {
                regions.Add(new ModelRegionInfo()
                {
                    DQDM = (string)row["DQDM"],
                    DQMC = row["DQMC"] as string,
                    Ver = Convert.ToInt32(row["Ver"]),
                    UpdateTime = (DateTime)row["UpdateTime"]
                });
            }
            return regions;
        }

        private static List<ModelSchoolInfo> QuerySchools(string where, string code)
        {
            List<ModelSchoolInfo> schools = new List<ModelSchoolInfo>();
            // Same pattern as QueryRegions: a NULL XXDM or UpdateTime throws, while XXMC and DQDM
            // may be null.
            foreach (DataRow row in SqlHelper.Query(string.Format("SELECT * FROM {0}.School WHERE {1} ORDER BY XXDM", SqlHelper.DBCodeName, where), code).Rows)
            {
                schools.Add(new ModelSchoolInfo()
                {
                    XXDM = (string)row["XXDM"],
                    XXMC = row["XXMC"] as string,
                    DQDM = row["DQDM"] as string,
                    Ver = Convert.ToInt32(row["Ver"]),
                    UpdateTime = (DateTime)row["UpdateTime"]
                });
            }
            return schools;
        }
    }
}
