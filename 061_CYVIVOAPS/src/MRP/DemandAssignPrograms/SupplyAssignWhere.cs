/*
 * Defines the supply order filter entries of a detail row. It inherits its fields from AssignWhere
 * and maps them to APS_SUPPLY_ASSIGN_WHERE, with phantom properties and a sort field enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.MetaModel;
using CYVIVO.APS.Common;
using CYVIVO.CSM;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.Localization;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 供给订单筛选
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("供给订单筛选")]
	public class SupplyAssignWhere : AssignWhere
	{
	}

	internal class SupplyAssignWhereConfig : EntityConfig<SupplyAssignWhere>
	{
		protected override void ConfigMeta()
		{
			Meta.
			MapTable("APS_SUPPLY_ASSIGN_WHERE").
			MapAllProperties();

			//扩展：字段级别源数据
			Meta.EnablePhantoms(); 

			//扩展：开启排序字段
			Meta.EnableSort();
		}
    }
}
