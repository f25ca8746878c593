/*
 * Resolves a critical event flow id for a process-tech order and caches each flow's nodes. Load
 * fetches rules for the given process tech types and sorts them into four tables by which of
 * ItemId and ProcessTechId are set. It then fetches the nodes of every flow those rules reference.
 * GetCriticalEventFlow tries the most specific table first and falls back to broader ones. All
 * tables start empty, so Load must run before lookups.
 */
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProductionOrders
{
	public class CriticalEventPool
	{
		/// <summary>
		/// Joins two ids into one string key, so type 3 and tech 15 become "3|15". Load and the
		/// lookup must build keys the same way.
		/// </summary>
		public static readonly string KeyDivision = "|";

		#region For 调用 私有属性

		/// <summary>
		/// Keyed by process tech type, then process tech, then item, and filled only from rules
		/// that set both ItemId and ProcessTechId.
		/// </summary>
		private Dictionary<double, Dictionary<double, Dictionary<double, double>>> DicCriticalEvent_T_P_M { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<double, double>>>();

		private Dictionary<string, double> DicCriticalEvent_T_P { get; set; } = new Dictionary<string, double>();

		private Dictionary<string, double> DicCriticalEvent_T_M { get; set; } = new Dictionary<string,


			double>();

		private Dictionary<double, double> DicCriticalEvent_T { get; set; } = new Dictionary<double, double>();

		private Dictionary<double, List<CriticalEventFlowNode>> dicFlowNode = new Dictionary<double, List<CriticalEventFlowNode>>();
		#endregion

		public List<CriticalEventFlowNode> GetCriticalEventFlowNodes(double eventFlowId)
		{
			List<CriticalEventFlowNode> flowNodes;
			// A hit returns the cached list itself, so a caller's changes to it persist; an
			// unknown id yields a fresh empty list.
			if (dicFlowNode.TryGetValue(eventFlowId, out flowNodes))
				return flowNodes;
			else
				return new List<CriticalEventFlowNode>();
		}

		/// <summary>
		/// 获取 工序工单的 cefid 优先级 procestechItemid 》itemid;所以 先替换值.再调用获取关键事件流
		/// </summary>
		/// <param name="processTechOrder"></param>
		/// <returns></returns>
		public double GetCriticalEventFlow(ProcessTechOrder processTechOrder)
		{
			double itemid = 0; double processTechId = 0; double processTechTypeId = 0;

			// A positive ProcessTechItemId overrides the product order's item; a null or zero
			// value falls back to ProductOrder.ItemId.
			if (processTechOrder.ProcessTechItemId != null && processTechOrder.ProcessTechItemId > 0)
			{
				itemid = processTechOrder.ProcessTechItemId.Value;
			}
			else
			{
				itemid = processTechOrder.ProductOrder.ItemId;
			}

			processTechId = processTechOrder.ProcessTechId;
			processTechTypeId = processTechOrder.ProcessTech.ProcessTechTypeId;
			return GetCriticalEventFlow(itemid, processTechId, processTechTypeId);
		}

		/// <summary>
		/// 实时获取关键事件流
		/// </summary>
		/// <param name="itemid"></param>
		/// <param name="processTechId"></param>
		/// <param name="processTechTypeId"></param>
		/// <returns></returns>
		public double GetCriticalEventFlow(double itemid, double processTechId, double processTechTypeId)
		{
			// An item id of 0 skips both item-keyed tables, so only a process tech rule or a
			// type-wide rule can match; 0 is returned when none does.
			if (itemid != 0)
			{
				if (DicCriticalEvent_T_P_M.ContainsKey(processTechTypeId))
				{
					if (DicCriticalEvent_T_P_M[processTechTypeId].ContainsKey(processTechId))
					{
						if (DicCriticalEvent_T_P_M[processTechTypeId][processTechId].ContainsKey(itemid))
						{
							return DicCriticalEvent_T_P_M[processTechTypeId][processTechId][itemid];
						}
					}
				}

				// Builds a key such as "3|42" from the type and item, matching how Load keys rules
				// that have no process tech.
				string key_T_M = processTechTypeId + KeyDivision + itemid;
				if (DicCriticalEvent_T_M.ContainsKey(key_T_M))
				{
					return DicCriticalEvent_T_M[key_T_M];
				}
			}

			string key_T_P = processTechTypeId.ToString() + KeyDivision + processTechId.ToString();
			if (DicCriticalEvent_T_P.ContainsKey(key_T_P))
			{
				return DicCriticalEvent_T_P[key_T_P];
			}
			else
				if (DicCriticalEvent_T.ContainsKey(processTechTypeId))
			{
				return DicCriticalEvent_T[processTechTypeId];
			}

			return 0;
		}


		public void Load(List<double> processTechTypeIds, CriticalEventFlowType type = CriticalEventFlowType.Plan)
		{
			var rules = AppRuntime.Service.Resolve<CriticalEventRuleController>().
				GetCriticalEventRules(processTechTypeIds, type);

			var r1 = rules.Where(x => x.ItemId == null && x.ProcessTechId == null);
			foreach (var v in r1)
			{
				// The first rule per type wins, and this table is not cleared between Load calls,
				// so a type loaded earlier keeps its flow id.
				if (!DicCriticalEvent_T.ContainsKey(v.ProcessTechTypeId))
				{
					DicCriticalEvent_T.Add(v.ProcessTechTypeId, v.CriticalEventFlowId);
				}
			}

			var r2 = rules.Where(x => x.ItemId == null && x.ProcessTechId != null)
				.GroupBy(x => new { x.ProcessTechTypeId, x.ProcessTechId });

			// This table and the next are replaced on every Load, dropping entries from earlier
			// calls.
			DicCriticalEvent_T_P = new Dictionary<string, double>();
			foreach (var i in r2)
			{
				// When several rules share a key, the first in the controller's order is used.
				CriticalEventRule rule = i.First();
				string key_T_P = i.Key.ProcessTechTypeId + KeyDivision + i.Key.ProcessTechId;
				DicCriticalEvent_T_P[key_T_P] = rule.CriticalEventFlowId;
			}

			var r3 = rules.Where(x => x.ItemId != null && x.ProcessTechId == null)
				.GroupBy(x => new { x.ProcessTechTypeId, x.ItemId });
			DicCriticalEvent_T_M = new Dictionary<string, double>();
			foreach (var i in r3)
			{
				CriticalEventRule rule = i.First();
				string key_T_M = i.Key.ProcessTechTypeId + KeyDivision + i.Key.ItemId;
				DicCriticalEvent_T_M[key_T_M] = rule.CriticalEventFlowId;
			}

			var r4 = rules.Where(x => x.ItemId != null && x.ProcessTechId != null)
				.GroupBy(x => x.ProcessTechTypeId);
			foreach (var i in r4)
			{
				// Each type present in this Load replaces its whole nested table, while types
				// absent from these rules keep their earlier entries.
				DicCriticalEvent_T_P_M[i.Key] = new Dictionary<double, Dictionary<double, double>>();
				var j = i.GroupBy(x => x.ProcessTechId);
				foreach (var k in j)
				{
					// The filter above requires both ids, so these Value reads never see null.
					DicCriticalEvent_T_P_M[i.Key][k.Key.Value] = new Dictionary<double, double>();
					var m = k.GroupBy(x => x.ItemId);
					foreach (var n in m)
					{
						CriticalEventRule rule = n.First();
						DicCriticalEvent_T_P_M[i.Key][k.Key.Value][n.Key.Value] = rule.CriticalEventFlowId;
					}
				}
			}

			#region 取关键事件节点
			// Ids are made distinct so each flow's nodes are requested once.
			List<double> cefids = rules.Select(p => p.CriticalEventFlowId).Distinct().ToList();
			var flowNodes = AppRuntime.Service.Resolve<CriticalEventFlowController>().GetFlowNodes(cefids);

			dicFlowNode = flowNodes.GroupBy(x => x.CriticalEventFlowId)
				.ToDictionary(x => x.Key, y => y.ToList());
			#endregion
		}




	}


}
