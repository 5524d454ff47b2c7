/*
 * School-code text box that, on every text change, looks up the typed code by exact match and puts
 * the school name into the bindable XXMC dependency property. It then raises OnValueChangedHandler
 * with itself, the found school or null, and the raw text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.DataTransService;
using Beldevo.Year_2019_Rep.Model;

namespace Beldevo.Year_2019_Rep.BusinessRelatedControl
{
    /// <summary>
    /// 学校代码输入框：代码变化时按代码查出学校名称
    /// </summary>
    public class TextBoxSchool : TextBox
    {
        public static readonly DependencyProperty XXMCProperty = DependencyProperty.Register("XXMC", typeof(string), typeof(TextBoxSchool));

        /// <summary>
        /// 学校名称，代码不存在时为 null
        /// </summary>
        public string XXMC
        {
            get { return (string)GetValue(XXMCProperty); }
            set { SetValue(XXMCProperty, value); }
        }

        /// <summary>
        /// 代码变化后触发，参数：控件、学校（代码不存在时为 null）、代码
        /// </summary>
        public event Action<object, ModelSchoolInfo, string> OnValueChangedHandler;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ModelSchoolInfo school = ArchiveHelpser.GetModelSchoolInfo(this.Text);
            this.XXMC = school == null ? null : school.XXMC;
            // Raised after XXMC is set, so a handler that reads XXMC sees the name for the same
            // text.
            if (OnValueChangedHandler != null) OnValueChangedHandler(this, school, this.Text);
        }
    }
}
