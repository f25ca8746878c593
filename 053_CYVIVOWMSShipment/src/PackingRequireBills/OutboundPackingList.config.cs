/*
 * Builds the query behind OutboundPackingList by starting from packing box details and
 * left-joining their labels, the packing requirement bill, carton specification, shipping order
 * serial numbers, two item tables, units, package labels, shipping order lines and headers, and
 * customers. Each projected row carries bill, box, carton, label, item, order and customer fields
 * together for one box detail and label combination. The entity's metadata is then pointed at this
 * query instead of at a table.
 */
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using System.Data.Common;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// Entity configuration for OutboundPackingList; it uses MapView rather than MapTable, so the
    /// entity has no table of its own.
    /// </summary>
    internal class OutboundPackingListConfig : EntityConfig<OutboundPackingList>
    {
        /// <summary>
        /// MapAllProperties is applied to the view mapping, so the entity's properties are matched
        /// against the projected query rather than against a table.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every join is a left join, so a missing label, serial number or order line leaves
            // nulls in its columns instead of dropping the row, and a box detail with several
            // labels yields one row per label. Lambda parameters follow the root type and then
            // Select's type arguments, not the join order, so b is the bill and c the carton
            // specification. CYVIVO.Items.Item, reached through the carton specification, supplies
            // carton name, weights, volume and unit; CYVIVO.Core.Items.Item, reached through the
            // serial number, supplies item code, name and model.
            Meta.MapView(() => DB.Query<PackingRequireBoxDetail>(null)
                .LeftJoin<PackingRequireBoxDetailLabel>((a, b) => a.Id == b.PackingRequireBoxDetailId)
                .LeftJoin<PackingRequireBill>((c, d) => c.PackingRequireBillId == d.Id)
                .LeftJoin<CartonPackSpecification>((e, f) => e.CartonPackSpecificationId == f.Id)
                .LeftJoin<PackingRequireBoxDetailLabel, ShippingOrderSn>((g, h) => g.ShippingOrderSnId == h.Id)
                .LeftJoin<ShippingOrderSn, CYVIVO.Core.Items.Item>((i, j) => i.ItemId == j.Id)
                .LeftJoin<CartonPackSpecification, CYVIVO.Items.Item>((i, j) => i.ItemId == j.Id)
                .LeftJoin<CYVIVO.Items.Item, CYVIVO.Items.Unit>((k, l) => k.UnitId == l.Id)
                .LeftJoin<ShippingOrderSn, PackingLabelEx>((m, n) => m.SN == n.No)
                .LeftJoin<ShippingOrderSn, ShippingOrderDetail>((o,p)=>o.ShippingOrderDetailId == p.Id)
                .LeftJoin<ShippingOrderDetail, ShippingOrder>((q,r)=>q.ShippingOrderId == r.Id)
                .LeftJoin<PackingRequireBill,CYVIVO.CSM.Customers.Customer>((s,t)=> s.CustomerId == t.Id)
                .Select<PackingRequireBoxDetailLabel, PackingRequireBill, CartonPackSpecification, ShippingOrderSn, CYVIVO.Items.Item, CYVIVO.Items.Unit, PackingLabelEx, ShippingOrderDetail,ShippingOrder,CYVIVO.CSM.Customers.Customer,CYVIVO.Core.Items.Item>
                ((boxDtl, l, b, c, soSn, item, u, pack, soDtl, so, cus,coreItem) => new
                {
                    Id = boxDtl.Id,
                    //出货装箱单
                    Packing_Require_Bill_Id = b.Id,
                    Packing_Require_Bill_No = b.No,
                    Packing_State = b.PackingState,
                    Shipment_Packing_Bill_No = b.TmsNo,
                    //装箱单标记号
                    Mark_No =boxDtl.MarkNo,
                    //装箱箱号
                    Box_No = boxDtl.No,
                    //箱子序号
                    Box_Index = boxDtl.BoxIndex,
                    //包装方式
                    Carton_Pack_Specification_Code = c.Code,
                    Carton_Pack_Specification_Name = item.Name,
                    //气泡袋重量
                    Bubble_Weight = item.BubbleWeight,
                    //体积
                    Volume = item.Volume, 
                    //状态
                    Box_State =boxDtl.BoxState,
                    //快递单号
                    Package_No = pack.PackageNo,
                    //标签号
                    Label_No = soSn.SN,
                    //数量
                    Qty = soSn.Qty, 
                    //单位
                    Unit_Name = u.Name,
                    Unit_Code = u.Code,
                    //物料编码
                    Item_Code = coreItem.Code,
                    //物料名称
                    Item_Name = coreItem.Name,
                    //物料规格型号
                    Specification_Model = coreItem.SpecificationModel,
                    //发货通知计划单号
                    Shipping_Notice_Plan_No = soDtl.OrderNo,
                    //发货通知计划行号
                    Shipping_Notice_Plan_Line_No = soDtl.OrderLineNo,
                    //销售出库单号
                    Sale_Out_S_O_No = so.No,
                    //销售出库行号
                    Sale_Out_S_O_Line_No = soDtl.LineNo,
                    //重量
                    Item_Weight = item.Weight,
                    //客户
                    Customer_Id = b.CustomerId,
                    Customer_Code = cus.Code,
                    Customer_Name = cus.Name,
                    //箱数
                    Box_Qty = b.PackingNum,
                    //箱子本身气泡袋重量
                    Box_Bubble_Weight=b.BubbleWeight,
                    //箱子重量
                    Box_Weight = b.Weight, 
                    //打印时间
                    Print_Time = b.PrintTime,
                    //新建人
                    Create_By_Id = boxDtl.CreateBy,
                    Create_Date = boxDtl.CreateDate,
                    Update_By_Id = boxDtl.UpdateBy,
                    Update_Date = boxDtl.UpdateDate
                }).ToQuery())
                .MapAllProperties();
        }
    }
}
