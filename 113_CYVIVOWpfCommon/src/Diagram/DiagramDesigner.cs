/*
 * Hosts a DesignerCanvas inside an auto-scrolling ScrollViewer and converts the canvas to and from
 * XML. LoadDiagram clears the canvas, reads the Width, Height and Stretch attributes, and
 * deserializes each DesignerItem element. SaveDiagram writes those same attributes and serializes
 * the DesignerItem children of the canvas. The Save command only raises Saving; the control itself
 * writes nothing, so the handler must call SaveDiagram and store the result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 图表设计器。组件以附加属性 ToolBarTitle 给出它在工具箱里的标题（见 Designer.Toolbox）。
    /// 设计的图表以 XML 读入（LoadDiagram）与保存（SaveDiagram），格式同 DiagramViewer.Open 读的；Ctrl+S 时发出 Saving。
    /// </summary>
    public class DiagramDesigner : UserControl
    {
        /// <summary>
        /// Attached property, registered without metadata, that any element can carry; it reads as
        /// null when unset.
        /// </summary>
        public static readonly DependencyProperty ToolBarTitleProperty =
            DependencyProperty.RegisterAttached("ToolBarTitle", typeof(string), typeof(DiagramDesigner));

        private readonly DesignerCanvas _canvas = new DesignerCanvas();

        public DiagramDesigner()
        {
            this.Content = new ScrollViewer { Content = _canvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            // The Save routed command bubbles up from focused elements inside the designer, so
            // Ctrl+S raises Saving from anywhere on the canvas.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, (s, e) => this.Saving?.Invoke(this, EventArgs.Empty)));
        }

        /// <summary>要求保存设计的图表时（Ctrl+S）</summary>
        public event EventHandler Saving;

        public static string GetToolBarTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(ToolBarTitleProperty);
        }

        public static void SetToolBarTitle(DependencyObject obj, string value)
        {
            obj.SetValue(ToolBarTitleProperty, value);
        }

        /// <summary>读入图表（空时为空白图表）</summary>
        public void LoadDiagram(string xml)
        {
            // The canvas is cleared before the empty check, so blank input gives an empty canvas.
            // DesignWidth, DesignHeight and Stretch keep their previous values in that case.
            _canvas.Children.Clear();
            if (string.IsNullOrWhiteSpace(xml)) return;
            var xe = XElement.Parse(xml);
            // A missing attribute falls back to 500 through the ?? operator; 500 is also passed to
            // ConvertTo as its default.
            _canvas.DesignWidth = xe.Attribute("Width")?.Value.ConvertTo<double>(500, true) ?? 500;
            _canvas.DesignHeight = xe.Attribute("Height")?.Value.ConvertTo<double>(500, true) ?? 500;
            _canvas.Stretch = xe.Attribute("Stretch")?.Value.ConvertTo<StretchMode>(StretchMode.None, true) ?? StretchMode.None;
            // Each DesignerItem needs an ID element holding a GUID string; otherwise new Guid
            // throws partway through, and the items already added stay on the canvas.
            foreach (var item in xe.Elements("DesignerItems").Elements("DesignerItem"))
                _canvas.Children.Add(_canvas.DeserializeDesignerItem(item, new Guid(item.Element("ID").Value), 0, 0));
        }

        /// <summary>设计的图表的 XML</summary>
        public string SaveDiagram()
        {
            // Only DesignerItem children are serialized; canvas children of any other type are not
            // written.
            return new XElement("Diagram",
                new XAttribute("Width", _canvas.DesignWidth),
                new XAttribute("Height", _canvas.DesignHeight),
                new XAttribute("Stretch", _canvas.Stretch),
                new XElement("DesignerItems", _canvas.Children.OfType<DesignerItem>().Select(_canvas.SerializeDesignerItem))).ToString();
        }
    }
}
