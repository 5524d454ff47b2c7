/*
 * XML-mapped menu node. Header, Module, Type and DQDM are attributes, and children are repeated
 * Item elements, forming a tree of any depth.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Beldevo.Year_2019_Rep.Configuration.model
{
    /// <summary>
    /// 菜单项（config/Menu.config）：有子菜单，或有模块名
    /// </summary>
    public class ModelMenu
    {
        [XmlAttribute]
        public string Header { get; set; }

        /// <summary>
        /// 模块名，由主界面打开
        /// </summary>
        [XmlAttribute]
        public string Module { get; set; }

        /// <summary>
        /// 只对该用户类型显示，为空时不限
        /// </summary>
        [XmlAttribute]
        public string Type { get; set; }

        /// <summary>
        /// 只对地区代码以此开头的账套显示，为空时不限
        /// </summary>
        [XmlAttribute]
        public string DQDM { get; set; }

        /// <summary>
        /// Each child maps directly to an Item element with no wrapper element. The list starts
        /// empty, so a leaf has no null list.
        /// </summary>
        [XmlElement("Item")]
        public List<ModelMenu> Items { get; set; } = new List<ModelMenu>();
    }
}
