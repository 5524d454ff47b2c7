using System.Collections.Generic;

namespace Beldevo.Year_2019_Rep.Configuration.model
{
    /// <summary>
    /// 年度功能模块配置（config/{year}/modules.config）
    /// </summary>
    public class ModelYearModule
    {
        /// <summary>
        /// 年度
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 需要动态加载的程序集（相对程序目录）
        /// </summary>
        public List<string> ExternalAssemblies { get; set; } = new List<string>();

        /// <summary>
        /// 功能模块
        /// </summary>
        public List<ModelYearModuleDirect> ModuleDirect { get; set; } = new List<ModelYearModuleDirect>();
    }

    /// <summary>
    /// 功能模块：模块名对应程序集中的类
    /// </summary>
    public class ModelYearModuleDirect
    {
        /// <summary>
        /// 模块名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 所在程序集，与 ExternalAssemblies 中的一项相同
        /// </summary>
        public string ExternalAssembly { get; set; }

        /// <summary>
        /// 类的完整名称
        /// </summary>
        public string ClassPath { get; set; }
    }
}
