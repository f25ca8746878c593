/*
 * Defines the demand order sort entries of a detail row. It takes all its fields from AssignSort
 * and maps them to APS_DEMAND_ASSIGN_SORT, with phantom properties and a sort field enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Localization;
using CYVIVO.APS.Common;
using CYVIVO.CSM;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 需求订单排序
	/// </summary>
	[Serializable]
	[Label("需求订单排序")]
	[ChildEntity]
	public class DemandAssignSort :AssignSort
	{
	}

	internal class DemandAssignSortConfig : EntityConfig<DemandAssignSort>
	{
		protected override void ConfigMeta()
		{
			Meta.
			MapTable("APS_DEMAND_ASSIGN_SORT").
			MapAllProperties();

			//扩展：开启扩展属性支持
			Meta.EnablePhantoms(); 

			//扩展：开启排序字段
			Meta.EnableSort();
		}
    }
}
