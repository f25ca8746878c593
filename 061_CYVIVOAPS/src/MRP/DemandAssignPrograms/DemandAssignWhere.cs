/*
 * Defines the demand order filter entries of a detail row, displayed by their Key. Its fields come
 * from AssignWhere and map to APS_DEMAND_ASSIGN_WHERE, with phantom properties and a sort field
 * enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Localization;
using CYVIVO.EventMessages;
using CYVIVO.CSM;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 需求订单筛选
	/// </summary>
	[Serializable]
	[Label("需求订单筛选")]
	[ChildEntity]
	[DisplayMember("Key")]
	public class DemandAssignWhere :AssignWhere
	{
	}

	internal class DemandAssignWhereConfig : EntityConfig<DemandAssignWhere>
	{
		protected override void ConfigMeta()
		{
			Meta.
			MapTable("APS_DEMAND_ASSIGN_WHERE").
			MapAllProperties();

			//扩展：字段级别源数据
			Meta.EnablePhantoms(); 

			//扩展：开启排序字段
			Meta.EnableSort();
		}
    }
}
