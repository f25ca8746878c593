/*
 * Moves goods produced against silk work orders into stock and raises their inspection records,
 * drawing reverse-deducted component feeds from the line-side warehouse along the way. ProductIn
 * deducts feed components unless the report is a PRT report, then shelves the barcode and picks a
 * shipper and target warehouse. It creates the ASN and may then raise and run a finished-goods
 * allocation. PmaterialProductIn takes the same shelve, shipper and ASN path, with warehouse ids
 * read from the inspection model. The date logic in AdjustAsnInvTransactionDate and
 * CreatePMaterialInspection counts times up to 07:30 as the previous day.
 */
using CreateAsnData = CYVIVO.MES.SilkWorkOrders.Datas.CreateAsnData;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.Shipment;
using InvBusinessTypeEnum = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.InvReservations;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        public virtual SilkWOProdNote GetSilkWorkOrderById(double woId, PagingInfo pagingInfo)
        {
            SilkWOProdNote silkWorkOrder = new SilkWOProdNote();
            // A zero id returns null, while an id with no matching rows falls through and returns
            // the fresh empty instance, so callers see two different "not found" results.
            if (woId==0)
            {
                return null;
            }

            // View properties are eager-loaded so callers can read related data such as WorkOrder
            // and ProductionNote without further queries.
            var orderList = Query<SilkWOProdNote>().Where(p => p.WorkOrderId == woId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (orderList != null && orderList.Count > 0)
            {
                silkWorkOrder = orderList.FirstOrDefault();
            }
            return silkWorkOrder;
        }

        /// <summary>
        /// 生产投料中的组件扣数
        /// </summary>
        public virtual void ExecDeductFeeds(SilkWOProdNote silkWOProdNote, decimal reportQty)
        {
            var wo = silkWOProdNote?.WorkOrder;

            // A null note, a null work order or a report quantity of zero or less makes the whole
            // deduction a no-op.
            if (wo == null || reportQty <= 0)  return;

            // Only feed records created by reverse deduction take part; other feed records for the
            // work order are left untouched.
            var list = Query<ProductFeedRecord>()
                .Where(p => p.WorkOrderId == wo.Id && p.DataSource == DataSourceEnum.ReverseDeduction)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (list.Count == 0) return;

            //存在已审核状态投料记录
            if (list.Any(p => p.CheckState == CheckStateEnum.Inspectioned))  throw new ValidationException("存在已审核状态投料记录".L10N());

            //查询线边仓
            var lineSideHouse = Query<LinesideWarehouse>().Where(p => p.BusinessType == InvBusinessTypeEnum.ManufactureObtain).Where(p => p.ProcessId == silkWOProdNote.ProductionNote.ProcessId).Where(p => p.WipResouceId == silkWOProdNote.ProductionNote.MachineId).FirstOrDefault();

            // The warehouse must match the note's process and machine and be of the
            // manufacture-obtain type, otherwise nothing is deducted and the call fails.
            if (lineSideHouse == null)  throw new ValidationException("查无[工单投料]类型线边仓".L10N());

            var deductSoParams = new List<DeductSoParam>();
            var records = new EntityList<FeedRecordDetail>();

            decimal deductQty = 0;
            foreach (var rcd in list)
            {
                // Spreads the report quantity over each component in proportion to
                // NeedQty/PlanQty; the equal *1000 factors cancel out. Example: reportQty 50,
                // NeedQty 200, PlanQty 100 gives 50*200000/100000 = 100. A record with PlanQty 0
                // throws a divide-by-zero exception.
                deductQty = (reportQty * (rcd.NeedQty * 1000)) / (rcd.PlanQty * 1000);

                // The increment is done in SQL against the stored values, so it adds to whatever
                // FeedQty and TrueFeedQty hold in the database rather than the loaded copy.
                DB.Update<ProductFeedRecord>()
               .Set(p => p.FeedQty, p => p.FeedQty + deductQty)
               .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + deductQty)
               .Where(p => p.Id == rcd.Id)
               .Execute();

                // Each parameter carries the feed record id as both DetailId and RecordId, which
                // is how the returned transactions are tied back to their feed record below.
                deductSoParams.Add(new DeductSoParam
                {
                    BillId = rcd.WorkOrderId ?? 0,
                    BillNo = rcd.WorkOrderNo,
                    DetailId = rcd.Id,
                    ItemCode = rcd.ComponentCode,
                    ItemId = rcd.ComponentId ?? 0,
                    WarehouseId = lineSideHouse.WarehouseId,
                    LocationId = lineSideHouse.StorageLocationId ?? 0,
                    Qty = deductQty,
                    RecordId = rcd.Id
                });
            }
            // All components are deducted in one call after the loop, and the returned
            // transactions are saved as FeedRecordDetail rows linking each feed record to its
            // inventory transaction.
            var rcs = Resolve<IShippingOrder>().DeductInvTransation(deductSoParams);
            records.AddRange(rcs.Select(wc => new FeedRecordDetail
            {
                CostDate = wc.CostDate,
                ItemId = wc.ItemId,
                FeedRecordId = wc.FeedRecordId,
                SoDetailId = wc.BillDetailId,
                Qty = wc.TransQty,
                TransactionId = wc.TransactionId
            }));
            RepositoryFactory.Save(records);
        }

        /// <summary>
        /// 产成品入库
        /// </summary>
        public virtual void ProductIn(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel, SubmitLabelData data, bool isMonthly = false)
        {
            double? resouceSpaceId = null;

            // Repair-process labels change three later choices: no shipper, a required allocate
            // warehouse, and no storage location.
            var isRepairProcess = itemLabel.Process.PrimaryName == ProcessNameEnum.RepairProcess;
            //机加报工走库存扣帐
            if (!data.IsPrtReport) ExecDeductFeeds(silkWOProdNote, itemLabel.Qty);

            // Shelving runs before the ASN is created because the ASN data carries the update
            // record it returns.
            UpdateMesSnInfo UpdateMesSnInfo = ProductStorageNoCreateAsn(itemLabel);

            double? shipperId = null;

            // A shipper is looked up only when the item's MRP person differs from the fixed code
            // and the label is not from the repair process.
            if (itemLabel.Item.MrpPerson != "A04" && !isRepairProcess)
            {
                shipperId = GetShipperId();
            }
            // A warehouse passed in on the submit data takes precedence over the lookup by
            // production note, label and monthly flag.
            var lineSideHouse = data.LinesideWarehouse ?? GetProductInLinesideWarehouse(silkWOProdNote.ProductionNote, itemLabel,isMonthly);

            if (isRepairProcess && lineSideHouse.AllocateWarehouseId == null)
            {
                throw new ValidationException("产线线边仓未找到当前机台号[{0}]和工序[{1}]的调拨仓库配置，请维护。".L10nFormat(silkWOProdNote.ProductionNote.Machine.Code, silkWOProdNote.ProductionNote.Process.Code));
            }

            // Repair output goes into the allocate warehouse; all other output goes into the
            // line-side warehouse itself.
            double warehouseId = isRepairProcess ? lineSideHouse.AllocateWarehouseId.Value : lineSideHouse.WarehouseId;
            // For the repair process the location is resouceSpaceId, which is still null at this
            // point.
            double? storageLocationId = !isRepairProcess ? lineSideHouse.StorageLocationId : resouceSpaceId;
            CreateAsn(
                new CreateAsnData
                {
                    SilkWOProdNote = silkWOProdNote,
                    ItemLabel = itemLabel,
                    OrderType = OrderType.ProductIn,
                    WarehouseId = warehouseId,
                    StorageLocationId = storageLocationId,
                    UpdateMesSnInfo = UpdateMesSnInfo,
                    IsAutotCollectAsn = data.IsAutotCollectAsn,
                    ShipperId = shipperId,
                    TaskNo = data.TaskNo,
                    ProjectNo = data.ProjectNo
                });

            //发送调拨
            if (itemLabel.InspectionResult == InspectionResult.Qualified && lineSideHouse.AllocateWarehouse != null && data.IsStorage == YesNo.Yes) //允许自动调拨
            {
                // Machined and plastic output is allocated and executed right away; other
                // processes only get the allocation bill created.
                if (data.PrimaryName == ProcessNameEnum.MachinedProcess || data.PrimaryName == ProcessNameEnum.PlasticProcess)
                {
                    // 当与调拨仓是同一个仓时不需要移库调拨了，直接走入库
                    if (lineSideHouse.WarehouseId != Convert.ToDouble(lineSideHouse.AllocateWarehouseId))
                    {
                        //lot不是空的则条码都按lot处理
                        string lotNo = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;
                        // Item1 of the returned tuple is the allocation bill, which is then
                        // executed through the inventory allocation controller without its two
                        // optional flags.
                        var allotBill = Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(silkWOProdNote.ProductionNoteId, new List<string>() { itemLabel.Label }, lotNo, lineSideHouse, OnhandMoveType.FinInAllocate, null).Item1;
                        if (allotBill == null) throw new ValidationException("创建[成品入库调拨单]失败".L10N());
                        Resolve<InventoryAllocateController>().AllotInvAllocateDatas(new List<double> { allotBill.Id }, false, false);
                    }
                }
                else //走入库
                {
                    //lot不是空的则条码都按lot处理
                    string lotNo = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;
                    // For other processes the bill is created here but not executed by this
                    // method.
                    var allotBill = Resolve<MaterialBillController>().CreatetFinInAllocateByBarcodes(silkWOProdNote.ProductionNoteId, new List<string>() { itemLabel.Label }, lotNo, lineSideHouse, OnhandMoveType.FinInAllocate, null);
                }
            }
        }

        /// <summary>
        /// 原物料入库
        /// </summary>
        public virtual void PmaterialProductIn(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel, PMaterialInspModel data)
        {
            // As in ProductIn, shelving comes first so its update record can go into the ASN.
            UpdateMesSnInfo UpdateMesSnInfo = ProductStorageNoCreateAsn(itemLabel);
            double? shipperId = null;

            if (itemLabel.Item.MrpPerson != "A04")
            {
                // PmaterialProductIn skips the repair-process exception that ProductIn applies;
                // only the MRP person code decides whether a shipper is set.
                shipperId = GetShipperId();
            }
            //马上入库

            CreateAsn(
                new CreateAsnData
                {
                    SilkWOProdNote = silkWOProdNote,
                    ItemLabel = itemLabel,
                    OrderType = OrderType.ProductIn,
                    WarehouseId = Convert.ToDouble(data.InWarehouseId),
                    StorageLocationId = Convert.ToDouble(data.InLocationId),
                    UpdateMesSnInfo = UpdateMesSnInfo,
                    IsAutotCollectAsn = true,
                    ShipperId = shipperId,
                    TaskNo = data.TaskNo,
                    ProjectNo = data.ProjectNo
                });
        }

        /// <summary>
        /// 获取货主
        /// </summary>
        public virtual double? GetShipperId()
        {
            // Only one inventory organisation, matched by the string form of its value, resolves a
            // shipper; every other organisation gets null.
            if (AppRuntime.InvOrg.Value.ToString() == "1610")
            {
                string resouce = Resolve<InvReservationController>().GetInvReservationStorerCode();

                var shipper = Resolve<CustomerController>().GetCustomer(resouce);

                // When the reservation storer code has no matching customer, the whole product-in
                // call fails instead of going ahead without a shipper.
                if (shipper == null)  throw new ValidationException("没有找到货主[{0}]的[客户]数据。".L10nFormat(resouce));

                return shipper.Id;
            }
            return null;
        }
        /// <summary>
        /// 修改mainequip专案机台表的用量
        /// </summary>
        private void UpdateMainEquipProductSum(double machineId, decimal qty)
        {
            // Only the machine's top-level equipment account (no tree parent) is incremented, and
            // the addition happens in SQL.
            DB.Update<EquipAccount>().Where(p => p.ResourceId == machineId && p.TreePId == null).Set(p => p.ProductSum, p => p.ProductSum + qty).Execute();
        }

        private void AdjustAsnInvTransactionDate(ItemLabel itemLabel, SubmitLabelData data = null, bool IsPRTReport = false)
        {
            //标签打印日期为夜班（00：00~07：30）的都归属为昨日
            var dbTime = data?.PostingDate ?? RepositoryFactory.Find<ItemLabel>().GetDbTime();
            var day = dbTime.Date;
            var time1 = day.AddHours(7).AddMinutes(30);
            
            var packLabel = Query<PackingLabel>().Where(p => p.No == itemLabel.Label).FirstOrDefault(null);

            if (packLabel == null)  throw new ValidationException("数据异常，条码[{0}]没有生成标签查询数据。".L10nFormat(itemLabel.Label));

            // A PRT report with a posting date uses that date unchanged. Otherwise a time up to
            // 07:30 moves back one day with its clock time kept, e.g. 03:15 becomes 03:15 on the
            // previous day, and later times stay as they are.
            var deliveryDate =  (IsPRTReport && data!=null && data.PostingDate!=null) ? Convert.ToDateTime(data.PostingDate) : (dbTime >= day && dbTime <= time1 ? dbTime.AddDays(-1) : dbTime);

            // Only PRT reports rewrite the ASN delivery date; other reports change transaction
            // dates alone.
            if (data!=null && data.IsPrtReport)
            {
                DB.Update<Asn>().Where(p => p.No == packLabel.AsnNo).Set(p => p.DeliveryDate, deliveryDate).Execute();
            }
            
            // Transaction dates change only in the night window or when a posting date was given;
            // daytime reports without one keep their original transaction date.
            if ((dbTime >= day && dbTime <= time1) || data?.PostingDate!=null)
            {
                var asn = Query<Asn>().Where(p => p.No == packLabel.AsnNo).Select(p => p.Id).FirstOrDefault();
                if (asn == null) throw new ValidationException("数据异常，ASN单[{0}]没有生成数据。".L10nFormat(packLabel.AsnNo));

                // Matching on both bill id and bill number limits the change to this ASN's
                // transactions.
                DB.Update<CYVIVO.Inventory.TransactionProcessing.InvTransaction>()
                            .Where(p => p.BillId == asn.Id && p.BillNo == packLabel.AsnNo)
                            .Set(p => p.TransactionDate, deliveryDate)
                            .Execute();
            }
        }

        private UpdateMesSnInfo ProductStorageNoCreateAsn(ItemLabel itemLabel)
        {
            //上架
            return Resolve<IToStorageBarcode>()
                .ToStorageIn(itemLabel.WorkOrderId.Value, itemLabel.Label);
        }

        //创建Pqc检验单
        public virtual void CreatePqcBill(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel, decimal VolumesQty, int businessType)
        {
            // Gluing-process notes get a glue patrol inspection; every other process gets a grass
            // silk inspection built from the label.
            if (silkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.GluingProcess)//点胶工序关联金属点胶巡查单
            {
                var GlueModel = new GluePatrolInspModel
                {
                    ProductionNoteNo = silkWOProdNote.ProductionNote.No,
                    InspType = GluePatrolInspType.Quality,
                    ProductId = silkWOProdNote.WorkOrder.ProductId,
                    SilkName = silkWOProdNote.WorkOrder.SilkName,
                    Details = new List<GluePatrolInspDetailModel>()
                };
                // Requires the note's machine and process ids to be set; the work group falls back
                // to 0 when the current identity has no employee record.
                var obj = new GluePatrolInspDetailModel{
                    LineId = silkWOProdNote.ProductionNote.MachineId.Value,
                    ProcessId = silkWOProdNote.ProductionNote.ProcessId.Value,
                    Model = silkWOProdNote.WorkOrder.Product.SpecificationModel,
                    WorkShopId = silkWOProdNote.ProductionNote.Machine.WorkShopId ?? 0,
                    WorkGroupId = Find<Employee>().GetById(AppRuntime.IdentityId)?.WorkGroupId ?? 0
                };
                GlueModel.Details.Add(obj);
                var glueFactory = AppRuntime.Service.Resolve<IGluePatrolInsp>();
                glueFactory.CreateGlueInsp(new List<GluePatrolInspModel>() { GlueModel });
            }
            else
            {
                // VolumesQty and businessType come from the caller, while Qty is the production
                // note's quantity rather than the label's.
                var obj = new GrassSilkInspModel
                {
                    BatchNo = itemLabel.ProductBatch,
                    BusinessType = businessType,
                    ColorMaster = itemLabel.ColorMasterBatch,
                    ColorMasterAddVal = itemLabel.ColorAddedValue,
                    ItemId = itemLabel.ItemId,
                    Label = itemLabel.Label,
                    MixedBatchNo = null,
                    Model = silkWOProdNote.WorkOrder.Product.SpecificationModel,
                    ProcessId = silkWOProdNote.ProductionNote.ProcessId.Value,
                    ProductionNoteId = silkWOProdNote.ProductionNoteId,
                    Qty = silkWOProdNote.ProductionNote.Qty,
                    Sorties = itemLabel.VolumeNoSortie,
                    UnitId = silkWOProdNote.WorkOrder.Product.UnitId,
                    VolumesQty = VolumesQty,
                    WipResourceId = silkWOProdNote.ProductionNote.MachineId.Value,
                    WorkGroupId = Find<Employee>().GetById(AppRuntime.IdentityId)?.WorkGroupId ?? 0
                };
                var pqcFactory = AppRuntime.Service.Resolve<IGrassSilkInsp>();
                pqcFactory.CreateGrassSilkInsp(new List<GrassSilkInspModel>() { obj });
            }
        }

        /// <summary>
        /// 创建PMaterial检验单
        /// </summary>
        public virtual void CreatePMaterialInspection(SilkWOProdNote silkWOProdNote, ItemLabel itemLabel, int businessType, SubmitLabelData data)
        {
            var obj = new PMaterialInspModel
            {
                BatchNo = itemLabel.ProductBatch,
                BusinessType = businessType,
                ProductId = itemLabel.ItemId,
                Label = itemLabel.Label,
                ProductionNoteId = silkWOProdNote.ProductionNoteId,
                Qty = itemLabel.Qty,
                UnitId = itemLabel.UnitId.Value,
                MachineCode = itemLabel.Machine.Code,
                WorkGroupId = itemLabel.WorkGroupId.GetValueOrDefault(),
                WorkOrderId = itemLabel.WorkOrderId.GetValueOrDefault(),
                ProcessId = itemLabel.ProcessId.GetValueOrDefault()
            };

            // An allocate warehouse id above zero means the inspection leads to an allocation into
            // that warehouse (OnlyIn false). Otherwise the line-side warehouse is used as both
            // source and target and only an inbound is made. The method requires
            // data.LinesideWarehouse to be non-null.
            if (data.LinesideWarehouse.AllocateWarehouseId.HasValue && Convert.ToDouble(data.LinesideWarehouse.AllocateWarehouseId) > 0)
            {
                obj.AlloteWarehouseId = Convert.ToDouble(data.LinesideWarehouse.AllocateWarehouseId);
                obj.InWarehouseId = data.LinesideWarehouse.WarehouseId;
                obj.InLocationId = data.LinesideWarehouse.StorageLocationId;
                obj.OnlyIn = false;
                obj.TaskNo = data.TaskNo;
                obj.ProjectNo = data.ProjectNo;
                var dbTime = data?.PostingDate ?? RepositoryFactory.Find<ItemLabel>().GetDbTime();
                //标签打印日期为夜班（00：00~07：30）的都归属为昨日
                var day = dbTime.Date;
                var time1 = day.AddHours(7).AddMinutes(30);
                // Same night-shift rule as AdjustAsnInvTransactionDate: a time up to 07:30 is
                // dated to the previous day.
                var deliveryDate = dbTime >= day && dbTime <= time1 ? dbTime.AddDays(-1) : dbTime;
                // An explicit posting date always wins over the shifted date.
                if (data.PostingDate != null)
                {
                    deliveryDate = Convert.ToDateTime(data.PostingDate);
                }
                obj.PostingDate = deliveryDate;
            }
            else
            {
                // Without an allocate warehouse, the allocate id is set to the line-side warehouse
                // itself.
                obj.AlloteWarehouseId = data.LinesideWarehouse.WarehouseId;
                obj.InWarehouseId = data.LinesideWarehouse.WarehouseId;
                obj.InLocationId = data.LinesideWarehouse.StorageLocationId;
                obj.OnlyIn = true;
                obj.TaskNo = data.TaskNo;
                obj.ProjectNo = data.ProjectNo;
                var dbTime = data?.PostingDate ?? RepositoryFactory.Find<ItemLabel>().GetDbTime();
                //标签打印日期为夜班（00：00~07：30）的都归属为昨日
                var day = dbTime.Date;
                var time1 = day.AddHours(7).AddMinutes(30);
                // This branch repeats the date rule of the first branch, so a change to the
                // night-shift rule must be made in both.
                var deliveryDate = dbTime >= day && dbTime <= time1 ? dbTime.AddDays(-1) : dbTime;
                if (data.PostingDate != null)
                {
                    deliveryDate = Convert.ToDateTime(data.PostingDate);
                }
                obj.PostingDate = deliveryDate;
            }
            // Both branches end with one inspection model handed to the resolved PMaterial
            // inspection service.
            var pqcFactory = AppRuntime.Service.Resolve<IPMaterialInsp>();
            pqcFactory.CreatePMaterialInsp(obj);
        }
    }
}
