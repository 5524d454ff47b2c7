/*
 * Region-code text box that, on every text change, looks up the typed code and publishes the
 * matching region name through the bindable DQMC dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.DataTransService;
using Beldevo.Year_2019_Rep.Model;

namespace Beldevo.Year_2019_Rep.BusinessRelatedControl
{
    /// <summary>
    /// 地区代码输入框：代码变化时按代码查出地区名称
    /// </summary>
    public class TextBoxRegion : TextBox
    {
        public static readonly DependencyProperty DQMCProperty = DependencyProperty.Register("DQMC", typeof(string), typeof(TextBoxRegion));

        /// <summary>
        /// 地区名称，代码不存在时为 null
        /// </summary>
        public string DQMC
        {
            get { return (string)GetValue(DQMCProperty); }
            set { SetValue(DQMCProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // The lookup is an exact-code database query on every keystroke. A partial or unknown
            // code returns null, which clears DQMC.
            ModelRegionInfo region = ArchiveHelpser.GetModelRegionInfo(this.Text);
            this.DQMC = region == null ? null : region.DQMC;
        }
    }
}
