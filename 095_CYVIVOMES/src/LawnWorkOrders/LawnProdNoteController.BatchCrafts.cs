/*
 * Serves the read side of the lawn production note screens, plus two writes. One write creates a
 * batch craft from a standard craft card, and the other copies batch fields onto a tufting note
 * before it is read. Several lookups first turn a note Id into the note that owns the data, either
 * through its SourceId or through notes sharing the same No. Volume-based methods go from a note
 * volume or volume Id to its ProductionWorkOrderDtl rows. GetMaxAreaProduction builds on
 * GetMaxAreaProductionWorkOrderDtl, and AutoMatchBatchCrafts depends on GetVolumes from elsewhere
 * in this partial class and on the machine Id being passed consistently.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders
{

    /// <summary>
    /// 草坪生产通知单控制器
    /// </summary>
    public partial class LawnProdNoteController : DomainController, CYVIVO.EventMessages.MES.LawnProdNotes.ILawnProdNote
    {
        /// <summary>
        /// 草坪生产通知单辅料列表
        /// </summary>
        /// <param name="noteId">生产通知单Id</param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems.ProductNoteAuxiliaryItem> GetProductionAuxiliaryItems(double noteId, PagingInfo pagingInfo, System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo)
        {
            // Auxiliary items are read from the note the given note was derived from, so the note
            // itself is loaded first to find its SourceId.
            CYVIVO.MES.ProductionNotes.ProductionNote productionNote = CYVIVO.Domain.RF.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(noteId, null);
            // A note with no SourceId is treated as its own source. For example, note 12 with
            // SourceId 7 lists the items of note 7, while note 7 lists its own.
            double sourceNoteId = productionNote.SourceId ?? productionNote.Id;
            // Paging and sorting are applied in the query, so the result is one page of items, not
            // the full set.
            return this.Query<CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems.ProductNoteAuxiliaryItem>().Where(n => n.ProductionNoteId == sourceNoteId).OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 草坪生产通知单附件列表
        /// </summary>
        /// <param name="noteId">生产通知单Id</param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductionNoteAttachments.ProductionNoteAttachment> GetProductionAttachments(double noteId, PagingInfo pagingInfo, System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo)
        {
            // The note is looked up only to learn its No; attachments are then gathered across
            // every note that carries that same No.
            CYVIVO.MES.ProductionNotes.ProductionNote q = this.Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            if (q != null)
            {
                // Materialising with ToList before Select pulls the matching notes into memory,
                // and only their Ids are kept.
                var ids = this.Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.No == q.No).ToList().
                    Select(p => p.Id).ToList();

                // OwnerId is nullable, so the Ids are copied into a List<double?> so that Contains
                // can be compared against OwnerId in the query below.
                List<double?> idl = new List<double?>();
                foreach (var id in ids)
                {
                    idl.Add(id);
                }
                // Attachments owned by any note sharing the No are returned together, one page at
                // a time in the requested order.
                return this.Query<CYVIVO.MES.ProductionNotes.ProductionNoteAttachments.ProductionNoteAttachment>().Where(n => idl.Contains(n.OwnerId)).OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                // When no note has this Id, the lookup falls back to attachments whose OwnerId is
                // the given Id itself.
                return this.Query<CYVIVO.MES.ProductionNotes.ProductionNoteAttachments.ProductionNoteAttachment>().Where(n => n.OwnerId == noteId).OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());

            }


        }

        /// <summary>
        /// 通知单对应工艺版本列表
        /// </summary>
        /// <param name="noteId">通知单Id</param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductBatchCraft> GetProductBatchCrafts(double noteId, PagingInfo pagingInfo, System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo)
        {
            // Unlike AutoMatchBatchCrafts, this lists every batch craft of the note regardless of
            // machine.
            return this.Query<CYVIVO.MES.ProductionNotes.ProductBatchCraft>().Where(n => n.ProductionNoteId == noteId)
                  .OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 自动带出相关批次工艺绑定数据
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="processName"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <param name="currMachineId"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductBatchCraft> AutoMatchBatchCrafts(double noteId,
                   CYVIVO.Core.Processs.Enums.ProcessNameEnum processName, PagingInfo pagingInfo,
                   System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo, double? currMachineId = null)
        {
            // Existing crafts are matched on both note and machine; with currMachineId null, the
            // match is on crafts whose MachineId is null.
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductBatchCraft> productBatchCrafts = this.Query<CYVIVO.MES.ProductionNotes.ProductBatchCraft>().Where(n => n.ProductionNoteId == noteId && n.MachineId == currMachineId)
                                         .OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            #region 批次工艺未绑定
            // A new craft is created only when nothing is bound yet, so a second call for the same
            // note and machine returns the stored rows unchanged.
            if (productBatchCrafts.IsNullOrEmpty())
            {
                //获取生产通知单明细
                CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume> volumes = this.GetVolumes(noteId, processName, pagingInfo, sortInfo);
                // Without note volumes, nothing can be matched, and the empty list is returned as
                // is.
                if (volumes.IsNotEmpty())//生产通知单存在绑定明细
                {
                    // Only the first volume of the returned page drives the match, so the paging
                    // and sort passed in decide which volume that is.
                    var selectNoteVolume = volumes[0];
                    // Candidate cards belong to the current machine, have a CardModel equal to the
                    // volume's ShortBackAdheWayView, and must be in the Audited state.
                    var stCraftCards = this.Query<CYVIVO.MES.StandardCraftCards.StandardCraftCard>().Where(n => n.ResourceId == currMachineId && n.CardModel == selectNoteVolume.ShortBackAdheWayView)
                      .Where(n => n.State == CYVIVO.MES.StandardCraftCards.Enum.CraftCardState.Audited).ToList(null, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                    CYVIVO.MES.StandardCraftCards.StandardCraftCard stCraftCard = null;
                    if (stCraftCards.IsNotEmpty())
                    {
                        // The first card that fits wins and the loop stops, so the order of
                        // candidates from the query decides ties.
                        foreach (var card in stCraftCards)
                        {
                            // A "3/16" gauge selects by gauge text in Subdivision; every other
                            // gauge selects by the volume's base cloth type instead.
                            if (selectNoteVolume.GaugeView == "3/16")
                            {
                                if (card.Subdivision.Contains("3/16"))
                                {
                                    stCraftCard = card;
                                    break;
                                }
                            }
                            else
                            {
                                // This is a substring test, so a Subdivision that merely contains
                                // the cloth type text among other words also matches.
                                if (card.Subdivision.Contains(selectNoteVolume.BaseClothTypeView))
                                {
                                    stCraftCard = card;
                                    break;
                                }
                            }
                        }
                    }
                    // If no card fits, nothing is saved and the empty list from the first query is
                    // returned.
                    if (stCraftCard != null)
                    {
                        CYVIVO.MES.ProductionNotes.ProductBatchCraft productBatchCraft = new CYVIVO.MES.ProductionNotes.ProductBatchCraft();
                        var dl = new CYVIVO.Domain.EagerLoadOptions();
                        dl.LoadWith(MES.ProductionNotes.ProductBatchCraft.ProductBatchParatListProperty);//批次工艺参数
                        // The Id is generated before the parameters are built, because each
                        // parameter stores it as ProductBatchCraftId.
                        productBatchCraft.GenerateId();
                        // A craft created by automatic matching always starts at version 1 and is
                        // tied to the chosen card, note and machine.
                        productBatchCraft.CraftVersion = 1;
                        productBatchCraft.StCraftCardId = stCraftCard.Id;
                        productBatchCraft.ProductionNoteId = noteId;
                        productBatchCraft.MachineId = currMachineId;
                        // Marking the entity as New makes the save below insert it rather than
                        // update an existing row.
                        productBatchCraft.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
                        var pparas = stCraftCard.CardEquipParaList;
                        // The craft and its copied parameters are saved in one transaction on the
                        // "MES" database; if Complete is not reached, the scope is disposed
                        // without committing.
                        using (var transation = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES"))
                        {
                            if (pparas.IsNotEmpty())
                            {
                                // Each equipment parameter of the card is copied field by field
                                // into a new batch parameter, so later edits to the batch values
                                // do not touch the card.
                                var pbparas = new CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductBatchPara>();
                                foreach (var db in pparas)
                                {
                                    var pbpara = new CYVIVO.MES.ProductionNotes.ProductBatchPara();
                                    pbpara.GenerateId();
                                    pbpara.ProductBatchCraftId = productBatchCraft.Id;
                                    pbpara.EquipAccountId = db.EquipAccountId;
                                    pbpara.EquipAccount = db.EquipAccount;
                                    pbpara.PararCode = db.PararCode;
                                    pbpara.ParaName = db.ParaName;
                                    pbpara.Color = db.Color;
                                    pbpara.SpinPlateId = db.SpinPlateId;
                                    pbpara.SpinPlate = db.SpinPlate;
                                    pbpara.UnitId = db.UnitId;
                                    pbpara.Unit = db.Unit;
                                    pbpara.StandardValue = db.StandardValue;
                                    pbpara.Tolerance = db.Tolerance;
                                    pbpara.ParaRange = db.ParaRange;
                                    pbpara.LimitUpper = db.LimitUpper;
                                    pbpara.LimitMaxCompare = db.LimitMaxCompare;
                                    pbpara.LimitLower = db.LimitLower;
                                    pbpara.LimitLowCompare = db.LimitLowCompare;
                                    pbpara.Remark = db.Remark;
                                    // Parameters are attached through the craft's child list, so
                                    // they are persisted by the single save of the craft.
                                    productBatchCraft.ProductBatchParatList.Add(pbpara);
                                }
                            }
                            // The save happens even when the card has no parameters, leaving a
                            // craft with an empty parameter list.
                            Domain.RepositoryFactory.Save(productBatchCraft);
                            transation.Complete();
                        }
                        // The list is queried again after the commit, so the caller gets the
                        // stored craft with its view properties, under the same paging and sort.
                        productBatchCrafts = this.Query<CYVIVO.MES.ProductionNotes.ProductBatchCraft>().Where(n => n.ProductionNoteId == noteId && n.MachineId == currMachineId)
                                   .OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                    }
                }
            }
            #endregion
            // This holds either the crafts found at the start, the re-queried list after a save,
            // or the empty first result when no match was made.
            return productBatchCrafts;
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="productNoteVolume"></param>
        /// <param name="currMachineId"></param>
        /// <returns></returns>
        public virtual int GetVconuts(CYVIVO.MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume productNoteVolume, double currMachineId)
        {
            // Value throws InvalidOperationException when the note volume has no production
            // volume, so callers must pass a linked volume.
            var productionVolumeId = productNoteVolume.ProductionVolumeId.Value;
            var q = this.Query<CYVIVO.MES.ProductionVolumes.VolumeNoSortie>()
                .Where(p => p.VolumeId == productionVolumeId && p.TuftingMachineId == currMachineId);
            // Sorties are counted by distinct No, so several rows sharing one No on this volume
            // and tufting machine count once.
            var no = q.Select(p => p.No).Distinct().ToList();
            return no.Count();
        }

        /// <summary>
        /// 计算通知单对应机台生产数据
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="currMachineId"></param>
        /// <returns></returns>
        public virtual decimal GetMachineReportDetails(double noteId, double currMachineId)
        {
            // The total starts at zero, which is returned when the note has no work reports.
            decimal actual;
            actual = 0;
            // All work reports of the note are loaded first; their details are then filtered to
            // the requested machine.
            CYVIVO.Domain.EntityList<CYVIVO.MES.LawnWorkReports.LawnWorkReport> lawnWorkReports = this.Query<CYVIVO.MES.LawnWorkReports.LawnWorkReport>().Where(p => p.ProductionNoteId == noteId).ToList();
            if (lawnWorkReports.Count > 0)
            {
                // Duplicate report Ids are removed before the Contains filter, which keeps the Id
                // list short.
                List<double> lawnWorkReportIdList = lawnWorkReports.Select(p => p.Id).Distinct().ToList();

                // Details are loaded into memory and summed there. For example, two details of 120
                // and 80 on this machine give 200 theoretical finished area.
                actual = this.Query<CYVIVO.MES.LawnWorkReports.LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId) && x.WipResourceId == currMachineId).ToList().Sum(p => p.TheoryFinishArea);
            }
            return actual;
        }

        /// <summary>
        /// 初始化草坪生产通知单
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote GetProdNote(double noteId)
        {
            // The method first copies the four batch fields from the source production note onto
            // this tufting note, then reads the tufting note back.
            CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote production;
            // Any failure during the copy, such as a missing tufting note, is swallowed, so the
            // read below still runs and can return null.
            try
            {
                CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote tuftingProdNote = this.Query<CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote>().Where(n => n.Id == noteId).FirstOrDefault();
                // The batch values come from the production note named by SourceId, not from the
                // tufting note itself.
                CYVIVO.MES.ProductionNotes.ProductionNote prodNote = CYVIVO.Domain.RF.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(tuftingProdNote.SourceId, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                if (prodNote != null)
                {
                    string strBatch = prodNote.StraightSilkBatch;
                    string strgBatch = prodNote.StraightProdBatch;
                    string crBatch = prodNote.CurveSilkBatch;
                    string crgBatch = prodNote.CurveProdBatch;
                    // The four batch fields are written in a single update by Id, overwriting
                    // whatever the tufting note held before.
                    Domain.DB.Update<CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote>().Where(p => p.Id == noteId).Set(p => p.StraightSilkBatch, strBatch).Set(p => p.StraightProdBatch, strgBatch).Set(p => p.CurveSilkBatch, crBatch).Set(p => p.CurveProdBatch, crgBatch).Execute();
                }


            }
            catch { }
            // The read happens after the update, so the returned note already carries the copied
            // batch values.
            var loadOption = new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty();
            production = this.Query<CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote>().Where(n => n.Id == noteId).ToList(null, loadOption).FirstOrDefault();
            return production;
        }

        /// <summary>
        /// 获取草坪生产通知单色母粒批次
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="batch"></param>
        /// <returns></returns>
        public virtual string GetColorBatch(double noteId, string batch)
        {
            // Batch rows are stored on the source note, so the note Id is resolved through
            // SourceId the same way as for auxiliary items.
            CYVIVO.MES.ProductionNotes.ProductionNote productionNote = CYVIVO.Domain.RF.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(noteId, null);
            double sourceNoteId = productionNote.SourceId ?? productionNote.Id;
            var q = this.Query<CYVIVO.MES.ProductionNotes.ProductNoteBatchs.ProductNoteBatch>();
            // A non-empty batch is tested with batch.Contains(n.Lot), a substring test on the
            // batch text, so a batch of "A1,A2" covers a lot of "A1".
            if (batch != "")
            {
                q.Where(n => n.ProductionNoteId == sourceNoteId && batch.Contains(n.Lot));
            }
            else
            {
                // An empty batch refers to rows whose Lot is itself empty.
                q.Where(n => n.ProductionNoteId == sourceNoteId && n.Lot == "");
            }

            // The rows come from q as it stands after the branch above.
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionNotes.ProductNoteBatchs.ProductNoteBatch> lst = q.ToList();
            List<string> ColorMasterBatchList = lst.Select(m => m.ColorMasterBatch).Distinct().ToList();
            // Distinct colour master batches are joined with commas; no rows give an empty string,
            // and a null ColorMasterBatch joins as an empty entry.
            string ColorMasterBatchs = string.Join(",", ColorMasterBatchList);
            return ColorMasterBatchs;
        }

        /// <summary>
        /// 获取印花生产性任务单明细
        /// </summary>
        /// <param name="volumeId"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> GetVolumeDetailList(double volumeId)
        {
            // The work order is eager-loaded beside the view properties, so each detail's
            // WorkOrder can be read without another query.
            var loadOption = new CYVIVO.Domain.EagerLoadOptions();
            loadOption.LoadWith(CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl.WorkOrderProperty);
            loadOption.LoadWithViewProperty();
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> details = this.Query<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == volumeId).ToList(null, loadOption);
            return details;
        }

        /// <summary>
        /// 页面刷新下方显示面积计算规则
        /// </summary>
        /// <param name="volumeId"></param>
        /// <returns></returns>
        public virtual CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl GetMaxAreaProductionWorkOrderDtl(double volumeId)
        {

            CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl ProductionWorkOrderDtl = null;
            var loadOption = new CYVIVO.Domain.EagerLoadOptions();
            loadOption.LoadWith(CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl.WorkOrderProperty);
            loadOption.LoadWithViewProperty();
            // All details of the volume are loaded without paging, because the maximum must be
            // found across the whole set.
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> details = this.Query<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == volumeId).ToList(null, loadOption);
            //面积最大的明细
            if (details.Count > 0)
            {
                decimal maxArea = 0m;
                //求出所有明细的最大单件面积
                maxArea = details.Max(p => p.Area);

                // The starting value lets any detail whose rate is above it be chosen, so a detail
                // with maximal Area is always picked.
                decimal areaRateMax = -1000000;
                foreach (var detail in details)
                {
                    // Among details tied at the largest Area, the one with the highest AreaRate
                    // wins, and on equal rates the first one met is kept. For example, areas 5, 5,
                    // 3 with rates 0.2, 0.4, 0.9 pick the second detail.
                    if (detail.Area == maxArea && detail.AreaRate > areaRateMax)
                    {
                        ProductionWorkOrderDtl = detail;
                        areaRateMax = detail.AreaRate;
                    }

                }
            }
            // Null is returned when the volume has no details.
            return ProductionWorkOrderDtl;

        }

        /// <summary>
        /// 求出该通知单下明细中面积最大的物料
        /// </summary>
        /// <param name="volumeId"></param>
        /// <returns></returns>
        public virtual CYVIVO.Items.Item GetMaxAreaProduction(double volumeId)
        {
            CYVIVO.Items.Item maxAreaProduction = null;

            // The detail is chosen by the largest area with rate tie-break, and the item is then
            // reached through that detail's work order.
            CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl ProductionWorkOrderDtl = GetMaxAreaProductionWorkOrderDtl(volumeId);
            if (ProductionWorkOrderDtl != null)
            {
                var workOrderid = ProductionWorkOrderDtl.WorkOrderId;
                // The work order is loaded only to read its ProductId.
                var workOrder = CYVIVO.Domain.RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(workOrderid, null);

                // The item is null if the work order is missing or its product is not found, as
                // well as when the volume has no details.
                if (workOrder != null)
                    maxAreaProduction = this.Query<CYVIVO.Items.Item>().Where(p => p.Id == workOrder.ProductId).FirstOrDefault(new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            }
            return maxAreaProduction;

        }  


        /// <summary>
        /// 草坪生产通知单对应印花生产性任务单
        /// </summary>
        /// <param name="productNoteVolumeId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>
          GetProductionWorkOrderDtlsByProductNoteVolumeId(double productNoteVolumeId,
          PagingInfo pagingInfo,
          System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo)
        {
            // An empty list is returned, not null, when the note volume does not exist.
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> details = new CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>();
            // The note volume is loaded only to learn its ProductionVolumeId, which links it to
            // the work order details.
            CYVIVO.MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume volume = this.Query<CYVIVO.MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume>().Where(p => p.Id == productNoteVolumeId).FirstOrDefault();
            if (volume != null)
            {
                // Details follow the volume's production volume, one page at a time in the
                // requested order.
                details = this.Query<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == volume.ProductionVolumeId)
                       .OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            }
            return details;
        }

        /// <summary>
        /// 获取草坪生产性任务单明细
        /// </summary>
        /// <param name="volumeId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>
          GetVolumeDetails(double? volumeId, PagingInfo pagingInfo, System.Collections.Generic.List<CYVIVO.Domain.OrderInfo> sortInfo)
        {

            // With a null volumeId, the filter compares ProductionVolumeId against null.
            CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> details = this.Query<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == volumeId)
                        .OrderBy(sortInfo).ToList(pagingInfo, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            return details;
        }

        /// <summary>
        /// 获取草坪生产性任务单
        /// </summary>
        /// <param name="volumeIds">生产性任务单Ids集合</param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.EntityList<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl> GetProductionWorkOrders(List<double?> volumeIds)
        {
            // The lambda queries the details whose ProductionVolumeId is in the id list it is
            // given, and the method returns what SplitContains yields from those calls.
            var dr = volumeIds.SplitContains(ids =>
            {
                var q = this.Query<CYVIVO.MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(p => ids.Contains(p.ProductionVolumeId));
                return q.ToList(null, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            });
            return dr;
        }

    }
}
