/*
 * A canvas that holds the diagram's design size and grid settings and converts between layout XML
 * and DesignerItem objects. DeserializeDesignerItem reads values leniently, falling back to
 * defaults when they are missing or unparseable, then creates the component by type name and
 * restores its saved settings and bindings. SerializeDesignerItem writes the same element names,
 * with numbers in invariant culture, so the two round-trip. SelectionService is created on first
 * use.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using CYVIVO.Memento;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    /// <summary>
    /// 图表的画布：设计尺寸、拉伸方式和网格设置；布局里的一项（XML 的 DesignerItem 元素：ID、ParentID、位置、大小、
    /// 层次、组件类型、组件的属性和参数）由它读成画布上的项（DeserializeDesignerItem），画布上的项也由它写成 XML
    /// （SerializeDesignerItem）。
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        public StretchMode Stretch { get; set; }

        /// <summary>
        /// The default design area is 500 by 500. HStep divides the width by the column count, e.g.
        /// 500 wide with 4 columns gives cells 125 wide; 0 columns counts as 1.
        /// </summary>
        public double DesignWidth { get; set; } = 500;

        public double DesignHeight { get; set; } = 500;

        public bool ShowGrid { get; set; }

        public bool SnapToGrid { get; set; }

        public int GridRow { get; set; }

        public int GridColumn { get; set; }

        public Thickness GridCellMargin { get; set; }

        private SelectionService _selectionService;

        /// <summary>
        /// 选中的项
        /// </summary>
        public SelectionService SelectionService => _selectionService ?? (_selectionService = new SelectionService(this));

        /// <summary>
        /// 移动、缩放、旋转的操作记录
        /// </summary>
        public MementoManager MementoManager { get; } = new MementoManager();

        /// <summary>
        /// 网格一格的宽度：设计宽度按网格的列数等分
        /// </summary>
        public double HStep => this.DesignWidth / Math.Max(1, this.GridColumn);

        /// <summary>
        /// 网格一格的高度：设计高度按网格的行数等分
        /// </summary>
        public double VStep => this.DesignHeight / Math.Max(1, this.GridRow);

        /// <summary>
        /// 读一项：建组件（类型名见 Type 元素），读回它的属性和参数，放进新的项；位置按 <paramref name="offsetX"/>、
        /// <paramref name="offsetY"/> 平移。
        /// </summary>
        public DesignerItem DeserializeDesignerItem(XElement xml, Guid id, double offsetX, double offsetY)
        {
            var item = new DesignerItem(id);
            // A missing or unparseable ParentID leaves the item's ParentID at its default.
            if (Guid.TryParse((string)xml.Element("ParentID"), out var parentId)) item.ParentID = parentId;
            item.IsGroup = (bool?)xml.Element("IsGroup") ?? false;
            item.IsLock = (bool?)xml.Element("IsLock") ?? false;
            // A missing width or height becomes NaN, which WPF treats as Auto, so the item sizes
            // to its content.
            item.Width = Number(xml, "Width", double.NaN);
            item.Height = Number(xml, "Height", double.NaN);
            // The offsets shift the saved position, e.g. Left 100 with offsetX 20 places the item
            // at 120.
            SetLeft(item, Number(xml, "Left", 0) + offsetX);
            SetTop(item, Number(xml, "Top", 0) + offsetY);
            // zIndex is parsed as a double and then truncated, so "2.7" gives layer 2.
            SetZIndex(item, (int)Number(xml, "zIndex", 0));
            var typeName = (string)xml.Element("Type");
            if (!string.IsNullOrEmpty(typeName))
            {
                // With throwOnError set, an unknown type name throws instead of returning null, so
                // this item fails to load.
                var type = Type.GetType(typeName, true);
                // Needs a public parameterless constructor on the component type.
                var content = Activator.CreateInstance(type);
                if (content is IComponentItem component)
                {
                    // Settings and bindings are restored before the component becomes the item's
                    // content.
                    component.DeserializeProperty((string)xml.Element("Property"));
                    component.DeserializeParameter((string)xml.Element("Parameter"));
                }
                item.Content = content;
            }
            return item;
        }

        /// <summary>
        /// 写一项（读法见 DeserializeDesignerItem）。
        /// </summary>
        public XElement SerializeDesignerItem(DesignerItem item)
        {
            var xml = new XElement("DesignerItem",
                new XElement("ID", item.ID),
                new XElement("ParentID", item.ParentID),
                new XElement("IsGroup", item.IsGroup),
                new XElement("IsLock", item.IsLock),
                new XElement("Left", GetLeft(item).ToString(CultureInfo.InvariantCulture)),
                new XElement("Top", GetTop(item).ToString(CultureInfo.InvariantCulture)),
                new XElement("Width", item.Width.ToString(CultureInfo.InvariantCulture)),
                new XElement("Height", item.Height.ToString(CultureInfo.InvariantCulture)),
                new XElement("zIndex", GetZIndex(item)));
            if (item.Content != null)
            {
                var type = item.Content.GetType();
                // The full type name plus the assembly's simple name is a form Type.GetType
                // accepts on reading, with no version in it.
                xml.Add(new XElement("Type", type.FullName + ", " + type.Assembly.GetName().Name));
            }
            if (item.Content is IComponentItem component)
            {
                // A null from SerializeProperty or SerializeParameter gives an empty element,
                // which reads back as empty text and is skipped on load.
                xml.Add(new XElement("Property", component.SerializeProperty()));
                xml.Add(new XElement("Parameter", component.SerializeParameter()));
            }
            return xml;
        }

        private static double Number(XElement xml, string name, double fallback)
        {
            var text = (string)xml.Element(name);
            // Invariant culture with Float style matches the writer, so "12.5" parses in any
            // locale, and the "NaN" written for an unset width parses back as NaN.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : fallback;
        }
    }

    /// <summary>
    /// 查看器（DiagramViewer）里的画布：按布局摆好各组件，不能编辑。
    /// </summary>
    public class DiagramCanvas : DesignerCanvas
    {
    }
}
