/*
 * Builds the query behind the in-storage serial number view. Each serial is joined to its packing
 * label, optionally to that label's customer, and to any batch LPN on-hand row matching its item,
 * location, LPN, storer, project, task and extended property. The result is projected into one
 * flat row per match.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 在库序列号视图查询：序列号连标签，按物料、库位、批次、LPN、货主、项目、任务、扩展属性匹配批次库存，客户取自标签
        /// </summary>
        public virtual IQuery GetPackingLabelSnQuery()
        {
            // The inner join drops serials without a packing label. The left joins keep serials
            // with no customer or no on-hand match, leaving Customer, Lot_Onhand_Id and Lot_Id
            // null. Lot is not a join key, so on-hand rows for several lots produce repeated
            // serial rows.
            return DB.Query<PackingLabelSn>()
                .Join<PackingLabel>((s, p) => s.PackingLabelId == p.Id)
                .LeftJoin<PackingLabel, Customer>((p, c) => p.CustomerId == c.Id)
                .LeftJoin<LotLpnOnhand>((s, o) => o.ItemId == s.ItemId && o.StorageLocationId == s.StorageLocationId
                    && o.Lpn == s.Lpn && o.StorerCode == s.StorerCode && o.ProjectNo == s.ProjectNo && o.TaskNo == s.TaskNo && o.ItemExtProp == s.ItemExtProp)
                .Select((s, p, c, o) => new
                {
                    Id = s.Id,
                    Sn = s.Sn,
                    Lot_Onhand_Id = o.Id,
                    Saleout_No = p.OrderNo,
                    Customer = c.Name,
                    Item_Id = s.ItemId,
                    Product_Batch = p.ProductBatch,
                    Lot_Id = o.LotId,
                    Packing_Label_Id = s.PackingLabelId,
                    Item_Ext_Prop = s.ItemExtProp,
                    Storage_Location_Id = s.StorageLocationId
                })
                .Where(p => p.SNState == SNState.InStorage)
                .ToQuery();
        }
    }
}
