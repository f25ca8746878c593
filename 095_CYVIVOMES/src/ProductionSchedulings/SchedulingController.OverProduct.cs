/*
 * Links schedulings to one another and applies group changes to them. One group of methods builds
 * AssociatedPlan rows and copies them. Another, OverProduct and CancelOverProduct, tags
 * schedulings with a shared over-production number and clears it again. Other methods read
 * twisting machine assignments through raw SQL and list schedulings that could be merged. The rest
 * move work orders from Produce to ToProduce, read logs and a print template, and create receipt
 * notices for schedulings. Reads go through Query<T>, bulk updates through DB.Update, and saves
 * through RepositoryFactory, with OverProduct, CancelOverProduct and CreateOtherAsn saving inside
 * explicit transaction scopes.
 */
using Item = CYVIVO.Items.Item;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Collections.Concurrent;


using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;

using CYVIVO.Core.Processs;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using CYVIVO.Equipments;
using CYVIVO.Fixtures;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.WMS;
using CYVIVO.WMS.Receipt;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.LES;
using CYVIVO.WMS.Common;

using CYVIVO.ZENNOTIA.BaseData;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// For each scheduling t, adds a plan linking sch to t unless this order already has that
        /// exact AssociatedId/SchedulingId pair. New plans only go into the caller's
        /// associatedPlans list and are not saved here. The flag copy from sch onto t, however, is
        /// written to the database at once when isUpdateSource is true. Worked proportion:
        /// TwistingQty 30 and sch.Qty 120 give Math.Round(0.25, 2) = 0.25 and ProportionValue
        /// "25%". When sch.Qty is 0 or less, Proportion is 0 and ProportionValue is empty.
        /// </summary>
        void CreateAssociatedPlan(EntityList<SchedulingBase> schedulings, EntityList<AssociatedPlan> associatedPlans, string orderNo, SchedulingBase sch, bool isUpdateSource = true)
        {
            // Existing plans are read once, before the loop, so plans added to associatedPlans
            // during this call are not part of the duplicate check.
            EntityList<AssociatedPlan> associatedList = this.Query<AssociatedPlan>().Where(p => p.OrderNo == orderNo).ToList();
            schedulings.ForEach((t) =>
            {
                if (associatedList.Where(p => p.AssociatedId == sch.Id && p.SchedulingId == t.Id).Count() == 0)
                {
                    // With a non-empty orderNo, the plan takes that number and is marked
                    // CombinedBatch. Otherwise it takes t's own order number and CombinedBatch is
                    // false.
                    associatedPlans.Add(new AssociatedPlan
                    {
                        AssociatedId = sch.Id,
                        SchedulingId = t.Id,
                        ProcessName = t.MesProcess.Name,
                        OrderNo = orderNo.IsNotEmpty() ? orderNo : t.OrderNo,
                        CombinedBatch = orderNo.IsNotEmpty() ? true : false,
                        Proportion = sch.Qty > 0 ? Math.Round(t.TwistingQty / sch.Qty, 2) : 0,
                        ProportionValue = sch.Qty > 0 ? (Convert.ToInt32(Math.Round(t.TwistingQty / sch.Qty, 2) * 100)).ToString() + "%" : ""
                    });
                    // Copies sch's four process flags onto t, so the linked scheduling carries the
                    // same kdk, masterbatch, colour-masterbatch and twisting settings.
                    if (isUpdateSource) DB.Update<SchedulingBase>()
                        .Set(p => p.IsKdkscheduling, sch.IsKdkscheduling)
                        .Set(p => p.IsMasterbatch, sch.IsMasterbatch)
                        .Set(p => p.IsColorMasterbatch, sch.IsColorMasterbatch)
                        .Set(p => p.IsTwisting, sch.IsTwisting)
                        .Where(p => p.Id == t.Id)
                        .Execute();
                }
            });
        }

        /// <summary>
        /// Same as CreateAssociatedPlan except for two points. Any existing plan for t under this
        /// order number blocks a new one, whatever its AssociatedId. The flag update on t runs for
        /// every new plan, with no switch to turn it off.
        /// </summary>
        void CreateAssociatedPlanN(EntityList<SchedulingBase> schedulings, EntityList<AssociatedPlan> associatedPlans, string orderNo, SchedulingBase sch)
        {
            EntityList<AssociatedPlan> associatedList = this.Query<AssociatedPlan>().Where(p => p.OrderNo == orderNo).ToList();
            schedulings.ForEach((t) =>
            {
                if (associatedList.Where(p => p.SchedulingId == t.Id).Count() == 0)
                {
                    associatedPlans.Add(new AssociatedPlan
                    {
                        AssociatedId = sch.Id,
                        SchedulingId = t.Id,
                        ProcessName = t.MesProcess.Name,
                        OrderNo = orderNo.IsNotEmpty() ? orderNo : t.OrderNo,
                        CombinedBatch = orderNo.IsNotEmpty() ? true : false,
                        Proportion = sch.Qty > 0 ? Math.Round(t.TwistingQty / sch.Qty, 2) : 0,
                        ProportionValue = sch.Qty > 0 ? (Convert.ToInt32(Math.Round(t.TwistingQty / sch.Qty, 2) * 100)).ToString() + "%" : ""
                    });
                    DB.Update<SchedulingBase>()
                        .Set(p => p.IsKdkscheduling, sch.IsKdkscheduling)
                        .Set(p => p.IsMasterbatch, sch.IsMasterbatch)
                        .Set(p => p.IsColorMasterbatch, sch.IsColorMasterbatch)
                        .Set(p => p.IsTwisting, sch.IsTwisting)
                        .Where(p => p.Id == t.Id)
                        .Execute();
                }
            });
        }
        /// <summary>
        /// Copies every plan attached to copyAssociatedId and re-attaches the copies to
        /// associatedId. The source plans are left untouched.
        /// </summary>
        public virtual void CreateCopyAssociatedPlan(double associatedId, double copyAssociatedId)
        {
            // The plans are read through the resolved controller rather than this instance, with
            // null as the first filter.
            EntityList<AssociatedPlan> associatedPlans = AppRuntime.Service.Resolve<SchedulingController>().GetAssociatedPlans(null, copyAssociatedId);
            EntityList<AssociatedPlan> planList = new EntityList<AssociatedPlan>();
            // The clone keeps the original ids, so each copy is given a new id along with its new
            // AssociatedId before the batch insert.
            planList.Clone(associatedPlans, new CloneOptions(CloneActions.UseSameId));
            foreach (AssociatedPlan item in planList)
            {
                item.GenerateId();
                item.AssociatedId = associatedId;
            }
            // All copies are written in one batch insert, outside any explicit transaction scope
            // in this method.
            RepositoryFactory.BatchInsert(planList);
        }


        /// <summary>
        /// 获取指派捻线任务中机台的值
        /// </summary>
        /// <param name="woIds">工单iD集合</param>
        /// <returns>对象集合</returns>
        public virtual List<Twistings.AppointTaskMachineData> GetAppointTaskMachineData(List<double> woIds)
        {
            List<Twistings.AppointTaskMachineData> data = new List<Twistings.AppointTaskMachineData>();
            // Null or empty input returns an empty list without touching the database.
            if (woIds == null || woIds.Count == 0) return data;
            // Ids are joined into the IN list, e.g. [101, 102] becomes "101,102".
            string ids = string.Join(",", woIds);
            // Starts from production note orders and reaches their work order through
            // SILK_PROD_NOTE. It then goes to the associated plans with that work order number, to
            // the twisting scheduling they belong to, and back to that scheduling's own work order
            // sw. Each row therefore pairs a twisting work order with the machine of a linked
            // production note. DISTINCT removes repeats when several notes share a machine.
            string sql = string.Format(@"SELECT distinct 
                                sw.ID as wid,pno.MACHINE_ID as mid,
                                r.CODE as mcode,r.NAME as mname                        
                           FROM PROD_NOTE_ORDER pno     
                      LEFT JOIN SILK_PROD_NOTE spn on pno.ID=spn.PRODUCTION_NOTE_ID 
                      LEFT JOIN RES_WIP_SCHE r on r.ID=pno.MACHINE_ID
                      LEFT JOIN WO w on w.ID=spn.WORK_ORDER_ID
                      LEFT JOIN ZENNOTIA_ASSOCIATED_PLAN cap on cap.ORDER_NO=w.NO
                      LEFT JOIN ZENNOTIA_SCHEDULING cs on cs.ID=cap.ASSOCIATED_ID
                      LEFT JOIN WO sw on sw.ID=cs.WORK_ORDER_ID
                     WHERE cs.PROCESS={0} 
                       AND sw.IS_PHANTOM=0 AND pno.IS_PHANTOM=0 
	                   AND sw.INV_ORG_ID={1} AND pno.INV_ORG_ID={2}
                       AND sw.ID IN ({3})", (int)SchedulingProcess.Twisting, AppRuntime.InvOrg, AppRuntime.InvOrg, ids);

            // The reader sits inside the accessor's using block, so it is disposed before the
            // connection.
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                using (var reader = dbAccesser.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        double? workOrderId;
                        Twistings.AppointTaskMachineData item = new Twistings.AppointTaskMachineData();
                        // workOrderId is only ever null here, so it serves as the null value for a
                        // missing machine id below.
                        workOrderId = null;
                        object woId = reader["wid"];
                        object machineId = reader["mid"];
                        string machineCode = reader["mcode"]?.ToString();
                        string machineName = reader["mname"]?.ToString();
                        // A NULL from the LEFT JOIN reads as null: a row without a work order is
                        // skipped.
                        if (woId == null) continue;
                        item.WorkOrderId = double.Parse(woId.ToString());
                        // A missing machine id yields a null MachineId. Any other value is parsed
                        // from its text form.
                        item.MachineId = machineId == null ? workOrderId : double.Parse(machineId.ToString());
                        item.MachineCode = machineCode;
                        item.MachineName = machineName;
                        data.Add(item);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// 多工单排产产出套料
        /// </summary>
        /// <param name="ids">多工单排产产出排产id集合</param>
        [UnitOfWork(AccessMode.Write, DbNames = "MES")]
        public virtual void OverProduct(List<double> ids)
        {
            // Every selected scheduling must be free of an over-production number. One already
            // grouped rejects the whole call.
            EntityList<Scheduling> entityList = Query<Scheduling>().Where(p => ids.Contains(p.Id)).ToList();
            if (entityList.Any(p => p.OverProductionNo.IsNotEmpty())) throw new ValidationException(@"只有未套产，才允许套产".L10N());
            // The first scheduling's machine is the reference that all the others must match.
            string machine = entityList[0].Machine;
            // Every check runs before a number is generated, so a single failing scheduling leaves
            // all of them unchanged.
            foreach (var scheduling in entityList)
            {
                //检查
                if (scheduling.WorkOrder != null)
                {
                    WorkOrderState state = scheduling.WorkOrder.State;
                    // Work orders in Finish or Close state cannot be grouped. Schedulings without
                    // a work order skip this check.
                    if (state == WorkOrderState.Finish || state == WorkOrderState.Close)
                    {
                        throw new ValidationException(scheduling.WorkOrder.No + @"工单状态为已完工或已关闭，无法执行套产".L10N());
                    }
                }
                // Any release-to-shop date, past or future, blocks grouping.
                if (scheduling.ReleaseShopDate.HasValue)
                {
                    throw new ValidationException(scheduling.No + @"排产已下达车间，无法执行套产".L10N());
                }
                if (scheduling.Machine == "")
                {
                    throw new ValidationException(scheduling.No + @"机台为空，无法执行套产".L10N());
                }
                if (machine != scheduling.Machine)
                {
                    throw new ValidationException(@"所选工单机台不一致，无法执行套产".L10N());
                }
            }
            //生成一个套料编码
            string overProductionNo = GetSchedulingCode();

            // All schedulings get the number and are saved together. Complete is reached only
            // after Save returns, so an exception from Save leaves the scope uncompleted.
            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                //保存套料信息
                for (int i = 0; i < entityList.Count; i++)
                {
                    entityList[i].OverProductionNo = overProductionNo;
                }
                RepositoryFactory.Save(entityList);
                tran.Complete();
            }

        }

        /// <summary>
        /// 取消套料
        /// </summary>
        /// <param name="ids">多工单排产产出排产id集合</param>
        [UnitOfWork(AccessMode.Write, DbNames = "MES")]
        public virtual void CancelOverProduct(List<double> ids)
        {
            //检查
            Scheduling scheduling = Query<Scheduling>().Where(p => ids.Contains(p.Id)).FirstOrDefault();
            // Only the first matching scheduling is checked. The test compares against "" only.
            if (scheduling.OverProductionNo == "") throw new ValidationException(@"只有已套产，才允许取消套产".L10N());
            // The group is found by number, so every scheduling sharing it is released, including
            // ones not in ids.
            EntityList<Scheduling> smList = Query<Scheduling>().Where(p => p.OverProductionNo == scheduling.OverProductionNo).ToList();
            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                // The number is set to null, not to "", on every member.
                smList.ForEach(x => { x.OverProductionNo = null; });
                RepositoryFactory.Save(smList);
                tran.Complete();
            }
        }

        /// <summary>
        /// 获取所有经编增捻合并的部分数据
        /// </summary>
        /// <param name="id">经编排产id</param>
        /// <returns>可合并排产对象集合</returns>
        public virtual List<Grasssilks.ViewModels.SeletGrasssilkViewModel> GetMergeIncrementList(double id)
        {
            List<Grasssilks.ViewModels.SeletGrasssilkViewModel> schedulings = new List<Grasssilks.ViewModels.SeletGrasssilkViewModel>();
            // Loads the source scheduling whose process, item and, for GrassSilk, WIP resource
            // define which candidates match.
            SchedulingBase scheduling = RF.GetById<SchedulingBase>(id, new EagerLoadOptions().LoadWithViewProperty());
            // Candidates share process and item, are not combined batches, and are in none of the
            // Cancelled, Normal or OrderCancel bill states. The WIP resource filter applies only
            // when the source process is GrassSilk. The source scheduling itself can be among the
            // results.
            EntityList<SchedulingBase> zennotiaSchList = this.Query<SchedulingBase>()
                .WhereIf(scheduling.Process == SchedulingProcess.GrassSilk, p => p.WipResourceId == scheduling.WipResourceId)
                .Where(p => p.Process == scheduling.Process && p.ItemId == scheduling.ItemId && p.CombinedBatch == false && p.BillState != BillState.Cancelled && p.BillState != BillState.Normal &&
                p.BillState != BillState.OrderCancel)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var sch in zennotiaSchList)
            {
                // Schedulings that already carry an order number are left out, so every returned
                // view model has an empty OrderNo.
                if (sch.OrderNo.IsNotEmpty()) continue;
                Grasssilks.ViewModels.SeletGrasssilkViewModel viewModel = new Grasssilks.ViewModels.SeletGrasssilkViewModel();
                viewModel.CliqueQty = sch.CliqueQty;
                viewModel.DissipationQty = sch.DissipationQty;
                viewModel.GrasssilkSchedulingId = sch.Id;
                viewModel.GrassSilkQty = sch.GrassSilkQty;
                viewModel.ItemCode = sch.ItemCode;
                viewModel.ItemName = sch.ItemName;
                viewModel.Machine = sch.WipResourceName;
                viewModel.NewSilkQty = sch.NewSilkQty;
                viewModel.No = sch.No;
                viewModel.OrderNo = sch.OrderNo;
                viewModel.OrderQty = sch.OrderQty;
                viewModel.PrductModel = sch.PrductModel;
                viewModel.ProcessName = sch.MesProcessName;
                // Qty is the grass silk quantity plus the dissipation quantity, e.g. 500 + 20 =
                // 520.
                viewModel.Qty = sch.GrassSilkQty + sch.DissipationQty;
                viewModel.StartPlanDate = sch.StartPlanDate;
                viewModel.EndPlanDate = sch.EndPlanDate;
                viewModel.ContractNo = sch.ContractNo;
                viewModel.ContractLineNo = sch.ContractLineNo;
                schedulings.Add(viewModel);
            }
            return schedulings;
        }

        /// <summary>
        /// 更新经编工单的单据状态
        /// </summary>
        /// <param name="schedulingIdList">经编排产id集合</param>
        /// <param name="state">状态</param>
        public virtual void UpdateLawnBillState(List<double> schedulingIdList, BillState state)
        {
            // Loads the schedulings with view properties; their work order ids drive the update
            // below.
            EntityList<SchedulingBase> list = GetSchedulingByIds(schedulingIdList, new EagerLoadOptions().LoadWithViewProperty());
            // Fewer rows than ids means at least one id was not found, and the call stops before
            // any update. Repeated ids in the input also trigger this.
            if (list.Count < schedulingIdList.Count)
            {
                throw new ValidationException("您操作的排产数据不存在于系统！".L10N());
            }

            // Every scheduling needs a positive work order id; a null or zero id stops the whole
            // call.
            if (list.Any(p => p.WorkOrderId == null || p.WorkOrderId <= 0))
                throw new ValidationException("SAP工单数据正在同步，请稍后再下达!".L10nFormat());

            List<double?> orderIds = list.Select(p => p.WorkOrderId).ToList();
            if (orderIds.Any())
            {
                // Only work orders currently in Produce change. They record Produce as OldState
                // and move to ToProduce, while orders in any other state are left as they are.
                DB.Update<CYVIVO.MES.WorkOrders.WorkOrder>()
                          .Set(p => p.OldState, WorkOrderState.Produce)
                          .Set(p => p.State, WorkOrderState.ToProduce)
                          .Where(p => p.State == WorkOrderState.Produce && orderIds.Contains(p.Id))
                          .Execute();
            }
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="schedulingId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="orderInfos"></param>
        /// <returns></returns>
        public virtual EntityList<SchedulingLog> GetSchedulingLogs(double schedulingId, PagingInfo pagingInfo, IList<OrderInfo> orderInfos)
        {
            // Logs of one scheduling are sorted by the caller's order list and then paged, with
            // view properties loaded.
            EntityList<SchedulingLog> lists = this.Query<SchedulingLog>().Where(p => p.SchedulingId == schedulingId)
                .OrderBy(orderInfos)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return lists;
        }

        /// <summary>
        /// 获得打印模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetTuftingSchedulingBillPrintTemplate()
        {
            // Returns the first template registered for the tufting scheduling printable type, or
            // null when none exists.
            var template = AppRuntime.Service.Resolve<PrintsController>().GetPrintTemplates("CYVIVO.MES.ProductionSchedulings.TuftingSchedulingBillPrintable,CYVIVO.MES", true).FirstOrDefault();
            return template;
        }

        /// <summary>
        /// 生成其他入库申请
        /// </summary>
        public virtual void CreateOtherAsn(List<double> ids)
        {

            // Creates one receipt notice with one detail line for each selected scheduling.
            var zennotiaSchList = this.Query<Scheduling>()
                .Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // The current organisation is saved and replaced by a fixed one for the whole loop. It
            // is restored after the loop.
            var oldOrg = AppRuntime.InvOrg;
            AppRuntime.InvOrg = 1610;
            // Each notice is saved in its own WMS transaction, so notices saved before a failing
            // scheduling stay saved.
            foreach (var each in zennotiaSchList)
            {
                // One notice number is requested per scheduling.
                var no = AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.AsnService>().GetAsnNo(1).First();
                // The other-receipt transaction subtype is required; without it the method stops.
                var trans = AppRuntime.Service.Resolve<TransactionController>().GetTransaction(OrderType.OtherReceipt, "样品入库");
                if (trans == null)
                    throw new ValidationException("样品入库单据小类不能为空".L10N());
                //收货仓库
                string warehouseCode = "YP003";
                // The target warehouse, its receiving location and its put-away location are all
                // looked up by fixed codes, and each must exist.
                var warehouse = this.Query<CYVIVO.Warehouses.Warehouse>().Where(p => p.Code == warehouseCode).FirstOrDefault();
                if (warehouse == null)
                    throw new ValidationException("收货仓库【{0}】未维护".L10nFormat(warehouseCode));

                //收货库位
                string defaultCode = "STAGE";
                var defaultStorageLocation = this.Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.Code == defaultCode && p.Warehouse.Code == warehouseCode).FirstOrDefault();
                if (defaultStorageLocation == null)
                    throw new ValidationException("收货库位【{0}】未维护".L10nFormat(defaultCode));

                //库位
                string storageCode = "A01";
                var storageLocation = this.Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.Code == storageCode && p.Warehouse.Code == warehouseCode).FirstOrDefault();
                if (storageLocation == null)
                    throw new ValidationException("库位【{0}】未维护".L10nFormat(storageCode));

                // The item is matched by the scheduling's item code. Its default package rule must
                // exist further down.
                var item = this.Query<Item>().Where(p => p.Code == each.ItemCode).FirstOrDefault();
                var projectno = each.ContractNo;
                // A leading "X" is removed from the contract number, e.g. "X123" becomes "123".
                if (projectno.StartsWith("X")) projectno = projectno.Substring(1);
                // The header starts in Drift state. It posts to the organisation set at the start
                // of the method and uses "*" for task and shipper codes.
                OtherAsn asn = new OtherAsn
                {
                    No = no,
                    AsnState = AsnState.Drift,
                    OrderType = OrderType.OtherReceipt,
                    TransactionId = trans.Id,
                    PriorityType = PriorityType.Normal,
                    WarehouseId = warehouse.Id,
                    CreateBy = AppRuntime.IdentityId,
                    CreateDate = DateTime.Now,
                    PostingInvOrg = AppRuntime.InvOrg.Value.ToString(),
                    ProjectNo = projectno,
                    DeliveryDate = DateTime.Now,
                    TaskNo = "*",
                    ShipperCode = "*",
                };
                // The header id is generated first so the detail line can refer to it through
                // AsnId.
                asn.GenerateId();
                int lineNo = 1;
                var rule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(item.Id);
                if (rule == null) throw new ValidationException("物料[{0}]没有包装规则".L10nFormat(item.Code));
                // Reads the master-unit detail of the default rule; its Qty becomes the pack
                // quantity on the line.
                var list = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(new List<double> { rule.Id });
                var ruleDetail = list.FirstOrDefault(a => a.ItemPackageRuleId == rule.Id);
                // Expected and actual quantities are both the scheduling quantity. Goods are
                // received at the STAGE location and planned and put away at A01.
                OtherAsnDetail detail = new OtherAsnDetail
                {
                    AsnId = asn.Id,
                    AsnState = AsnState.Drift,
                    LineNo = lineNo.ToString(),
                    ItemId = item.Id,
                    ExpectQty = each.Qty,
                    ActualQty = each.Qty,
                    ItemPackQty = ruleDetail.Qty,
                    ItemPackageRuleId = rule.Id,
                    ItemPackageRule = rule,
                    ItemPackageRuleDetailId = ruleDetail.Id,
                    ItemPackageRuleDetail = ruleDetail,
                    ReceiveStorageLocationId = defaultStorageLocation.Id,
                    PlanStorageLocationId = storageLocation.Id,
                    GroudingStorageLocationId = storageLocation.Id,
                    Lot = BaseAsnDetail.LotProperty.Name,
                };
                detail.GenerateId();
                asn.AsnDetailList.Add(detail);
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The header is saved as an entity together with the detail added to its
                    // AsnDetailList.
                    RepositoryFactory.Save(asn as Entity);
                    tran.Complete();
                }
            }
            // Puts back the organisation that was current before the loop.
            AppRuntime.InvOrg = oldOrg;
        }
    }
}
