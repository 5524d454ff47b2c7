/*
 * Builds WPF menu items recursively from a menu tree read from config/Menu.config under the
 * program directory. At each level, entries restricted to another user type or region are skipped.
 * Entries with children become submenus through a recursive call, and leaf entries get the shared
 * command with their module name as its parameter.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using Beldevo.Year_2019_Rep.Configuration.model;
using Beldevo.Year_2019_Rep.Unity;

namespace Beldevo.Year_2019_Rep.General
{
    /// <summary>
    /// 按 config/Menu.config 生成菜单
    /// </summary>
    public static class MenuHelper
    {
        /// <summary>
        /// 生成菜单
        /// </summary>
        /// <param name="menu">菜单或上级菜单项</param>
        /// <param name="type">账套的用户类型</param>
        /// <param name="command">末级菜单的命令，参数为模块名</param>
        /// <param name="parent">上级菜单配置，为 null 时读取配置文件的根</param>
        /// <param name="dqdm">账套的地区代码</param>
        public static void InitMenus(ItemsControl menu, int type, ICommand command, ModelMenu parent, string dqdm)
        {
            if (parent == null)
            {
                // Only the top-level call reads the file; recursive calls pass the child entry in
                // as parent.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "Menu.config");
                parent = XmlSerializerHelper.XmlToObject<ModelMenu>(File.ReadAllText(path), null);
            }
            foreach (ModelMenu entry in parent.Items)
            {
                // 限定了用户类型或地区代码的菜单只对相应账套显示
                if ((!string.IsNullOrEmpty(entry.Type) && entry.Type != type.ToString())
                    || (!string.IsNullOrEmpty(entry.DQDM) && (dqdm == null || !dqdm.StartsWith(entry.DQDM))))
                {
                    // Region matching is a prefix test: an entry with DQDM "33" shows for account
                    // dqdm "330122" but not for "340100" or null, and an entry with Type "1" shows
                    // only when type is 1.
                    continue;
                }
                MenuItem item = new MenuItem() { Header = entry.Header };
                // An entry whose children are all filtered out is still added, as an empty
                // submenu.
                if (entry.Items.Count > 0)
                {
                    InitMenus(item, type, command, entry, dqdm);
                }
                else
                {
                    item.Command = command;
                    // One command serves every leaf and tells modules apart by this string.
                    item.CommandParameter = entry.Module;
                }
                menu.Items.Add(item);
            }
        }
    }
}
