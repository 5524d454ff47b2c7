/*
 * Creates, without showing it, a dialog owned by and centred on another window; callers set the
 * title and call ShowDialog themselves, as App does for the database settings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// 弹出窗体帮助类
    /// </summary>
    public static class PopupHelper
    {
        /// <summary>
        /// 创建以 owner 为所有者、居中显示 content 的窗体；宽或高为 NaN 时按内容自动调整
        /// </summary>
        public static Window PopDialog(Window owner, Control content, double width, double height)
        {
            Window win = new Window();
            win.Owner = owner;
            win.Content = content;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowInTaskbar = false;
            // NaN is WPF's Auto for Width and Height, so it leaves that dimension free for
            // SizeToContent.
            win.Width = width;
            win.Height = height;
            // Example: NaN and NaN size both; 600 and NaN fix the width at 600 and size the
            // height; two numbers leave SizeToContent at Manual.
            if (double.IsNaN(width) && double.IsNaN(height))
            {
                win.SizeToContent = SizeToContent.WidthAndHeight;
            }
            else if (double.IsNaN(width))
            {
                win.SizeToContent = SizeToContent.Width;
            }
            else if (double.IsNaN(height))
            {
                win.SizeToContent = SizeToContent.Height;
            }
            return win;
        }
    }
}
