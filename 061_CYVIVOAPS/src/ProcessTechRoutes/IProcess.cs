/*
 * Defines a diagram node: its layout box, colour, display data and order index, plus lists of all,
 * outgoing and incoming rules. Connected rule models subscribe to ActivityMove and re-route their
 * lines when it fires.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图中的节点（制程活动）
    /// </summary>
    public interface IProcess : IProcessChildElement
    {
        double ProcessId { get; set; }
        string Color { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        /// <summary>
        /// The rule model anchors a self-loop at Top plus half of ContainerHeight minus Height.
        /// </summary>
        double ContainerHeight { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        object ToolTip { get; set; }

        DisplayModel DisplayModel { get; set; }

        int Index { get; set; }

        void SetPoint(ProcessPoint point);

        ProcessPoint GetPoint();

        IList<IProcessRule> Rules { get; set; }
        IList<IProcessRule> BeginRules { get; set; }
        IList<IProcessRule> EndRules { get; set; }

        bool PointIsInside(ProcessPoint point);

        event Action<IProcess> ActivityMove;

        void Move();
    }
}
