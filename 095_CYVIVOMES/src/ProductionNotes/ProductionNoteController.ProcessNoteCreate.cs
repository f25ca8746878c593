/*
 * Builds and saves silk production notes for a work order, and computes the figures and batch
 * numbers those notes use. Each of the three Create methods does the same steps. It resolves the
 * item and the scheduling rows and fills a new ProductionNote. It generates the note's Id and
 * links it to the work order through a SilkWOProdNote row. It takes a note number. Then, inside
 * one transaction scope, it saves both entities and sets the work order's IsCreatedNote to Yes.
 * The methods differ in which scheduling row supplies the process and machine, whether associated
 * plans are consulted, and when they return early. GetProductionNoteData splits a planned quantity
 * into groups under a configured weight limit, and GetProductionNoteProductBatch numbers notes per
 * item and month.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Barcodes;
using CYVIVO.Domain.Validation;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.Data;
using System.Collections.Concurrent;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using System.Dynamic;
using System.Data;
using CYVIVO.Items;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.Warehouses;
using System.Diagnostics;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController
    {
        //速干帆布、过滤布
        public virtual void CreateGrassSilkProcessNote(EntityList<SchedulingBase> schedulingList, WorkOrder workOrder, string contractNoJoinStr,
            string customerShortNameJoinStr, Enterprise allocateFactory, string weavingTypeNotMap, YesNo isMesh, DateTime now, SpclContractEnum hasSpclContract)
        {
            // The controller is resolved from the service container rather than using this
            // instance, and it is used only to take the note number just before the transaction
            // opens.
            var ctl = AppRuntime.Service.Resolve<ProductionNoteController>();

            var productionNote = new ProductionNote();
            productionNote.ProductionType = ProductionType.Normal;
            productionNote.LoadingRelTag = true;
            productionNote.IsInventory = false;
            // 工序：从排产记录的工序字段读取
            var mesProcess = schedulingList.Where(p => p.MesProcessId > 0D).FirstOrDefault()?.MesProcess;

            // The first scheduling row with a non-empty Machine supplies MachineId and, for
            // inventory organisation 1010, the colour master batch and demand factory; if no row
            // has a machine, MachineId is left unset and those two fields become null.
            var schedulingInfo = schedulingList.Where(p => p.Machine != null && p.Machine != "").FirstOrDefault();
            if (schedulingInfo != null)
            {
                productionNote.MachineId = schedulingInfo.WipResourceId;
            }
            // A missing item throws ValidationException before any entity is saved, so no note or
            // link row is written.
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (item == null)
            {
                throw new ValidationException("不存在Id[{0}]的物料。".L10nFormat(workOrder.ProductId));
            }
            productionNote.NoteType = ProdNoteType.Silk;
            productionNote.State = CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.New;
            productionNote.PreItemState = PrepareItemState.Wait;

            productionNote.IsMesh = isMesh;
            productionNote.StockQty = 0M;

            productionNote.FinishQty = 0M;
            productionNote.PassQty = 0M;
            productionNote.NgQty = 0M;
            productionNote.ContractNo = workOrder.SaleOrderNo;
            productionNote.Qty = workOrder.PlanQty;
            productionNote.ToBeProduceQty = workOrder.PlanQty;
            productionNote.ReleaserId = null;
            productionNote.ReleaseDate = null;
            productionNote.PlanBeginDate = workOrder.PlanBeginDate;
            productionNote.PlanEndDate = workOrder.PlanEndDate;
            productionNote.ProcessId = mesProcess.Id;
            productionNote.Color = item.Color;
            // UnitId is checked before the cast to double below, because casting a null double?
            // would throw InvalidOperationException instead of this validation message.
            if (item.UnitId == null)
            {
                throw new ValidationException("物料[{0}]没有维护单位".L10nFormat(item.Code));
            }
            productionNote.UnitId = (double)item.UnitId;
            if (item.IsSample == true)
            {
                productionNote.IsSampleOrderNew = YesNo.Yes;
            }
            else
            {
                productionNote.IsSampleOrderNew = YesNo.No;
            }
            // SilkWeight is set only when MedianGramWeight parses as a decimal: "12.5" gives 12.5,
            // while "abc" or an empty value leaves SilkWeight at its default.
            decimal medianGramWeight = 0;
            if (!item.MedianGramWeight.IsNullOrEmpty())
            {
                if (decimal.TryParse(item.MedianGramWeight, out medianGramWeight))
                {
                    productionNote.SilkWeight = medianGramWeight;
                }
            }
            productionNote.Strand = item.RootQty;
            productionNote.ContractReview = YesNo.No;
            // ContractReview becomes Yes only if a SpecialContract has exactly the work order's
            // sale order number; an empty sale order number skips the query and leaves it No.
            if (!workOrder.SaleOrderNo.IsNullOrEmpty())
            {
                var contract = Query<SpecialContract>().Where(p => p.ContractNo == workOrder.SaleOrderNo).FirstOrDefault();
                if (contract != null)
                {
                    productionNote.ContractReview = YesNo.Yes;
                }
            }
            productionNote.GroupWeightReqs = 0M;

            productionNote.HasSpclContract = hasSpclContract;
            // This replaces the sale order number assigned earlier with the caller's joined
            // contract string; the ContractReview lookup above still used the work order's own
            // sale order number.
            productionNote.ContractNo = contractNoJoinStr;
            productionNote.CustShortName = customerShortNameJoinStr;
            productionNote.AllocateFactoryId = allocateFactory?.Id;
            productionNote.WeavingTypeNotMap = weavingTypeNotMap;
            // The colour master batch and demand factory are filled only when AppRuntime.InvOrg
            // equals 1010, and only from the machine row chosen above.
            if (AppRuntime.InvOrg == 1010)
            {
                productionNote.ColorMasterBatch = schedulingInfo?.ColorMaster;
                productionNote.DemandFactory = schedulingInfo?.ReqFactory?.Name;
            }

            // The note's Id must exist before the link row is built, because the link copies it
            // into ProductionNoteId; the New status marks it as a new entity for
            // RepositoryFactory.Save.
            productionNote.GenerateId();
            productionNote.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;

            var workOrderWork = new SilkWOProdNote();
            workOrderWork.GenerateId();
            // INDEX_ takes the link row's own generated Id, so the two always hold the same value.
            workOrderWork.INDEX_ = workOrderWork.Id;
            workOrderWork.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
            workOrderWork.WorkOrderId = workOrder.Id;
            workOrderWork.ProductionNoteId = productionNote.Id;
            // The note number is taken outside the transaction scope that saves the note.
            productionNote.No = ctl.GetProductionNoteNo();
            // Both saves and the work order update run in one scope; if anything throws before
            // db.Complete(), Complete is never called for this scope.
            using (var db = DbAccesserFactory.TransactionScope(BarcodeEntityDataProvider.ConnectionStringName))
            {
                RepositoryFactory.Save(productionNote);
                RepositoryFactory.Save(workOrderWork);
                // The flag is written by a direct update keyed on the work order's Id, so the
                // workOrder object passed in still holds its earlier IsCreatedNote value
                // afterwards.
                DB.Update<WorkOrder>()
                    .Set(p => p.IsCreatedNote, YesNo.Yes)
                    .Where(p => p.Id == workOrder.Id)
                    .Execute();
                db.Complete();
            }
        }

        //拈线、环锭纺纱
        public virtual void CreateTwistingRingSpinningNote(
            EntityList<SchedulingBase> schedulingList,
            WorkOrder workOrder,
            string contractNoJoinStr,
            string customerShortNameJoinStr,
            Enterprise allocateFactory,
            string weavingTypeNotMap,
            YesNo isMesh,
            DateTime now,
            SpclContractEnum hasSpclContract)
        {
            var ctl = AppRuntime.Service.Resolve<ProductionNoteController>();

            var productionNote = new ProductionNote();
            productionNote.ProductionType = ProductionType.Normal;
            productionNote.LoadingRelTag = true;
            productionNote.IsInventory = false;
            // Unlike the other two methods, this takes the first scheduling row whatever its
            // machine, and that row alone supplies the machine, ProcessId (null if the list is
            // empty), the process check for the remark, and the 1010-only fields.
            var schedulingInfo = schedulingList.FirstOrDefault();
            if (schedulingInfo != null)
            {
                productionNote.MachineId = schedulingInfo.WipResourceId;
            }
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (item == null)
            {
                throw new ValidationException("不存在Id[{0}]的物料。".L10nFormat(workOrder.ProductId));
            }

            productionNote.NoteType = ProdNoteType.Silk;
            productionNote.State = CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.New;
            productionNote.PreItemState = PrepareItemState.Wait;
            productionNote.IsMesh = isMesh;
            productionNote.StockQty = 0M;
            productionNote.FinishQty = 0M;
            productionNote.PassQty = 0M;
            productionNote.NgQty = 0M;
            productionNote.ContractNo = workOrder.SaleOrderNo;
            productionNote.Qty = workOrder.PlanQty;
            productionNote.ToBeProduceQty = workOrder.PlanQty;
            productionNote.PlanBeginDate = workOrder.PlanBeginDate;
            productionNote.PlanEndDate = workOrder.PlanEndDate;
            productionNote.ProcessId = schedulingInfo?.MesProcessId;
            if (item.UnitId == null)
            {
                throw new ValidationException("物料[{0}]没有维护单位".L10nFormat(item.Code));
            }
            productionNote.UnitId = (double)item.UnitId;
            productionNote.Color = item.Color;
            // The Ids of the given scheduling rows are matched against
            // AssociatedPlan.AssociatedId, and each matching plan's Scheduling is collected; these
            // associated rows, not the given ones, feed the weaving type and tufted factory below.
            var schIds = schedulingList.Select(p => p.Id).ToList();

            var schedulingListAsso = Query<AssociatedPlan>()
                     .Where(p => schIds.Contains(p.AssociatedId))
                     .ToList().Select(p => p.Scheduling).ToList();

            if (item.IsSample == true)
            {
                productionNote.IsSampleOrderNew = YesNo.Yes;
            }
            else
            {
                productionNote.IsSampleOrderNew = YesNo.No;
            }
            decimal medianGramWeight = 0;
            if (!item.MedianGramWeight.IsNullOrEmpty())
            {
                if (decimal.TryParse(item.MedianGramWeight, out medianGramWeight))
                {
                    productionNote.SilkWeight = medianGramWeight;
                }
            }
            productionNote.Strand = item.RootQty;
            // Distinct non-null SingleWeaving values are joined with "、", so A, B, A gives "A、B";
            // the caller's weavingTypeNotMap assigned further down replaces this value.
            var singleWeavingSchedulingList = schedulingListAsso.Where(p => p.SingleWeaving != null).ToList();
            if (singleWeavingSchedulingList.Any())
            {
                productionNote.WeavingTypeNotMap = string.Join("、", singleWeavingSchedulingList
                    .Select(p => p.SingleWeaving).Distinct().ToList());
            }

            //产品生产笔记生成传递生产调度的分配工厂信息带入产品笔记
            var scheduling = schedulingListAsso.Where(p => p.AllocateFactory != null).FirstOrDefault();
            // The first associated scheduling row with an AllocateFactory is used as a filter on
            // sew-factory enterprises (first page of 20), and the first result's Id becomes
            // TuftedFactoryId; no match leaves it null.
            if (scheduling != null)
            {
                var paging = new PagingInfo
                {
                    PageNumber = 1,
                    PageSize = 20
                };
                var factoryList = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(EnterpriseType.SewFactory, paging
                    , scheduling.AllocateFactory);
                productionNote.TuftedFactoryId = factoryList.FirstOrDefault()?.Id;
            }

            productionNote.HasSpclContract = hasSpclContract;
            productionNote.IsWaterControl = YesNo.No;
            productionNote.ContractNo = contractNoJoinStr;
            productionNote.CustShortName = customerShortNameJoinStr;
            productionNote.AllocateFactoryId = allocateFactory?.Id;
            productionNote.WeavingTypeNotMap = weavingTypeNotMap;
            if(AppRuntime.InvOrg ==1010)
            {
                productionNote.ColorMasterBatch = schedulingInfo?.ColorMaster;
                productionNote.DemandFactory = schedulingInfo?.ReqFactory?.Name;
            }

            productionNote.GenerateId();
            productionNote.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;

            var workOrderWork = new SilkWOProdNote();
            workOrderWork.GenerateId();
            workOrderWork.INDEX_ = workOrderWork.Id;
            workOrderWork.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
            workOrderWork.WorkOrderId = workOrder.Id;
            workOrderWork.ProductionNoteId = productionNote.Id;
            productionNote.No = ctl.GetProductionNoteNo();
            // AppointBatch is set to true only by this method among the three.
            productionNote.AppointBatch = true;
            using (var db = DbAccesserFactory.TransactionScope(BarcodeEntityDataProvider.ConnectionStringName))
            {
                // For ring spinning or twisting processes, the factory remark for the work order
                // is fetched inside the scope and assigned before the note is saved, so it is
                // stored with the note.
                if (schedulingInfo?.MesProcess?.PrimaryName == ProcessNameEnum.RingSpinning || schedulingInfo?.MesProcess?.PrimaryName == ProcessNameEnum.Twist)
                {
                    string remark = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingFactoryRemarks(workOrder.Id);
                    productionNote.Remark = remark;
                }

                RepositoryFactory.Save(productionNote);
                RepositoryFactory.Save(workOrderWork);
                DB.Update<WorkOrder>()
                    .Set(p => p.IsCreatedNote, YesNo.Yes)
                    .Where(p => p.Id == workOrder.Id)
                    .Execute();
                db.Complete();
            }
        }

        //产品制造通知单生成
        public virtual void CreateCommonProcessNote(
            EntityList<SchedulingBase> schedulingList,
            WorkOrder workOrder,
            string contractNoJoinStr,
            string customerShortNameJoinStr,
            Enterprise allocateFactory,
            string weavingTypeNotMap,
            YesNo isMesh,
            DateTime now,
            SpclContractEnum hasSpclContract)
        {
            // If any scheduling row is marked Twisting or RingSpinning, the method returns without
            // creating a note, link row or work order update, and the caller gets no signal.
            if (schedulingList.Any(p => p.Process == SchedulingProcess.Twisting || p.Process == SchedulingProcess.RingSpinning))
            {
                //不需要调用该方法
                return;
            }
            // It also returns silently when no row has a positive MesProcessId, so a note is
            // created only when some row carries a process id.
            var schedulingProcess = schedulingList.Where(p => p.MesProcessId > 0D).FirstOrDefault();
            if (schedulingProcess == null)
            {
                return;
            }

            var ctl = AppRuntime.Service.Resolve<ProductionNoteController>();

            var productionNote = new ProductionNote();
            productionNote.ProductionType = ProductionType.Normal;
            productionNote.LoadingRelTag = true;
            productionNote.IsInventory = false;
            productionNote.IsMesh = isMesh;
            // 工序：从排产记录的工序字段读取
            var mesProcess = schedulingProcess.MesProcess;

            var schedulingInfo = schedulingList.Where(p => p.Machine != null && p.Machine != "").FirstOrDefault();

            if (schedulingInfo != null)
            {
                productionNote.MachineId = schedulingInfo.WipResourceId;
            }
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
            if (item == null)
            {
                // Unlike the other two methods, this message also carries the work order number,
                // which helps when many work orders are processed in one pass.
                throw new ValidationException("工单号{1}不存在Id[{0}]的物料。".L10nFormat(workOrder.ProductId, workOrder.No));
            }
            productionNote.NoteType = ProdNoteType.Silk;
            productionNote.State = CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.New;
            productionNote.PreItemState = PrepareItemState.Wait;
            productionNote.StockQty = 0M;

            productionNote.FinishQty = 0M;
            productionNote.PassQty = 0M;
            productionNote.NgQty = 0M;
            productionNote.ContractNo = workOrder.SaleOrderNo;
            productionNote.Qty = workOrder.PlanQty;
            productionNote.ToBeProduceQty = workOrder.PlanQty;
            productionNote.ReleaserId = null;
            productionNote.ReleaseDate = null;
            productionNote.PlanBeginDate = workOrder.PlanBeginDate;
            productionNote.PlanEndDate = workOrder.PlanEndDate;
            productionNote.ProcessId = mesProcess.Id;
            if (item.UnitId == null)
            {
                throw new ValidationException("物料[{0}]没有维护单位".L10nFormat(item.Code));
            }
            productionNote.UnitId = (double)item.UnitId;
            productionNote.Color = item.Color;

            if (item.IsSample == true)
            {
                productionNote.IsSampleOrderNew = YesNo.Yes;
            }
            else
            {
                productionNote.IsSampleOrderNew = YesNo.No;
            }
            decimal medianGramWeight = 0;
            if (!item.MedianGramWeight.IsNullOrEmpty())
            {
                if (decimal.TryParse(item.MedianGramWeight, out medianGramWeight))
                {
                    productionNote.SilkWeight = medianGramWeight;
                }
            }
            productionNote.Strand = item.RootQty;
            productionNote.ContractReview = YesNo.No;
            if (!workOrder.SaleOrderNo.IsNullOrEmpty())
            {
                var contract = Query<SpecialContract>().Where(p => p.ContractNo == workOrder.SaleOrderNo).FirstOrDefault();
                if (contract != null)
                {
                    productionNote.ContractReview = YesNo.Yes;
                }
            }
            productionNote.HasSpclContract = hasSpclContract;
            productionNote.ContractNo = contractNoJoinStr;
            productionNote.CustShortName = customerShortNameJoinStr;
            productionNote.AllocateFactoryId = allocateFactory?.Id;
            productionNote.WeavingTypeNotMap = weavingTypeNotMap;
            if (AppRuntime.InvOrg == 1010)
            {
                productionNote.ColorMasterBatch = schedulingInfo?.ColorMaster;
                productionNote.DemandFactory = schedulingInfo?.ReqFactory?.Name;
            }

            productionNote.GenerateId();
            productionNote.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;

            var workOrderWork = new SilkWOProdNote();
            workOrderWork.GenerateId();
            workOrderWork.INDEX_ = workOrderWork.Id;
            workOrderWork.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
            workOrderWork.WorkOrderId = workOrder.Id;
            workOrderWork.ProductionNoteId = productionNote.Id;
            productionNote.No = ctl.GetProductionNoteNo();
            using (var db = DbAccesserFactory.TransactionScope(BarcodeEntityDataProvider.ConnectionStringName))
            {
                // This checks the process record's PrimaryName, a different field from the
                // SchedulingProcess value tested at the top, so the remark branch can still run
                // here.
                if (mesProcess?.PrimaryName == ProcessNameEnum.RingSpinning || mesProcess?.PrimaryName == ProcessNameEnum.Twist)
                {
                    string remark = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingFactoryRemarks(workOrder.Id);
                    productionNote.Remark = remark;
                }
                RepositoryFactory.Save(productionNote);
                RepositoryFactory.Save(workOrderWork);
                DB.Update<WorkOrder>()
                   .Set(p => p.IsCreatedNote, YesNo.Yes)
                   .Where(p => p.Id == workOrder.Id)
                   .Execute();
                db.Complete();
            }
        }

        /// <summary>获取产品笔记模拟数据(拆分团数、开始团数、每团重量、制造通知单号）</summary>
        public virtual ProductionNoteData GetProductionNoteData(decimal singleGroupWeightLimit, decimal planQty, decimal silkWeight, decimal groupQtyStd)
        {
            var productionNoteData = new ProductionNoteData();
            // groupQtyStd is a divisor in the loop below, so zero is rejected up front with a
            // validation error rather than a division by zero.
            if (groupQtyStd == 0)
                throw new ValidationException("团数基准不能为零".L10N());
            ProductionNoteController productionNoteController = AppRuntime.Service.Resolve<ProductionNoteController>();
            // The configuration supplies three values: a standard value that picks the limit, and
            // a small and a big upper limit per group.
            var config = productionNoteController.GetSingleGroupWeightConfigValue();
            decimal standaerdValue = config.StandardValue;
            decimal upperLimitValue = config.SmallUpperLimit;
            decimal upperLimitValueBig = config.BigUpperLimit;
            // The incoming limit only selects which configured limit applies: above the standard
            // value it becomes the big upper limit, and equal or below it becomes the small one.
            singleGroupWeightLimit = singleGroupWeightLimit > standaerdValue ? upperLimitValueBig : upperLimitValue;
            decimal groupWeightReqs = 0;
            decimal groupQty = 0;
            // A fixed 80 is subtracted from planQty before it is divided among the groups.
            decimal rowLeftWeight = 80;
            // Group count rises by one until the per-group weight fits the limit; with planQty
            // 1000, groupQtyStd 2 and a limit of 150, it gives 460, 230, 153.33, then 115,
            // stopping at groupQty 4. The loop body runs at least once, so groupQty is never below
            // 1, and planQty of 80 or less stops at once with a zero or negative weight.
            do
            {
                groupQty += 1;
                groupWeightReqs = (planQty - rowLeftWeight) / (Math.Round(groupQty * (groupQtyStd), 3));
            }
            while (groupWeightReqs > singleGroupWeightLimit);
            // With the example above, StubbleQty is 4, GroupQty is 2 × 4 = 8 and GroupWeightReqs
            // is 115.
            productionNoteData.StubbleQty = groupQty;
            productionNoteData.GroupQty = groupQtyStd * groupQty;
            // IngotLength is the per-group weight times 10,000,000 divided by silkWeight, rounded
            // to a whole number: 115 with silkWeight 5000 gives 230000. A silkWeight of zero
            // throws DivideByZeroException.
            productionNoteData.IngotLength = Math.Round((groupWeightReqs) * 10000000 / silkWeight, 0);
            productionNoteData.GroupWeightReqs = groupWeightReqs;
            return productionNoteData;
        }

        /// <summary>上机制单计算机玻色通知单制造批号</summary>
        public virtual string GetProductionNoteProductBatch(double itemId, DateTime now)
        {
            string productBatch = "";
            // The window starts at midnight on the first day of now's month: a now on day 15 at
            // 10:30 moves back 14 days and drops its time of day. It ends at now itself, so notes
            // created later that day are not counted.
            DateTime beginTime = now.Date.AddDays(1 - now.Day);
            DateTime endTime = now;
            // Counts only the silk notes created for this item from the first day of the month up to `now`. The next
            // number is that count plus one. The count and the later save are separate steps, so
            // two notes made at the same moment can get the same number.
            EntityList<ProductionNote> productionNotes = this.Query<ProductionNote>()
                   .Join<SilkWOProdNote>((x, y) => x.Id == y.ProductionNoteId)
                   .Join<SilkWOProdNote, SilkWorkOrder>((y, z) => y.WorkOrderId == z.Id && z.ProductId == itemId)
                   .Where(p => p.NoteType == ProdNoteType.Silk && p.CreateDate >= beginTime && p.CreateDate <= endTime)
                    .ToList();
            // The month's sequence is the number of matching notes plus one, so the first note of
            // a month for an item gets sequence 1.
            var count = productionNotes.Count;
            count++;
            // The batch number is "G", then the two-digit year, then the two-digit month, then the
            // month's sequence padded to three digits. Example: the third note of the month in March
            // 2024 gives G2403003. The year is not zero-padded, so years ending 00–09 give a
            // single digit, and sequences above 999 grow longer than three digits.
            productBatch = "G{0}{1}{2}".FormatArgs(now.Year % 100, now.Month.ToString().PadLeft(2, '0'), count.ToString().PadLeft(3, '0'));
            return productBatch;
        }
    }
}
