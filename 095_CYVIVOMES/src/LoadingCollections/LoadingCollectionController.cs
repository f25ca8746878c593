/*
 * Turns a scanned barcode into material loaded against a production note. Collection resolves the
 * barcode to an item label, or else a packing label. For either kind it calls ValidationItem, then
 * GenerateProductFeedRecord, then BuckleMaterial. GenerateProductFeedRecord enforces batch rules
 * unless the note's LoadingRelTag is set, then records a picking feed record. BuckleMaterial reads
 * the item's quality-category feed rule and either stops or dispatches to one of the two deduction
 * methods. The collection-time method sends a shipping order when the machine's lineside warehouse
 * is software-type. Services are resolved from AppRuntime on each call, and rule breaks surface as
 * ValidationException.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.MES.ItemCateFeedRules;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.MES.LoadingCollections
{
    public class LoadingCollectionController : DomainController
    {
        /// <summary>
        /// 采集标签
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="silkWOProdNote"></param>
        public virtual void Collection(string barcode, SilkWOProdNote silkWOProdNote)
        {
            // Item labels are tried first. A null result sends the barcode to the packing-label
            // lookup, and only if both lookups miss is the barcode rejected.
            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            var itemLabel = itemLabelController.GetItemLabel(barcode);

            if (itemLabel != null)
            {
                // For a note whose process name equals the StartingMaterial label, an item label
                // is accepted silently, with no validation, feed record or deduction. The
                // packing-label branch has no such check.
                if (silkWOProdNote.ProcessName == ProcessNameEnum.StartingMaterial.ToLabel()) return;

                ValidationItem(itemLabel.Item, silkWOProdNote);

                // The feed record is generated, and its batch checks can throw, before
                // BuckleMaterial runs. A rejected batch therefore never reaches deduction or the
                // shipping order.
                GenerateProductFeedRecord(silkWOProdNote, new LabelData()
                { ItemId = itemLabel.ItemId, LabelNo = itemLabel.Label, LotNo = itemLabel.Lot, ProductLot = itemLabel.ProductBatch, Qty = itemLabel.Qty });

                BuckleMaterial(itemLabel.Item, itemLabel.Qty, silkWOProdNote);
            }
            else
            {
                var packingLabelController = AppRuntime.Service.Resolve<PackingLabelController>();

                PackingLabel packingLabel = packingLabelController.GetPackingLabel(barcode);
                if (packingLabel != null)
                {
                    ValidationItem(packingLabel.Item, silkWOProdNote);

                    // ItemId on a packing label is read through .Value, so a missing id throws
                    // here before any record is made.
                    GenerateProductFeedRecord(silkWOProdNote, new LabelData()
                    { ItemId = packingLabel.ItemId.Value, LabelNo = packingLabel.No, LotNo = packingLabel.Lot, ProductLot = packingLabel.ProductBatch, Qty = packingLabel.Qty });

                    BuckleMaterial(packingLabel.Item, packingLabel.Qty, silkWOProdNote);
                }
                else throw new ValidationException("该标签无效，请确认标签".L10N());
            }
        }

        /// <summary>
        /// 上料校验
        /// </summary>
        /// <param name="item"></param>
        /// <param name="silkWOProdNote"></param>
        public virtual void ValidationItem(Item item, SilkWOProdNote silkWOProdNote)
        {
        }

        /// <summary>
        /// 生成领料记录
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="labelData"></param>
        public virtual void GenerateProductFeedRecord(SilkWOProdNote silkWOProdNote, LabelData labelData)
        {
            #region  批次限制

            // When LoadingRelTag is false, the label must carry a lot number that is in the note's
            // appointed batch list and has a finished on-hand move. When it is true, all three
            // checks are skipped.
            if (!silkWOProdNote.ProductionNote.LoadingRelTag)
            {
                if (labelData.LotNo.IsNullOrEmpty())
                    throw new ValidationException("上料错误，产品批次不正确。".L10N());

                // For example, appointed lots A1 and A2 with label lot A3 fail here, even if A3
                // has a finished move.
                if (!silkWOProdNote.ProductionNote.AppointBatchList.Any(p => p.Lot == labelData.LotNo))
                    throw new ValidationException("批次与通知单不匹配，请检查物料批次。".L10N());


                var allocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();

                //校验批次是否有存在已完成的库存转移单
                var flag = allocateController.IsFinishOnhandMoveExist(labelData.LotNo);
                if (!flag)
                    throw new ValidationException("批次不存在已完成的库存转移单。".L10N());
            }
            #endregion

            var productFeedRecordController = AppRuntime.Service.Resolve<ProductFeedRecordController>();
            // The record is always typed as Picking and uses the label data built by Collection.
            productFeedRecordController.GenerateProductFeedRecord(silkWOProdNote,BusinessTypeEnum.Picking, labelData);
        }

        /// <summary>
        /// 扣减物料
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qty"></param>
        /// <param name="silkWOProdNote"></param>
        public virtual void BuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote)
        {
            var itemCateFeedRuleController = AppRuntime.Service.Resolve<ItemCateFeedRuleController>();
            var itemCatType = CategoryType.QualityCategory;
            // The rule is looked up by item id and the quality category. A missing rule, or one
            // without an acquisition method, is an error naming the item code.
            var materialFeedRule = itemCateFeedRuleController.GetItemCateFeedRule(item.Id, itemCatType);//物料投料规则

            if (materialFeedRule == null || materialFeedRule.AcqMethod == null)
                throw new ValidationException("物料[{0}]没有维护物料分类投料规则-质量类别-采集方式。".L10nFormat(item.Code));
            // OnlyCheck means the scan is validated and recorded but no material is deducted.
            if (materialFeedRule.AcqMethod == AcqMethodEnum.OnlyCheck) return;

            // The two deduction kinds are checked independently, so any other MaterialDeduction
            // value deducts nothing.
            if (materialFeedRule.MaterialDeduction == MaterialDeductionEnum.LoadingCollection)         //扣物料类型  投料采集时扣
                LoadingColBuckleMaterial(item, qty, silkWOProdNote);
            if (materialFeedRule.MaterialDeduction == MaterialDeductionEnum.SystemCalculation)     //扣物料类型  系统计算时扣
                SystemCalcBuckleMaterial(item, qty, silkWOProdNote);
        }

        /// <summary>
        /// 扣减物料(采集时)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qty"></param>
        /// <param name="silkWOProdNote"></param>
        public virtual void LoadingColBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote)
        {
            //产线线边仓是否消领料信息
            WipResource machine = silkWOProdNote.ProductionNote.Machine;

            var linesideWarehouseController = AppRuntime.Service.Resolve<LinesideWarehouseController>();
            // The lineside warehouse is found by the note's machine id for Picking. Without one,
            // deduction fails with the machine code.
            var linesideWarehouse = linesideWarehouseController.GetLinesideWarehouse(machine.Id, BusinessType.Picking);
            if (linesideWarehouse == null)
                throw new ValidationException("机台[{0}]没有维护产线线边仓-投料数据。".L10nFormat(machine.Code));

            //下发出库单至软件发料库
            if (linesideWarehouse.Warehouse.LibraryType == LibraryType.SoftwareWH)
            {
                // Only a warehouse of library type SoftwareWH gets a shipping order. Any other
                // type leaves this method without deducting.
                var remoteWorkFeedSOEvent = new RemoteWorkFeedSOEvent();
                remoteWorkFeedSOEvent.RemoteSOEventList = new List<RemoteSOEvent>();

                var orgController = AppRuntime.Service.Resolve<CYVIVO.Resources.Enterprises.EnterpriseController>();
                // The department found by machine code supplies the order's EnterpriseId, and a
                // missing department aborts the deduction.
                var org = orgController.GetDepartment(machine.Code);
                if (org == null)
                    throw new ValidationException("企业模型[{0}]没有维护上级部门。".L10nFormat(machine.Code));

                var remoteSOEvent = new RemoteSOEvent();
                remoteSOEvent.OrderType = 80;
                remoteSOEvent.PriorityType = 0;
                remoteSOEvent.EnterpriseId = org.Id;
                remoteSOEvent.ShippingWareHouseId = linesideWarehouse.WarehouseId;
                // Partial shipping is allowed. The single detail line asks for the full scanned
                // quantity from the lineside warehouse.
                remoteSOEvent.IsPartShipping = true;
                remoteSOEvent.DetailList = new List<RemoteSODTLEvent>();

                var remoteSODTLEvent = new RemoteSODTLEvent();
                remoteSODTLEvent.LineNo = "1";
                remoteSODTLEvent.WorkNo = silkWOProdNote.WorkOrder.No;
                remoteSODTLEvent.ItemId = item.Id;
                remoteSODTLEvent.ExpectQty = qty;
                // Reservation numbers are copied only when the note has a positive WorkOrderId and
                // a BOM row exists for this item whose IsDelete is not true. Otherwise the detail
                // is sent without them.
                if (silkWOProdNote.WorkOrderId > 0)
                {
                    var obtainBom = Query<WorkOrders.WorkOrderBom>().Where(p => p.WorkOrderId == silkWOProdNote.WorkOrderId && p.ItemId == item.Id && p.IsDelete != true).FirstOrDefault();
                    if (obtainBom != null)
                    {
                        remoteSODTLEvent.ReservationNo = obtainBom.ReserveNo;
                        remoteSODTLEvent.ReservationLineNo = obtainBom.ReserveLineNo;
                    }
                }
                // Each order carries exactly one detail line, numbered "1".
                remoteSOEvent.DetailList.Add(remoteSODTLEvent);

                remoteWorkFeedSOEvent.RemoteSOEventList.Add(remoteSOEvent);

                var shipOrderController = AppRuntime.Service.Resolve<ShippingOrderController>();
                // A single call hands over the wrapper event, which holds this one order.
                shipOrderController.CreateShippingOrder(remoteWorkFeedSOEvent);
            }
        }

        /// <summary>
        /// 扣减物料(系统计算时)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qty"></param>
        /// <param name="silkWOProdNote"></param>
        public virtual void SystemCalcBuckleMaterial(Item item, decimal qty, SilkWOProdNote silkWOProdNote)
        {
            if (silkWOProdNote.WorkOrder.NoteType == WorkOrders.WorkOrderNoteType.Lawn)
            {

            }
        }
    }
}
