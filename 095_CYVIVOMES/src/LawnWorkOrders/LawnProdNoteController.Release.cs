/*
 * Releases a batch of production notices in two phases. It first checks that every notice is
 * ToBeSend and that no tufting schedule for it is in a blocking bill state. A first transaction
 * then copies the latest validated machine onto tufting notices and their volumes. After
 * reloading, it requires a machine on each notice and a work order detail for each volume of
 * non-sample notices. A second transaction releases rework work orders, generates dispatch tasks,
 * creates next-process notices, marks each notice sent and builds work-share and material plans.
 * The database timestamp, the notice list and the work order detail list are shared across these
 * steps.
 */
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Defects.Defects;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.Events;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 草坪生产通知单控制器
    /// </summary>
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        #region 下发
        /// <summary>
        /// 下发生产通知单
        /// </summary>
        /// <param name="ids"></param>
        public virtual void Release(List<double> ids)
        {
            // The database time is read once, so every release date and next-notice signing time
            // in the batch carries the same stamp.
            DateTime dbDateTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();
            //确保下发的生产通知单都是【待下发】的状态
            var list = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (list == null || list.Count < 0)
                throw new ValidationException("没有查询到生产通知单".L10N());

            // A single notice in any other state aborts the whole batch, and all offending numbers
            // are reported joined by commas, for example "A1,A3".
            var notOkList = list.Where(p => p.State != ProdNoteState.ToBeSend).ToList();
            if (notOkList.Count > 0)
            {
                var noStr = string.Join(",", notOkList.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】不是【待下发】状态，不能下发".L10nFormat(noStr));
            }

            // These are the bill states that block release; a tufting schedule in any one of them
            // stops the entire batch before anything is written.
            List<BillState> BillStateList = new List<BillState>();
            BillStateList.Add(BillState.Normal);
            BillStateList.Add(BillState.OrderCancel);
            BillStateList.Add(BillState.Cancelled);
            foreach (var note in list)
            {
                // Sample notices are matched to schedules by the notice's own number, while other
                // notices are matched through their linked lawn work orders against the schedule's
                // order number.
                if (note.IsSampleOrderNew == YesNo.Yes)
                {
                    var scheduleBases = this.Query<SchedulingBase>()
                           .Where(p => p.Process == SchedulingProcess.Tufting
                                 && BillStateList.Contains(p.BillState) && p.No == note.No).ToList();

                    if (scheduleBases != null && scheduleBases.Count > 0)
                    {
                        throw new ValidationException("订单为等通知、订单取消、排产取消状态时不能下发机台生产".L10N());
                    }
                }
                else
                {
                    // Collects the numbers of the lawn work orders linked to this notice;
                    // duplicates are removed before the numbers are used as the schedule filter.
                    var workOrdernosList = this.Query<LawnWOProdNote>()
                        .Where(p => p.ProductionNoteId == note.Id).Select(p => new
                        {
                            WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                            PRODUCTION_NOTE_ID = p.ProductionNoteId
                        }).ToList();
                    var workOrderNoList = workOrdernosList.Select(p => p.WorkOrderNoView).Distinct().ToList();

                    var scheduleBases = this.Query<SchedulingBase>()
                           .Where(p => p.Process == SchedulingProcess.Tufting
                                  && BillStateList.Contains(p.BillState) && workOrderNoList.Contains(p.OrderNo)).ToList();

                    if (scheduleBases != null && scheduleBases.Count > 0)
                    {
                        throw new ValidationException("订单为等通知、订单取消、排产取消状态时不能下发机台生产".L10N());
                    }
                }
            }

            // This transaction only reassigns machines and commits on its own, so its updates stay
            // in place even if a later check in this method throws.
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                foreach (var dbNote in list)
                {
                    if (dbNote.PrimaryName == ProcessNameEnum.Tufting)//簇绒报表，下发前先自动进行机台分配
                    {
                        // Rework notices whose grass volume type is ReWorkSt or ReWorkTeeth keep
                        // their current machine and are not reassigned automatically.
                        if (dbNote.ProductionType == ProductionDesigns.ProductionType.Rework && (dbNote.GrassVolumeType == Items.Items.Enums.GrassVolumeType.ReWorkSt || dbNote.GrassVolumeType == Items.Items.Enums.GrassVolumeType.ReWorkTeeth))
                        {
                            continue;
                        }
                        else
                        {
                            // The machine comes from the latest scheduling validation, and the
                            // notice and its volumes are rewritten only when that result reports
                            // IsChanged.
                            var latestSchedulingValidateMachine = AppRuntime.Service.Resolve<ProductionNoteController>().GetLatestSchedulingValidateMachine(dbNote.Id);
                            if (latestSchedulingValidateMachine != null && latestSchedulingValidateMachine.IsChanged)
                            {
                                DB.Update<ProductionNote>().Where(p => p.Id == dbNote.Id)
                                                            .Set(p => p.MachineId, latestSchedulingValidateMachine.MachineId)
                                                            .Set(p => p.PlanBeginDate, latestSchedulingValidateMachine.PlanBeginDate)
                                                            .Set(p => p.PlanEndDate, latestSchedulingValidateMachine.PlanEndDate)
                                                            .Set(p => p.SortIndex, latestSchedulingValidateMachine.SortIndex)
                                                                .Set(p => p.OverProductionNo, latestSchedulingValidateMachine.OverProductionNo)
                                                            .Execute();

                                //把生产通知单中规格对应的机台也更改过来

                                List<double?> VolumeIds = new List<double?>();
                                var noteVolumeRow = this.Query<ProductNoteVolume>().Where(n => n.ProdNoteId == dbNote.Id).ToList();
                                if (noteVolumeRow.Count > 0)
                                {
                                    // Keeps ReleaseMachineId on the note volumes in step with the
                                    // notice's new machine, and then TuftingMachineId on the
                                    // matching VolumeNoSortie rows.
                                    DB.Update<ProductNoteVolume>().Where(p => p.ProdNoteId == dbNote.Id).Set(p => p.ReleaseMachineId, latestSchedulingValidateMachine.MachineId).Execute();
                                    VolumeIds = noteVolumeRow.Select(p => p.ProductionVolumeId).ToList();
                                    // The VolumeNoSortie update runs once for each subset of
                                    // volume ids that SplitDataExecute hands in as splitIds.
                                    VolumeIds.SplitDataExecute(splitIds =>
                                    {
                                        DB.Update<VolumeNoSortie>().Where(p => splitIds.Contains((p.VolumeId))).Set(p => p.TuftingMachineId, latestSchedulingValidateMachine.MachineId).Execute();
                                    });
                                }
                            }
                        }
                    }
                }
                tran.Complete();
            }

            // The notices are reloaded so that the machine, plan dates and sort index written by
            // the direct updates above are seen by the checks that follow.
            list = this.Query<ProductionNote>()
                       .Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (list == null || list.Count < 0)
                throw new ValidationException("没有查询到生产通知单".L10N());

            notOkList = list.Where(p => p.State != ProdNoteState.ToBeSend).ToList();
            if (notOkList.Count > 0)
            {
                var noStr = string.Join(",", notOkList.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】不是【待下发】状态，不能下发".L10nFormat(noStr));
            }
            // A null or non-positive MachineId counts as having no machine.
            var noMachinelist = list.Where(p => p.MachineId == null || p.MachineId <= 0).ToList();
            if (noMachinelist.Count > 0)
            {
                var noStr = string.Join(",", noMachinelist.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】没有【机台号】，不能下发".L10nFormat(noStr));
            }


            List<double> workOrderIds = new List<double>();
            var prdWorkOrderDtlList = new EntityList<ProductionWorkOrderDtl>();

            // Only non-sample notices, where a null flag also counts as non-sample, take part in
            // the work order lookup and the dispatch-task generation.
            var newList = list.Where(p => p.IsSampleOrderNew == YesNo.No || p.IsSampleOrderNew == null).ToList();
            var productNoteList = newList.SelectMany(p => p.VolumeList).ToList();

            var productionVolumeIdList = newList.SelectMany(p => p.VolumeList.Select(x => (double)x.ProductionVolumeId)).ToList();

            // SplitContains queries the details in subsets of the volume ids and returns the
            // results as one EntityList.
            prdWorkOrderDtlList = productionVolumeIdList.SplitContains(tmpPrdVolumeIds =>
            {
                return this.Query<ProductionWorkOrderDtl>()
                           .Where(p => tmpPrdVolumeIds.Contains(p.ProductionVolumeId))
                           .ToList();
            });
            var vidList = prdWorkOrderDtlList.Select(p => p.ProductionVolumeId).Distinct().ToList();
            // These are volume ids with no work order detail. For example, volumes 11, 12 and 13
            // with details only for 11 and 13 leave 12, and the number of the notice that owns 12
            // is reported.
            var diffProdVolIds = productionVolumeIdList.Except(vidList);

            if (diffProdVolIds.Count() > 0)
            {
                var noNos = newList.SelectMany(p => p.VolumeList.Where(x => diffProdVolIds.Contains((double)x.ProductionVolumeId)))
                    .Select(p => p.ProdNote.No).Distinct().ToList();
                throw new ValidationException("生产通知单[{0}]找不到工单。".L10nFormat(string.Join(",", noNos)));//之前先校验有没有工单
            }

            // Distinct work order ids are taken here, so each work order gets one dispatch-task
            // generation no matmatter how many notices share it.
            workOrderIds = prdWorkOrderDtlList.Select(p => p.WorkOrderId).Distinct().ToList();

            //开启事务
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The rework filter on the fixed process code runs over the whole batch, sample
                // notices included. The work orders behind those volumes are released through
                // OrderReleaseAll before any dispatch tasks are generated.
                var arg = list.Where(p => p.Process.Code == "BJ" && p.ProductionType == ProductionType.Rework).ToList();
                if (arg != null && arg.Count > 0)
                {
                    List<double> prodVolIdsBOM = arg.SelectMany(p => p.VolumeList.Select(x => (double)x.ProductionVolumeId)).ToList();
                    EntityList<ProductionWorkOrderDtl> ZENNOTIAProductVolumeBomList = new EntityList<ProductionWorkOrderDtl>();
                    ZENNOTIAProductVolumeBomList = prodVolIdsBOM.SplitContains(tmpPrdVolumeIds =>
                    {
                        return this.Query<ProductionWorkOrderDtl>()
                                   .Where(p => tmpPrdVolumeIds.Contains(p.ProductionVolumeId))
                                   .ToList();
                    });
                    List<double> bomIdss = new List<double>();
                    bomIdss = ZENNOTIAProductVolumeBomList.Select(p => p.WorkOrderId).Distinct().ToList();

                    AppRuntime.Service.Resolve<WorkOrderController>().OrderReleaseAll(bomIdss);
                }
                // These work order ids come only from the non-sample notices gathered above.
                foreach (double item in workOrderIds)//下发工单
                {
                    AppRuntime.Service.Resolve<IGenerateDispatchTask>().GenerateDispatchTask(item);
                }
                foreach (ProductionNote note in list)
                {
                    if (!note.MachineId.HasValue || note.MachineId <= 0)
                        throw new ValidationException("生产通知单[{0}]没有选择【机台号】".L10nFormat(note.No));

                    CYVIVO.Tech.Processs.Process process = null;
                    // Pattern-grass notices get no next-process notice. Sample notices always move
                    // on to the back-glue process, and all other notices move on to whatever
                    // GetNextProcess returns.
                    if (!note.IsPatternGrass)
                    {
                        if (note.IsSampleOrderNew == YesNo.Yes)
                        {
                            var pdController = AppRuntime.Service.Resolve<ProductionDesignController>();
                            process = pdController.GetBackGlueProcess();
                        }
                        else
                        {
                            process = GetNextProcess(note);
                        }
                        //生成下工序通知单
                        if (process != null)
                        {
                            bool isCreateNextNote = true;
                            // Only when the next process is adhesive is an existing notice with
                            // the same number and process looked for; for any other process a new
                            // copy is always made.
                            if (process.PrimaryName == ProcessNameEnum.Adhesive)
                            {
                                var next = this.Query<ProductionNote>().Where(p => p.No == note.No && p.ProcessId == process.Id).FirstOrDefault();
                                if (next != null)
                                {
                                    //已经存在下一工序不创建
                                    isCreateNextNote = false;
                                }
                            }
                            if (isCreateNextNote)
                            {
                                // The copy keeps the source notice's data but drops the machine
                                // and zeroes the stock, starts in the New states, and points back
                                // to the source through PrevProductionNoteId.
                                var nextNote = Copy(note);
                                nextNote.IsTufting = false;
                                nextNote.Process = process;
                                nextNote.ProcessId = process.Id;
                                nextNote.IsAdhesive = process.PrimaryName == ProcessNameEnum.Adhesive;
                                nextNote.PrevProductionNoteId = note.Id;

                                nextNote.SpecialContract = note.SpecialContract;
                                nextNote.MachineId = null;
                                nextNote.StockQty = decimal.Zero;
                                nextNote.ProductionType = note.ProductionType;

                                // Only adhesive notices that carry a delivery date are placed on
                                // top; all others are explicitly not on top.
                                if (process.PrimaryName == ProcessNameEnum.Adhesive && nextNote.DeliveryDate != null)
                                {
                                    nextNote.IsTop = true;
                                }
                                else
                                {
                                    nextNote.IsTop = false;
                                }
                                nextNote.SigningTime = dbDateTime;

                                // The volume machines are cleared so the next process can assign
                                // its own.
                                foreach (var pnoteVolume in nextNote.VolumeList)
                                {
                                    pnoteVolume.MachineId = null;
                                    pnoteVolume.ReleaseMachineId = null;
                                }
                                // 将【拼幅】赋值给下道工序拼幅
                                var widths = note.VolumeList.Select(p => p.Width).Distinct().ToList();
                                List<string> Widths = new List<string>();
                                foreach (var item in widths)
                                {
                                    // The "0.#####" format keeps up to five decimals and drops
                                    // trailing zeros, so two widths that round to the same text
                                    // collapse into one entry in the Distinct below. For example,
                                    // 2.000001 and 2.000004 both become "2".
                                    var wit = item.ToString("0.#####");
                                    Widths.Add(wit);
                                }
                                Widths = Widths.Distinct().ToList();
                                nextNote.JoinWidths = string.Join(",", Widths);


                                nextNote.SubmitState = ProdNoteSubmitState.New;
                                nextNote.State = ProdNoteState.New;
                                // The new notice is saved first so that its Id exists for the
                                // work-order link rows and for the back reference set on the
                                // source notice.
                                RepositoryFactory.Save(nextNote);
                                //插入【生产通知单-工单】数据
                                CreateWoProdNotes(note, nextNote);


                                note.NextProductionNodeId = nextNote.Id;
                            }
                        }
                    }

                    //修改为【已下发】
                    note.ReleaserId = AppRuntime.IdentityId;
                    // The release date uses the same database time as the signing time of the next
                    // notices.
                    note.ReleaseDate = dbDateTime;
                    note.State = ProdNoteState.Sended;
                    // The source notice is saved as Sended whether or not a next-process notice
                    // was created.
                    RepositoryFactory.Save(note);

                    //【非样品生产通知单】和【非草坪带纹生产通知单】生成工时分摊表
                    if ((note.IsSampleOrderNew == YesNo.No || note.IsSampleOrderNew == null) && !note.IsPatternGrass)
                    {
                        // Work-share rows are created only for tufting notices, but the material
                        // plan below is built for every non-sample, non-pattern notice.
                        if (note.PrimaryName == ProcessNameEnum.Tufting)//只有簇绒的时候才生成工时分摊
                        {
                            CreateWorkShare(note);
                        }

                        //生成物料投料计划
                        AppRuntime.Service.Resolve<MaterialStockPlanController>().CreateMaterialStockPlan(note, prdWorkOrderDtlList.ToList());
                    }

                }

                // Any exception thrown earlier in this block leaves the scope uncompleted, so none
                // of the second phase's writes are committed.
                tran.Complete();
            }
        }
        #endregion
    }
}
