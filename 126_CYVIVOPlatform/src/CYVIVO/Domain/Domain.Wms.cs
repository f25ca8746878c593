/*
 * Attribute that marks a view property with the entity its value comes from, in one of two forms.
 * The first gives the entity type directly. The second gives a reference path, the property read
 * at the path's end and the id property where the path starts.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 标在视图属性上，说明它的值取自哪个实体：
    /// 或直接给出实体类型（View(typeof(Employee))），
    /// 或给出引用路径及取值的属性（View("Item", SingleProperty = "Description", Owner = "ItemId")）。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ViewAttribute : Attribute
    {
        /// <summary>
        /// Type form: Path and Name stay null.
        /// </summary>
        public ViewAttribute(Type viewType)
        {
            this.ViewType = viewType;
        }

        public ViewAttribute(string path)
        {
            this.Path = path;
            // Name starts as the path; a named argument such as Name = "X" is applied after the
            // constructor and replaces it.
            this.Name = path;
        }

        /// <summary>值所取自的实体类型</summary>
        public Type ViewType { get; }

        /// <summary>引用路径，如 "Item.ItemGroup"</summary>
        public string Path { get; }

        /// <summary>从路径终点实体上取值的属性名</summary>
        public string SingleProperty { get; set; }

        /// <summary>路径起点的引用 Id 属性名</summary>
        public string Owner { get; set; }

        /// <summary>视图名（缺省同 Path）</summary>
        public string Name { get; set; }
    }
}
