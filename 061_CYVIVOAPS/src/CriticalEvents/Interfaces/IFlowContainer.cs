/*
 * Describes a flow canvas that owns child elements (activities, rules and notes). It tracks single
 * or multiple selection, raises SelectedElementChanged, and can move, delete, size, zoom and
 * serialize its contents. SetFlowModelingInfo binds the canvas to a critical event flow.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.CriticalEvents.Interfaces
{
	public interface IFlowContainer : IProcessElement
	{
		void AddChild(IProcessChildElement child);
		void RemoveChild(IProcessChildElement child);
		event Action<IProcessElement> SelectedElementChanged;
		void DeleteSelectedElement();
		/// <summary>
		/// A call that omits the optional flags passes isMultiSelect as false and isClear as true.
		/// </summary>
		void SelectedElement(IProcessElement element, bool isMultiSelect = false,bool isClear=true);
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
		double FlowId { get; set; }

		/// <summary>
		/// 设置流程画布元数据
		/// </summary>
		/// <param name="flow">包含关联的关键事件流程实体</param>
		void SetFlowModelingInfo(CriticalEventFlow flow);

	}
}
