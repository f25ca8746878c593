/*
 * Links silk production to the inspection, warehouse and reporting modules. Label, production note
 * and work order data are copied into model or event objects, which are then either passed to
 * services resolved from the container or published on the event bus. Per label, the code creates
 * inspection bills and storage scan records, and publishes receipt (ASN) events that carry the
 * label as serial number. Per report, it publishes a quantity-only ASN without creating item
 * labels and posts work order reports. Query helpers read reported quantity, production files, and
 * silk batch values through raw SQL, and run a spin plate check before production starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.ProductReport;
using CYVIVO.EventMessages.MES.ProductReport.Models;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders._Routing_;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using Newtonsoft.Json;
using CYVIVO.Core.Items;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.Items;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// silk回调
    /// </summary>
    public partial class SilkWorkOrderController  : DomainController
    {
        #region 工序开始(CallBackHandler触发)

        /// <summary>
        /// 创建检验单(工序起点)
        /// </summary>
        public virtual void CreateMaterialInsp(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel, SubmitLabelData data)
        {
            // The lineside warehouse and its allocation warehouse id are both required, because
            // AlloteWarehouseId below reads .Value. The shift is checked for the same reason.
            var linesideWarehouse = data.LinesideWarehouse;
            if (linesideWarehouse == null || linesideWarehouse.AllocateWarehouseId==null)
            {
                throw new ValidationException("调拨仓库不能为空。".L10N());
            }
            if (!data.WorkShift.HasValue)
            {
                throw new ValidationException("班次不能为空。".L10N());
            }
            // A null inspection mode aborts with a validation error, because its Id fills
            // InspectionModeId.
            var normalInspect = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes();
            if (normalInspect == null)
            {
                throw new ValidationException("找不到名称为[正常]的[检验方式]，请维护。".L10N());
            }
            // Copies the label into the model. ProcessId reads .Value, so the label must have a
            // process, while a missing work group or work order becomes 0. Model and SilkModel
            // both take the item's product type, and the inspection type is fixed to ODSORTIE.
            var eModel = new MaterialInspModel()
            {
                BatchNo = itemLabel.ProductBatch,
                ItemId = itemLabel.ItemId,
                ItemLabelId = itemLabel.Id,
                ProductionNoteId = silkWOProdNote.ProductionNoteId,
                Qty = itemLabel.Qty,
                ProcessId = itemLabel.ProcessId.Value,
                WorkGroupId = itemLabel.WorkGroupId.GetValueOrDefault(),
                AlloteWarehouseId = data.LinesideWarehouse.AllocateWarehouseId.Value,
                WorkOrderId = itemLabel.WorkOrderId.GetValueOrDefault(),
                InspectionType = InspectionType.ODSORTIE,
                Model  = itemLabel.Item.ProductType,
                SilkModel = itemLabel.Item.ProductType,
                Sorties = itemLabel.VolumeNoSortie,
                InspectionModeId = normalInspect.Id,
                WorkShift = data.WorkShift.Value,
                ColorMasterBatch = itemLabel.ColorMasterBatch
            };

            // Creation is delegated to the inspection module's service; nothing is returned to the
            // caller.
            AppRuntime.Service.Resolve<IMaterialInspBill>().MesCreateMaterialInsp(eModel);
        }
        #endregion

        #region 工序回调

        /// <summary>
        /// 成品入库检验单
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="itemLabel"></param>
        /// <returns></returns>
        bool ProductStorage(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel)
        {
            // A label counts as finished goods when its process equals the routing step with the
            // highest Index on the work order.
            var wo = silkWOProdNote.WorkOrder;
            var lastProcess = wo.RoutingProcessList.OrderByDescending(p => p.Index).FirstOrDefault();
            // On a match, the label barcode, its quantity and the local current time go to the
            // to-storage scan service and the method returns true. Otherwise nothing is written
            // and the result is false.
            if (lastProcess.ProcessId == itemLabel.ProcessId)
            {
                //成品入库检验工序，反写成扫码表
                var eModels = new ToStorageBarcodeEvent()
                {
                    WorkOrderId = silkWOProdNote.WorkOrderId,
                    Barcode = itemLabel.Label,
                    Qty = itemLabel.Qty,
                    CollectionDate = DateTime.Now,
                };
                AppRuntime.Service.Resolve<IToStorageBarcode>().ToStorageBarcode(eModels);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-label ASN built entirely from CreateAsnData. The work order may be absent. In that
        /// case the workshop, item and work order id fall back to the label's values, and the
        /// package rule and property lists stay empty.
        /// </summary>
        private void CreateAsn(CreateAsnData createAsnData)
        {
            var silkWOProdNote = createAsnData.SilkWOProdNote;
            var itemLabel = createAsnData.ItemLabel;
            var orderType = createAsnData.OrderType;
            var warehouseId = createAsnData.WarehouseId;
            var storageLocationId = createAsnData.StorageLocationId;
            var updateMesSnInfo = createAsnData.UpdateMesSnInfo;
            var isAutotCollectAsn = createAsnData.IsAutotCollectAsn;
            var eModel = new ProductToAsnEvent();
            var eModels = new List<RemoteAsnEvent>();
            var wo = silkWOProdNote?.WorkOrder;

            var masterInfo = new RemoteAsnEvent();
            if (updateMesSnInfo != null)
            {
                // RequireId is read with .Value, so a supplied UpdateMesSnInfo must carry one.
                // Without UpdateMesSnInfo, the require fields are left unset.
                masterInfo.RequireId = updateMesSnInfo.RequireId.Value;
                masterInfo.RequireNo = updateMesSnInfo.RequireNo;
            }
            masterInfo.OrderType = (int)orderType;
            masterInfo.PriorityType = 0;
            // The delivery date is the database server's time, not the application clock.
            masterInfo.DeliveryDate = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime();
            masterInfo.WarehouseId = warehouseId;
            masterInfo.StorageLocationId = storageLocationId;
            // The workshop comes from the production note's machine, otherwise from the label's
            // machine; both can be null.
            masterInfo.EnterpriseId = silkWOProdNote?.ProductionNote?.Machine?.WorkShopId ?? itemLabel.Machine?.WorkShopId;
            masterInfo.ReceiveQty = itemLabel.Qty;
            masterInfo.IsAddAsnSn = true;
            masterInfo.IsKeepSave = false;
            masterInfo.AutotCollectAsn = isAutotCollectAsn;
            // True only when the label's inspection result is NG.
            masterInfo.IsReceiveNg = itemLabel.InspectionResult == InspectionResult.NG;
            masterInfo.TransactionCode = createAsnData.TransactionCode;
            masterInfo.ShipperId = createAsnData.ShipperId;
            masterInfo.TaskNo = createAsnData.TaskNo;
            masterInfo.ProjectNo = createAsnData.ProjectNo;
            SapWorkOrdersRouting wwo = null;
            if (wo != null)
            {
                wwo = wo.SapRoutingList.OrderByDescending(p => p.ProcessIndex).FirstOrDefault();
            }

            // The SAP routing step with the highest ProcessIndex decides auto receive. Only a
            // control code equal to "PP03" sets it true, and no routing or no work order gives
            // false.
            masterInfo.AutoReceive = wwo?.ControlCode == "PP03" ? true : false;

            double?  RouteDetailId = null, PackageRelationshipId=null;
            WorkOrderPackageRuleDetail ltl = null;
            if (wo != null)
            {
                // The first package rule detail that is an in-stock label and not in the master
                // unit supplies the LPN package rule id and its detail id. When there is none,
                // both stay null.
                ltl = wo.PackageRuleDetailList.FirstOrDefault(p => p.IsInStockLabel && !p.PackageUnit.IsMasterUnit);
            }
            if (ltl != null)
            {
                RouteDetailId = ltl?.Detail?.ItemPackageRuleId;
                PackageRelationshipId = ltl.DetailId;
            }

            // Without a work order, the property query below runs with work order id 0.
            double storeWorkOrderId = wo?.Id ?? 0;

            // Definitions are eager-loaded because Definition.Name is read for each value further
            // down.
            EntityList<WorkOrderPropertyValue> woProInfo = Query<WorkOrderPropertyValue>()
                .Where(x => x.WorkOrderId == storeWorkOrderId).ToList(null, new EagerLoadOptions().LoadWith(WorkOrderPropertyValue.DefinitionProperty));
            masterInfo.DetailList = new List<RemoteAsnDTLEvent>();

            var detailInfo = new RemoteAsnDTLEvent();
            // For reject receiving, the work order is the label's return work order when set,
            // otherwise the note's, and the work number follows the same order. Every other order
            // type uses the note's work order. In both branches, the first BOM line of that work
            // order for the label's item supplies the reservation number and line.
            if (orderType == OrderType.REJECTRECEIVING)
            {
                masterInfo.WorkOrderId = itemLabel.ReturnWorkOrderId ?? silkWOProdNote?.WorkOrderId;
                detailInfo.WorkNo = itemLabel?.ReturnWorkOrder?.No ?? wo?.No;

                var boms = Query<WorkOrderBom>().Where(p => p.WorkOrderId == masterInfo.WorkOrderId && p.ItemId == itemLabel.ItemId).FirstOrDefault();
                detailInfo.ReserveNo = boms?.ReserveNo;
                detailInfo.ReserveLineNo = boms?.ReserveLineNo;
            }
            else
            {
                masterInfo.WorkOrderId = silkWOProdNote?.WorkOrderId;
                detailInfo.WorkNo = wo?.No;

                var boms = Query<WorkOrderBom>().Where(p => p.WorkOrderId == masterInfo.WorkOrderId && p.ItemId == itemLabel.ItemId).FirstOrDefault();
                detailInfo.ReserveNo = boms?.ReserveNo;
                detailInfo.ReserveLineNo = boms?.ReserveLineNo;
            }
            // The item is the work order's product, or the label's item when there is no work
            // order.
            detailInfo.ItemId = wo?.ProductId ?? itemLabel.ItemId;
            detailInfo.LPNPackageRuleId = RouteDetailId;
            detailInfo.LPNPackageRuleDetailId = PackageRelationshipId;
            detailInfo.ExpectQty = itemLabel.Qty;
            detailInfo.SN = itemLabel.Label;
            detailInfo.PackageNo = itemLabel.ParentLabel;
            // Lot attributes carry the production date, product batch and mixed batch. LotAtt10
            // receives the colour master batch only when the label's process is RBD or
            // CalenderForming.
            detailInfo.LotAtt01 = itemLabel.ProductionDate;
            detailInfo.LotAtt04 = itemLabel.ProductBatch;
            detailInfo.LotAtt09 = itemLabel.MixedBatchNoRealy;
            if (itemLabel.Process.PrimaryName.Belongs(ProcessNameEnum.RBD, ProcessNameEnum.CalenderForming))
                detailInfo.LotAtt10 = itemLabel.ColorMasterBatch;
            detailInfo.Lot = itemLabel.Lot;
            detailInfo.InvRemark = itemLabel.InvRemark;
            detailInfo.InvType = itemLabel.InvType;
            // The mixed batch scheme is looked up by the label's lot and copied to LotAtt08 only
            // when it is non-empty.
            var productLot = Query<ProductLot>().Where(p => p.Lot == itemLabel.Lot).FirstOrDefault();
            if (productLot != null && productLot.MixedBatchScheme.IsNotEmpty())
            {
                detailInfo.LotAtt08 = productLot.MixedBatchScheme;//混批方案
            }

            detailInfo.ItemPropertyDatas = new List<EventMessages.ItemPropertyData>();

            // Each work order property value becomes one ItemPropertyData holding its definition
            // id, definition name and value.
            if (woProInfo != null)
            {
                foreach (var item in woProInfo)
                {
                    var itemPro = new EventMessages.ItemPropertyData();
                    itemPro.DefinitionId = item.DefinitionId;
                    itemPro.DefinitionName = item.Definition.Name;
                    itemPro.DefinitionValue = item.Value;
                    detailInfo.ItemPropertyDatas.Add(itemPro);
                }
            }

            // Exactly one master with one detail is wrapped in ProductToAsnEvent and published.
            // The method returns nothing, so callers learn no result from here.
            masterInfo.DetailList.Add(detailInfo);
            eModels.Add(masterInfo);
            eModel.RemoteAsnEventList = eModels;
            AppRuntime.EventBus.Publish(eModel);
        }


        /// <summary>
        /// Bulk ASN for a reported quantity rather than a labelled unit. The order type is ASN
        /// receipt, there is no serial number, IsNotCreateItemLabel is true, and the lot attribute
        /// is the work order's lot code. Unlike the per-label overload, it dereferences the work
        /// order and production note directly, so both must exist.
        /// </summary>
        private void CreateAsn(SilkWOProdNote silkWOProdNote, decimal reportQty, double whId, double? locId, string transactionCode = null)
        {
            var wo = silkWOProdNote.WorkOrder;
            var prodNote = silkWOProdNote.ProductionNote;
            var eModel = new ProductToAsnEvent();
            var eModels = new List<RemoteAsnEvent>();
            var masterInfo = new RemoteAsnEvent();
            masterInfo.OrderType = (int)OrderType.ASNRECEIPT;
            masterInfo.TransactionCode = transactionCode;
            masterInfo.PriorityType = 0;
            // The delivery date again uses database time, read here through the
            // SupermarketGrassNote repository.
            masterInfo.DeliveryDate = RepositoryFactory.Find<SupermarketGrassNote>().GetDbTime();
            masterInfo.WarehouseId = whId;
            masterInfo.StorageLocationId = locId;
            masterInfo.EnterpriseId = prodNote.Machine?.WorkShopId;
            masterInfo.ReceiveQty = reportQty;
            masterInfo.IsAddAsnSn = false;
            masterInfo.IsKeepSave = false;
            masterInfo.WorkOrderId = wo.Id;
            masterInfo.AutotCollectAsn = false;
            masterInfo.IsReceiveNg = false;
            var wwo = wo.SapRoutingList.OrderByDescending(p => p.ProcessIndex).FirstOrDefault();
            // Same auto receive rule as the per-label overload: the last SAP routing step must
            // have control code "PP03".
            masterInfo.AutoReceive = wwo?.ControlCode == "PP03" ? true : false;

            double? RouteDetailId = null, PackageRelationshipId=null;
            // Same package rule selection as the per-label overload, but here the work order is
            // assumed to exist.
            var ltl = wo.PackageRuleDetailList.FirstOrDefault(p => p.IsInStockLabel && !p.PackageUnit.IsMasterUnit);
            if (ltl != null)
            {
                RouteDetailId = ltl.Detail?.ItemPackageRuleId;
                PackageRelationshipId = ltl.DetailId;
            }

            EntityList<WorkOrderPropertyValue> woProInfo = Query<WorkOrderPropertyValue>()
                .Where(x => x.WorkOrderId == wo.Id).ToList(null, new EagerLoadOptions().LoadWith(WorkOrderPropertyValue.DefinitionProperty));
            masterInfo.ProjectNo = "{0}/{1}".FormatArgs(wo.SaleOrderNo, wo.SaleOrderLineNo);
            // The task number is the production note number.
            masterInfo.TaskNo = prodNote.No;


            masterInfo.DetailList = new List<RemoteAsnDTLEvent>();

            var detailInfo = new RemoteAsnDTLEvent();
            detailInfo.WorkNo = wo.No;
            detailInfo.ItemId = wo.ProductId;
            detailInfo.LPNPackageRuleId = RouteDetailId;
            detailInfo.LPNPackageRuleDetailId = PackageRelationshipId;
            detailInfo.ExpectQty = reportQty;

            detailInfo.SN = null;
            detailInfo.IsNotCreateItemLabel = true;

            detailInfo.LotAtt04 = wo.LotCode;
            detailInfo.ItemPropertyDatas = new List<EventMessages.ItemPropertyData>();

            if (woProInfo != null)
            {
                foreach (var item in woProInfo)
                {
                    var itemPro = new EventMessages.ItemPropertyData();
                    itemPro.DefinitionId = item.DefinitionId;
                    itemPro.DefinitionName = item.Definition.Name;
                    itemPro.DefinitionValue = item.Value;
                    detailInfo.ItemPropertyDatas.Add(itemPro);
                }
            }

            detailInfo.ProjectNo = "{0}/{1}".FormatArgs(wo.SaleOrderNo, wo.SaleOrderLineNo);
            masterInfo.DetailList.Add(detailInfo);
            eModels.Add(masterInfo);
            eModel.RemoteAsnEventList = eModels;
            AppRuntime.EventBus.Publish(eModel);
        }

        /// <summary>
        /// Builds a report for the note's work order and process. The machine is the submitted WIP
        /// resource, otherwise the note's machine. Over-reporting is allowed, IsGcc is fixed to
        /// true, and the report time is the submitted posting date. The reporting service's return
        /// value is passed straight back.
        /// </summary>
        private double? CreateReporting(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            var eModel = new WoReportingModel
            {
                WorkOrderId = silkWOProdNote.WorkOrderId,
                ProcessId = silkWOProdNote.ProductionNote.ProcessId.Value,
                MachineId = data.WipResourceId ?? silkWOProdNote.ProductionNote.MachineId,
                ReportQty = data.ReportQty,
                WorkingHours = data.WorkingHours,
                IsGcc = true,
                WorkShift = data.WorkShift,
                IsAllowOver = true,
                ProdNoteId = silkWOProdNote.ProductionNoteId,
                ProductBatch = data.ProductBatch,
                OnhandLot = data.OnhandLot,
                ColorMasterBatch = data.ColorMasterBatch,
                IsGrassSilkSum = data.IsGrassSilkSum,
                GrassSilkSumReportDate = data.GrassSilkSumReportDate,
                ParameterFirst = false,
                ReportTime = data.PostingDate,
            };

            // ParameterFirst starts false and is switched on only when the submission asks for it.
            // Only in that case is the submitted work group sent, if present.
            if (data.ParameterFirst)
            {
                eModel.ParameterFirst = data.ParameterFirst;
                if (data.WorkGroupId.HasValue)
                    eModel.WorkGroupId = data.WorkGroupId;
            }

            return AppRuntime.Service.Resolve<IWoReporting>().CreateReporting(eModel);
        }
        #endregion
        #region 接口
        /// <summary>
        /// 获取工单的良品汇报数量和不良品汇报数量
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <returns></returns>
        public virtual decimal GetReportedQty(SilkWOProdNote silkWOProdNote)
        {
            // Only the work order and process are filled. The reporting service answers the
            // reported quantity for that pair.
            var eModel = new WoReportingModel
            {
                WorkOrderId = silkWOProdNote.WorkOrderId,
                ProcessId = silkWOProdNote.ProductionNote.ProcessId.Value
                
            };
            return AppRuntime.Service.Resolve<IWoReporting>().GetReportedQty(eModel);
        }

        /// <summary>
        /// 获取生产文件
        /// </summary>
        /// <param name="prodNoteId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProdNoteFile> GetProdNoteFiles(double prodNoteId, PagingInfo pagingInfo)
        {
            // Finds the work order through the SilkWOProdNote link. A production note without that
            // link is a validation error.
            var order = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault();
            if (order == null) throw new ValidationException("生产通知单数据异常，工单与工单关联关系不存在。".L10N());

            // The distinct non-empty customer names from the work order's scheduling records
            // become the product types. Files are then filtered by those types together with the
            // note's process and the paging info.
            var prodTypes = Query<SchedulingBase>().Where(p => p.WorkOrderId == order.WorkOrderId)
                .Select(p => p.CustName).ToList().Where(p => p.CustName.IsNotEmpty()).Select(p => p.CustName).Distinct().ToList();

            return AppRuntime.Service.Resolve<ProdNoteFileController>().GetProdNoteFiles(prodTypes, order.ProductionNote.ProcessId.Value, pagingInfo);
        }

        /// <summary>
        /// 获取草条丝生产通知单
        /// </summary>
        /// <param name="WorkNo"></param>
        /// <returns></returns>
        public virtual ProductionNote GetGrasssilkInfo(string WorkNo)
        {
            // These defaults are returned when nothing matches: not inventory, not mesh, and empty
            // batch fields.
            var prodInfo = new ProductionNote { IsInventory = false, IsMesh = YesNo.No };

            // 获取草条丝生产通知单
            var sql =
                $@"SELECT distinct 
                                sw.ID as wid,pno.COLOR_MASTER_BATCH as ColorMasterBatch,
                                pno.PRODUCT_BATCH as ProductBatch
                           FROM PROD_NOTE_ORDER pno     
                      LEFT JOIN SILK_PROD_NOTE spn on pno.ID=spn.PRODUCTION_NOTE_ID 
                      LEFT JOIN WO w on w.ID=spn.WORK_ORDER_ID
                      LEFT JOIN ZENNOTIA_ASSOCIATED_PLAN cap on cap.ORDER_NO=w.NO
                      LEFT JOIN ZENNOTIA_SCHEDULING cs on cs.ID=cap.ASSOCIATED_ID
                      LEFT JOIN WO sw on sw.ID=cs.WORK_ORDER_ID
                     WHERE cs.PROCESS={(int)ProcessNameEnum.Silk} 
                       AND sw.IS_PHANTOM=0 AND pno.IS_PHANTOM=0 
	                   AND sw.INV_ORG_ID={AppRuntime.InvOrg} AND pno.INV_ORG_ID={AppRuntime.InvOrg}
                       AND sw.NO='" + WorkNo?.Replace("'", "''") + "'";

            // The query joins the note to its work order, then through associated plans and
            // scheduling to the silk-process work order numbered WorkNo. It stays within the
            // current inventory org, excludes phantom rows, and doubles any single quote in
            // WorkNo.
            using (var db = DbAccesserFactory.Create("MES"))
            {
                var result = db.ExecuteDataTable(sql);
                // Only the first row's colour master batch and product batch are used, even if
                // several rows come back.
                if (result.Rows.Count > 0)
                {
                    prodInfo.ColorMasterBatch = result.Rows[0]["ColorMasterBatch"].ToString();
                    prodInfo.ProductBatch = result.Rows[0]["ProductBatch"].ToString();
                }
            }
            return prodInfo;
        }
        #endregion


        /// <summary>
        /// 生产过站按工单查询工单基础数据
        /// </summary>
        /// <returns></returns>
        private IEntityQueryer<WorkOrder> GetSyncSchedulingByWoBaseQueryer()
        {
            // Base work order query: SAP order type ZP04, ZP05 or ZP06, or MRP "B02" when the
            // product's specification model does not contain "Greenland".
            var sapTypeList = new List<string>()
            {
                "ZP04",
                "ZP05",
                "ZP06"
            };
            var q = this.Query<WorkOrder>()
                .Where(p => sapTypeList.Contains(p.SapOrderType) || (p.MRP == "B02" && !p.Product.SpecificationModel.Contains("Greenland")));

            return q;
        }

        /// <summary>
        /// 开始生产前的验证
        /// </summary>
        /// <param name="prodNoteId"></param>
        /// <returns></returns>
        public virtual bool ValidateBeforeStartProductionNote(double prodNoteId)
        {
            bool ret = true;
            // Loads the note with view properties; an unknown id raises a validation error.
            var prodNote = Query<ProductionNote>().Where(p => p.Id == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (prodNote == null) throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(prodNoteId));

            // Only the SpinningAndRolling, Silk and RacketFibers processes continue to the check.
            // Any other process returns false at once.
            var process = prodNote.Process.PrimaryName;
                //这些工序执行本流程
            switch (process)
            {
                case ProcessNameEnum.SpinningAndRolling:
                case ProcessNameEnum.Silk:
                case ProcessNameEnum.RacketFibers:
                    break;
                default:
                    return false;
            }

            //判过纺丝生产通知单中记录的旋转盘是否有绑盘
            ret = this.Query<ProductSpinPlate>().Where(p => p.ProductionNoteId == prodNoteId).ToList()
                .Any(p => p.DieHeadId == null);

            // True when at least one spin plate recorded for the note has no die head. False when
            // every plate has one or when none are recorded.
            return ret;
        }

    }
}
