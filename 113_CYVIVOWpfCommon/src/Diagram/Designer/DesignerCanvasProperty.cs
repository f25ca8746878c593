/*
 * Exposes a designer canvas's layout and grid settings as plain properties whose Category,
 * Description and DisplayName attributes label them for a property-grid style editor. The class
 * holds no values of its own: each getter and setter reads or writes the matching member on the
 * canvas it was built with, so edits take effect on that canvas at once. A PropertyChanged event
 * and its raiser are provided for binding consumers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    public class DesignerCanvasProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Every property forwards to this canvas; the constructor does not check it, so a null
        /// canvas only fails with a NullReferenceException on the first property access.
        /// </summary>
        private DesignerCanvas _canvas;

        /// <summary>
        /// 属性改变的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String propertyName)
        {
            // The null-conditional call makes raising the event a no-op when nothing has
            // subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public DesignerCanvasProperty(DesignerCanvas canvas)
        {
            _canvas = canvas;
        }

        [Category("布局")]
        [Description("如何调整内容大小以填充为其分配的空间"), DisplayName("拉申方式")]
        public StretchMode Stretch
        {
            get { return _canvas.Stretch; }
            set { _canvas.Stretch = value; }
        }

        [Category("布局")]
        [Description("画布宽度"), DisplayName("宽度")]
        public double Width
        {
            // Width and Height map to the canvas's design size (DesignWidth/DesignHeight), not to
            // the control's own rendered Width and Height.
            get { return _canvas.DesignWidth; }
            set { _canvas.DesignWidth = value; }
        }

        [Category("布局")]
        [Description("画布高度"), DisplayName("高度")]
        public double Height
        {
            get { return _canvas.DesignHeight; }
            set { _canvas.DesignHeight = value; }
        }


        [Category("网络")]
        [Description("在画布上显示网格，只对设计时生效"), DisplayName("显示网格")]
        public bool ShowGrid
        {
            get { return _canvas.ShowGrid; }
            set { _canvas.ShowGrid = value; }
        }

        [Category("网络")]
        [Description("组件自动对齐到网格"), DisplayName("对齐网格")]
        public bool SnapToGrid
        {
            get { return _canvas.SnapToGrid; }
            set { _canvas.SnapToGrid = value; }
        }

        [Category("网络")]
        [Description("网格行数，0表示默认"), DisplayName("网格行数")]
        public int GridRow
        {
            get { return _canvas.GridRow; }
            set { _canvas.GridRow = value; }
        }

        [Category("网络")]
        [Description("网格列数，0表示默认"), DisplayName("网格列数")]
        public int GridColumn
        {
            get { return _canvas.GridColumn; }
            set { _canvas.GridColumn = value; }
        }

        [Category("网络")]
        [Description("网格单格边距"), DisplayName("单格边距")]
        public Thickness GridCellMargin
        {
            get { return _canvas.GridCellMargin; }
            set { _canvas.GridCellMargin = value; }
        }
       
    }
}
