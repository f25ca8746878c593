/*
 * Describes the diagram canvas. It holds nodes, rules and notes as separate lists and also as one
 * Children sequence, and tracks a single selected element alongside a multi-selection list. It
 * raises SelectedElementChanged, carries canvas size, zoom and grid-line settings, and links the
 * drawing to a process tech route through its id.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图画布：节点、连线、注释及选中状态
    /// </summary>
    public interface ITechContainer : IProcessElement
    {
        void AddChild(IProcessChildElement child);
        void RemoveChild(IProcessChildElement child);
        event Action<IProcessElement> SelectedElementChanged;
        void SelectedElement(IProcessElement element, bool isMultiSelect = false, bool isClear = true);
        int NextIndex();
        IEnumerable<IProcessChildElement> Children { get; }

        IList<IProcess> Activitys { get; set; }
        IList<IProcessRule> Rules { get; set; }
        IList<IProcessNote> Notes { get; set; }
        IList<IProcessElement> SelectElements { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        IProcessElement SelectElement { get; set; }
        bool ShowGridLine { get; set; }
        double ZoomDeep { get; set; }
        void MoveSelectItems(double x, double y);

        /// <summary>
        /// 制程路线Id
        /// </summary>
        double ProcessTechRouteId { get; set; }

        /// <summary>
        /// 设置制程路线的节点顺序
        /// </summary>
        void SetTechModelingInfo(ProcessTechRoute route);
    }
}
