using System;

namespace Beldevo.Year_2019_Rep.Model
{
    /// <summary>
    /// 学校代码
    /// </summary>
    public class ModelSchoolInfo
    {
        /// <summary>
        /// 学校代码
        /// </summary>
        public string XXDM { get; set; }
        /// <summary>
        /// 学校名称
        /// </summary>
        public string XXMC { get; set; }
        /// <summary>
        /// 所在地区代码
        /// </summary>
        public string DQDM { get; set; }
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
