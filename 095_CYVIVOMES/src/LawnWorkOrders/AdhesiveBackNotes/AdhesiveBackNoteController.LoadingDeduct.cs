/*
 * Turns material loaded at a machine into a work-order picking shipping order and completes it at
 * once. LoadingColBuckleMaterial first requires the machine's process line-feed lineside
 * warehouse, then takes one of two branches. The first branch runs for a silk-type library
 * warehouse or an item whose MrpPerson is "B03", and it finishes through
 * CreateShippingOrderAndFinishForVirtual. The second runs for the baking process; it needs a
 * packing label serial and finishes through CreateShippingOrderAndFinish_New. Each order has a
 * single detail line carrying the work order, the BOM reservation and the lot found from the
 * barcode. When neither branch matches, no order is built.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class AdhesiveBackNoteController : DomainController
    {
        /// <summary>
        /// Holds a start time, an end time that may be null, and a production note id typed as
        /// double.
        /// </summary>
        [Serializable]
        public class AndonDetail
        {
            public DateTime StartTime { get; set; }
            public DateTime? EndTime { get; set; }
            public double ProductionNoteId { get; set; }
        }

        /// <summary>
        /// 上料扣料：按线边仓类型或烘烤工序生成工单领料发运单并完成发运
        /// </summary>
        private void LoadingColBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote, ProductionNote productionNote,string barcode =null)
        {
            // The machine's Id selects the lineside warehouse, and its Code is used to look up the
            // enterprise in both branches.
            var machine = productionNote.Machine;
            LinesideWarehouse linesideWarehouse = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(machine.Id, BusinessType.ProcessLineFeed);
            // The check comes before either branch, so no shipping order is built for a machine
            // without a feed warehouse, even in the "B03" case that later ships from another
            // warehouse.
            if (linesideWarehouse == null) throw new ValidationException((("机台[{0}]没有维护产线线边仓-投料数据。").L10nFormat(machine.Code)));
            // Posting time is read from the database. Only the first branch uses it, as both its
            // delivery date and its posting date.
            DateTime PostingDate = RepositoryFactory.Find<Warehouse>().GetDbTime();
            // The first condition wins over the process. An item with MrpPerson "B03" on a baking
            // machine takes this branch, not the baking one.
            if (linesideWarehouse.Warehouse.LibraryType == CYVIVO.Warehouses.LibraryType.Silk || item.MrpPerson=="B03")
            {
                RemoteWorkFeedSOEvent callEvents = new RemoteWorkFeedSOEvent
                {
                    RemoteSOEventList = new List<RemoteSOEvent>()
                };

                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterpriseByCode(machine.Code);
                if (enterprise == null) throw new ValidationException((("企业模型[{0}]没有维护上级部门。").L10nFormat(machine.Code)));
                RemoteSOEvent callEvent = new RemoteSOEvent()
                {
                    OrderType = 80,
                    PriorityType = 0,
                    EnterpriseId = enterprise.Id,
                    DeliveryDate = PostingDate,
                    IsWo = true,
                    IsWoShip = true
                };
                // The order number is requested for the same order type stored on the event, by
                // casting its integer OrderType to the OrderType enum.
                callEvent.ShippingOrderNo = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType((CYVIVO.Core.Enums.OrderType)callEvent.OrderType);
                callEvent.PostingDate = PostingDate;
                // The shipper code comes from the reservation controller only when the InvOrg
                // value, as a string, equals "1610"; otherwise it is "*".
                callEvent.ShipperCode = AppRuntime.InvOrg.Value.ToString()== "1610" ? AppRuntime.Service.Resolve<CYVIVO.WMS.InvReservations.InvReservationController>().GetInvReservationStorerCode():"*";
                // For "B03" items the shipping warehouse is the first warehouse with code "D001",
                // not the lineside warehouse.
                if (item.MrpPerson == "B03")
                {
                    var Wareho = this.Query<Warehouse>().Where(m => m.Code == "D001").FirstOrDefault();
                    callEvent.ShippingWareHouseId = Wareho.Id;
                }
                else 
                {
                    callEvent.ShippingWareHouseId = linesideWarehouse.WarehouseId;
                }
                
                callEvent.DetailList = new List<RemoteSODTLEvent>();

                RemoteSODTLEvent dtlCallEvent = new RemoteSODTLEvent()
                {
                    LineNo = "1"
                };
                // The work order comes from the silk note when one is passed; otherwise it comes
                // from the lawn note linked to this production note's Id.
                if (silkWOProdNote != null)
                {
                    dtlCallEvent.WorkNo = silkWOProdNote.WorkOrder?.No;
                    callEvent.WorkOrderId = silkWOProdNote.WorkOrder?.Id;
                }
                else
                {
                    var lawnNote = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault();
                    dtlCallEvent.WorkNo = lawnNote?.LawnWorkOrder?.No;
                    callEvent.WorkOrderId = lawnNote.LawnWorkOrder?.Id;
                }
                dtlCallEvent.ItemId = item.Id;
                dtlCallEvent.ExpectQty = qty;
                // WorkOrderId is taken through ?.Id here, so a missing work order makes the
                // comparison false and the BOM lookup is skipped.
                if (callEvent.WorkOrderId > 0 && dtlCallEvent.ItemId > 0)
                {
                    // Finds the first BOM line for the same work order and item whose IsDelete is
                    // not true. Its reservation number and line copy onto the detail; without a
                    // match they stay unset.
                    var bom = this.Query<CYVIVO.Core.WorkOrders.WorkOrderBom>().Where(p => p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == dtlCallEvent.ItemId && p.IsDelete != true).FirstOrDefault();
                    if (bom != null)
                    {
                        dtlCallEvent.ReservationNo = bom.ReserveNo;
                        dtlCallEvent.ReservationLineNo = bom.ReserveLineNo;
                    }
                }
                // This branch matches the item label on Label. With no match, the lot and product
                // batch stay null.
                var l = this.Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault();
                dtlCallEvent.AppointLotCode = l?.Lot;
                dtlCallEvent.ProductLot = l?.ProductBatch;
                callEvent.DetailList.Add(dtlCallEvent);
                callEvents.RemoteSOEventList.Add(callEvent);
                // Looks up the packing label by its No. Without a match the storage location is
                // left null and the order is still created.
                var packingLabelSn = this.Query<PackingLabelSn>().Where(m => m.PackingLabel.No == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                dtlCallEvent.AppointStorageLocationId = packingLabelSn?.StorageLocationId;
                AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderAndFinishForVirtual(callEvents);
            }
            else if (productionNote.Process.PrimaryName == ProcessNameEnum.Baking)
            {
                RemoteWorkFeedSOEvent callEvents = new RemoteWorkFeedSOEvent
                {
                    RemoteSOEventList = new List<RemoteSOEvent>()
                };

                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterpriseByCode(machine.Code);
                if (enterprise == null) throw new ValidationException((("企业模型[{0}]没有维护上级部门。").L10nFormat(machine.Code)));
                // Unlike the first branch, this event sets no posting or delivery date or order
                // number. It enables partial shipping and always ships from the lineside
                // warehouse.
                RemoteSOEvent callEvent = new RemoteSOEvent()
                {
                    OrderType = 80,
                    PriorityType = 0,
                    EnterpriseId = enterprise.Id,
                    ShippingWareHouseId = linesideWarehouse.WarehouseId,
                    IsPartShipping = true,//新建发运单时，使能分批发货
                    ShipperCode = AppRuntime.InvOrg.Value.ToString() == "1610" ? AppRuntime.Service.Resolve<CYVIVO.WMS.InvReservations.InvReservationController>().GetInvReservationStorerCode() : "*"
                };
                callEvent.DetailList = new List<RemoteSODTLEvent>();

                RemoteSODTLEvent dtlCallEvent = new RemoteSODTLEvent()
                {
                    LineNo = "1"
                };
                if (silkWOProdNote != null)
                {
                    dtlCallEvent.WorkNo = silkWOProdNote.WorkOrder?.No;
                    // Reads the WorkOrderId property directly rather than through the WorkOrder
                    // navigation used for the number.
                    callEvent.WorkOrderId = silkWOProdNote.WorkOrderId;
                }
                else
                {
                    var lawnNote = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault();
                    dtlCallEvent.WorkNo = lawnNote?.LawnWorkOrder?.No;
                    callEvent.WorkOrderId = lawnNote.LawnWorkOrderId;
                }
                dtlCallEvent.ItemId = item.Id;
                // Only the work order id is tested here. The BOM query filters on item.Id
                // directly.
                if (callEvent.WorkOrderId > 0)
                {
                    var bom = this.Query<CYVIVO.Core.WorkOrders.WorkOrderBom>().Where(p => p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == item.Id && p.IsDelete != true).FirstOrDefault();
                    if (bom != null)
                    {
                        dtlCallEvent.ReservationNo = bom.ReserveNo;
                        dtlCallEvent.ReservationLineNo = bom.ReserveLineNo;
                    }
                }
                dtlCallEvent.ExpectQty = qty;
                // This branch matches the item label on ParentLabel, not Label as the first branch
                // does.
                var l = this.Query<ItemLabel>().Where(p => p.ParentLabel == barcode).FirstOrDefault();
                dtlCallEvent.AppointLotCode= l?.Lot;
                dtlCallEvent.ProductLot = l?.ProductBatch;
                callEvent.DetailList.Add(dtlCallEvent);
                callEvents.RemoteSOEventList.Add(callEvent);
                // By default the serial label is found through its packing label's PackageNo. For
                // rework production it is replaced by a lookup on the packing label No.
                var packingLabelSn = this.Query<PackingLabelSn>().Where(m => m.PackingLabel.PackageNo == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (productionNote.ProductionType == ProductionType.Rework)
                {
                    packingLabelSn = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }
                // A missing serial label is an error in this branch. It is raised after the event
                // is built but before any shipping order is created.
                if (packingLabelSn == null)
                {
                    throw new ValidationException("无【{0}】序列号状态标签".L10nFormat(barcode));
                }
                dtlCallEvent.AppointStorageLocationId = packingLabelSn.StorageLocationId;
                // The serial label object is passed along with the events so the finishing call
                // receives it together with the order.
                AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderAndFinish_New(callEvents, packingLabelSn);
            }
        }

        private void SystemCalcBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote)
        {
            if (silkWOProdNote == null) return;
            if (silkWOProdNote.WorkOrder.NoteType == WorkOrderNoteType.Lawn)
            {
            }
        }
    }
}
