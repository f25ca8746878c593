/*
 * Handles silk production-note jobs and reports for the drawing, mesh and curling lines. It
 * backfills actual end dates from label creation times, moves a finished note back to producing,
 * and pulls meter readings from the energy gateway into DAQ and energy records. Standard weigh
 * reporting validates the note, then inside one "MES" transaction runs the private per-label
 * overload once per big label and adds the total quantity to the machine's output. Return off-line
 * and the last-fed-label lookup read the note again by id. The per-label flow mutates the shared
 * SubmitLabelData as it goes.
 */
using BarcodeLabelStatus = CYVIVO.Packages.ItemLabels.LabelStatus;
namespace CYVIVO.MES.SilkWorkOrders
{
    using CYVIVO;
    using CYVIVO.Common;
    using CYVIVO.Core.Lib.Extent;
    using CYVIVO.Core.Processs.Enums;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Equipments;
    using CYVIVO.EventMessages.ECEMS;
    using CYVIVO.EventMessages.ECEMS.Datas;
    using CYVIVO.Fixtures;
    using CYVIVO.Fixtures.Enums;
    using CYVIVO.Items.Items;
    using CYVIVO.MES;
    using CYVIVO.MES.EnergyRecords;
    using CYVIVO.MES.InstrumentDaqs;
    using CYVIVO.MES.Instruments;
    using CYVIVO.MES.Instruments.Enum;
    using CYVIVO.MES.ProductFeedRecords;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.MES.ProductionNotes.Enum;
    using CYVIVO.MES.SilkWorkOrders.Datas;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Shipment;
    using System.Linq;

