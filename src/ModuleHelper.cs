/*
 * Turns a year and a module name into a WPF control. Its first step reads
 * config/{year}/modules.config as XML, and the entry matching that year lists the assemblies to
 * load and maps module names to an assembly and class path. The instance is created by reflection.
 * One shared instance caches the module entry and the loaded assemblies for the last year used,
 * and reloads both only when a different year is requested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Beldevo.Year_2019_Rep.Configuration.model;
using Beldevo.Year_2019_Rep.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using log4net;
using Beldevo.Year_2019_Rep.Configuration;

namespace Beldevo.Year_2019_Rep.General
{
    public class ModuleHelper
    {
        string modulePath;
        private int year;
        private ModelYearModule yearModule;
        private Dictionary<string, Assembly> loadedAssemblies = null;  //动态加载的dll 列表

        /// <summary>
        /// Created on first read of Instance; later reads return the same object.
        /// </summary>
        private static ModuleHelper _Instance;
        log4net.ILog log = LogManager.GetLogger(typeof(ModuleHelper));

        public static ModuleHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ModuleHelper();
                }
                return _Instance;
            }
        }

        private ModuleHelper()
        {
        }

       

        #region 动态读取功能模块

        /// <summary>
        /// 动态读取功能模块
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        private ModelYearModule LoadYearModules(int year)
        {
            // For year 2019 this resolves to the application base directory plus
            // config/2019/modules.config.
            modulePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"config/{0}/modules.config", year));
            if (!File.Exists(modulePath))
            {
                throw new FileNotFoundException("文件不存在:" + modulePath);
            }
            string xml = File.ReadAllText(modulePath);
            List<ModelYearModule> yearmodeles = XmlSerializerHelper.XmlToObject<List<ModelYearModule>>(xml, null);
            // Returns null when no entry in the file has a matching Year.
            return yearmodeles.Find(item => item.Year == year);
        }

        /// <summary>
        /// 动态加载程序集
        /// </summary>
        /// <param name="_yearModule"></param>
        /// <returns></returns>
        private Dictionary<string, Assembly> LoadAssembly(ModelYearModule _yearModule)
        {
            Dictionary<string, Assembly> tmpAssemblies = new Dictionary<string, Assembly>();   //保持动态加载的 dll 列表
            string path = string.Empty;
            bool allFilesExist = true;
            // Dictionary keys are the paths exactly as written in the config, so a duplicate entry
            // makes Add throw ArgumentException.
            for (int i = 0; i < _yearModule.ExternalAssemblies.Count; i++)
            {
                path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, _yearModule.ExternalAssemblies[i]);
                if (File.Exists(path))
                {
                    tmpAssemblies.Add(_yearModule.ExternalAssemblies[i], Assembly.LoadFrom(path));
                }
                else
                {
                    allFilesExist = false;
                    // The first missing file throws; assemblies already loaded by LoadFrom remain
                    // in the AppDomain, but the partial dictionary is discarded.
                    throw new FileLoadException("找不到组件"+path);
                }
            }
            if (!allFilesExist)
            {
                return null;
            }
            return tmpAssemblies;
        }

        /// <summary>
        /// 加载程序集中的控件
        /// </summary>
        /// <param name="year"></param>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public Control LoadModule(int year, string moduleName)
        {
            // The year field starts at 0, so the first call always loads. It is updated only after
            // both loads succeed, so a failed load is retried on the next call.
            if (year != this.year)
            {
                yearModule = null;
                loadedAssemblies = null;
                //  必须先加载配置文件
                yearModule = LoadYearModules(year);
                loadedAssemblies = LoadAssembly(yearModule);
                this.year = year;
            }
            // An unknown module name returns null without a message or log entry.
            ModelYearModuleDirect yearmoduleinfo = yearModule.ModuleDirect.Find(sub => sub.Name == moduleName);
            if (yearmoduleinfo != null)
            {
                try
                {
                    // A type that is not a ContentControl yields null. A missing assembly key or
                    // class path throws here and is handled by the catch below, which shows a
                    // message, logs and returns null.
                    return Activator.CreateInstance(loadedAssemblies[yearmoduleinfo.ExternalAssembly].GetType(yearmoduleinfo.ClassPath)) as ContentControl;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("模块未打开，查看是否缺少当前工作模块");
                    log.Error("模块未打开，查看是否缺少当前工作模块", ex);
                }
            }
            return null;
        }

        #endregion

    }
}
