/*
 * Collects the controls built for one aggregate: the main view, an optional toolbar, and child and
 * surrounder results in block order, for the default layout or an ILayoutControl to place.
 */
using System.Collections.Generic;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 按聚合块生成的界面各部分，交给布局排放
    /// </summary>
    public class UIComponents
    {
        public UIComponents(ControlResult main)
        {
            this.Main = main;
        }

        /// <summary>主视图与它的控件</summary>
        public ControlResult Main { get; }

        /// <summary>主视图的命令栏，没有命令时为空</summary>
        public ControlResult CommandsContainer { get; set; }

        /// <summary>子块的界面</summary>
        public List<ControlResult> Children { get; } = new List<ControlResult>();

        /// <summary>环绕块的界面</summary>
        public List<ControlResult> Surrounders { get; } = new List<ControlResult>();
    }
}
