using System;
using Beldevo.Year_2019_Rep.Model;

namespace Beldevo.Year_2019_Rep.Configuration.Interface
{
    /// <summary>
    /// 单行地区代码选择界面
    /// </summary>
    public interface IDQDMSingle
    {
        event Action<object, ModelRegionInfo> OnMouseDoubleClickHandler;

        event Action<object, ModelRegionInfo> OnOKHandler;

        event Action<object> OnCancelHandler;

        /// <summary>
        /// 加载地区代码，filter 为 true 时只加载 dqdm 及其下级地区
        /// </summary>
        void LoadData(string dqdm, bool filter);
    }
}