    #region ====SilkWorkOrderController====
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// 更新实际结束日期
        /// </summary>
        public virtual void UpdateSilkActualEndDateJob()
        {
            // Picks only notes that are Finish or Close, belong to a process named "拉丝", "曲丝" or
            // "网丝", and still have no ActualEndDate, so a rerun of the job only touches rows that
            // are still unset.
            var silkWOProdNoteList = DB.Query<SilkWOProdNote>().
                                     Where(p => p.ProductionNote.State == ProdNoteState.Finish || p.ProductionNote.State == ProdNoteState.Close).
                                     Where(p => (p.ProductionNote.Process.Name == "拉丝" || p.ProductionNote.Process.Name == "曲丝" || p.ProductionNote.Process.Name == "网丝")).
                                     Where(p => p.ActualEndDate == null).ToList(o => o.LoadWithViewProperty()); //生产结束的，并且没有维护了实际结束日期;

            // An empty result skips the loop, so the job does nothing when every matching row
            // already has a date.
            if (silkWOProdNoteList.Count > 0)
            {
                foreach (var item in silkWOProdNoteList)
                {
                    //取物料流转卡，对包有进投料异常的情况，处理LabelStatus!=onStock的情况
                    var query = DB.Query<ItemLabel>()
                                .Where(p => p.ProductionNoteNo == item.ProductNoteNo)
                                .Where(p => p.BusinessType == 0)
                                .Where(p => p.LabelStatus != BarcodeLabelStatus.OnStock)
                                .Where(p => p.VolumeNoSortie != null && p.VolumeNoSortie != "").
                                OrderByDescending(p => p.CreateDate);
                    // The newest matching label by CreateDate sets the end date. For labels
                    // created at 08:00 and 14:30, ActualEndDate becomes 14:30. With no match the
                    // row stays null and is picked up again on the next run.
                    var itemLabel = query.FirstOrDefault();
                    if (itemLabel != null)
                    {
                        // Writes straight to the row by Id instead of saving the loaded entity, so
                        // only ActualEndDate changes.
                        DB.Update<SilkWOProdNote>()
                        .Set(p => p.ActualEndDate, itemLabel.CreateDate)
                        .Where(p => p.Id == item.Id).Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 取消生产通知单-完工-广东厂区
        /// </summary>
        /// <param name="id">要报工的生产通知单的ID</param>
        public virtual void CancelFinishSilkProductionNote(double id)
        {
            // Loads the note by id. An unknown id fails with a validation error rather than a null
            // dereference later.
            var productionNote = Query<ProductionNote>().
                                Where(p => p.Id == id).FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(id));

            // Only a note in Finish state can be reverted; any other state is rejected before
            // anything is written.
            if (productionNote.State != ProdNoteState.Finish)
                throw new ValidationException("生产通知单[{0}]是[{1}]状态，不能完工。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            // 更新生产通知单状态数据
            ProdNoteState? helpState = null;
            // Puts the note back to Producing and clears HelpState. The typed nullable local lets
            // Set write a null value.
            DB.Update<ProductionNote>()
                .Set(p => p.State, ProdNoteState.Producing)
                .Set(p => p.HelpState, helpState)
                .Where(p => p.Id == id)
                .Execute();
        }

        /// <summary>
        /// 获取电表数和水表数-拉丝和网丝
        /// </summary>
        /// <param name="productionNote"></param>
        /// <param name="isStart">是否开始</param>
        /// <returns></returns>
        public virtual EntityList<EnergyRecord> GenerateECEMSData(ProductionNote productionNote, bool isStart, string stratDt = null, string endDt = null)
        {
            WipResource machine = productionNote.Machine;
            var records = new EntityList<EnergyRecord>();
            // A machine with no instruments returns an empty list without calling the energy
            // gateway.
            var instruments = App.Resolve<Instrumentcontroller>().GetInstruments(machine.Id);
            if (instruments.Count == 0)
                return records;
            // Circuit numbers are joined with "-", so circuits 12 and 15 are sent as "12-15".
            var circuitIds = string.Join("-", instruments.Select(p => p.CircuitNo));
            var energyTypes = instruments.Select(p => p.EnergyType).ToList();
            // The start and end strings are passed through unchanged and may both be null.
            var ecemsBaseReturn = App.Resolve<IInstrumentGather>().GetEcemsGather(circuitIds, stratDt, endDt);

            // A null reply and a reply with success false both stop the call before any DAQ or
            // energy rows are written.
            if (ecemsBaseReturn == null)
                throw new ValidationException("能源接口异常:返回空数据。".L10N());
            if (!ecemsBaseReturn.success)
                throw new ValidationException("能源接口异常:{0}。".L10nFormat(ecemsBaseReturn.message));
            // DAQ rows are generated for both start and maintenance calls. Only the energy-record
            // step depends on isStart. When isStart is true the returned list stays empty, and
            // only the maintenance path returns the updated records.
            App.Resolve<InstrumentDaqController>().GenerateInstrumentDaqs(productionNote, instruments, ecemsBaseReturn);
            //生产开始
            if (isStart)
                App.Resolve<EnergyRecordController>().GenerateEnergyRecords(productionNote, instruments, ecemsBaseReturn);
            //生产维护
            else records = App.Resolve<EnergyRecordController>().UpdateEnergyRecords(productionNote, instruments, ecemsBaseReturn);

            return records;
        }

        #region 拉丝和网丝和曲丝报工子类

        /// <summary>
        /// 称重报工-标准
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual EntityList<ItemLabel> StdWeighReport(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            // The note is reloaded by id rather than taken from the passed object, so the state
            // check sees the stored state.
            var productionNote = Query<ProductionNote>().
                                 Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(silkWOProdNote.ProductionNoteId));

            // Reporting is allowed only while the note is Producing or Sended.
            if (productionNote.State != ProdNoteState.Producing && productionNote.State != ProdNoteState.Sended)
                throw new ValidationException("生产通知单[{0}]为[{1}]状态，不能报工。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            // All labels and the machine-sum update share one transaction. An exception from any
            // iteration skips Complete.
            using (var transcope = DbAccesserFactory.TransactionScope("MES"))
            {
                var inLabels = new EntityList<ItemLabel>();
                // Runs the per-label report BigLabelCount times with the same data object. A count
                // of zero or less creates no labels and adds 0 to the machine sum.
                for (int i = 0; i < data.BigLabelCount; i++)
                {
                    //标准称重
                    var inLabel = StdWeighReport(silkWOProdNote, data, productionNote);
                    // For example, three labels of Qty 25 each add 75 to the machine's product sum
                    // below.
                    inLabels.Add(inLabel);
                }

                //更新机台产量实际值
                UpdateMainEquipProductSum((double)productionNote.MachineId, inLabels.Sum(p => p.Qty));

                // Complete is reached only after every label and the sum update succeeded.
                transcope.Complete();
                return inLabels;
            }
        }       
        /// <summary>
        /// Order matters here: the label is created first, and its batch, lot and color master
        /// batch are copied into data before reporting, storage and inspection use them.
        /// </summary>
        private ItemLabel StdWeighReport(SilkWOProdNote silkWOProdNote, SubmitLabelData data, ProductionNote productionNote)
        {
            // 检验结果合格，纺丝备料没有检验
            var processNameEnum = productionNote.Process.PrimaryName;
            // The FlaxPrepare process gets a null inspection result and every other process gets
            // Qualified. This overwrites data on each iteration.
            data.InspectionResult = processNameEnum == ProcessNameEnum.FlaxPrepare ? (InspectionResult?)null : InspectionResult.Qualified;

            // 生成标签
            var itemLabel = CreateItemLabel(silkWOProdNote, data);
            // Because data is shared across loop iterations, these values carry over until the
            // next label overwrites them.
            data.ProductBatch = itemLabel.ProductBatch;
            data.OnhandLot = itemLabel.Lot;
            data.ColorMasterBatch = itemLabel.ColorMasterBatch;

            //报工
            CreateReporting(silkWOProdNote, data);

            //新技改-称重报工不入库
            var isInvStorage = ProductStorage(silkWOProdNote, itemLabel);

            // 产品入库
            if (processNameEnum == ProcessNameEnum.FlaxPrepare)
                CreatePqcBill(silkWOProdNote, itemLabel, data.VolumeQty, 4);
            else if (isInvStorage)
            {
                // Product-in happens only for non-FlaxPrepare processes whose ProductStorage call
                // returned true. FlaxPrepare instead gets a PQC bill with type 4.
                ProductIn(silkWOProdNote, itemLabel, data);
            }

            //自动关机
            App.Resolve<CoreFixtureController>().ForcedShutdown(productionNote.Id, 
                "不需要进行喷丝板更换".L10N());

            //纺丝来料外包装调整（改变入库日期）
            AdjustAsnInvTransactionDate(itemLabel);

            //纺丝来料检验
            if (processNameEnum.Belongs(ProcessNameEnum.MaterialInspectJHX, ProcessNameEnum.MaterialInspectXHX))
                CreateMaterialInsp(silkWOProdNote, itemLabel, data);

            // Before returning, the note's equipment is forced to shut down, the label's ASN
            // transaction date is adjusted, and a material inspection is created for the
            // MaterialInspectJHX and MaterialInspectXHX processes.
            return itemLabel;
        }

        /// <summary>
        /// 退货下线
        /// </summary>
        /// <param name="silkWOProdNote">生产通知单</param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual ItemLabel MaterialReturn(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            // This runs the same lookup and state rules as weigh reporting, but produces a single
            // return label.
            var productionNote = Query<ProductionNote>().
                                 Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault();
            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(silkWOProdNote.ProductionNoteId));

            if (productionNote.State != ProdNoteState.Producing && productionNote.State != ProdNoteState.Sended)
                throw new ValidationException("生产通知单[{0}]为[{1}]状态，不能报工。".L10nFormat(productionNote.No, productionNote.State.ToLabel()));

            using (var transcope = DbAccesserFactory.TransactionScope("MES"))
            {
                // Inspection-task processes leave the result null, and all others are marked
                // Qualified.
                data.InspectionResult = productionNote.Process.IsInspectionTask ? (InspectionResult?)null : InspectionResult.Qualified;
                // A PQC bill of type 3 is created only for inspection-task processes whose note is
                // not flagged as a new sample order, where a null flag counts as No.
                var outLabel = CreateReturnItemLabel(silkWOProdNote, data);
                //任务分配以后，是自动报工的"按锭重+有化验单+CSM需要报工+是该工序报工"，系统自动产生报工数据，如果需要录入工资吨数，需要人工报工
                if (productionNote.Process.IsInspectionTask &&
                    (productionNote.IsSampleOrderNew == null || productionNote.IsSampleOrderNew == YesNo.No))
                    CreatePqcBill(silkWOProdNote, outLabel, data.VolumeQty, 3);

                // The label and optional PQC bill commit together when Complete is reached.
                transcope.Complete();
                return outLabel;
            }
        }

        /// <summary>
        /// Both out labels start as null and stay null when no feed record matches, without raising
        /// an error. Only a missing note throws.
        /// </summary>
        private void GetReturnItemInfo(SilkWOProdNote silkWOProdNote, SubmitLabelData data, out ItemLabel itemLabel, out PackingLabelEx sourceLabel, out ProductionNote note)
        {
            sourceLabel = null;
            itemLabel = null;
            // The note is loaded with its view properties and returned to the caller through note.
            note = Query<ProductionNote>().Where(p => p.Id == silkWOProdNote.ProductionNoteId).FirstOrDefault(o => o.LoadWithViewProperty());
            if (note == null)
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(silkWOProdNote.ProductionNoteId));

            //取当前线体上机台最后一次进投料原材料标签
            EntityList<FeedRecordDetail> feedRecordDetails = Query<FeedRecordDetail>().Join<ProductFeedRecord>((x, y) => x.ProductFeedRecordId == y.Id && y.ProductionNoteId == silkWOProdNote.ProductionNoteId)
                .Where(p => p.LotNo == data.OnhandLot && p.ProductLot == data.ProductBatch && p.ProductId == data.ItemId).ToList();
            if (feedRecordDetails.Any())
            {
                // The highest Id among the matching feed details is taken as the latest feed of
                // this lot, batch and item. For detail Ids 7, 19 and 12, id 19 is used.
                double maxId = feedRecordDetails.Max(t => t.Id);
                var model = feedRecordDetails.FirstOrDefault(t => t.Id == maxId);
                // The ItemLabel lookup is not checked, so itemLabel can still be null even when a
                // feed record exists.
                itemLabel = Query<ItemLabel>().Where(p => p.Label == model.LabelNo).FirstOrDefault();

                // The packing label must exist and must carry a positive ItemId, otherwise the
                // call throws.
                sourceLabel = Query<PackingLabelEx>().Where(p => p.No == model.LabelNo).
                    FirstOrDefault(o => o.LoadWith(PackingLabel.ItemProperty));
                if (sourceLabel == null)
                    throw new ValidationException("标签查询[{0}]不存在".L10nFormat(model.LabelNo));
                if (sourceLabel.ItemId == null || sourceLabel.ItemId <= 0)
                    throw new ValidationException("标签查询[{0}]没有关联物料".L10nFormat(model.LabelNo));
            }
        }
        #endregion
    }
    #endregion
}
