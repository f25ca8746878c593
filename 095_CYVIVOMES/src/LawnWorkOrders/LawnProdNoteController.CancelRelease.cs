/*
 * Cancels the release or the finish of lawn production notes, finds the process that follows a
 * note on its work order's routing, copies a note with its volumes and craft parameters, and reads
 * the volumes, adhesive report sequences and batch details of a note. CancelRelease and
 * CancelFinish do their writes inside one "MES" transaction scope, and a validation exception
 * thrown inside it leaves scope.Complete unreached. Copy deep-clones a note, resets its workflow
 * state and calls SetProductionRequirement to carry over the requirement fields. CreateWoProdNotes
 * then links a new note to the same lawn work orders as the old one. The batch queries resolve a
 * copied note to its source note through SourceId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 草坪制造通知单控制器
    /// </summary>
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        #region 制造通知单生成计划

        #region 复合排程
        /// <summary>
        /// 创建背胶排程
        /// </summary>
        /// <param name="schedulings"></param>
        /// <param name="orderList">通知单列表</param>
        /// <param name="productionWorkOrderDtls"></param>
        private void CreateAdhesiveBackingScheduling(EntityList<SchedulingBase> schedulings, List<string> orderList, EntityList<ProductionWorkOrderDtl> productionWorkOrderDtls)
        {
            // Enabled tufting schedulings for the given order numbers are the templates for the
            // adhesive backing schedulings built below.
            var schedulingList = Query<SchedulingBase>().Where(p => orderList.Contains(p.OrderNo) && p.Process == SchedulingProcess.Tufting && p.State == SchedulingState.Enable).ToList();

            if (schedulingList.Any())
            {
                // After the clone, the ForEach below runs over every entry in schedulings, so any
                // entry the caller's list already held is changed as well.
                schedulings.Clone(schedulingList, new CloneOptions(CloneActions.Assembly));

                schedulings.ForEach(t =>
                {
                    // 针刺->背胶
                    t.Process = SchedulingProcess.AdhesiveBacking;

                    // The detail is matched by work order number and dereferenced directly, so
                    // each scheduling's order number needs a matching detail; a missing volume or
                    // note only skips the block below.
                    var productionNote = productionWorkOrderDtls.FirstOrDefault(n => n.WorkOrder.No == t.OrderNo).ProductionVolume?.ProductionNote;

                    // Without a production note the scheduling is still switched to
                    // AdhesiveBacking, but it keeps the number, id and machine cloned from the
                    // tufting row.
                    if (productionNote != null)
                    {
                        // A new scheduling code and a new id keep the copy from sharing identity
                        // with its tufting source.
                        t.No = AppRuntime.Service.Resolve<SchedulingController>().GetSchedulingCode();
                        t.GenerateId();
                        // The machine, MES process and WIP resource come from the production note,
                        // and the scheduling starts out as Released.
                        t.Machine = productionNote.Machine?.Code;
                        t.MesProcessId = productionNote.ProcessId;
                        t.BillState = BillState.Released;
                        t.WipResourceId = productionNote.MachineId;
                    }
                });
            }
        }
        #endregion



        /// <summary>
        /// 获取下道工序
        /// </summary>
        /// <param name="note">制造通知单</param>
        /// <returns></returns>
        public virtual CYVIVO.Tech.Processs.Process GetNextProcess(ProductionNote note)
        {
            // The note is tied to its work order through the LawnWOProdNote link, and an unlinked
            // note has no next process.
            var prodNote = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == note.Id).FirstOrDefault();
            if (prodNote == null)
            {
                return null;
            }

            var workOrder = Query<CYVIVO.MES.WorkOrders.WorkOrder>().Where(p => p.Id == prodNote.LawnWorkOrderId).FirstOrDefault();
            if (workOrder == null)
            {
                return null;
            }

            // Every routing step of the work order is loaded once, and both the current and the
            // next step are then chosen in memory.
            var routeProcess = Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == workOrder.Id).ToList();

            // If the note's process appears on more than one step, the first one in list order is
            // taken as current.
            var cur = routeProcess.FirstOrDefault(p => p.ProcessId == note.ProcessId);
            if (cur == null)
            {
                return null;
            }

            // The next step has the smallest Index above the current one. With indexes 10, 20 and
            // 30 and a current step of 20 the result is 30, and with a current step of 30 the
            // result is null.
            var next = routeProcess.Where(p => p.Index > cur.Index).OrderBy(p => p.Index).FirstOrDefault();

            return next?.Process;
        }

        /// <summary>
        /// 取消下达
        /// </summary>
        /// <param name="ids">通知单标识</param>
        public virtual void CancelRelease(List<double> ids)
        {
            // Ids with no matching note are ignored without error.
            var productionNotes = Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList();
            // One note outside Sended or Producing rejects the whole batch before any write
            // happens.
            if (productionNotes.Any(p => p.State != ProdNoteState.Sended && p.State != ProdNoteState.Producing))
                throw new ValidationException("只有是【已下发】或【生产中】状态的生产通知单才能取消下发".L10N());

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                foreach (var note in productionNotes)
                {
                    // Any work report detail recorded for a note blocks the cancel. Notes saved
                    // earlier in this loop are then left inside a scope that never reaches
                    // Complete.
                    var volumes = AppRuntime.Service.Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(note.Id, null, new List<OrderInfo>());
                    if (volumes.Any())
                    {
                        throw new ValidationException("已存在报工记录，不允许取消下发".L10N());
                    }

                    // The primary name is compared as text. Every note whose name is not "Tufting"
                    // has its downstream note, referenced by NextProductionNodeId, deleted, and
                    // the link is cleared.
                    if (note.PrimaryName.ToString() != "Tufting")
                    {
                        DB.Delete<ProductionNote>().Where(p => p.Id == note.NextProductionNodeId).Execute();
                        note.NextProductionNodeId = null;
                    }

                    // Clearing the releaser and the release date and returning to ToBeSend leaves
                    // the note ready to be released again.
                    note.ReleaserId = null;
                    note.ReleaseDate = null;
                    note.State = ProdNoteState.ToBeSend;
                    RepositoryFactory.Save(note);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// 完工取消
        /// </summary>
        /// <param name="ids">通知单标识</param>
        public virtual void CancelFinish(List<double> ids)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // 先执行更新取消时间，再进行状态校验
                ids.SplitDataExecute(splitIds =>
                {
                    // The update runs in separate groups of ids through SplitDataExecute, and the
                    // read below splits its ids the same way.
                    DB.Update<ProductionNote>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                });

                // The selection yields only No, State and IsSampleOrderNew, so every later read of
                // the loaded notes must stay within those three fields.
                var productionNotes = ids.SplitContains<ProductionNote, double>(splitIds => Query<ProductionNote>().Where(p => splitIds.Contains(p.Id))
                    .Select(p => new { p.No, p.State, p.IsSampleOrderNew })
                .ToList());
                // Only the first loaded note's IsSampleOrderNew is read, and that flag decides the
                // work order check for the whole batch.
                var productNode = productionNotes.FirstOrDefault();
                if (productNode == null)
                    throw new ValidationException("没有查询到通知单，无法进行完工取消.".L10N());

                var hasIsSampleOrderNew = productNode.IsSampleOrderNew;
                // All unfinished note numbers are gathered, so a single message names every one of
                // them.
                var notFinishedNote = productionNotes.Where(p => p.State != ProdNoteState.Finish).Select(p => p.No).ToList();
                if (notFinishedNote.Count > 0)
                    throw new ValidationException("通知单[{0}]不是已完工状态，无法进行完工取消.".L10nFormat(string.Join(",", notFinishedNote)));

                var workOders = new EntityList<LawnWorkOrder>();
                // The work order check runs only for a sample flag of No or null. Sample notes
                // skip it.
                if (hasIsSampleOrderNew == YesNo.No || hasIsSampleOrderNew == null) 
                {
                    // A note cannot be reopened while its lawn work order is already Finished or
                    // Closed.
                    workOders = ids.SplitContains<LawnWorkOrder, double>(QueryNoteLawnWorkOrders);
                    var errWorkNote = workOders.Where(p => p.State == WorkOrderState.Finished || p.State == WorkOrderState.Closed).Select(p => p.No).ToList();
                    if (errWorkNote.Count > 0)
                        throw new ValidationException("通知单对应的工单[{0}]是已完工/已关闭状态，无法进行完工取消.".L10nFormat(string.Join(",", errWorkNote)));
                }
                // The typed nullable variable lets the Set call below write null into FinishDate.
                DateTime? nullDate = null;

                ids.SplitDataExecute(splitIds =>
                {
                    // Reopening sets the notes back to Producing and clears their finish date in
                    // the same update.
                    DB.Update<ProductionNote>().Where(p => splitIds.Contains(p.Id)).Set(p => p.State, ProdNoteState.Producing).Set(p => p.FinishDate, nullDate).Execute();
                });
                scope.Complete();
            }
        }



        /// <summary>
        /// 复制制造通知单
        /// </summary>
        /// <param name="note">制造通知单</param>
        /// <returns></returns>
        private ProductionNote Copy(ProductionNote note)
        {
            // The volume, auxiliary item and appoint batch lists are eager-loaded so that the deep
            // clone includes them.
            var loadOption = new EagerLoadOptions();
            loadOption.LoadWith(ProductionNote.VolumeListProperty);
            loadOption.LoadWith(ProductionNote.AuxiliaryItemListProperty);
            loadOption.LoadWith(ProductionNote.AppointBatchListProperty);

            var oldResult = Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.Id == note.Id).FirstOrDefault(loadOption);

            CYVIVO.MES.ProductionNotes.ProductionNote newNote = new CYVIVO.MES.ProductionNotes.ProductionNote();
            // The deep clone copies the loaded note, not the instance that was passed in.
            newNote.Clone(oldResult, CloneOptions.DeepClone());
            newNote.AuditState = ProdNoteAuditState.NoAudit;

            #region 套样单复制属性
            newNote.IsMesh = oldResult.IsMesh;
            #endregion

            // The release, audit, submit and preparation states are reset so that the copy starts
            // as a new, unreleased note.
            newNote.IsInventory = false;
            newNote.OverProductionNo = null;
            newNote.ReleaserId = null;
            newNote.ReleaseDate = null;
            newNote.PreItemState = PrepareItemState.Wait;
            newNote.SubmitState = ProdNoteSubmitState.New;
            newNote.State = ProdNoteState.New;
            // The new id must be generated before the child lists are re-parented to newNote.Id
            // below.
            newNote.GenerateId();
            // Auxiliary items, appoint batches and attachments are not carried over to the copy.
            newNote.AuxiliaryItemList.Clear();
            newNote.AppointBatchList.Clear();
            newNote.AttachmentList.Clear();
            newNote.AttachmentList.MarkSaved();

            // 产量列表
            newNote.VolumeList.ForEach(x =>
            {
                // Each cloned volume gets its own id and points to the new note.
                x.GenerateId();
                x.ProdNoteId = newNote.Id;
            });

            // 制程参数
            foreach (var craft in newNote.ProdBatchCraftList)
            {
                // Fresh ids, the New persistence status and a re-pointed parent make the crafts
                // and their parameters save as new rows, leaving the source note's rows unchanged.
                craft.GenerateId();
                craft.PersistenceStatus = PersistenceStatus.New;
                craft.ProductionNoteId = newNote.Id;
                foreach (var craftPara in craft.ProductBatchParatList)
                {
                    craftPara.GenerateId();
                    craftPara.PersistenceStatus = PersistenceStatus.New;
                    craftPara.ProductBatchCraftId = craft.Id;
                }
            }
            //添加产制规格要求的复制
            newNote = SetProductionRequirement(note, newNote);

            // The returned note has not been saved, and persisting it is left to the caller.
            return newNote;
        }

        /// <summary>
        /// 设置制造规格要求
        /// </summary>
        /// <param name="oldNote"></param>
        /// <param name="newNote"></param>
        /// <returns></returns>
        public virtual ProductionNote SetProductionRequirement(ProductionNote oldNote, ProductionNote newNote)
        {

            // The fields are copied from the caller's oldNote instance and written onto newNote,
            // which is the object returned.
            newNote.SilkCost = oldNote.SilkCost;                                              //丝棉损耗
            newNote.LabelRequirement = oldNote.LabelRequirement;                              //标签要求
            newNote.PackageFilm = oldNote.PackageFilm;                                        //封装膜
            newNote.Pullout = oldNote.Pullout;                                                //拔草
            newNote.SpecialRequirement = oldNote.SpecialRequirement;                          //特殊要求

            newNote.Salesman = oldNote.Salesman;                               //业务员
            newNote.RegionManager = oldNote.RegionManager;                     //区域经理

            newNote.LawnTech = oldNote.LawnTech;                               //跟单工艺员
            newNote.SilkTech = oldNote.SilkTech;                               //丝棉工艺员

            newNote.StraightSilkBatch = oldNote.StraightSilkBatch;                          //直缝丝棉批次
            newNote.StraightProdBatch = oldNote.StraightProdBatch;                         //直缝产品批次
            newNote.CurveSilkBatch = oldNote.CurveSilkBatch;                                //曲线丝棉批次
            newNote.CurveProdBatch = oldNote.CurveProdBatch;                                //曲线产品批次
            newNote.StraightSilkRequirement = oldNote.StraightSilkRequirement;              //直线丝绵规格要求
            newNote.CurveSilkRequirement = oldNote.CurveSilkRequirement;                    //曲线丝棉规格要求
            newNote.StraightSilkCancelBatch = oldNote.StraightSilkCancelBatch;              //直线丝绵取消批次
            newNote.CurveSilkCancelBatch = oldNote.CurveSilkCancelBatch;                    //曲线丝棉取消批次
            newNote.GridBatchRecord = oldNote.GridBatchRecord;                              //网格基布批次记录
            newNote.BaseClothBatchRecord = oldNote.BaseClothBatchRecord;                    //基布批次记录

            newNote.NoRollVolumeNo = oldNote.NoRollVolumeNo;                                 //免卷产品料号
            newNote.Styrofoam = oldNote.Styrofoam;                                           //泡沫
            newNote.AuxiliaryMaterial = oldNote.AuxiliaryMaterial;                           //辅料

            newNote.FlipCarpetType = oldNote.FlipCarpetType;                                 //翘毯类型

            newNote.TuftingRemark = oldNote.TuftingRemark;                                  //针刺备注
            newNote.AdhesiveRemark = oldNote.AdhesiveRemark;                                //背胶备注
            newNote.PlanRemark = oldNote.PlanRemark;                                        //计划备注
            return newNote;
        }
        /// <summary>
        /// 制造通知单生成工单
        /// </summary>
        /// <param name="note"></param>
        private void CreateWoProdNotes(ProductionNote note, ProductionNote newNote)
        {
            var newWos = new EntityList<LawnWOProdNote>();
            var oldWos = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == note.Id).ToList();
            oldWos.ForEach(x =>
            {
                var w = new LawnWOProdNote() { };
                w.GenerateId();
                w.ProductionDesignId = x.ProductionDesignId;
                // FacProdNodeId keeps pointing at the first note in a copy chain. If A is copied
                // to B, B's link gets A; if B is then copied to C, C's link also gets A, because
                // B's link already holds A.
                w.FacProdNodeId = x.FacProdNodeId ?? x.ProductionNoteId;
                w.ProductionNoteId = newNote.Id;
                w.LawnWorkOrderId = x.LawnWorkOrderId;
                newWos.Add(w);
            });
            // All the new links are saved in one call, and the old links are left in place.
            RepositoryFactory.Save(newWos);
        }

        /// <summary>
        /// 获取生产产量信息（需要返回挑来的公斤数）
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionVolume> GetProductionVolume(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            // Volumes reach the note through ProductNoteVolume link rows, and the caller's
            // sorting, paging and eager loading of view properties are applied.
            var result = Query<ProductionVolume>().Join<ProductNoteVolume>((v, n) => v.Id == n.ProductionVolumeId).Where<ProductNoteVolume>((v, n) => n.ProdNoteId == noteId)
                .OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取背胶报工序列
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual EntityList<AdhesiveReportSeq> GetAdhesiveReportSeqList(double noteId)
        {
            // Sequences come back in id order, with no paging applied.
            var result = Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == noteId).OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取制程设置批次面料明细
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductNoteBatch> GetProductionAppointBatches(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            var productionNote = RF.GetById<ProductionNote>(noteId);
            // A copied note reads the batches of its source note, so a note and its copies share
            // one batch list.
            var sourceNoteId = productionNote.SourceId ?? productionNote.Id;
            return Query<ProductNoteBatch>()
                .Where(n => n.ProductionNoteId == sourceNoteId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取制程设置批次面料明细
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductNoteBatch> GetProductionAppointBatches(double noteId)
        {
            // Only SourceId is selected. If the note does not exist, or has no source, the note's
            // own id is used.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == noteId).Select(p => p.SourceId).FirstOrDefault();
            var sourceNoteId = productionNote?.SourceId ?? noteId;
            return Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == sourceNoteId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取可做废的批次明细（排除做废的数据）
        /// </summary>
        /// <param name="productionNote"></param>
        /// <returns></returns>
        public virtual EntityList<ProductNoteBatch> GetNoRepealProdAppointBatches(ProductionNote productionNote)
        {
            // Repealed batches are left out, and the source resolution is the same as in
            // GetProductionAppointBatches.
            var sourceNoteId = productionNote.SourceId ?? productionNote.Id;
            return Query<ProductNoteBatch>()
                .Where(p => p.ProductionNoteId == sourceNoteId && p.IsRepeal == false)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion
    }
}
