/*
 * After material is moved, creates a shipping order that issues a stock order's labels out of the
 * chosen warehouse. It reads every label recorded for the stock order, builds one label line per
 * label with its shipped quantity, and passes the work shop, bill number and work order to
 * ICreateSo. It returns the shipping order ids that service gives back.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.LES.StockOrders;
using CYVIVO.Warehouses;

namespace CYVIVO.LES.Interfaces
{
    public partial class StockOrderController
    {
        /// <summary>
        /// 挪料后目标工单的备料单从线边仓出库：按备料单的标签创建出库单，返回出库单Id
        /// </summary>
        private List<double> ReturnCreateSo(ReturnData returnData, StockOrder stockOrder)
        {
            // Takes all labels of the stock order, with no filter on quantity or state, so a stock
            // order without labels yields an empty label list.
            var sns = Query<StockOrderSn>().Where(p => p.StockOrderId == stockOrder.Id).ToList();
            // The warehouse is fetched only when an id was given. It is used solely for its code
            // on each label line.
            var warehouse = returnData.WarehouseId == null ? null : RF.GetById<Warehouse>(returnData.WarehouseId.Value);
            // With no warehouse chosen, each line carries id 0 and a null code. LineNo is always
            // empty, and Qty comes from the label's ShipQty.
            var data = new MesMoveCreateSoData
            {
                WorkShopId = stockOrder.WorkShopId,
                BillNo = stockOrder.No,
                WorkOrderId = stockOrder.WorkOrderId,
                MesLabelDatas = sns.Select(p => new MesLabelData
                {
                    LabelNo = p.Sn,
                    LineNo = "",
                    WarehouseId = returnData.WarehouseId ?? 0,
                    WarehouseCode = warehouse?.Code,
                    Qty = p.ShipQty,
                }).ToList()
            };
            return AppRuntime.Service.Resolve<ICreateSo>().CreateShippingOrderByLes(data, false);
        }
    }
}
