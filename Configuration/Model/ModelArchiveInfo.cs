/*
 * Import container deserialized from XML. Both lists start empty, so a file missing either section
 * gives an empty list rather than null.
 */
using System.Collections.Generic;

namespace Beldevo.Year_2019_Rep.Model
{
    /// <summary>
    /// 代码文件（导入用）：地区代码和学校代码
    /// </summary>
    public class ModelArchiveInfo
    {
        public List<ModelRegionInfo> Regions { get; set; } = new List<ModelRegionInfo>();

        public List<ModelSchoolInfo> Schools { get; set; } = new List<ModelSchoolInfo>();
    }
}
