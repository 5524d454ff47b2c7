namespace Beldevo.Year_2019_Rep.Model
{
    /// <summary>
    /// 上年数据对比设置
    /// </summary>
    public class ModelComparSetting
    {
        /// <summary>
        /// 上年数据所在账套名称
        /// </summary>
        public string LastAccountName { get; set; }
    }
}
