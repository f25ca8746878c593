/*
 * Creates item labels and records reports for silk work orders. It covers four flows:
 * return-material labels, by-product labels announced to the warehouse system as an ASN event,
 * general manual reports, and pattern-grass manual reports. Label creation reads its numbering
 * rule from the ItemLabel config and draws the label number from NumberRuleController.
 * ManualReport first validates the production note's state, then creates the label and feeds the
 * label's batch, lot and colour back into the submitted data before reporting, storage, PQC and
 * inbound steps. The reporting methods and the batch by-product method open an MES transaction
 * scope, and the reporting methods complete it only after every step has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Common;
using CYVIVO.EventMessages.EMS;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Fixtures;
using CYVIVO.Inventory;
using CYVIVO.Inventory.ViewModels;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Datas;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.Models;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.Packages.ItemLabels.Datas;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Warehouses;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// Process name that makes ManualReport also create a PQC bill, unless the note is a new
        /// sample order; it is compared with the note process's PrimaryName.
        /// </summary>
        private const ProcessNameEnum PqcReportProcessName = (ProcessNameEnum)8;

        /// <summary>
        /// 产生退料记录
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private ItemLabel CreateReturnItemLabel(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            // Filled by GetReturnItemInfo, and only read when no source item label is found, as a
            // fallback source of machine, batch, lot, colour, date and usage plan.
            PackingLabelEx sourceLabel;
            // The config must carry ReturnBacodeRule, and the new label number is generated from
            // its ReturnNumberRuleId.
            var returnBacodeRule = ConfigService.GetConfig<ItemLabelNoConfigValue>(new ItemLabelNoConfig(), typeof(ItemLabel));
            if (returnBacodeRule == null || returnBacodeRule.ReturnBacodeRule == null)
                throw new ValidationException("未找到退料物料标签标签号生成规则,请检查规则配置".L10N());

            ItemLabel sourceItemLabel;
            ProductionNote returnProdNote;
            // Resolves the original item label, the packing label and the production note that is
            // returning material; returnProdNote supplies the Return* fields set after the
            // source-specific block.
            GetReturnItemInfo(silkWOProdNote, data, out sourceItemLabel, out sourceLabel, out returnProdNote);

            // Defaults come from the work order, the production note and the submitted data, and
            // many are replaced below when a source item label exists. For the 染色缸丝 process, Lot
            // takes the work order's lot code and the submitted on-hand lot goes to MixedBatchNo;
            // for other processes, Lot is the on-hand lot and MixedBatchNo is empty.
            var itemLabel = new ItemLabel()
            {
                Label = ServiceResolver.Resolve<NumberRuleController>().GenerateSegment
                    (returnBacodeRule.ReturnNumberRuleId.Value, 1, null).FirstOrDefault(),
                BusinessType = data.BusinessType,
                ContractNo = silkWOProdNote.WorkOrder.ContractNo,
                ProductionNoteNo = "",
                WorkOrderId = silkWOProdNote.WorkOrderId,
                ItemId = data.ItemId,
                ItemGroupId = silkWOProdNote.WorkOrder.Product.ItemGroupId,
                Specification = silkWOProdNote.WorkOrder.Product.SpecificationModel,
                MachineId = silkWOProdNote.ProductionNote.MachineId,
                WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId,
                WorkShift = data.WorkShift,
                ProcessId = silkWOProdNote.ProductionNote.ProcessId,
                UnitId = silkWOProdNote.WorkOrder.Product.UnitId,
                VolumeQty = (decimal)data.VolumeQty,
                FixtureType = data.FixtureType,
                IngotCylinderType = data.IngotCylinderType,
                PartitionType = data.PartitionType,
                LayerQty = data.LayerQty,
                TareWeight = data.TareWeight,
                SaleOrderNo = silkWOProdNote.WorkOrder.SaleOrderNo,
                SaleOrderLineNo = silkWOProdNote.WorkOrder.SaleOrderLineNo,
                ProductionDate = RepositoryFactory.Find<ItemLabel>().GetDbTime(),
                ColorMasterBatch = data.ColorMasterBatch.IsNullOrEmpty()
                    ? silkWOProdNote.ProductionNote.ColorMasterBatch
                    : data.ColorMasterBatch,
                IsInspection = false,
                IsReproduction = false,
                FactoryId = silkWOProdNote.ProductionNote.Machine.FactoryId,
                Qty = data.ReportQty,
                Operator = data.Operator,
                InspectionResult = data.InspectionResult,
                //缸丝工序的部分字段特殊处理
                Lot = silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.染色缸丝 ? silkWOProdNote.WorkOrder.LotCode : data.OnhandLot,
                ProductBatch = data.ProductBatch.IsNullOrEmpty() ? silkWOProdNote.ProductionNote.ProductBatch : data.ProductBatch,
                ColorAddedValue = silkWOProdNote.ProductionNote.ColorMasterExt,
                MixedBatchNo = silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.染色缸丝 ? data.OnhandLot : string.Empty,
                AllocateFactory = data.AllocateFactory,
                WeavingTypeNotMap = silkWOProdNote.ProductionNote.WeavingTypeNotMap,
                Remark = silkWOProdNote.ProductionNote.Remark,
                FixtureWeight = data.FixtureWeight,
                IngotCylinderWeight = data.IngotCylinderWeight,
                PartitionWeight = data.PartitionWeight,
                StretchFilmTypeWeight = data.StretchFilmTypeWeight
            };

            // New sample orders ignore the submitted inspection result and are marked qualified.
            if (silkWOProdNote.ProductionNote.IsSampleOrderNew.GetValueOrDefault() == YesNo.Yes)
                itemLabel.InspectionResult = InspectionResult.Qualified;

            // When the returned material came from an existing item label, its traceability fields
            // overwrite the defaults so the return label keeps the original machine, batch, lot,
            // item, note number, production date, work order, shift and process.
            if (sourceItemLabel != null)
            {
                itemLabel.IsOpening = YesNo.No;
                itemLabel.MachineId = sourceItemLabel.MachineId;
                itemLabel.ProductBatch = sourceItemLabel.ProductBatch;
                itemLabel.Lot = sourceItemLabel.Lot;
                itemLabel.ItemId = sourceItemLabel.ItemId;
                itemLabel.ProductionNoteNo = sourceItemLabel.ProductionNoteNo;
                itemLabel.ColorMasterBatch = sourceItemLabel.ColorMasterBatch;
                itemLabel.ProductionDate = sourceItemLabel.ProductionDate;
                itemLabel.ProductionUsagePlanId = sourceItemLabel.ProductionUsagePlanId;
                itemLabel.WorkOrderId = sourceItemLabel.WorkOrderId;
                itemLabel.MixedBatchNo = sourceItemLabel.MixedBatchNo;
                itemLabel.MixedBatchNoRealy = sourceItemLabel.MixedBatchNoRealy;
                itemLabel.WorkGroupId = sourceItemLabel.WorkGroupId;
                itemLabel.WorkShift = sourceItemLabel.WorkShift;
                itemLabel.ProcessId = sourceItemLabel.ProcessId;
                itemLabel.Specification = sourceItemLabel.Specification;
            }
            else
            {
                // Without a source item label, the packing label, if any, supplies the
                // traceability fields instead.
                itemLabel.IsOpening = YesNo.Yes;

                if (sourceLabel != null)
                {
                    // The packing label stores a machine code, which is mapped here to a
                    // WipResource Id; the Id is null when no resource has that code.
                    itemLabel.MachineId =
                        Query<WipResource>().Where(p => p.Code == sourceLabel.MachineNo).FirstOrDefault()?.Id;
                    itemLabel.ProductBatch = sourceLabel.ProductBatch;
                    itemLabel.Lot = sourceLabel.Lot;
                    itemLabel.ColorMasterBatch = sourceLabel.ColorMasterBatch;
                    itemLabel.ProductionDate = sourceLabel.ProductionDate;
                    itemLabel.ProductionUsagePlanId = sourceLabel.ProductionUsagePlanId;
                }
            }

            // The Return* fields record where the material was returned from: the returning note's
            // machine, process and number, plus the current work order.
            itemLabel.ReturnMachineId = returnProdNote.MachineId;
            itemLabel.ReturnProcessId = returnProdNote.ProcessId;
            itemLabel.ReturnProdNoteNo = returnProdNote.No;
            itemLabel.ReturnWorkOrderId = silkWOProdNote.WorkOrderId;
            // The final opening flag depends only on ProductionNoteNo. It is Yes when that number
            // is empty, which holds on the no-source path because the default is "", and No when a
            // non-empty note number was copied from the source label.
            itemLabel.IsOpening = itemLabel.ProductionNoteNo.IsNullOrEmpty() ? YesNo.Yes : YesNo.No;

            // Collects the existing sortie volume numbers for the same item and lot, and keeps
            // only the values that parse as numbers.
            var values = Query<ItemLabel>()
                .Where(p => p.ItemId == itemLabel.ItemId && p.Lot == itemLabel.Lot && p.VolumeNoSortie != null)
                .Select(p => new { Volume_No_Sortie = p.VolumeNoSortie })
                .ToList()
                .Select(p => p.VolumeNoSortie)
                .ToList()
                .Where(p => double.TryParse(p, out var parsed)).Select(Convert.ToDouble).ToList();
            // The next volume number is the maximum plus one. For example, existing "3", "7" and
            // "x" give a parsed maximum of 7, so the new value is 8; with no numeric values it is
            // 1.
            var volumeNoSortie = values.Any() ? values.Max() + 1 : 1;
            itemLabel.VolumeNoSortie = volumeNoSortie.ToString();

            var itemLabelController = ServiceResolver.Resolve<ItemLabelController>();

            // The prefix and the sequence part are both derived from the volume number by
            // ItemLabelController, and VolumeSeqNo is the prefix followed by the sequence.
            itemLabel.Prefix = itemLabelController.GetPrefix(itemLabel.VolumeNoSortie);

            itemLabel.VolumeSeqNo = "{0}{1}".FormatArgs(itemLabel.Prefix, itemLabelController.GetVolumeSeqNo(itemLabel.VolumeNoSortie));
            // The label is persisted before it is returned, so callers receive a saved entity.
            RepositoryFactory.Save(itemLabel);
            return itemLabel;
        }
        
        /// <summary>
        /// 产生副产品标签
        /// </summary>
        /// <param name="silkWOs">工单</param>
        /// <returns></returns>
        public virtual EntityList<ItemLabel> CreateItemLabelByProductIn(List<SilkWorkOrder> silkWOs)
        {
            // Wraps every work order's by-product label in one MES transaction; each label is
            // created with requiredId 0 and no ship date.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                var entityList = new EntityList<ItemLabel>();
                foreach (var silkWO in silkWOs)
                {
                    // Item1 is the saved label; the ASN detail in Item2 is not used by this
                    // caller.
                    var itemLabel = ExecuteByProductIn(silkWO, 0, null).Item1;
                    entityList.Add(itemLabel);
                    ts.Complete();
                }

                return entityList;
            }
        }


        /// <summary>
        /// 根据工单副产品入库的条码
        /// </summary>
        /// <param name="silkWO"></param>
        /// <param name="requiredId">关联计划单ID</param>
        /// <param name="shipDate"></param>
        /// <returns></returns>
        public virtual (ItemLabel, RemoteAsnDTLEvent) ExecuteByProductIn(SilkWorkOrder silkWO, double requiredId,
            DateTime? shipDate)
        {
            // The label and ASN quantity is the assigned weight rounded with Math.Round's default
            // to-even rule, so 12.5 becomes 12 and 13.5 becomes 14.
            var qty = Math.Round(silkWO.AssignWeight);
            // Only the first production-note link is used; First throws when the work order has
            // none.
            var prodNote = silkWO.ProductNoteList.First();
            var config =
                ConfigService.GetConfig<ItemLabelNoConfigValue>(new ItemLabelNoConfig(), typeof(ItemLabel));
            // The config must carry BacodeRule, and the label number is generated from its
            // NumberRuleId.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());
            // Machine and process are required because the warehouse lookup uses the machine and
            // the label copies both values.
            if (!prodNote.ProductionNote.MachineId.HasValue)
            {
                throw new ValidationException("生产通知单[{0}]的机台号不能为空".L10nFormat(prodNote.ProductionNote.No));
            }
            if (!prodNote.ProductionNote.ProcessId.HasValue)
            {
                throw new ValidationException("生产通知单[{0}]的工序不能为空".L10nFormat(prodNote.ProductionNote.No));
            }
            // The target warehouse is the lineside configuration for this machine under business
            // type 水洗废料入库; a missing result or a zero warehouse id stops the flow.
            var linesideWarehouse = ServiceResolver.Resolve<LinesideWarehouseController>()
                .GetLinesideWarehouse(prodNote.ProductionNote.MachineId.Value,BusinessType.水洗废料入库);
            
            if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0)
                throw new ValidationException("产线线边仓未找到副产品入库仓库配置，请配置".L10N());

            // The by-product is the first non-deleted BOM line with a negative required quantity.
            var item = silkWO.BomList.Where(p => p.RequireQty < 0 && !p.IsDelete).FirstOrDefault()?.Item;
            if (item == null)
                throw new ValidationException("工单[{0}]不存在需求数少于0的BOM数据，请检查。".L10nFormat(silkWO.No));
            // The by-product label is typed as 成品 with an empty lot, no volume quantity, no shift
            // and no packaging types, and it inherits batch and colour from the production note.
            var itemLabel
                = new ItemLabel()
                {
                    Label = ServiceResolver.Resolve<NumberRuleController>().GenerateSegment
                        (config.NumberRuleId.Value, 1, null).FirstOrDefault(),
                    BusinessType=ItemLabelBusinessType.成品,
                    ContractNo = silkWO.ContractNo,
                    ProductionNoteNo = "",
                    WorkOrderId = silkWO.Id,
                    ItemId = item.Id,
                    ItemGroupId = item.ItemGroupId,
                    Specification = item.SpecificationModel,
                    MachineId = prodNote.ProductionNote.MachineId,
                    WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId,
                    WorkShift = null,
                    ProcessId = prodNote.ProductionNote.ProcessId,
                    ProductBatch=prodNote.ProductionNote.ProductBatch,
                    Lot = "",
                    UnitId = item.UnitId,
                    VolumeQty = null,
                    FixtureType = "",
                    IngotCylinderType = "",
                    PartitionType = "",
                    LayerQty = 0,
                    TareWeight = null,
                    SaleOrderNo = silkWO.SaleOrderNo,
                    SaleOrderLineNo = silkWO.SaleOrderLineNo,
                    ProductionDate = RepositoryFactory.Find<ItemLabel>().GetDbTime(),
                    ColorMasterBatch = prodNote.ProductionNote.ColorMasterBatch,
                    IsInspection = false,
                    IsReproduction = false,
                    FactoryId = prodNote.ProductionNote.Machine.FactoryId,
                    Qty = qty,
                };
            // The label is its own parent, since it is not split from another label.
            itemLabel.ParentLabel = itemLabel.Label;
            RepositoryFactory.Save(itemLabel);

            //发事件到WMS：生成副产品入库ASN单
            var productInEvent = new ProductToAsnEvent();
            // A single ASN header with one detail line is sent to WMS so that the by-product can
            // be received into the lineside warehouse.
            var remoteAsnEventList = new List<RemoteAsnEvent>();
            // The receive quantity equals the label quantity, and the delivery date is the
            // database time.
            var asnEvent = new RemoteAsnEvent()
            {
                OrderType = 10,
                TransactionCode = "副产品入库",
                PriorityType = 0,
                DeliveryDate = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime(),
                WarehouseId = linesideWarehouse.WarehouseId,
                StorageLocationId = linesideWarehouse.StorageLocationId,
                EnterpriseId = prodNote.ProductionNote.Machine.WorkShopId,
                ReceiveQty = qty,
                IsAddAsnSn = false,
                IsKeepSave = false,
                AutotCollectAsn = false,
                WorkOrderId = prodNote.WorkOrderId,
                ShipperId = GetShipperId(),
                RequireId = requiredId,
                ShipmentDate = shipDate,
                DetailList =
                    new List<RemoteAsnDTLEvent>()
            };

            // Reserve numbers come from the work order's BOM line for the same item and stay null
            // when no such line exists.
            var workOrderBom = Query<WorkOrderBom>()
                .Where(p => p.WorkOrderId == asnEvent.WorkOrderId && p.ItemId == itemLabel.ItemId)
                .FirstOrDefault();

            // The label number is sent as the SN, the production date as LotAtt01 and the lot as
            // LotAtt04, which ties the received stock back to this label.
            var remoteAsnDtlEvent = new RemoteAsnDTLEvent()
            {
                WorkNo = silkWO.No,
                ItemId = itemLabel.ItemId,
                ExpectQty = itemLabel.Qty,
                SN = itemLabel.Label,
                PackageNo = "",
                LotAtt01 = itemLabel.ProductionDate,
                LotAtt04 = itemLabel.Lot,
                ReserveNo = workOrderBom?.ReserveNo,
                ReserveLineNo = workOrderBom?.ReserveLineNo
            };

            asnEvent.DetailList.Add(remoteAsnDtlEvent);
            remoteAsnEventList.Add(asnEvent);


            productInEvent.RemoteAsnEventList = remoteAsnEventList;
            // The event is published after the label is saved.
            AppRuntime.EventBus.Publish(productInEvent);

            // Returns both the label and the ASN detail so callers can use the detail as well.
            return (itemLabel, remoteAsnDtlEvent);
        }
        /// <summary>
        /// 手工报工调用方法
        /// </summary>
        public virtual ItemLabel ManualReport(SilkWOProdNote silkWOProdNote, SubmitLabelData data, bool isMonthly = false)
        {
            // The production note is reloaded by Id instead of being taken from silkWOProdNote,
            // and its state and sample flag are read from this copy.
            var note = Query<ProductionNote>().Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault();

            if (note == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(silkWOProdNote.ProductionNoteId));

            // Reporting is allowed only in the Producing or Sended state; monthly reports and
            // data.IgnoreNoteState bypass this check.
            if ((note.State != ProdNoteState.Producing && note.State != ProdNoteState.Sended) && !isMonthly && !data.IgnoreNoteState)
                throw new ValidationException("生产通知单[{0}]为[{1}]状态，不能报工。".L10nFormat(note.No, note.State.ToLabel()));

            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Manual reports are always recorded as qualified, and the net weight defaults to
                // the reported quantity.
                data.InspectionResult = InspectionResult.Qualified;
                data.NetWeight = data.ReportQty;

                //图案草的报废数量不需要计算毛重
                if (data.IsAuditGrasssilkDayReport.HasValue && data.IsAuditGrasssilkDayReport.Value)
                {
                    data.NetWeight = 0;
                }

                // CreateItemLabel settles batch, lot and colour, which are copied back into data
                // so that CreateReporting records the same values as the label.
                var itemLabel = CreateItemLabel(silkWOProdNote, data);

                data.ProductBatch = itemLabel.ProductBatch;
                data.OnhandLot = itemLabel.Lot;
                data.ColorMasterBatch = itemLabel.ColorMasterBatch;
                
                CreateReporting(silkWOProdNote, data);

                // ProductStorage's result decides below whether ProductIn runs; it is evaluated
                // before the PQC bill is created.
                var isProductStorage = ProductStorage(silkWOProdNote, itemLabel);

                // A PQC bill is created only for non-sample notes whose process is
                // PqcReportProcessName, and it is passed the volume quantity and 4.
                if ((note.IsSampleOrderNew ?? YesNo.No) == YesNo.No && note.Process.PrimaryName == PqcReportProcessName)
                    CreatePqcBill(silkWOProdNote, itemLabel, (decimal)data.VolumeQty, 4);

                if (isProductStorage)
                    ProductIn(silkWOProdNote, itemLabel, data, data.IsGrassSilkSum);

                // The inventory transaction date adjustment is skipped for grass-silk summary
                // reports.
                if (!data.IsGrassSilkSum)
                    AdjustAsnInvTransactionDate(itemLabel);

                // The scope completes only after every step succeeds; if any step throws, the
                // scope is left uncompleted.
                ts.Complete();
                return itemLabel;
            }
        }

        /// <summary>
        /// 手动报工来源调用方法[图案草]
        /// </summary>
        public virtual void PatternGrassManualReport(SilkWOProdNote silkWOProdNote, SubmitLabelData data, bool isMonthly = false)
        {
            // Same note lookup as ManualReport, except that IgnoreNoteState is not honoured here.
            var note = Query<ProductionNote>().Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault();

            if (note == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(silkWOProdNote.ProductionNoteId));

            if ((note.State != ProdNoteState.Producing && note.State != ProdNoteState.Sended) && !isMonthly)
                throw new ValidationException("生产通知单[{0}]为[{1}]状态，不能报工。".L10nFormat(note.No, note.State.ToLabel()));

            // Guards against calling this method for notes whose process is not 图案草.
            if (note.Process.PrimaryName != ProcessNameEnum.图案草)
                throw new ValidationException("方法调用异常，当前通知单[{0}]工序非图案草，不能调用图案草报工方法。".L10nFormat(note.No));

            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Prepares data for reporting. Auto ASN collection is off, storage is No, the task
                // number is the note number, and lot and batch both take the work order's lot
                // code. The project number joins order and line, so "SO1" and "10" give "SO1/10".
                data.InspectionResult = InspectionResult.Qualified;
                data.ColorMasterBatch = data.ColorMasterBatch.IsNullOrEmpty() ? silkWOProdNote.ProductionNote.ColorMasterBatch : data.ColorMasterBatch;
                data.IsAutotCollectAsn = false;
                data.IsStorage = YesNo.No;
                data.TaskNo = silkWOProdNote.ProductionNote.No;
                data.ProjectNo = silkWOProdNote.WorkOrder.SaleOrderNo + "/" + silkWOProdNote.WorkOrder.SaleOrderLineNo;
                data.OnhandLot = silkWOProdNote.WorkOrder.LotCode;
                data.ProductBatch = silkWOProdNote.WorkOrder.LotCode;

                CreateReporting(silkWOProdNote, data);

                // The lineside lookup uses the note's machine and process with the default
                // business type; Value throws if either is missing.
                var dto = new LinesideData
                {
                    ResId = note.MachineId.Value,
                    ProcessId = note.ProcessId.Value,
                    BusinessType = default,
                    InspectionResult = data.InspectionResult,
                };

                var linesideWarehouse =
                    ServiceResolver.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(dto);

                // An allocation warehouse is required because the ASN below is raised against it.
                if (linesideWarehouse.AllocateWarehouseId == null || linesideWarehouse.AllocateWarehouseId == 0)
                    throw new ValidationException(
                        "产线线边仓未找到当前机台号[{0}]和工序[{1}]的调拨仓库配置，请维护。".L10nFormat(silkWOProdNote.ProductionNote.Machine.Code, silkWOProdNote.ProductionNote.Process.Code));


                // The ASN targets the allocation warehouse with the reported quantity under
                // transaction code 图案草入库.
                this.CreateAsn(silkWOProdNote, data.ReportQty, linesideWarehouse.AllocateWarehouseId.Value,
                    linesideWarehouse.StorageLocationId,"图案草入库");

                // The report and the ASN commit together; an exception before this line leaves the
                // scope uncompleted.
                ts.Complete();
            }
        }

    }
}
