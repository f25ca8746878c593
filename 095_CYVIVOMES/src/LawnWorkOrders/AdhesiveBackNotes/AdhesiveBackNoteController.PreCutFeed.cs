/*
 * Handles three adhesive-backing operations on a production note: clearing glue patrol inspection
 * data for reported sequences, pre-cutting one roll-number segment into width pieces, and feeding
 * a scanned material barcode into a production note. Pre-cutting validates the widths, then opens
 * one MES transaction. Inside it, the note and segment state are checked, the segment's labels are
 * marked Splited, a child label is saved for each width piece, and the segment is flagged
 * IsPreCut. Feeding resolves the production note, then resolves the barcode to an item label,
 * packing label and serial-state row. It then runs qualification, warehouse and contract checks,
 * writes a feed record, deducts material and, unless skipped, creates a work feed outbound order,
 * all in one transaction.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Core.Inspections;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Defects.Defects;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Items;
using CYVIVO.Logging;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.MES.LawnWorkOrders.ViewModels;
using CYVIVO.MES.LoadingCollections;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Setting;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.Datas;
using CYVIVO.Services;

using StringExtension = System.StringExtension;
using SystemExtension = System.SystemExtension;
using CutType = CYVIVO.ZENNOTIA.BaseData.Enums.CutType;
using EntityQueryerExtension = CYVIVO.Domain.EntityQueryerExtension;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 背胶次礼单
    /// </summary>
    public partial class AdhesiveBackNoteController : DomainController
    {
        
        /// <summary>
        /// 背胶报工-亮胶巡检上料落账物料完工时，删除不良数据处理
        /// </summary>
        /// <param name="seqs"></param>
        private void ClearGluePatrolInspLoadItemInfo(EntityList<AdhesiveReportSeq> seqs)
        {
            // The production note of the first sequence is used for every sequence, so all must
            // share one note; an empty list gives null here and the property access throws.
            double productionNoteId = seqs.FirstOrDefault().ProductionNoteId;
            // All volume lines of the note are loaded once, so each sequence is matched in memory
            // by line number instead of by a query per sequence.
            var productNoteNodeVolumns = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNoteId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // One inspection id, for load-product patrol inspection of adhesive-back loading, is
            // resolved for the whole note and passed unchanged, even when null, to every
            // modification below.
            double? gluePatrolInspId = AppRuntime.Service.Resolve<IGluePatrolInsp>().GetGluePatrolInspId(new GluePatrolInspEvent { InspType = GluePatrolInspType.LoadProductInsp, InspectionType = InspectionType.QCMIN_ADHESIVE_BACK_LOAD, ProductionNoteId = productionNoteId });
            foreach (var seq in seqs)
            {
                // The match uses the sequence's volume line number; no match leaves nodeVolumn
                // null.
                var nodeVolumn = productNoteNodeVolumns.FirstOrDefault(p => p.LineNo == seq.ProductNoteVolume.LineNo);
                // When no volume line matched, ProductionVolumeId falls back to 0 through
                // default(double).
                AppRuntime.Service.Resolve<IGluePatrolInsp>().MatRtnModifyGluePatrolInsp(new GluePatrolInspEvent
                {
                    GluePatrolInspId = gluePatrolInspId,
                    ProductionVolumeId = nodeVolumn?.ProductionVolumeId ?? default(double),
                    ReportVolumeNo = seq.ReportVolumeNo
                });
            }
        }

        /// <summary>
        /// （背胶）卷号预裁切
        /// </summary>
        /// <param name="vm"></param>
        public virtual void ExecuteAdhesiveBackPreCut(AdhesiveBackPreCutViewModel vm)
        {
            // Widths are validated before the transaction opens, so bad input throws without any
            // database write.
            ValidatePreCutVm(vm);
            // Every update below shares this transaction; an exception before Complete rolls back
            // all of them, including the note's update date.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // 更新通知单的更新时间
                DB.Update<ProductionNote>().Where(p => p.Id == vm.ProdNoteId).Set(p => p.UpdateDate, DateTime.Now).Execute();

                // View properties are loaded because the state, production type, process and note
                // number checks below read view fields.
                var noteVolume = RF.GetById<ProductNoteVolume>(vm.ProductNoteVolumeId, new EagerLoadOptions().LoadWithViewProperty());
                // Only notes in New or ToBeSend state can be pre-cut.
                if (!noteVolume.ProdNoteStateView.Belongs(ProdNoteState.New, ProdNoteState.ToBeSend)) throw new ValidationException("通知单状态为[{0}]，不允许进行背胶预裁切。".L10nFormat(noteVolume.ProdNoteStateView.ToLabel()));
                if (noteVolume.ProductionTypeView != ProductionType.Normal) throw new ValidationException("通知单生产类型为[{0}]，不允许进行背胶预裁切。".L10nFormat(noteVolume.ProductionTypeView.ToLabel()));
                if (noteVolume.PrimaryNameView != ProcessNameEnum.WorkshopProcess) throw new ValidationException("通知单工序为[{0}]，不允许进行背胶预裁切。".L10nFormat(noteVolume.PrimaryNameView.ToLabel()));
                // Only a General grass volume type whose cut type is customer-judged qualifies.
                if (noteVolume.GrassVolumeType != Items.Items.Enums.GrassVolumeType.General || noteVolume.CutType != CutType.客户判定) throw new ValidationException("当前卷号段草卷类型/裁切类型不只支持背胶预裁切，请核对卷号段。".L10N());
                if (noteVolume.GrassVolumeType != Items.Items.Enums.GrassVolumeType.General || noteVolume.CutType != CutType.客户判定) throw new ValidationException("当前卷号段草卷类型/裁切类型不只支持背胶预裁切，请核对卷号段。".L10N());
                // Together with the flag set at the end of this transaction, this makes
                // pre-cutting a one-time operation per segment.
                if (noteVolume.IsPreCut) throw new ValidationException("当前卷号段已经预裁切，不能重复操作。".L10N());

                // 将出现被切割的标签标签状态改为 "拆分"
                var itemLabels = this.Query<ItemLabel>().Where(p => p.ProductionNoteNo == noteVolume.NoteNoView && p.ProductionNoteLineNo == noteVolume.LineNo.ToString() && p.ProcessId == noteVolume.ProcessIdView).ToList();
                // The labels are read before this status update, so the list passed to splitting
                // holds the original labels that this update marks as Splited.
                DB.Update<ItemLabel>().Where(p => p.ProductionNoteNo == noteVolume.NoteNoView && p.ProductionNoteLineNo == noteVolume.LineNo.ToString() && p.ProcessId == noteVolume.ProcessIdView).Set(p => p.LabelStatus, LabelStatus.Splited).Execute();

                // 生成标签
                SplitGenerateItemLabel(noteVolume, vm, itemLabels);

                // 更新预裁切状态
                DB.Update<ProductNoteVolume>().Where(p => p.Id == noteVolume.Id).Set(p => p.IsPreCut, true).Execute();

                // Commits the date update, label status change, new labels and IsPreCut flag
                // together.
                scope.Complete();
            }
        }

        /// <summary>
        /// 裁切校验
        /// </summary>
        /// <param name="vm"></param>
        private void ValidatePreCutVm(AdhesiveBackPreCutViewModel vm)
        {
            // Each given segment width must be at least 1.
            int minWidth = 1;
            // Messages are collected so that every failed rule is reported in one exception.
            StringBuilder sb = new StringBuilder();

            // 基本参数验证
            if (vm.OneWidth == null || vm.OneWidth < minWidth) sb.AppendLine("一段必须大于等于1。".L10N());
            // Segments one and two are required; three and four are optional but must be at least
            // 1 when given.
            if (vm.TwoWidth == null || vm.TwoWidth < minWidth) sb.AppendLine("二段必须大于等于1。".L10N());
            if (vm.ThreeWidth != null && vm.ThreeWidth < minWidth) sb.AppendLine("三段必须大于等于1或者为空。".L10N());
            if (vm.FourWidth != null && vm.FourWidth < minWidth) sb.AppendLine("四段必须大于等于1或者为空。".L10N());

            // 将各个宽度加起来比较，看下是否和总宽度相等
            decimal sumWidth = (vm.OneWidth ?? 0) + (vm.TwoWidth ?? 0) + (vm.ThreeWidth ?? 0) + (vm.FourWidth ?? 0);
            // Example: Width 4 with widths 1.5, 2.5, empty, empty sums to 4 and passes; widths 1,
            // 2 sum to 3 and fail.
            if (sumWidth != vm.Width) sb.AppendLine("拆分幅宽不等于原卷号幅宽。".L10N());

            // Throws only if at least one rule failed, with all messages joined by line breaks.
            if (sb.Length > 0) throw new ValidationException(sb.ToString());
        }

        #region 拆分裁切标签

        /// <summary>
        /// Each source label yields two to four child labels. Every piece but the last gets length
        /// × width, and the last gets the source quantity minus the earlier pieces.
        /// </summary>
        private void SplitGenerateItemLabel(ProductNoteVolume noteVolume, AdhesiveBackPreCutViewModel vm, EntityList<ItemLabel> itemLabels)
        {
            foreach (var sourceLabel in itemLabels)
            {
                // lastIndex is the number of pieces and the index of the piece that takes the
                // remainder.
                int lastIndex = 2;
                // beforeQty is length × the sum of all widths except the last piece's. Example:
                // length 25, widths 1 and 2 gives lastIndex 2 and beforeQty 25.
                decimal beforeQty = sourceLabel.VolumeLong.Value * vm.OneWidth.Value;
                // A null ThreeWidth compares false here, so an absent third segment is skipped.
                if (vm.ThreeWidth > 0)
                {
                    lastIndex = 3;
                    beforeQty = sourceLabel.VolumeLong.Value * (vm.OneWidth.Value + vm.TwoWidth.Value);
                }
                // A fourth width without a third becomes piece 3. Example: length 10, widths 1, 2,
                // empty, 1 gives lastIndex 3 and beforeQty 10 × (1 + 2 + 0) = 30.
                if (vm.FourWidth > 0)
                {
                    lastIndex = vm.ThreeWidth > 0 ? 4 : 3;
                    beforeQty = sourceLabel.VolumeLong.Value * (vm.OneWidth.Value + vm.TwoWidth.Value + (vm.ThreeWidth ?? 0));
                }

                // 一段标签更新
                GenerateItemLabel(sourceLabel, vm.OneWidth.Value, 1, lastIndex, beforeQty);
                // Piece two takes the remainder path when only two widths are given.
                GenerateItemLabel(sourceLabel, vm.TwoWidth.Value, 2, lastIndex, beforeQty);
                if (vm.ThreeWidth > 0)
                {
                    GenerateItemLabel(sourceLabel, vm.ThreeWidth.Value, 3, lastIndex, beforeQty);
                }

                if (vm.FourWidth > 0)
                {
                    // lastIndex is passed as the index, so the fourth width is numbered 3 when the
                    // third is absent and always takes the remainder path.
                    GenerateItemLabel(sourceLabel, vm.FourWidth.Value, lastIndex, lastIndex, beforeQty);
                }

            }
        }

        /// <summary>
        /// Comparing index with lastIndex selects the quantity rule: width × length for earlier
        /// pieces, and the remainder for the last.
        /// </summary>
        private void GenerateItemLabel(ItemLabel sourceLabel, decimal width, int index, int lastIndex, decimal beforeQty)
        {
          

            // This product is used only for the precision check; the remainder piece's saved
            // quantity is computed differently.
            decimal updataQty = width * sourceLabel.VolumeLong.Value;
            // 判断小数位数
            int decimalPlaces = GetDecimalPlaces(updataQty);
            // Example: width 1.25 × length 10.005 = 12.50625 has 5 places and throws; at most 3
            // places pass.
            if (decimalPlaces >= 4)
            {
                throw new ValidationException("卷长*幅宽最多为3位小数".L10N());
            }
            if (index != lastIndex)
            {
                // Each piece is a new label cloned from the source, so fields not overwritten
                // below carry over.
                var newSourceLabel = new ItemLabel();
                newSourceLabel.Clone(sourceLabel);

                // The piece number is appended to both codes, so label L yields L-1, L-2 and so
                // on; feeding later looks labels up by ParentLabel.
                newSourceLabel.ParentLabel = newSourceLabel.ParentLabel + "-" + index;
                newSourceLabel.Label = newSourceLabel.Label + "-" + index;
                newSourceLabel.VolumeWidth = width;
                newSourceLabel.ProductionWidth = width;
                // Uses the clone's VolumeLong, which is the source's length when Clone copies it.
                newSourceLabel.Qty = width * newSourceLabel.VolumeLong.Value;
                // A new piece starts fully unconsumed.
                newSourceLabel.RemainQty = newSourceLabel.Qty;
                RepositoryFactory.Save(newSourceLabel);
            }
            else
            {
                var newSourceLabel = new ItemLabel();
                newSourceLabel.Clone(sourceLabel);

                newSourceLabel.ParentLabel = newSourceLabel.ParentLabel + "-" + index;
                newSourceLabel.Label = newSourceLabel.Label + "-" + index;
                newSourceLabel.VolumeWidth = width;
                newSourceLabel.ProductionWidth = width;
                // The pieces therefore always sum to the source quantity. Example: Qty 98, length
                // 25, widths 1 and 3 gives 25 and then 98 − 25 = 73.
                newSourceLabel.Qty = sourceLabel.Qty - beforeQty;
                newSourceLabel.RemainQty = newSourceLabel.Qty;
                RepositoryFactory.Save(newSourceLabel);
            }
        }

        /// <summary>
        /// 计算小数位数
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private int GetDecimalPlaces(decimal number)
        {
            // 将数字转换为字符串
            string numberString = number.ToString("G29");

            // 查找小数点的位置
            int decimalPointIndex = numberString.IndexOf('.');

            // 如果没有小数点，则小数位数为0
            if (decimalPointIndex == -1)
            {
                // Integers, and decimals whose fraction is all zeros, count as 0 places.
                return 0;
            }

            // Example: "12.506" has the point at index 2, so 6 − 2 − 1 = 3 places; G29 drops
            // trailing zeros, so 12.5000 counts as 1.
            return numberString.Length - decimalPointIndex - 1;
        }
        #endregion

        /// <summary>
        /// //背胶投料采集物料标签
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="silkWOProdNoteId"></param>
        /// <param name="ProdNoteType"></param>
        public virtual void CollectionProdNoteLabelNew(string barcode, double silkWOProdNoteId, int ProdNoteType)
        {
            // The silk work-order note is loaded together with its production note, for the
            // ProdNoteType 1 path.
            EagerLoadOptions silkNoteLoadOptions = new EagerLoadOptions();
            silkNoteLoadOptions.LoadWith(SilkWOProdNote.ProductionNoteProperty);
            silkNoteLoadOptions.LoadWithViewProperty();
            SilkWOProdNote silkWOProdNote = this.Query<SilkWOProdNote>().Where(m => m.Id == silkWOProdNoteId).FirstOrDefault(silkNoteLoadOptions);
            ProductionNote productionNote = null;
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ProductionNote.ProcessProperty);
            options.LoadWithViewProperty();
            // Type 1 reads the id as a silk work-order note id. Any other type, or a silk note
            // that is not found, reads the same id as a production note id.
            if (silkWOProdNote != null && ProdNoteType == 1)
                productionNote = silkWOProdNote.ProductionNote;
            else
                productionNote = RF.GetById<ProductionNote>(silkWOProdNoteId, options);
            if (productionNote == null)
                throw new ValidationException("找不到生产通知单".L10N());
            // The process is required because the feed data later reads Process.Id.
            if (productionNote.Process == null)
                throw new ValidationException("生产通知单【{0}】没有工序".L10nFormat(productionNote.No));
            // Suspended notes cannot be fed.
            if (productionNote.State == ProductionNotes.Enum.ProdNoteState.Suspend)
                throw new ValidationException("通知单已暂停，禁止上料".L10N());
            ScanSuperMarketGrassNoteNew(productionNote, barcode);
        }
        private void ScanSuperMarketGrassNoteNew(ProductionNote productionNote, string barcode)
        {
            // Lookups and all writes share this transaction: feed record, material deduction and
            // outbound order.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                ItemLabel itemLabel = null;
                // For non-inventory Normal or Reproduction notes, the barcode is matched against
                // ParentLabel, for example the parent code of pre-cut pieces.
                if (!productionNote.IsInventory &&
                    (productionNote.ProductionType == CYVIVO.MES.ProductionDesigns.ProductionType.Normal ||
                     productionNote.ProductionType == CYVIVO.MES.ProductionDesigns.ProductionType.Reproduction))
                {
                    itemLabel = this.Query<ItemLabel>().Where(p => p.ParentLabel == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                // The serial-state row is found first by package number.
                PackingLabelSn packingLabelSn = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                PackingLabelController controller = AppRuntime.Service.Resolve<PackingLabelController>();
                var pckLabel = controller.GetPackingLabelByP(barcode);
                // For rework or inventory notes with no item label yet, the barcode is read as a
                // label or packing-label number, and all three lookups are replaced.
                if ((productionNote.ProductionType == ProductionType.Rework || productionNote.IsInventory) && itemLabel == null)
                {
                    itemLabel = this.Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    pckLabel = this.Query<PackingLabel>().Where(p => p.No == barcode && !p.IsScrapped).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    packingLabelSn = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.No == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                //2024/08/08  标签中查不到数据，生产标签查询
                if (itemLabel == null && productionNote.IsInventory && packingLabelSn == null)
                {
                    // A last fallback for inventory notes looks up non-scrapped packing labels and
                    // serial rows by package number.
                    pckLabel = this.Query<PackingLabel>().Where(p => p.PackageNo == barcode && !p.IsScrapped).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    packingLabelSn = this.Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == barcode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                }

                // A serial-state row is required for every path.
                if (packingLabelSn == null)
                {
                    throw new ValidationException("根据上级条码未找到序列号状态表数据".L10N());
                }
                // Only qualified stock can be fed.
                if (packingLabelSn.OnhandState != Inventory.Onhands.OnhandState.合格)
                {
                    throw new ValidationException("序列号状态表状态不是合格状态！".L10N());
                }
                // A serial with no warehouse passes; one with a warehouse must be in category W08.
                if (packingLabelSn.Warehouse != null && (packingLabelSn.Warehouse.Category != "W08" || packingLabelSn.Warehouse.Category.IsNullOrEmpty()))
                {
                    throw new ValidationException("该条码不在车间线边库");
                }

                // The packing label is required because quantity, lot and item for the outbound
                // order come from it.
                if (pckLabel == null)
                    throw new ValidationException("标签查询未查询到数据，请检查是否入库。".L10N());


                //判断物料标签是否属于该合同
                if (pckLabel.RemarkContractNo.IsNotEmpty())
                {
                    // The remark is read as contract/line. Example: "C1/10" must match ContractNo
                    // C1 and ContractLineNo 10; parts after the second are ignored.
                    var contractNoLine = pckLabel.RemarkContractNo.Split('/');
                    if (contractNoLine.Length < 2)
                        throw new ValidationException("标签[{0}]的备注合同号[{1}]格式异常，请检查。".L10nFormat(barcode, pckLabel.RemarkContractNo));
                    if (contractNoLine[0] != productionNote.ContractNo || contractNoLine[1] != productionNote.ContractLineNo)
                        throw new ValidationException("标签[{0}]的备注合同号与通知单的合同号/合同行号不匹配。".L10nFormat(barcode));
                }

                // When no lawn work order links to the note, feeding continues without a work
                // order.
                LawnWOProdNote lawnWOProdNote = this.Query<LawnWOProdNote>().Where(m => m.ProductionNoteId == productionNote.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (lawnWOProdNote != null)
                {
                    if (lawnWOProdNote.WorkStateView == WorkOrderState.WorkOrderClosed)
                    {
                        throw new ValidationException("该通知单对应工单已关闭，不允许上料，请开启工单或者切换通知单上料".L10N());
                    }
                }

                // An inventory note without an item label feeds from the packing label's data,
                // including its color master batch.
                if (itemLabel == null && productionNote.IsInventory)
                {
                    var packingLabelEx = this.Query<PackingLabelEx>().Where(p => p.Id == pckLabel.Id).FirstOrDefault();

                    LabelData packingLabelData = new LabelData()
                    {
                        ItemId = (double)pckLabel.ItemId,
                        LabelNo = pckLabel.No,
                        LotNo = pckLabel.Lot,
                        ProductLot = pckLabel.ProductBatch,
                        Qty = pckLabel.Qty,
                        ColorMasterBatch = packingLabelEx?.ColorMasterBatch
                    };
                    GenerateProductFeedRecord(null, packingLabelData, productionNote);

                    // Deducts the packing label quantity against the note, using the scanned
                    // barcode.
                    BuckleMaterial(pckLabel.Item, pckLabel.Qty, null, productionNote, barcode);
                }
                else
                {
                    if (itemLabel == null)
                    {
                        throw new ValidationException("标签号[{0}]无效。".L10nFormat(barcode));
                    }
                    else
                    {
                        // A project number of "*" skips the contract match.
                        if (packingLabelSn.ProjectNo != "*")
                        {
                            if ((itemLabel.SaleOrderNo != productionNote.ContractNo || itemLabel.SaleOrderLineNo != productionNote.ContractLineNo))
                            {
                                throw new ValidationException("物料标签与通知单的合同号、合同行号不匹配。".L10nFormat(barcode));
                            }
                        }
                    }

                    LabelData itemLabelData = new LabelData()
                    {
                        ItemId = itemLabel.ItemId,
                        LabelNo = itemLabel.Label,
                        LotNo = itemLabel.Lot,
                        ProductLot = itemLabel.ProductBatch,
                        Qty = itemLabel.Qty,
                    };
                    // The item-label path records and deducts the item label's quantity.
                    GenerateProductFeedRecord(null, itemLabelData, productionNote);
                    BuckleMaterial(itemLabel.Item, itemLabel.Qty, null, productionNote, barcode);
                }
                // 记录生产投料记录
                WorkFeedSOData workFeedSOData = new WorkFeedSOData();
                // Both work-order fields stay null when no lawn work order was found.
                workFeedSOData.WorkOrderId = lawnWOProdNote?.LawnWorkOrderId;
                workFeedSOData.WorkOrderNo = lawnWOProdNote?.LawnWorkOrder.No;
                workFeedSOData.ItemId = pckLabel.Item.Id;
                workFeedSOData.ProcessId = productionNote.Process.Id;
                // The outbound quantity comes from the packing label on both paths.
                workFeedSOData.Qty = pckLabel.Qty;
                double itemId = workFeedSOData.ItemId;
                // Reservation numbers are copied only from a non-deleted BOM line of the same item
                // on a positive work-order id.
                if (workFeedSOData.WorkOrderId!=null && workFeedSOData.WorkOrderId > default(double))
                {
                    double woId = (double)workFeedSOData.WorkOrderId;
                    var workOrderBom = this.Query<WorkOrderBom>().Where(p => p.WorkOrderId == woId && p.ItemId == itemId && p.IsDelete != true).FirstOrDefault();
                    if (workOrderBom != null)
                    {
                        workFeedSOData.ReservationNo = workOrderBom.ReserveNo;
                        workFeedSOData.ReservationLineNo = workOrderBom.ReserveLineNo;
                    }
                }
                workFeedSOData.LotCode = pckLabel.Lot;
                workFeedSOData.ProductLot = pckLabel.ProductBatch;
                workFeedSOData.ItemLabelNo = pckLabel.No;
                workFeedSOData.AppointStorageLocationId = packingLabelSn.StorageLocationId;
                bool shouldCreateWorkFeedSO = true;
                //预切不需要生成出库单
                var pro = this.Query<ProductionNote>().Where(p => p.Id == productionNote.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var item = this.Query<Item>().Where(p => p.Id == pckLabel.ItemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                // Slice-process notes skip the outbound order unless the item's MRP person is B03;
                // every other case creates one.
                if (pro != null && pro.PrimaryName == ProcessNameEnum.SliceProcess && item != null && item.MrpPerson != "B03")
                {
                    shouldCreateWorkFeedSO = false;
                }
                if (shouldCreateWorkFeedSO)
                {
                    // The packing label's initial project number is passed as the remark code.
                    string remarkCode = pckLabel.InitProjectNo;
                    AppRuntime.Service.Resolve<WorkFeedSOController>().CreateWorkFeedSO(workFeedSOData, remarkCode);
                }
                // Commits the feed record, deduction and outbound order together.
                scope.Complete(); //提交事务
            }
        }

        /// <summary>
        /// Follows requirement, then detail, then serial rows for the label number; it returns true
        /// when any move serial references the label.
        /// </summary>
        private bool isSelectOnhandMoveFnc(string lableNo)
        {
            //通知单通知的物料不能存在未完成的良品回凿出库
            var actCont = this.Query<RequirementOnhandMove>()
                .Join<OnhandMoveDetail>((a, b) => a.Id == b.RequirementId)
                .Join<OnhandMoveDetail, OnhandMoveSn>((b, c) => b.Id == c.InventoryAllocateDetailId)
                .Where<OnhandMoveSn>((a, c) => c.PackingLabel.No == lableNo)
                .Count();
            return actCont > 0;

        }
    }
}
