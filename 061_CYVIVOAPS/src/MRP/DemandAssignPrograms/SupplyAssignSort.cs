/*
 * Defines the supply sort entries of a detail row. It inherits every field from AssignSort and
 * maps them to APS_SUPPLY_ASSIGN_SORT, with phantom properties and a sort field enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.MetaModel;
using CYVIVO.EventMessages;
using CYVIVO.APS.Common;
using CYVIVO.CSM;
using CYVIVO.Localization;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 供应需求排序
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("供应需求排序")]
	public class SupplyAssignSort : AssignSort
	{
	}

	internal class SupplyAssignSortConfig : EntityConfig<SupplyAssignSort>
	{
		protected override void ConfigMeta()
		{
			Meta.
			MapTable("APS_SUPPLY_ASSIGN_SORT").
			MapAllProperties();

			//扩展：字段级别源数据
			Meta.EnablePhantoms(); 

			//扩展：开启排序字段
			Meta.EnableSort();
		}
    }
}
