/*
 * Describes an activity on the flow canvas: its id, color, size and position, and its rule lists
 * (all, begin and end). It offers a hit test through PointIsInside and an ActivityMove event
 * alongside a Move method.
 */
using CYVIVO.APS.CriticalEvents.Models;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.CriticalEvents.Interfaces
{
	public interface IProcess : IProcessChildElement
	{
		double ProcessId { get; set; }
		string Color { get; set; }
		double Width { get; set; }
		double Height { get; set; }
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
