/*
 * Maps the packing box item entity onto a query instead of a table: each requirement item row is
 * left-joined to the box detail sharing its requirement detail, to its item, and to that item's
 * unit.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	///
	/// 装箱明细配置类
	/// 
	internal class PackingRequireBoxDetailItemConfig: EntityConfig<PackingRequireBoxDetailItem> {

		#region
		protected override void ConfigMeta()
		{
			// A delegate, so the query is only built when the framework invokes it, not while
			// ConfigMeta runs.
			Func<IQuery> getView = delegate()
			{
				// Column aliases spell the entity's property names in underscore form, e.g.
				// Box_Qty for BoxQty; when no box detail matches, Packing_Require_Box_Detail_Id
				// has no value.
				return DB.Query<RequireDetailItem>().LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireDetailId == b.PackingRequireDetailId).LeftJoin<Items.Item>((c, d) => c.ItemId == d.Id).LeftJoin<Items.Item, Items.Unit>((e, f) => e.UnitId == f.Id).Select((i, b, item, u) => new
				{
					Id = i.Id,
					Packing_Require_Box_Detail_Id = b.Id,
					Packing_Require_Detail_Id = i.PackingRequireDetailId,
					Item_Id = i.ItemId,
					Qty = i.Qty,
					Weight = i.Weight,
					Box_Qty = i.BoxQty,
					Box_Weight = i.BoxWeight,
					Special_Sign = i.SpecialSign,
					Item_Code = item.Code,
					Item_Name = item.Name,
					Item_Weight = item.Weight,
					Unit_Name = u.Name,
					Unit_Code = u.Code,
					Specification_Model = item.SpecificationModel,
					En_Name = item.EnName,
					En_Specification = item.EnSpecification,
					Packing_Qty = i.PackingQty,
				    Bom_Number = i.BomNumber
				}).ToQuery();
			};

			Meta.MapView(getView).MapAllProperties();
		}
		#endregion


	}
}
