using System;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    /// <summary>
    /// 标记的组件不列入设计器的工具箱。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DesignerIgnoreAttribute : Attribute
    {
    }
}
