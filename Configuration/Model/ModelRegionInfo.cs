using System;

namespace Beldevo.Year_2019_Rep.Model
{
    /// <summary>
    /// 地区代码
    /// </summary>
    public class ModelRegionInfo
    {
        /// <summary>
        /// 地区代码
        /// </summary>
        public string DQDM { get; set; }
        /// <summary>
        /// 地区名称
        /// </summary>
        public string DQMC { get; set; }
        /// <summary>
        /// 代码版本
        /// </summary>
        public int Ver { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}
