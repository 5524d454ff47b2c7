using System;
using Beldevo.Year_2019_Rep.Model;

namespace Beldevo.Year_2019_Rep.Configuration.Interface
{
    /// <summary>
    /// 单行学校代码选择界面
    /// </summary>
    public interface IXXDMSingle
    {
        event Action<object, ModelSchoolInfo> OnMouseDoubleClickHandler;

        event Action<object, ModelSchoolInfo> OnOKHandler;

        event Action<object> OnCancelHandler;

        /// <summary>
        /// 加载学校代码，filter 为 true 时只加载 dqdm 地区的学校
        /// </summary>
        void LoadData(string dqdm, bool filter);
    }
}
