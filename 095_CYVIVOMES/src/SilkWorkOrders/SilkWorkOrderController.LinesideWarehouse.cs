/*
 * Builds and saves item labels for a silk work order's production note, and finds the lineside
 * warehouse and storage location that a label's goods go to. CreateItemLabel copies values from
 * the work order, the production note and the submitted data, numbers sacks for input-task labels,
 * and saves the label. GetProductInLinesideWarehouse picks a business type and hands it to
 * GetLinesideWarehouse. That method either queries material-return warehouses by a fixed sample
 * process code, or asks LinesideWarehouseController, going through
 * GetMaterialReturnLinesideWarehouse for entangle returns. The last two methods list the numbers
 * of work orders in production on a machine and process, then page those work orders.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Datas;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionSchedulings.Twistings;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Entity = CYVIVO.Domain.Entity;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.WMS;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Core.Processs;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// Assignments later in this method overwrite earlier ones, so their order matters. For
        /// example, Lot is first set by process, then replaced by "LotDefault" for items without
        /// batch management, then replaced again by OnhandLot on a first label. WorkOrder, Product,
        /// ProductionNote, Process and Machine are dereferenced without null checks, so callers
        /// must pass a fully loaded silkWOProdNote.
        /// </summary>
        private ItemLabel CreateItemLabel(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            //生成物料标签标签号
            var rule = ConfigService.GetConfig<ItemLabelNoConfigValue>(new ItemLabelNoConfig(), typeof(ItemLabel));
            if (rule == null || rule.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());
            var itemLabel = new ItemLabel();
            // GenerateSegment is asked for a count of 1, and FirstOrDefault takes that single
            // generated label number from the configured rule.
            itemLabel.Label = Resolve<NumberRuleController>().GenerateSegment(rule.NumberRuleId.Value, 1).FirstOrDefault();
            itemLabel.BusinessType = data.BusinessType;
            itemLabel.ContractNo = silkWOProdNote.WorkOrder.ContractNo;
            itemLabel.ProductionNoteNo = silkWOProdNote.ProductionNote.No;
            itemLabel.WorkOrderId = silkWOProdNote.WorkOrderId;
            // Input grass switching labels take the item from the submitted data; every other
            // business type uses the work order's product.
            if (data.BusinessType == ItemLabelBusinessType.InputGrassSwitching)
            {
                //投入切换时标签都生成送纺草丝的物料
                itemLabel.ItemId = data.ItemId;
            }
            else
            {
                itemLabel.ItemId = silkWOProdNote.WorkOrder.ProductId;
            }

            itemLabel.ItemGroupId = silkWOProdNote.WorkOrder.Product.ItemGroupId;
            itemLabel.Specification = silkWOProdNote.WorkOrder.Product.SpecificationModel;
            itemLabel.MachineId = silkWOProdNote.ProductionNote.MachineId;
            // Comes from the logged-in employee's work group and is null when the identity has no
            // Employee record; a first label may replace it further down.
            itemLabel.WorkGroupId = Domain.RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            itemLabel.WorkShift = data.WorkShift;
            itemLabel.PrintWorkGroup = data.WorkGroup;
            itemLabel.MinPkgStdQty = data.MinPkgStdQty;
            itemLabel.ProcessId = silkWOProdNote.ProductionNote.ProcessId;
            itemLabel.UnitId = silkWOProdNote.WorkOrder.Product.UnitId;
            itemLabel.VolumeQty = (decimal)data.VolumeQty;
            itemLabel.FixtureType = data.FixtureType;
            itemLabel.IngotCylinderType = data.IngotCylinderType;
            itemLabel.PartitionType = data.PartitionType;
            itemLabel.LayerQty = data.LayerQty;
            itemLabel.TareWeight = data.TareWeight;
            itemLabel.SaleOrderNo = silkWOProdNote.WorkOrder.SaleOrderNo;
            itemLabel.SaleOrderLineNo = silkWOProdNote.WorkOrder.SaleOrderLineNo;
            itemLabel.ProductionDate = RF.Find<ItemLabel>().GetDbTime();
            // An empty value in the submitted data falls back to the production note's value;
            // ProductBatch and Remark below follow the same rule.
            itemLabel.ColorMasterBatch = data.ColorMasterBatch.IsNullOrEmpty() ? silkWOProdNote.ProductionNote.ColorMasterBatch : data.ColorMasterBatch;
            itemLabel.IsInspection = false;
            itemLabel.IsReproduction = false;
            itemLabel.FactoryId = silkWOProdNote.ProductionNote.Machine.FactoryId;
            itemLabel.Qty = data.ReportQty;
            itemLabel.NetWeight = data.NetWeight;
            itemLabel.IsFlyer = data.IsFlyer;
            itemLabel.TwistDirection = data.TwistDirection;

            // Only an explicit true clears the net weight; null or false keep data.NetWeight.
            if (data.IsAuditGrasssilkDayReport.HasValue && data.IsAuditGrasssilkDayReport.Value)
            {
                //日报审核生成标签的净重置空
                itemLabel.NetWeight = null;
            }

            itemLabel.Operator = data.Operator;
            itemLabel.InspectionResult = data.InspectionResult;
            // The twisting process stores the wire drawing lot as the label lot, while other
            // processes store the on-hand lot.
            itemLabel.Lot = silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.TWISTING ? data.WireDrawingLot : data.OnhandLot;
            itemLabel.ProductBatch = data.ProductBatch.IsNullOrEmpty() ? silkWOProdNote.ProductionNote.ProductBatch : data.ProductBatch;
            // Batch management is looked up by the work order's product, not by itemLabel.ItemId,
            // so for input grass switching it reflects the product rather than the switched item.
            var itemStockData = Query<ItemStockData>().Where(p => p.ItemId == silkWOProdNote.WorkOrder.ProductId).FirstOrDefault();
            // A missing stock record, or an IsBatch of null or false, means no batch management:
            // the lot becomes the fixed default and the product batch is cleared.
            if (itemStockData == null || itemStockData.IsBatch != true)
            {
                itemLabel.Lot = "LotDefault";
                itemLabel.ProductBatch = string.Empty;
            }
            itemLabel.ColorAddedValue = silkWOProdNote.ProductionNote.ColorMasterExt;
            //mes标签的批次号为当前批次号，如果是加弹机，取源批次号
            itemLabel.MixedBatchNo = silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.TWISTING ? data.OnhandLot : string.Empty;
            itemLabel.MixedBatchNoRealy = data.MixedBatchNoRealy;
            itemLabel.AllocateFactory = data.AllocateFactory;
            itemLabel.WeavingTypeNotMap = silkWOProdNote.ProductionNote.WeavingTypeNotMap;
            itemLabel.Remark = data.Remark.IsNullOrEmpty() ? silkWOProdNote.ProductionNote.Remark : data.Remark;
            itemLabel.FixtureWeight = data.FixtureWeight;
            itemLabel.IngotCylinderWeight = data.IngotCylinderWeight;
            itemLabel.PartitionWeight = data.PartitionWeight;
            itemLabel.StretchFilmTypeWeight = data.StretchFilmTypeWeight;
            itemLabel.InvRemark = silkWOProdNote.ProductionNote.InvRemark;
            itemLabel.InvType = silkWOProdNote.ProductionNote.InvType;

            // Strength water and glue type are copied only for flat draw and draw texturing; for
            // other processes the label keeps its defaults. The glue type is stored as its display
            // label, or null when it has no value.
            if(silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.FlatDraw ||
                silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.DrawTexturing)
            {
                itemLabel.IsStrengthWater = data.IsStrengthWater;
                itemLabel.GlueType = data.GlueType.HasValue ? data.GlueType.ToLabel() : null;
            }

            //物料投入标签且非草丝日报录入时生成麻袋号
            if (itemLabel.BusinessType == ItemLabelBusinessType.InputTask && (!data.IsFromGrasssilkDayReport.HasValue || (data.IsFromGrasssilkDayReport.HasValue && !data.IsFromGrasssilkDayReport.Value)))
            {
                //取得本工单已生成的最大麻袋号
                var query_max = Query<ItemLabel>().Where(p => p.WorkOrderId == itemLabel.WorkOrderId && p.BusinessType == ItemLabelBusinessType.InputTask && p.VolumeNoSortie != null).Select(p => new { Volume_No_Sortie = p.VolumeNoSortie }).ToList().Select(p => p.VolumeNoSortie).ToList().Where(p => Double.TryParse(p, out double c)).Select(Convert.ToDouble).ToList();
                // Sack numbers run per work order. Existing input-task numbers are parsed as
                // doubles, skipping values that do not parse, and the largest plus one is used.
                // Example: existing "3", "7" and "A1" give 7 + 1 = 8, and no existing numbers give
                // 1. This block runs only for input-task labels whose IsFromGrasssilkDayReport is
                // null or false.
                var max = query_max.Any() ? query_max.Max() + 1 : 1;
                // A whole double such as 8 turns into the string "8", which later numbering can
                // parse again.
                itemLabel.VolumeNoSortie = max.ToString();
                var itemLabelController = Resolve<ItemLabelController>();
                // The prefix and the display sequence number are both derived from the sack number
                // by ItemLabelController; VolumeSeqNo is the prefix followed by that sequence.
                itemLabel.Prefix = itemLabelController.GetPrefix(itemLabel.VolumeNoSortie);
                itemLabel.VolumeSeqNo = $"{itemLabel.Prefix}{itemLabelController.GetVolumeSeqNo(itemLabel.VolumeNoSortie)}";
            }

            //获取工单指定任务的机台
            var workOrders = Resolve<SchedulingController>().GetAppointTaskMachineData(new List<double>() { silkWOProdNote.WorkOrderId });
            // Only the first appointed-task entry is used, and WireMachineId stays null when the
            // work order has none.
            var workOrder = workOrders.FirstOrDefault();
            itemLabel.WireMachineId = workOrder?.MachineId;

            //若是首标签
            if (data.ParameterFirst)
            {
                // On a first label, each value that was supplied replaces the one derived above,
                // including the employee work group and the lot chosen by process or batch rules.
                if (data.WorkGroupId != null) itemLabel.WorkGroupId = data.WorkGroupId;
                if (data.WorkShift != null) itemLabel.WorkShift = data.WorkShift;
                if (!data.ProductBatch.IsNullOrEmpty()) itemLabel.ProductBatch = data.ProductBatch;
                if (!data.OnhandLot.IsNullOrEmpty()) itemLabel.Lot = data.OnhandLot;
            }

            // Sample orders force a Conditional inspection result over whatever was submitted.
            // This runs last, so nothing overrides it.
            if (silkWOProdNote.ProductionNote.IsSampleOrderNew == YesNo.YES)
            {
                itemLabel.InspectionResult = InspectionResult.Conditional;
            }
            // The label is saved here, so callers get an already persisted entity.
            RepositoryFactory.Save<ItemLabel>(itemLabel);
            return itemLabel;
        }

        /// <summary>
        /// 获取入库到产线线边仓的仓库、库位数据
        /// </summary>
        /// <returns></returns>
        public virtual LinesideWarehouse GetProductInLinesideWarehouse(ProductionNote productionNote, ItemLabel itemLabel, bool isMonthly = false)
        {
            // With a production note, twisting maps to WIRE_DRAWING_IN and every other process to
            // INBOUND. Without a note, only an opening label is accepted, as a material return;
            // this branch needs a non-null itemLabel. Any other label without a note throws.
            BusinessType businessType;
            if (productionNote != null)
                businessType = productionNote.Process.PrimaryName == ProcessNameEnum.TWISTING ? BusinessType.WIRE_DRAWING_IN : BusinessType.INBOUND;
            else if (itemLabel.IsOpening == YesNo.YES)
                businessType = BusinessType.MATERIAL_RETURN;
            else
                throw new ValidationException("生产通知单不能为空。".L10N());
            //月报入库重新成品入库的设定
            if (isMonthly)
                businessType = BusinessType.INBOUND;
            // isMonthly is applied after the null check above, so a monthly call without a note
            // still throws unless the label is an opening label.
            return GetLinesideWarehouse(productionNote, itemLabel, businessType);
        }
        /// <summary>
        /// 草丝半成品物样品入库时获取成品入库仓库数据
        /// </summary>
        /// <returns></returns>
        public virtual LinesideWarehouse GetSampleGrassInLinesideWarehouse(ProductionNote productionNote, ItemLabel itemLabel)
        {
            // The production note's process takes priority, and the label's process is used only
            // when no note is given.
            var process = productionNote != null ? productionNote.Process : itemLabel.Process;
            if (process == null) throw new ValidationException("获取产线线边仓数据出错，工序不能为空，请维护。");
            //获取工序的仓库信息
            LinesideWarehouse linesideWarehouse = Query<LinesideWarehouse>().Where(p => p.BusinessType == BusinessType.GRASS_SILK_SAMPLE && p.InspectionResult == CYVIVO.Common.InspectionResult.Conditional && p.ProcessId == process.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The lookup is limited to grass silk sample warehouses with a Conditional result for
            // this process. A row with no warehouse, or with a storage location that is null or 0,
            // counts as not configured.
            if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.StorageLocationId == null || linesideWarehouse.StorageLocationId == 0)
                throw new ValidationException("产线线边仓未找到类型为样品草丝入库和工序[{0}]的仓库、库位、调拨仓库配置，请维护。".L10nFormat(process.Code));
            return linesideWarehouse;

        }
        /// <summary>
        /// 获取线边仓数据
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="itemLabel"></param>
        /// <param name="businessType"></param>
        /// <returns></returns>
        private LinesideWarehouse GetLinesideWarehouse(ProductionNote productionNote, ItemLabel itemLabel, BusinessType businessType)
        {
            // Material returns use the label's return machine and return process; other business
            // types use the note's machine and process, falling back to the label's own.
            WipResource machine = null;
            Process process = null;
            if (businessType == BusinessType.MATERIAL_RETURN)
            {
                machine = itemLabel.ReturnMachine;
                process = itemLabel.ReturnProcess;
            }
            else
            {
                machine = productionNote != null ? productionNote.Machine : itemLabel.Machine;
                process = productionNote != null ? productionNote.Process : itemLabel.Process;
            }
            if (machine == null || process == null) throw new ValidationException($"获取产线线边仓数据出错，机台或工序不能为空，请维护。");

            LinesideWarehouse linesideWarehouse = new LinesideWarehouse();
            // Sample labels skip the machine-based lookup and use a material-return warehouse
            // found by a fixed process code.
            if (itemLabel.SampleLabelNo != "")//样品草丝
            {
                string ProcessCode = "";
                // Sample grass and sample bulk map to "YP", pattern grass maps to "TAC", and any
                // other sample type leaves the code empty.
                if (itemLabel.SampleLabelType == "样品草丝" || itemLabel.SampleLabelType == "样品大货")
                {
                    ProcessCode = "YP";
                }
                if (itemLabel.SampleLabelType == "图案草")
                {
                    ProcessCode = "TAC";
                }
                //根据标签查询样品通知单生成的包装标签
                var packingLabel = Query<PackingLabel>().Where(p => p.No == itemLabel.SampleLabelNo).FirstOrDefault();
                var query = Query<LinesideWarehouse>().Where(p => p.BusinessType == BusinessType.MATERIAL_RETURN && p.Process.Code == ProcessCode);
                if (itemLabel.SampleLabelType == "样品草丝") 
                {
                    query.Where(p => p.InspectionResult == CYVIVO.Common.InspectionResult.Conditional);
                }
                if (itemLabel.SampleLabelType == "样品大货")
                {
                    query.Where(p => p.InspectionResult == CYVIVO.Common.InspectionResult.Qualified);
                }
                // The first material-return warehouse whose process code matches is taken, with
                // view properties loaded.
                linesideWarehouse = query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.StorageLocationId == null || linesideWarehouse.StorageLocationId == 0)
                    throw new ValidationException("产线线边仓未找到工序" + ProcessCode + "的仓库、库位配置，请维护。");
            }
            else //当前工序
            {
                //缠绕工序退料时，取退料机台和工序的线边仓
                bool returnEntangle = itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.ENTANGLE &&
                                      businessType == BusinessType.MATERIAL_RETURN;
                // Entangle returns are resolved from the label's return machine and process ids
                // instead of the machine and process chosen above.
                if (returnEntangle)
                {
                    linesideWarehouse = GetMaterialReturnLinesideWarehouse(itemLabel, businessType);
                }
                else
                {
                    // The label's inspection result and handling scheme are also passed on, so the
                    // same machine and process can map to different warehouses.
                    LinesideData data = new LinesideData()
                    {
                        ResId = machine.Id,
                        ProcessId = process.Id,
                        BusinessType = businessType,
                        InspectionResult = itemLabel.InspectionResult,
                        ProcessMode = itemLabel.HandleScheme
                    };

                    //根据产线线边仓返回数据现判断是否有指定机台设定，反之使用类型为机台的设定
                    linesideWarehouse = Resolve<LinesideWarehouseController>().GetLinesideWarehouse(data);
                }


                // The error message names the machine and process codes chosen above.
                if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.StorageLocationId == null || linesideWarehouse.StorageLocationId == 0)
                    throw new ValidationException("产线线边仓未找到当前机台号[{0}]和工序[{1}]的仓库、库位、调拨仓库配置，请维护。".L10nFormat(machine.Code, process.Code));
            }
            return linesideWarehouse;
        }

        /// <summary>
        /// 退料时，获取退料机台和工序的线边仓库、库位
        /// </summary>
        /// <param name="itemLabel"></param>
        /// <param name="businessType"></param>
        /// <returns></returns>
        private LinesideWarehouse GetMaterialReturnLinesideWarehouse(ItemLabel itemLabel, BusinessType businessType)
        { 

            // A missing return machine or return process id is sent as 0 rather than null.
            var result = new LinesideWarehouse();
            LinesideData data = new LinesideData()
            {
                ResId = itemLabel.ReturnMachineId ?? 0,
                ProcessId = itemLabel.ReturnProcessId ?? 0,
                BusinessType = businessType,
                InspectionResult = itemLabel.InspectionResult,
                ProcessMode = itemLabel.HandleScheme
            };

            result = Resolve<LinesideWarehouseController>().GetLinesideWarehouse(data);

            // Both the warehouse and the storage location must be set, the same check the other
            // lookups use. The message uses null-conditional access because the return navigation
            // properties may be null.
            if (result == null || result.WarehouseId == 0 || result.StorageLocationId == 0 || result.StorageLocationId == null)
                throw new ValidationException("产线线边仓未找到当前机台号[{0}]和工序[{1}]的仓库、库位配置，请维护。".L10nFormat(itemLabel.ReturnMachine?.Code, itemLabel.ReturnProcess?.Code));
            return result;
        }

        /// <summary>
        /// 获取线边仓数据
        /// </summary>
        /// <param name="processId">工序id</param>
        /// <param name="businessType">业务类型</param>
        /// <returns></returns>
        public virtual LinesideWarehouse GetLinesideWarehouseData(double processId, BusinessType businessType)
        {
            // Unlike the label lookups, this check requires a warehouse and an allocation
            // warehouse but does not check the storage location.
            LinesideWarehouse linesideWarehouse = Resolve<LinesideWarehouseController>().GetLinesideWarehouseByProcess(processId, businessType);
            if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.AllocateWarehouseId == 0)
                throw new ValidationException("产线线边仓未找到[{0}]仓库配置，请配置".L10nFormat(businessType.ToLabel()));
            return linesideWarehouse;
        }

        /// <summary>
        /// 获取产线线边仓码
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="businessType"></param>
        /// <returns></returns>
        private double GetWarehouseId(double processId, BusinessType businessType)
        {
            // Only the warehouse id is checked and returned; the storage location and allocation
            // warehouse are not checked.
            LinesideWarehouse linesideWarehouse = Resolve<LinesideWarehouseController>().GetLinesideWarehouseByProcess(processId, businessType);
            if (linesideWarehouse == null || linesideWarehouse.WarehouseId == 0)
                throw new ValidationException("产线线边仓未找到[{0}]仓库配置，请配置".L10nFormat(businessType.ToLabel()));
            return linesideWarehouse.WarehouseId;
        }

        public virtual List<string> GetSilkWorkOrderByMachineIdProcessId(double machineId, double processId)
        {
            // Only production notes in Producing state on the given machine and process count, and
            // each one is projected to its work order number.
            var silkWorkOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNote.State == ProductionNotes.Enum.ProdNoteState.Producing && p.ProductionNote.Machine.Id == machineId &&
                         p.ProductionNote.ProcessId == processId).Select(p => new { WORK_ORDER_NO = p.WorkOrder.No }).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Several producing notes can belong to one work order, so duplicate numbers are
            // removed.
            var woNos = silkWorkOrder.Select(p => p.WorkOrderNo).Distinct().ToList();
            return woNos;
        }
        public virtual EntityList<SilkWorkOrder> GetSilkWorkOrderByNos(List<string> woNos, PagingInfo pagingInfo)
        {
            var query = Query<SilkWorkOrder>();
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            // An empty number list returns an empty list without running a query.
            if (woNos.Count == 0) return new EntityList<SilkWorkOrder>();

            int totalCount = 0;
            // SplitContains calls the lambda with subsets of woNos. Each call's TotalCount is
            // added up, so the combined result reports the sum across all calls, and the same
            // pagingInfo is applied to every call.
            var result = woNos.SplitContains(splitNos =>
            {
                var list = query.Where(p => splitNos.Contains(p.No))
                .ToList(pagingInfo, elo);
                totalCount += list.TotalCount;
                return list;
            });
            result.SetTotalCount(totalCount);
            return result;
        }

    }
}
