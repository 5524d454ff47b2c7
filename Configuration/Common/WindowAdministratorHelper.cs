/*
 * Launches external processes: either Explorer on a quoted path, or a file through the shell's
 * associated program.
 */
using System.Diagnostics;

namespace Beldevo.Year_2019_Rep.Common
{
    /// <summary>
    /// 启动外部程序
    /// </summary>
    public static class WindowAdministratorHelper
    {
        /// <summary>
        /// ("ExpLore", path)：在资源管理器中打开 path；(folder, file)：以 folder 为工作目录用系统关联程序打开 file
        /// </summary>
        public static void ExecuteStart(string folder, string file)
        {
            // The comparison is exact and case-sensitive, so "explore" takes the else branch.
            if (folder == "ExpLore")
            {
                // The quotes let a path containing spaces arrive as a single argument.
                Process.Start("explorer.exe", "\"" + file + "\"");
            }
            else
            {
                Process.Start(new ProcessStartInfo(file) { WorkingDirectory = folder, UseShellExecute = true });
            }
        }
    }
}
