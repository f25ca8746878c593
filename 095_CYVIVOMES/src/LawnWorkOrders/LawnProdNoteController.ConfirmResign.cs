/*
 * Handles two state changes of a lawn production note: confirming a planned note as finished, and
 * moving a finished note back into re-signing. ProdNoteAuditFinish re-reads the note, checks its
 * state, special contract review and required fields, and resolves the machine. Inside one MES
 * transaction it marks the note finished, may create a workshop copy, and copies scheduling data
 * onto every note in noteIdlist. Only after that transaction does it build UpSchedulingData
 * records and send them through IUpLoadInterfaseOA. Resign checks the stored state and, in its own
 * transaction, flags the note as re-signing and, for non-sample notes, asks
 * ProductionNoteController to update batch data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.Services;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionDesigns.Configs;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.EventMessages.MES;
using CYVIVO.Resources.WipResources;
using CYVIVO.Log;
using CYVIVO.Items.Items.Enums;
using CYVIVO.EventMessages.MES.LawnProdNotes;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// 计划签单-草坪确认
        /// </summary>
        public virtual void ProdNoteAuditFinish(ProductionNote note)
        {
            // 要回传给EBS的通知单集合，主要是因为内部订单会产生新的品种替代单
            List<double> noteIdlist = new List<double> { note.Id };
            // Read from the caller's object before the database copy is loaded, and used for every
            // sample/non-sample decision in the validation and transaction blocks below.
            var isSampleOrder = note.IsSampleOrderNew;
            // 重取一下数据库里的值，以免出现UI驱动混乱的情况
            ProductionNote newestNote = this.GetById<ProductionNote>(note.Id);
            // The rest of the method works on the caller's note; the database copy is used only
            // for the checks that follow.
            if (newestNote == null)
                throw new ValidationException("没有找到Id是{0}的通知单".L10nFormat(note.Id));
            // Concurrency guard: if the stored submit state differs from the one the caller
            // loaded, the user acted on stale data and must refresh.
            if (note.SubmitState != newestNote.SubmitState)
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(newestNote.SubmitState.ToLabel()));
            // Only a note in ToBeFinished can be confirmed, so confirming the same note twice
            // fails here the second time.
            if (newestNote.SubmitState != ProdNoteSubmitState.ToBeFinished)
                throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【签单完成】".L10nFormat(newestNote.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeFinished.ToLabel()));
            // When a special contract review exists, both the plan comments and the R&D feedback
            // must be filled in. Both a null value and an empty string are rejected here.
            if (newestNote.HasSpclContract == SpclContractEnum.Has)
            {
                // Looks the review up by the caller's note Id; a missing review is rejected rather
                // than skipped.
                SpecialContract specialContract = AppRuntime.Service.Resolve<LawnProdNoteController>().GetSpecialContract(note.Id, "0");
                if (specialContract == null)
                {
                    throw new ValidationException("获取特殊合同评审信息失败，请先查看特殊合同评审".L10N());
                }
                if (string.IsNullOrEmpty(specialContract.PlanComments))
                {
                    throw new ValidationException("特殊合同评审计划意见为空，不可签单完成".L10N());
                }
                if (string.IsNullOrEmpty(specialContract.RdFeedback))
                {
                    throw new ValidationException("特殊合同评审研发审批意见为空，不可签单完成".L10N());
                }
            }
            // Both a null IsSampleOrderNew and NO count as non-sample here, so these field checks
            // apply to them.
            if (isSampleOrder != YesNo.YES)
            {
                if (note.ProductionType == ProductionType.Normal)
                {
                    // Flip carpet and lawn tech are required only for non-sample notes of Normal
                    // production type; rework notes skip these checks.
                    if (!note.FlipCarpetType.HasValue)
                        throw new ValidationException("【生产要求】页签中【翻毯】不能为空".L10N());
                    if (string.IsNullOrEmpty(note.LawnTech))
                        throw new ValidationException("【生产要求】页签中【草坪工艺】不能为空".L10N());
                }
            }
            // For rework of QB or SPR volumes the machine comes from scheduling: note volumes lead
            // to work order detail rows, then to distinct work orders, then to their numbers,
            // which are passed to GetSchedulingMachine.
            if (note.ProductionType == ProductionType.Rework && (note.GrassVolumeType == GrassVolumeType.QB || note.GrassVolumeType == GrassVolumeType.SPR))
            {
                EntityList<ProductNoteVolume> drl = Query<ProductNoteVolume>().Where(n => n.ProdNoteId == note.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
                List<double?> prodVolIdList = drl.Select(p => p.ProductionVolumeId).ToList();
                EntityList<ProductionWorkOrderDtl> pwList = Query<ProductionWorkOrderDtl>().Where(n => prodVolIdList.Contains(n.ProductionVolumeId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                List<double> woIdList = pwList.Select(p => p.WorkOrderId).Distinct().ToList();
                EntityList<WorkOrder> worklist = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderList(woIdList);
                List<string> nolist = worklist.Select(p => p.No).Distinct().ToList();
                WipResource wip = AppRuntime.Service.Resolve<ProductionDesignController>().GetSchedulingMachine(nolist);
                // The machine is overwritten only when scheduling returns one; if it returns null
                // the note keeps its current MachineId, and this branch never requires a machine.
                if (wip != null && note.MachineId != wip.Id)
                {
                    note.MachineId = wip.Id;
                }
            }
            else
            {
                // Sample notes look up the machine, quantity and sample model by the note number;
                // non-sample notes keep the values already on the note.
                if (isSampleOrder == YesNo.YES)
                {
                    //小样通知单查询机台
                    WipResource wip = AppRuntime.Service.Resolve<ProductionDesignController>().GetSchedulingMachineByNo(note.No);
                    if (wip != null && note.MachineId != wip.Id)
                    {
                        note.MachineId = wip.Id;
                    }

                    SchedulingBase pd = AppRuntime.Service.Resolve<ProductionDesignController>().GetSchedulingByNo(note.No);
                    if (pd != null)
                    {
                        note.Qty = pd.Qty;
                        note.SpecialRequirement = pd.SampleModel;
                    }
                }
                // Every note outside the rework QB/SPR case must end up with a machine, whether
                // the sample lookup above set it or not.
                if (!note.MachineId.HasValue)
                    throw new ValidationException("【机台号】不能为空".L10N());
            }

            ProductionDesignController pdControll = AppRuntime.Service.Resolve<ProductionDesignController>();
            BillGenerationConfigValue config = pdControll.GetBillGenConfig();
            // Taken from the database clock before the transaction opens and used only as the
            // copy's SigningTime; AuditFinishDate gets a second database read inside the
            // transaction.
            DateTime nowTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();

            using (SingleTransactionScope tsTrans = DbAccesserFactory.TransactionScope("MES"))
            {
                // The finished state and finish date are saved first, so the copy made below
                // starts from a note that is already finished.
                note.SubmitState = ProdNoteSubmitState.Finished;
                DateTime dbTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();
                note.AuditFinishDate = dbTime;
                RepositoryFactory.Save(note);

                // 检查草坪是否有自销通知单，如果有则在自销车间代生成一张自销通知单
                if (note.NoteType == ProdNoteType.LawnFactory)
                {
                    // The copy's state is reset to New below so it goes through its own workflow,
                    // and its SourceId points back to this note.
                    ProductionNote shopProdNote = Copy(note);
                    shopProdNote.NoteType = ProdNoteType.LawnWorkShop;
                    shopProdNote.SourceId = note.Id;
                    shopProdNote.ProcessId = config.ProcessId;
                    // IsTufting is true only when the configured process's primary name is
                    // LawnWorkShop; for rework notes both the process and this flag are replaced
                    // from the rework settings just below.
                    shopProdNote.IsTufting = config.Process.PrimaryName == ProcessNameEnum.LawnWorkShop;
                    shopProdNote.MachineId = note.MachineId;
                    shopProdNote.IsTop = false;
                    shopProdNote.SigningTime = nowTime;
                    shopProdNote.SubmitState = ProdNoteSubmitState.New;
                    shopProdNote.State = ProdNoteState.New;
                    // 生产要求中部分页签改为由添加量决定，草坪工艺、植绒工艺改为不带出
                    shopProdNote.LoadingRelTag = false;
                    shopProdNote.Remark = "此为临时方案，仅适用于期初库存，待库存消耗完毕后需重新注释";
                    if (note.ProductionType == ProductionType.Rework)
                    {
                        shopProdNote.ProcessId = config.ReworkProcessId;
                        shopProdNote.IsTufting = config.ReworkProcess.PrimaryName == ProcessNameEnum.ReworkWorkShop;
                    }
                    // Every volume on the copy is locked with the Lawn lock type, tying those
                    // volumes to this lawn note.
                    shopProdNote.VolumeList.ForEach(n =>
                    {
                        n.Additional.IsLocked = true;
                        n.Additional.LockType = ProdNoteLockType.Lawn;
                    });
                    RepositoryFactory.Save(shopProdNote);
                    // Adding the copy's Id means the scheduling updates further down change the
                    // original note and the workshop copy together.
                    noteIdlist.Add(shopProdNote.Id);

                    // Work order links and the volume update run only for non-sample notes; a null
                    // flag counts as non-sample.
                    if (isSampleOrder == YesNo.NO || isSampleOrder == null)
                    {
                        CreateWoProdNotes(note, shopProdNote);
                        // 把所有是自销的卷的状态置为[待定机]
                        List<double?> idList = shopProdNote.VolumeList.Select(p => p.ProductionVolumeId).Distinct().ToList();
                        // Volume Ids are sent in chunks of at most 1000 per update statement; for
                        // example 2500 Ids give three statements of 1000, 1000 and 500.
                        idList.SplitDataExecute(splitIds =>
                        {
                            DB.Update<ProductionVolume>().Where(p => splitIds.Contains(p.Id)).Execute();
                        }, 1000);
                    }
                }
                
                if (note.ProductionType == ProductionType.Rework && (note.GrassVolumeType == GrassVolumeType.QB || note.GrassVolumeType == GrassVolumeType.SPR))
                {
                    //【期初库存卷已排产】该需求目前用不上，因为草坪部分锁定了存量通知单，编辑的话会删除重建新的通知单
                }
                else
                {
                    // 获取存量草坪工序未生产成品通知单信息
                    ZennotiaProductionNoteData productionNoteData = AppRuntime.Service.Resolve<ProductionNoteController>().GetLatestSchedulingValidateMachine(note.Id, "");

                    // Machine, plan dates, sort index and over-production number are written
                    // directly to every note in noteIdlist, which overwrites the MachineId that
                    // was just saved.
                    if (productionNoteData != null && productionNoteData.IsChanged)
                    {
                        //草坪工序通知单更新
                        DB.Update<ProductionNote>()
                            .Where(p => noteIdlist.Contains(p.Id))
                            .Set(p => p.MachineId, productionNoteData.MachineId)
                            .Set(p => p.PlanBeginDate, productionNoteData.PlanBeginDate)
                            .Set(p => p.PlanEndDate, productionNoteData.PlanEndDate)
                            .Set(p => p.SortIndex, productionNoteData.SortIndex)
                            .Set(p => p.OverProductionNo, productionNoteData.OverProductionNo)
                            .Execute();

                        List<double?> dic = new List<double?>();
                        EntityList<ProductNoteVolume> drs = Query<ProductNoteVolume>().Where(n => noteIdlist.Contains(n.ProdNoteId)).ToList();

                        // When the notes have no volumes, both the volume release machine and the
                        // volume label updates are skipped.
                        if (drs.Count > 0)
                        {
                            //通知单明细中卷数量更新
                            DB.Update<ProductNoteVolume>()
                            .Where(p => noteIdlist.Contains(p.ProdNoteId))
                            .Set(p => p.ReleaseMachineId, productionNoteData.MachineId)
                            .Execute();

                            dic = drs.Select(p => p.ProductionVolumeId).ToList();
                            //卷签制单机台更新
                            dic.SplitDataExecute(
                            splitIds =>
                            {
                                // Volume labels are matched by volume Id in chunks of 1000, and
                                // their tufting machine follows the newly scheduled machine.
                                DB.Update<VolumeNoSortie>()
                                .Where(p => splitIds.Contains(p.VolumeId))
                                .Set(p => p.TuftingMachineId, productionNoteData.MachineId)
                                .Execute();
                            }, 1000);
                        }

                        // A null or empty list skips this update; otherwise the listed scheduling
                        // rows get OrderLocked set to true.
                        if (productionNoteData.SchedulingIdList != null && productionNoteData.SchedulingIdList.Count > 0)
                        {
                            //更新摆产【优先生产标识】为true
                            List<double> schedulingIds = productionNoteData.SchedulingIdList;
                            DB.Update<SchedulingBase>()
                                .Where(p => schedulingIds.Contains(p.Id))
                                .Set(p => p.OrderLocked, true)
                                .Execute();
                        }
                    }
                }
                // Reached only when no step above threw; an exception before this line leaves the
                // transaction uncompleted.
                tsTrans.Complete();           
            }
            // This upload runs after the transaction has finished, so a failure while uploading
            // does not undo the saved database changes.
            List<UpSchedulingData> ns = new List<UpSchedulingData>();
            // AuditFinishDate was set inside the transaction and is sent as a date-only
            // year-month-day string.
            string dateTime = note.AuditFinishDate == null ? null : note.AuditFinishDate.Value.ToString("yyyy-MM-dd");
            // 已完成的草坪通知单
            if (note.IsSampleOrderNew == YesNo.YES)
            {
                UpSchedulingData ssd = new UpSchedulingData();
                ssd.ID = note.No;
                ssd.WorkOrderNo = note.No;
                ssd.MOReleaseShop = dateTime;
                ssd.SourceMesDoc = note.No;
                ssd.SourceType = "MesDoc";

                ns.Add(ssd);
            }
            else
            {
                EntityList<LawnWOProdNote> wonlist = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == note.Id).Select(p => new { WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No, PRODUCTION_NOTE_ID = p.ProductionNoteId }).ToList();
                // One record is built for each distinct non-empty work order number linked to this
                // note through LawnWOProdNote.
                List<string> strslistnos = wonlist.Where(p => p.ProductionNoteId == note.Id).Select(p => p.WorkOrderNoView).Distinct().ToList();

                foreach (string sk in strslistnos)
                {
                    if (string.IsNullOrEmpty(sk))
                        continue;
                    UpSchedulingData ssd = new UpSchedulingData();
                    ssd.ID = note.No;
                    // The first two characters of the linked work order number are dropped; for
                    // example WO123 would be sent as 123.
                    ssd.WorkOrderNo = sk.Substring(2);
                    ssd.MOReleaseShop = dateTime;
                    ssd.SourceMesDoc = note.No;
                    ssd.SourceType = "MoDocNo";

                    ns.Add(ssd);
                }
            }
            // Nothing is sent when no record was built, for example when a non-sample note has no
            // linked work orders.
            if (ns.Count > 0)
                AppRuntime.Service.Resolve<IUpLoadInterfaseOA>().UpScheduleReleaseShopDate(ns);
        }
        /// <summary>
        /// 计划签单-草坪重签
        /// </summary>
        public virtual void Resign(ProductionNote note)
        {
            #region 判断数据是否已发生变化
            // Both checks below use the stored note, not the caller's copy, so state that changed
            // since the caller loaded the note is still caught.
            ProductionNote newestNote = this.GetById<ProductionNote>(note.Id);
            if (newestNote == null)
                throw new ValidationException("找不到Id为[{0}]的【计划签单-草坪】".L10nFormat(note.Id));
            if (newestNote.SubmitState != ProdNoteSubmitState.Finished)
                throw new ValidationException("该生产通知单的【提交状态】不是【签单完成】，不允许重签".L10N());
            // Completed or closed notes cannot be re-signed even though their submit state is
            // Finished.
            if (newestNote.State == ProdNoteState.Finish || newestNote.State == ProdNoteState.Close)
                throw new ValidationException("该生产通知单已完工，不允许重签".L10N());
            #endregion

            using (SingleTransactionScope tsTrans = DbAccesserFactory.TransactionScope("MES"))
            {
                // UpdateDate is set from the application clock here, unlike the database time used
                // when a note is confirmed.
                DB.Update<ProductionNote>().Where(p => p.Id == note.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();

                note.ResignState = ResignState.ReSigning;
                // The caller's note object is saved as it stands, so any other field changed on it
                // is written together with the re-signing state.
                RepositoryFactory.Save(note);
                //设置工序数据状态（解锁批次数据）
                if (note.IsSampleOrderNew == null || note.IsSampleOrderNew == YesNo.NO)
                {
                    // Sample notes skip the batch update; only non-sample notes have their batch
                    // data reset.
                    AppRuntime.Service.Resolve<ProductionNoteController>().UpdateNoteBatchInfo(note.Id);
                }
                // Both the re-signing flag and the batch update are committed only when this line
                // is reached.
                tsTrans.Complete();
            }
        }
    }
}
