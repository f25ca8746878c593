/*
 * Handles production-note work for a silk work order controller: listing print templates,
 * producing pattern-grass labels, and looking up notes, work orders and quantities.
 * CreateOrGetPatternGrassLabels checks a note and returns its existing labels. When none exist, it
 * calls CreatePatternGrassLabels, which builds one item label and one packing label per piece
 * inside a single "MES" transaction. For serial-numbered products it also writes serial rows. The
 * remaining methods are independent queries: they filter SilkWOProdNote and ProductionNote records
 * by machine, process and state, or follow a note to its work order or product.
 */
using TransactionState = CYVIVO.Domain.State;
using PrintTemplateState = CYVIVO.Domain.State;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Receipt;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.MES.SilkWorkOrders {
    /// <summary>
    ///  系绒工单相关
    /// </summary>
    public partial class SilkWorkOrderController: DomainController {
        /// <summary>
        /// 获取对应打印类型的模板
        /// </summary>
        /// <param name="printEntityType"></param>
        /// <returns></returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplatesByType(string printEntityType, string keyword,
            PagingInfo pagingInfo, PrintType? printType = null) {
            // The base query keeps only enabled templates. Each optional filter below is called
            // only when its argument is given: an entity-type substring, a file-name keyword, or
            // an exact print type.
            var query = this.Query<PrintTemplate>().Where(p => p.State == PrintTemplateState.Enabled);
            if (!printEntityType.IsNullOrEmpty()) {
                query.Where(p => p.EntityType.Contains(printEntityType));
            }
            if (keyword.IsNotEmpty()) query.Where(p => p.FileName.Contains(keyword));
            if (printType != null) {
                query.Where(p => p.PrintType == printType.Value);
            }
            // The paging info is passed straight to the list call, so paging happens in the query.
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 打印图案草通知单的草标签
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> CreateOrGetPatternGrassLabels(double noteId) {
            var itemLabels = new EntityList<CYVIVO.Packages.ItemLabels.ItemLabel>();
            // The note is loaded with its view properties because later checks and messages read
            // No, PrimaryName, State and the area fields.
            var note = this.Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.Id == noteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note == null) throw new ValidationException("没有找到Id为[{0}]的通知单".L10nFormat(noteId));
            // Only notes whose primary process is CaoHuaWeiGong are accepted, and a note still in
            // the New state is rejected. The later checks only run for sent or later pattern-grass
            // notes.
            if (note.PrimaryName != ProcessNameEnum.CaoHuaWeiGong) throw new ValidationException("通知单[{0}]不是图案草通知单!".L10nFormat(note.No));
            if (note.State == ProdNoteState.New) throw new ValidationException("通知单[{0}]是【新建】状态，无法打印图案草通知单标签!".L10nFormat(note.No));
            // These two checks are repeated in CreatePatternGrassLabels because that method is
            // public and can be called without this one.
            if (note.SinglePieceArea <= 0) throw new ValidationException("通知单[{0}]的【单片面积】应该大于零!".L10nFormat(note.No));
            if (note.ChipNumbers <=0) throw new ValidationException("通知单[{0}]的【片数】应该大于零!".L10nFormat(note.No));
            var planQty = note.Qty;
            var sumSinglePieceArea = note.SinglePieceArea * note.ChipNumbers;
            // The note quantity must equal the exact product of piece area and piece count. For
            // example, with area 2.5 and 4 pieces, Qty must be 10. Each label later carries 2.5,
            // so the labels add up to the note quantity.
            if (planQty != sumSinglePieceArea) {
                throw new ValidationException(
                    "图案草通知单[{0}]的数量】不等于【单片面积】X【片数】，请检查!".L10nFormat(note.No));
            }

            var productionNoteNo = note.No;
            // Labels are matched by the note number, not the note Id.
            itemLabels = this.Query<CYVIVO.Packages.ItemLabels.ItemLabel>().Where(p => p.ProductionNoteNo == productionNoteNo)
                .ToList(((PagingInfo)null), new EagerLoadOptions().LoadWithViewProperty());
            // If any labels already exist, they are returned unchanged and nothing new is created,
            // so repeated print requests reuse the same labels.
            if (itemLabels.Count > 0) {
                return itemLabels;
            }

            itemLabels = CreatePatternGrassLabels(note);
            return itemLabels;
        }

        /// <summary>
        /// 创建图案草标签
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> CreatePatternGrassLabels(CYVIVO.MES.ProductionNotes.ProductionNote note) {
            var itemLabels = new EntityList<CYVIVO.Packages.ItemLabels.ItemLabel>();
            // The database time is read once and shared by every label. It fills the production
            // and generate dates, and 100 years added to it gives the packing labels' invalid
            // date.
            var dbTime = RepositoryFactory.Find<CYVIVO.Packages.ItemLabels.ItemLabel>().GetDbTime();
            var invalidDate = dbTime.AddYears(100);
            // The scope opens before any validation. If a check below throws, the scope is
            // disposed without Complete, so none of the inserts at the end are committed.
            using var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified);
            if (note.SinglePieceArea <= 0) throw new ValidationException("通知单[{0}]的【单片面积】应该大于零!".L10nFormat(note.No));
            if (note.ChipNumbers <= 0) throw new ValidationException("通知单[{0}]的【片数】应该大于零!".L10nFormat(note.No));
            // The label-number config must carry both a barcode rule and a number rule, because
            // the number rule Id is used to generate the serial numbers.
            var rule =
                ConfigService.GetConfig(new ItemLabelNoConfig(), typeof(CYVIVO.Packages.ItemLabels.ItemLabel));
            if (rule == null || rule.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());
            var itemLabelCtrl = AppRuntime.Service.Resolve<CYVIVO.Packages.ItemLabels.ItemLabelController>();
            // The note must be linked to a work order through SilkWOProdNote. The work order then
            // supplies the product, lot and sale-order fields, and each missing link stops the
            // method with its own message.
            var silkWOProdNote =
                Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == note.Id).FirstOrDefault();
            if (silkWOProdNote == null)
                throw new ValidationException("没有找到通知单【{0}】与工单的关系".L10nFormat(note.No));
            var wo = silkWOProdNote.WorkOrderId.GetById<CYVIVO.MES.WorkOrders.WorkOrder>();
            if (wo == null)
                throw new ValidationException("通知单【{0}】没有找到Id【{1}】的工单".L10nFormat(note.No, silkWOProdNote.WorkOrderId));
            var product = wo.ProductId.GetById<CYVIVO.Items.Item>();
            if (product == null)
                throw new ValidationException("工单【{0}】没有找到Id【{1}】的产品".L10nFormat(wo.No, wo.ProductId));
            // The product's default package rule and its master detail supply the package rule Id
            // and package unit stamped on each packing label.
            var rulePkg = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(product.Id);
            if (rulePkg == null)
                throw new ValidationException("物料[{0}]没有包装规则".L10nFormat(product.Code));
            var detail = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(rulePkg.Id);
            if (detail == null)
                throw new ValidationException("物料[{0}]包装规则找不到主单位".L10nFormat(product.Code));
            var itemStockData = this.Query<ItemStockData>().Where(p => p.ItemId == product.Id).FirstOrDefault();

            // Serial tracking is on only when the product's stock data exists and IsSerialNumber
            // is explicitly true. A null value or missing stock data both leave it off.
            var isEntiry = false;
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value) {
                isEntiry = true;
            }

            // One serial number is requested per piece, so the piece count fixes how many labels
            // are built. For example, 4 pieces give 4 serials and 4 labels.
            var qty = note.ChipNumbers;
            //标签流水号
            var serialNos = AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(rule.NumberRuleId.Value, qty, null).ToList();
            // The counter rises before use, so the first label's sortie number is "1". That string
            // is the input for both the prefix and the volume sequence code from the item-label
            // controller.
            int sortieNO = 0; //产品出型顺序号
            var entireLabels = new EntityList<PackingLabelEx>();
            var labelSns = new EntityList<PackingLabelSn>();
            foreach (var serialNo in serialNos) {
                sortieNO++;
                var itemLabel = new CYVIVO.Packages.ItemLabels.ItemLabel();
                itemLabel.Label = serialNo;
                itemLabel.BusinessType = ItemLabelBusinessType.Production; //对应的业务类型
                itemLabel.ContractNo = note.ContractNo;
                itemLabel.ProductionNoteNo = note.No;
                itemLabel.WorkOrderId = wo.Id;
                itemLabel.ItemId = wo.ProductId;
                itemLabel.ItemGroupId = product.ItemGroupId;
                itemLabel.Specification = product.SpecificationModel;
                itemLabel.VolumeNo = string.Empty;
                itemLabel.VolumeNoSortie = sortieNO.ToString();
                //匹类代号
                itemLabel.Prefix = itemLabelCtrl.GetPrefix(itemLabel.VolumeNoSortie);
                //匹类码
                itemLabel.VolumeSeqNo = "{0}{1}".FormatArgs(itemLabel.Prefix,
                    itemLabelCtrl.GetVolumeSeqNo(itemLabel.VolumeNoSortie));
                // All three lengths and both widths come straight from the note, so design,
                // production and actual sizes start out equal.
                itemLabel.VolumeLong = note.VolumeLong;
                itemLabel.VolumeWidth = note.Width;
                itemLabel.ProductionVolumeLong = note.VolumeLong;
                itemLabel.ProductionWidth = note.Width;
                itemLabel.ActualVolumeLong = note.VolumeLong;
                itemLabel.MachineId = note.MachineId;
                itemLabel.ProcessId = note.ProcessId;
                itemLabel.ProductBatch = wo.LotCode;
                itemLabel.Lot = wo.LotCode;
                itemLabel.UnitId = product.UnitId;
                itemLabel.SaleOrderNo = wo.SaleOrderNo;
                itemLabel.SaleOrderLineNo = wo.SaleOrderLineNo;
                itemLabel.ProductionDate = dbTime;
                itemLabel.ColorMasterBatch = note.ColorMasterBatch;
                // Each label holds one piece's area, and RemainQty starts equal to it.
                itemLabel.Qty = note.SinglePieceArea;
                itemLabel.RemainQty = itemLabel.Qty;
                itemLabel.InspectionResult = Common.InspectionResult.NotInspection; //未检验
                itemLabel.SingleBoxQty = 1;

                itemLabels.Add(itemLabel);
                // The packing label mirrors the item label. GenerateId runs before insert so its
                // Id can be reused as its own RootId and later referenced by the serial rows.
                var packingLabelEx = new PackingLabelEx();
                packingLabelEx.GenerateId();
                packingLabelEx.RootId = packingLabelEx.Id; // 自己是根
                packingLabelEx.No = itemLabel.Label; // 物理标签号
                packingLabelEx.Qty = itemLabel.Qty;
                packingLabelEx.ProductionDate = itemLabel.ProductionDate;
                packingLabelEx.ProductBatch = itemLabel.ProductBatch;
                packingLabelEx.Lot = itemLabel.Lot;
                packingLabelEx.OrderNo = itemLabel.ProductionNoteNo;
                packingLabelEx.GenerateDate = dbTime;
                packingLabelEx.ItemId = itemLabel.ItemId;
                packingLabelEx.ItemPackageRuleId = rulePkg.Id;
                packingLabelEx.PackingTypeId = detail.PackageUnitId;
                packingLabelEx.InitProjectNo = itemLabel.SaleOrderNo + "/" + itemLabel.SaleOrderLineNo;
                packingLabelEx.SaleOrderLineNo = itemLabel.SaleOrderLineNo;
                packingLabelEx.InitTaskNo = itemLabel.ProductionNoteNo;
                // ProductionNoteLineNo and VolumeQty are copied from the item label, which does
                // not set them in this loop.
                packingLabelEx.ProductionNoteLineNo = itemLabel.ProductionNoteLineNo;
                packingLabelEx.WorkOrderId = itemLabel.WorkOrderId;
                packingLabelEx.VolumeNo = itemLabel.VolumeNo;
                packingLabelEx.VolumeNoSortie = itemLabel.VolumeNoSortie;
                packingLabelEx.VolumeSeqNo = itemLabel.VolumeSeqNo;
                //其中的长度为 设计长度 = 生产长度 = 匹长度
                packingLabelEx.VolumeLongDesign = itemLabel.ProductionVolumeLong;
                packingLabelEx.ProductionVolumeLong = itemLabel.ProductionVolumeLong;
                packingLabelEx.DesignWidth = itemLabel.VolumeWidth;
                packingLabelEx.ProductionWidth = itemLabel.ProductionWidth;
                packingLabelEx.ActualVolumeLong = itemLabel.ActualVolumeLong;
                packingLabelEx.ActualWidth = itemLabel.ProductionWidth;
                packingLabelEx.VolumeQty = itemLabel.VolumeQty;
                packingLabelEx.InvalidDate = invalidDate;
                packingLabelEx.SourceType = "图案草打印";
                packingLabelEx.IsRfid = true;
                
                // Only serial-tracked products mark their packing labels as sequenced.
                if (isEntiry) {
                    packingLabelEx.IsSequence = true;
                }
          
                entireLabels.Add(packingLabelEx);
            }

            // Both emptiness checks run after every label is built and before any insert. A blank
            // serial therefore aborts the whole batch, and no partial set is saved.
            if (itemLabels.Any(p => p.Label.IsNullOrEmpty()))
                throw new ValidationException("【物料标签】的【标签号】不能为空".L10N());
            if (entireLabels.Any(p => p.No.IsNullOrEmpty()))
                throw new ValidationException("【标签条码】的【条码】不能为空".L10N());

            // Item labels are saved first, then packing labels, then any serial rows. Each serial
            // row points at a packing label Id assigned earlier in the loop.
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(itemLabels,true);
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(entireLabels,true);
            if (isEntiry) {
                // StorerCode and Lpn on every serial row are set to the literal "*".
                var sn = "*";
                foreach (var item in entireLabels) {
                    var dtl = new CYVIVO.WMS.Common.PackingLabelSn();
                    // Each serial number is the packing label's number. The row starts with no
                    // warehouse or location, in the Purchased serial and on-hand states.
                    dtl.Sn = item.No;
                    dtl.PackingLabelId = item.Id;
                    dtl.ItemId = item.ItemId.Value;
                    dtl.SNState = SNState.Purchased;
                    dtl.WarehouseId = null;
                    dtl.StorageLocationId = null;
                    dtl.OnhandState = OnhandState.Purchased;
                    dtl.StorerCode = sn;
                    // The serial's project number comes from the note's contract and contract
                    // line, not from the work order's sale order used on the packing label.
                    dtl.ProjectNo = "{0}/{1}".FormatArgs(note.ContractNo, note.ContractLineNo);
                    dtl.TaskNo = note.No;
                    dtl.Lpn = sn;
                    dtl.ItemExtProp = item.ItemExtProp;
                    dtl.ItemExtPropName = item.ItemExtPropName;
                    labelSns.Add(dtl);
                }
            }

            // The list is filled only for serial-tracked products, so the third insert is skipped
            // otherwise.
            if (labelSns.Count>0) {
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(labelSns, true);
            }
            // Complete is reached only after all inserts succeed, and only then does the
            // transaction commit.
            tran.Complete();
            return itemLabels;
        }
        /// <summary>
        ///获取未生产的数量
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public virtual string GetUnproducedQty(SilkWOProdNote item1, Transaction transaction)
        {

            // Any exception during the reload or the calculation returns the string "0" instead of
            // propagating.
            try
            {
                // The record is reloaded by Id with view properties, so the caller's object only
                // needs a valid Id. The transaction argument does not enter the calculation.
                var loadedSilkNote = this.Query<SilkWOProdNote>().Where(p => p.Id == item1.Id)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                return GetDeliverdQty(loadedSilkNote);
            }
            catch
            {
                return "0";
            }

        }
        private string GetDeliverdQty(SilkWOProdNote silkWOProdNote)
        {
            string processCode = silkWOProdNote.ProcessCode;
            // For this fixed set of process codes, the remaining quantity is computed from the
            // plan. Every other code, including null, falls back to the delivered quantity.
            bool usesPlanMinusFinished = (processCode == "TAC" || processCode == "SM" || processCode == "ML" || processCode == "PL" || processCode == "SJ" || processCode == "PJ" || processCode == "PRTDBSF" || processCode == "FSZL");
            if (usesPlanMinusFinished)
            {
                // Plan minus finished, formatted with G29. For example, plan 100 and finished 37.5
                // give "62.5".
                return (silkWOProdNote.WoPlanQty - silkWOProdNote.FinishQty).ToString("G29");
            }
            else
            {
                // A missing delivered quantity counts as zero, and G29 drops trailing zeros, so
                // 12.50 becomes "12.5".
                decimal deliveredQty = silkWOProdNote.DeliveredQty.GetValueOrDefault();
                return deliveredQty.ToString("G29");
            }
        }
        /// <summary>
        /// 获取生产通知
        /// </summary>
        /// <param name="item1"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProduct(SilkWOProdNote item1)
        {
            // Returns null when the link's ProductionNoteId matches no note.
            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == item1.ProductionNoteId)
                .FirstOrDefault();
            return productionNote;
        }
        //获取生产状态单据
        public virtual EntityList<SilkWOProdNote> GetSilkWOProdNotes(double machineId, double processId, PagingInfo pagingInfo)
        {
            var query = this.Query<SilkWOProdNote>();
            // These filters cover notes on this machine and process that are in the Sended or
            // Producing state. The production note is eager-loaded because callers read its
            // fields.
            query.Where(p => p.ProductionNote.MachineId == machineId);//机台
            query.Where(p => p.ProductionNote.ProcessId == processId);//工序
            query.Where(p => p.ProductionNote.State == ProdNoteState.Sended || p.ProductionNote.State == ProdNoteState.Producing);

            EagerLoadOptions loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            loadOptions.LoadWith(SilkWOProdNote.ProductionNoteProperty);
            // Results are ordered by INDEX_ and ReleaseDate before the page is taken.
            return query.OrderBy(p => p.INDEX_).OrderBy(p => p.ReleaseDate).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 获取收料表
        /// </summary>
        /// <param name="WorkOrderId"></param>
        /// <returns></returns>
        public virtual GrassSilkTreatProduct GetGrassSilkTreatProduct(double WorkOrderId)
        {
            // All products for the work order are loaded and the first is returned, or null when
            // none exist.
            var query = this.Query<GrassSilkTreatProduct>();
            query.Where(p => p.WorkOrderId == WorkOrderId);
            EagerLoadOptions loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return query.ToList(null, loadOptions).FirstOrDefault();
        }
        /// <summary>
        /// 获取虚仓返检事务
        /// </summary>
        /// <returns></returns>
        public virtual Transaction GetTransaction()
        {
            // Looks up an enabled transaction by its exact name and returns null when none
            // matches.
            var query = this.Query<Transaction>();
            query.Where(p => p.State == TransactionState.Enabled);
            query.Where(p => p.Name == "虚仓返检");
            return query.FirstOrDefault();
        }
        /// <summary>
        /// 获取生产状态单据
        /// </summary>
        /// <param name="exceptMachineId"></param>
        /// <param name="processId"></param>
        /// <param name="exceptIds"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<SilkWOProdNote> GetSilkWOProdNotes(double exceptMachineId, double processId, List<double> exceptIds, PagingInfo pagingInfo)
        {
            var query = this.Query<SilkWOProdNote>();
            // This overload selects notes on every machine except the given one, with the same
            // process and state filters as the other overload.
            query.Where(p => p.ProductionNote.MachineId != exceptMachineId);//机台
            query.Where(p => p.ProductionNote.ProcessId == processId);//工序
            query.Where(p => p.ProductionNote.State == ProdNoteState.Sended || p.ProductionNote.State == ProdNoteState.Producing);
            EagerLoadOptions loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            loadOptions.LoadWith(SilkWOProdNote.ProductionNoteProperty);
            // With no ids to exclude, it returns at once, ordered only by ReleaseDate.
            if (exceptIds.Count == 0) { return query.OrderBy(p => p.ReleaseDate).ToList(pagingInfo, loadOptions); }

            // The excluded ids are added to the filter in chunks, then one paged query runs with
            // every chunk excluded, so its total count covers the whole result.
            exceptIds.SplitDataExecute(splitIds => query.Where(p => !splitIds.Contains(p.Id)));

            var result = query.OrderBy(p => p.ReleaseDate).ToList(pagingInfo, loadOptions);
            return result;
        }
        /// <summary>
        /// 获取旋转料板
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProductSpinPlate> GetProductSpinPlates(double productionNoteId)
        {
            // Only spin plates not marked as changed are returned for the note.
            return this.Query<ProductSpinPlate>().Where(p => p.ProductionNoteId == productionNoteId && p.IsChanged == false).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual SilkWOProdNote GetSilkWOProdNote(double prodNoteId) {
            // Returns the first link for the note, or null, with view properties loaded.
            return this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual string GetProductName(double prodNoteId) {
            // Starts as an empty string, so an unknown note or a note type other than Silk and
            // LawnWorkShop returns "". A broken link in the chain can return null instead.
            var productName = "";
            var prodNote = this.Query<ProductionNote>().Where(p => p.Id == prodNoteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (prodNote != null) {
                // Silk notes reach the product through a silk work order, and lawn workshop notes
                // through a lawn work order.
                if (prodNote.NoteType == ProdNoteType.Silk) {
                    var silkWOProdNote = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    productName = silkWOProdNote?.WorkOrder?.Product?.Name;
                }

                if (prodNote.NoteType == ProdNoteType.LawnWorkShop) {
                    var lawnWOProdNote = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    productName = lawnWOProdNote?.LawnWorkOrder?.Product?.Name;
                }
            }

            return productName;
        }

        public virtual string GetWorkOrderNo(double prodNoteId) {
            // Uses the same lookup as GetProductName but returns the work order number: "" for an
            // unknown note or other type, and possibly null when a link is missing.
            var workOrderNo = "";
            var prodNote = this.Query<ProductionNote>().Where(p => p.Id == prodNoteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (prodNote != null) {
                if (prodNote.NoteType == ProdNoteType.Silk) {
                    var silkWOProdNote = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    workOrderNo = silkWOProdNote?.WorkOrder?.No;
                }

                if (prodNote.NoteType == ProdNoteType.LawnWorkShop) {
                    var lawnWOProdNote = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    workOrderNo = lawnWOProdNote?.LawnWorkOrder?.No;
                }
            }

            return workOrderNo;
        }

    }
}
