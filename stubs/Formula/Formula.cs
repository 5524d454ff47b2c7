// Stand-in for the report-table formula engine, compiled into General: only the members Login calls.
// It compiles the formula class template, with the formulas it holds (none here), into DllFileName.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.CSharp;

namespace Beldevo.Year_2019_Rep.JTableLib.Common
{
    /// <summary>
    /// 报表上下文（单例）
    /// </summary>
    public class JTableContext
    {
        public static JTableContext Instance { get; } = new JTableContext();

        public int Year { get; set; }
    }
}

namespace Beldevo.Year_2019_Rep.JTableLibUnity.Model
{
    /// <summary>
    /// 校验公式类的 C# 模板
    /// </summary>
    public static class FormulaCSTemplate
    {
        public const string DllFileName = "Beldevo.Year_2019_Rep.Formula.dll";

        /// <summary>
        /// {0}：公式方法
        /// </summary>
        public const string Source = "namespace Beldevo.Year_2019_Rep.Formula.Compiled {{ public static class Formulas {{ {0} }} }}";
    }
}

namespace Beldevo.Year_2019_Rep.Formula.View
{
    using Beldevo.Year_2019_Rep.JTableLibUnity.Model;

    /// <summary>
    /// 单元格映射
    /// </summary>
    public class SelectCellViewModel
    {
        public Dictionary<string, string> Mappings { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// 公式编辑
    /// </summary>
    public class FormulaEditViewModel
    {
        private readonly List<string> formulas = new List<string>();

        public Dictionary<string, string> Mappings { get; set; }

        /// <summary>
        /// 把全部公式编译到程序目录下的 DllFileName，失败时 error 为编译错误
        /// </summary>
        public bool CompileAllFormulaToDll(ref string error)
        {
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll" }, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FormulaCSTemplate.DllFileName));
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, string.Format(FormulaCSTemplate.Source, string.Join(Environment.NewLine, formulas)));
                if (!results.Errors.HasErrors) return true;
                StringBuilder errors = new StringBuilder();
                foreach (CompilerError e in results.Errors)
                {
                    errors.AppendLine(e.ToString());
                }
                error = errors.ToString();
                return false;
            }
        }
    }
}
