/*
 * Quick-navigation page in which each button opens a module by passing its Tag, read as the module
 * name, to UserContext.Instance.ShowModule.
 */
using System.Windows;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.Configuration;

namespace Beldevo.Year_2019_Rep.View.ksdh
{
    /// <summary>
    /// 快速导航：按钮的 Tag 为模块名，由主界面打开
    /// </summary>
    public partial class Uc_home : UserControl
    {
        public Uc_home()
        {
            this.InitializeComponent();
        }

        private void Module_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if a Tag is not a string; a null Tag passes null.
            UserContext.Instance.ShowModule((string)((Button)sender).Tag);
        }
    }
}
