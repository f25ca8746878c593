/*
 * Creates, checks and deletes packing labels (PackingLabelEx) for receipt, for an ASN detail line,
 * a non-ASN receipt, a delivery detail, or many lines in bulk. Most generators share one path.
 * PackingLabelExController.GetLabelNos supplies label numbers, and numbers that repeat or already
 * exist are rejected. CommonController.GetBatchIdList reserves ids, and one label is built per
 * number while a running remainder is split into full packages and a last partial one.
 * PackingLabelExService.InsertPackingLabels then writes them inside a transaction scope. Serial
 * variants also write AsnSn and PackingLabelSn rows, and box generators bind unbound inner labels
 * of the same line, largest first.
 */
namespace CYVIVO.WMS.Receipt.Labels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.Core.Common;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages;
    using CYVIVO.EventMessages.WMS.Labels;
    using CYVIVO.Items;
    using CYVIVO.Packages;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Receipt.Labels.ViewModels;
    using CYVIVO.WMS.Receipt.ViewModels;

    /// <summary>
    /// 标签管理 控制器
    /// </summary>
    public partial class LabelController : DomainController, ILabel
    {
        #region 接口实现

        /// <summary>
        /// 根据入库时间和物料的保质期设置，获取该物料的保质期失效日期
        /// </summary>
        public virtual DateTime? GetShelfLifeDate(double itemId, DateTime date)
        {
            // Loads the item's stock data and passes it to the ItemStockData overload, which
            // returns null when the item has no stock data and otherwise adds ShelfLife days to
            // date.
            return GetShelfLifeDate(GetItemStockData(itemId), date);
        }

        /// <summary>
        /// 拆分条码：从标签拆出指定数量
        /// </summary>
        public virtual void CreateSplitLabel(string labelNo, decimal qty)
        {
            // A one-element quantity list is passed, so exactly one amount, qty, is asked to be
            // split off the label; the split itself is done by
            // PackingLabelExController.PackingLabelLabelSplit.
            AppRuntime.Service.Resolve<PackingLabelExController>().PackingLabelLabelSplit(labelNo, new List<decimal> { qty });
        }

        /// <summary>
        /// 根据LOT获取关联色母批次
        /// </summary>
        public virtual string GetColorMasterBatchByLot(string lotCode)
        {
            // Among item labels of this lot whose ColorMasterBatch is neither null nor empty, the
            // most recently created one is taken, so a label without a batch cannot hide an older
            // one that has it.
            var label = Query<ItemLabel>().Where(p => p.Lot == lotCode && p.ColorMasterBatch != null && p.ColorMasterBatch != "")
                .OrderByDescending(p => p.CreateDate).FirstOrDefault();
            // With no matching label the result is an empty string, not null.
            return label?.ColorMasterBatch ?? string.Empty;
        }

        /// <summary>
        /// 根据规则生成SN
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="itemPackageRultDtl"></param>
        /// <param name="packageQty"></param>
        /// <param name="generationQty"></param>
        /// <param name="IsManual"></param>
        public virtual EntityList<PackingLabelEx> GenerationLabel(AsnDetail asnDtl,
            ItemPackageRuleDetail itemPackageRultDtl, decimal packageQty, decimal generationQty, bool IsManual = false, PackingLabelEx pack = null, string GenerateLotFlag = "")
        {

            // 序列号管理的物料ID
            if (itemPackageRultDtl.IsSequence)
                SerialValidation(asnDtl, packageQty, generationQty, itemPackageRultDtl.Id, IsManual);

            //批量生成批次
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            // Number checks, id reservation and the insert share one scope; an exception before
            // Complete leaves nothing written by this method.
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                // expectQty is a running remainder: each label's Qty is subtracted at the end of
                // the loop, and the remainder picks full package or last partial package for the
                // next label.
                var expectQty = asnDtl.ExpectQty;
                // Computed once for all labels (LotAtt02, or a start date plus shelf life, see
                // GetLotInvalidDate) and used only in the batch-managed block below.
                var invalidatedate = GetLotInvalidDate(asnDtl);

                // Convert.ToInt32 rounds generationQty to the nearest integer, halves going to the
                // even number, and that many numbers are produced from the package rule detail.
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(generationQty));
                // A batch whose numbers repeat among themselves is rejected before anything is
                // written, e.g. a rule yielding A1, A2, A1 fails here.
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                // If any generated number already exists as a label the whole batch is rejected,
                // which keeps label numbers unique across the label table.
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

                // Ids are reserved in one call and consumed in order through i, one per label
                // number.
                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;

                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    // A new label is its own root; binding it under a box later replaces RootId
                    // with the box's root.
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;

                    // Manual generation and an exhausted remainder give a full package; a
                    // remainder of at least one package gives a full package, a smaller positive
                    // one gives ExpectQty modulo packageQty. Example: ExpectQty 25, packageQty 10,
                    // three labels give 10, 10, 5; a fourth label would get 10, since the
                    // remainder is then 0.
                    if (IsManual) packingLabel.Qty = packageQty;
                    else if (expectQty > 0 && expectQty / packageQty >= 1) packingLabel.Qty = packageQty;
                    else if (expectQty > 0 && expectQty / packageQty < 1) packingLabel.Qty = asnDtl.ExpectQty % packageQty;
                    else packingLabel.Qty = packageQty;

                    packingLabel.Lot = asnDtl.Lot;

                    // Lot data is copied only for batch-managed items; for other items production
                    // date, invalid date, collect time, product batch and LotAtt05 to LotAtt12
                    // stay unset.
                    if (itemStockData?.IsBatch == true)
                    {
                        packingLabel.ProductionDate = asnDtl.LotAtt01;
                        packingLabel.InvalidDate = invalidatedate;
                        packingLabel.CollectTime = asnDtl.CollectDate;
                        packingLabel.ProductBatch = asnDtl.LotAtt04;
                        packingLabel.LotAtt05 = asnDtl.LotAtt05;
                        packingLabel.LotAtt06 = asnDtl.LotAtt06;
                        packingLabel.LotAtt07 = asnDtl.LotAtt07;
                        packingLabel.LotAtt08 = asnDtl.LotAtt08;
                        packingLabel.LotAtt09 = asnDtl.LotAtt09;
                        packingLabel.LotAtt10 = asnDtl.LotAtt10;
                        packingLabel.LotAtt11 = asnDtl.LotAtt11;
                        packingLabel.LotAtt12 = asnDtl.LotAtt12;
                    }

                    packingLabel.AsnNo = asnDtl.AsnNo;
                    packingLabel.OrderNo = asnDtl.OrderNo;
                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    // The source fields tie the label to its ASN detail: SourceData holds the line
                    // number, which ValidateBeforeGenerate and GetGeneratedLabelsFromDtl filter
                    // on, and SourceId the detail id, which GetActualQty filters on.
                    packingLabel.SourceType = "ASN";
                    packingLabel.SourceData = asnDtl.LineNo;
                    packingLabel.SourceId = asnDtl.Id;
                    packingLabel.AsnCreateTime = asnDtl.CreateDate;
                    packingLabel.Remarks = asnDtl.Remark;
                    packingLabel.ItemId = asnDtl.ItemId;
                    // Supplier and customer come from the detail's Asn navigation property, not
                    // from the detail itself.
                    packingLabel.SupplierId = asnDtl.Asn.SupplierId;
                    packingLabel.CustomerId = asnDtl.Asn.CustomerId;
                    packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                    packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                    packingLabel.GenerateLotFlag = GenerateLotFlag;
                    packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                    packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                    //采购订单行，回写采购数量与采购单位
                    if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                    {
                        packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                        // Converts the label quantity into the purchase unit, rounded to 5
                        // decimals: Qty 10 with ConvertFigre 3 gives 3.33333. The ConvertFigre > 0
                        // test keeps the division off a zero factor.
                        packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                    }

                    // Called after every field is set, so a non-null pack overwrites lot, dates,
                    // lot attributes, source fields and AsnNo with the pack's values; with pack
                    // null nothing changes.
                    SetPackingLabelFromLot(packingLabel, pack);
                    packingLabels.Add(packingLabel);
                    // Keeps the remainder in step for the quantity choice of the next label.
                    expectQty -= packingLabel.Qty;
                }

                // One insert after the loop with OperateType.Receive, so a failure while building
                // any label writes none of them.
                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                scope.Complete();

                return packingLabels;
            }
        }
        /// <summary>
        /// 根据规则生成内包标签
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="model"></param>
        public virtual EntityList<PackingLabelEx> GenerationInLabelFromDtl(AsnDetail asnDtl, PrintLabelViewModel model)
        {
            // The quantity limits against the ASN detail are checked only when the chosen package
            // level is serial, and before the scope opens.
            if (model.ItemPackageRuleDetail.IsSequence) ValidateBeforeGenerate(asnDtl, model);

            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                // The remainder starts from the model's quantity for this run, not from the
                // detail's full ExpectQty.
                var expectQty = model.AsnDtlExpectQty;
                // Existing inner (master-unit) labels of the same ASN, item and line; their count
                // shifts the InBoxNo positions of the new labels, and their own totals are
                // rewritten below.
                var labels = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.ItemId == model.ItemId && p.PackingType.IsMasterUnit == true && p.SourceData == model.LineNo).ToList();
                var oldBoxsQty = labels.Count();
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(model.ItemPackageRuleDetail, Convert.ToInt32(model.GenerationQty));
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;

                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;

                    if (expectQty > 0)
                    {
                        // A full package while at least one package remains, otherwise
                        // AsnDtlExpectQty modulo PackageQty: 25 with PackageQty 10 gives 10, 10,
                        // 5.
                        if (expectQty / model.PackageQty >= 1) packingLabel.Qty = model.PackageQty;
                        else packingLabel.Qty = model.AsnDtlExpectQty % model.PackageQty;
                    }
                    else
                    {
                        packingLabel.Qty = model.PackageQty;
                    }

                    packingLabel.Lot = asnDtl.Lot;

                    if (itemStockData?.IsBatch == true)
                    {
                        packingLabel.ProductionDate = model.ProductDate;
                        packingLabel.InvalidDate = model.InvalidDate;
                        packingLabel.CollectTime = asnDtl.CollectDate;
                        packingLabel.ProductBatch = model.ProductBatch;
                        packingLabel.LotAtt05 = asnDtl.LotAtt05;
                        packingLabel.LotAtt06 = asnDtl.LotAtt06;
                        packingLabel.LotAtt07 = asnDtl.LotAtt07;
                        packingLabel.LotAtt08 = asnDtl.LotAtt08;
                        packingLabel.LotAtt09 = asnDtl.LotAtt09;
                        packingLabel.LotAtt10 = asnDtl.LotAtt10;
                        packingLabel.LotAtt11 = asnDtl.LotAtt11;
                        packingLabel.LotAtt12 = asnDtl.LotAtt12;
                    }

                    packingLabel.AsnNo = asnDtl.AsnNo;
                    packingLabel.OrderNo = asnDtl.OrderNo;
                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    packingLabel.SourceType = "ASN";
                    packingLabel.SourceData = asnDtl.LineNo;
                    packingLabel.SourceId = asnDtl.Id;
                    packingLabel.AsnCreateTime = asnDtl.CreateDate;
                    packingLabel.Remarks = asnDtl.Remark;
                    packingLabel.Item = asnDtl.Item;
                    packingLabel.ItemCode = asnDtl.ItemCode;
                    packingLabel.ItemSpecificationModel = asnDtl.ItemSpecificationModel;
                    packingLabel.ItemName = asnDtl.ItemName;
                    packingLabel.SupplierId = asnDtl.Asn.SupplierId;
                    packingLabel.CustomerId = asnDtl.Asn.CustomerId;
                    packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                    packingLabel.PackingTypeId = model.ItemPackageRuleDetail.PackageUnitId;
                    packingLabel.PackingTypeName = model.ItemPackageRuleDetail.PackageUnit.Name;
                    packingLabel.GenerateLotFlag = model.GenerateLotFlag;
                    packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                    packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                    packingLabel.BatchQty = asnDtl.ExpectQty;
                    packingLabel.FKH = asnDtl.FKH;

                    // InBoxNo is "position/total" over old and new inner labels; i is already
                    // incremented, so with 3 existing and 4 new labels the new ones get 4/7, 5/7,
                    // 6/7 and 7/7.
                    packingLabel.InBoxNo = (i + oldBoxsQty).ToString() + "/" + (snCount.Count + oldBoxsQty).ToString();

                    //采购订单行，回写采购数量与采购单位
                    if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                    {
                        packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                        packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                    }

                    SetPackingLabelFromLot(packingLabel, null);
                    packingLabels.Add(packingLabel);
                    expectQty -= packingLabel.Qty;
                }

                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                // The earlier inner labels are renumbered only when there are any.
                if (labels.Any())
                {
                    labels.ForEach(w =>
                    {
                        // Old labels keep their position and get the new total, so "2/3" becomes
                        // "2/7"; an InBoxNo not in "n/m" form makes int.Parse throw, and since
                        // Complete is then not reached nothing of this run is kept.
                        var h = int.Parse(w.InBoxNo.Split('/')[0]);
                        var o = int.Parse(w.InBoxNo.Split('/')[1]);
                        w.InBoxNo = h.ToString() + "/" + (snCount.Count + oldBoxsQty).ToString();
                    });
                    // Saved inside the same scope as the insert, so positions and totals change
                    // together.
                    RepositoryFactory.Save(labels);
                }

                scope.Complete();

                return packingLabels;
            }
        }
        /// <summary>
        /// 根据规则生成箱标签，并绑定未绑定的内包标签
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="model"></param>
        public virtual EntityList<PackingLabelEx> GenerationOutLabelFromDtl(AsnDetail asnDtl, PrintLabelViewModel model)
        {
            // For a serial package level, requested quantities are checked against packed serial
            // rows before anything is read or written.
            if (model.ItemPackageRuleDetail.IsSequence) ValidateBeforeGenerateOut(asnDtl, model);

            // Inner labels of the line, largest quantity first; this order decides which inner
            // labels fill the first boxes. View properties are loaded because PackingType is read.
            var labels = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.PackingType.IsMasterUnit == true && p.ItemId == model.ItemId && p.SourceData == model.LineNo).OrderByDescending(p => p.Qty)
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            // A box cannot be made before the line has inner labels to put in it.
            if (labels.Count == 0) throw new ValidationException("生成内包标签后才允许生成箱标签！".L10N());

            //获取所有内包装标签编号
            var nos = labels.Select(p => p.No).Distinct().ToList();
            var asnSns = new List<AsnSn>();

            // AsnSn rows of this detail whose SN equals an inner label number, fetched chunk by
            // chunk; when an inner label is bound below, its AsnSn row gets the same PackageNo.
            DataProcessEx.SplitDataExecute<string>(nos, temp =>
            {
                //利用已经做过的标签信息化
                var datas = Query<AsnSn>().Where(p => p.AsnDetailId == asnDtl.Id && temp.Contains(p.SN)).ToList();
                asnSns.AddRange(datas.ToList());
            });

            // Keyed by SN with the first row per SN, so where several AsnSn rows share an SN only
            // that first one is updated.
            var masterSnDict = asnSns.GroupBy(p => p.SN).ToDictionary(p => p.Key, s => s.FirstOrDefault());

            // Box (non-master-unit) labels already on this line; they are appended to the returned
            // list.
            var packlabels = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.PackingType.IsMasterUnit == false && p.ItemId == model.ItemId && p.SourceData == model.LineNo).OrderByDescending(p => p.Qty)
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var asnSnSave = new EntityList<AsnSn>();
                var packingLabels = new EntityList<PackingLabelEx>();
                var expectQty = model.AsnDtlExpectQty;
                // The same existing boxes again, counted so the new BoxNo positions continue after
                // them, then re-saved with the new total.
                var labelss = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.ItemId == model.ItemId && p.PackingType.IsMasterUnit == false && p.SourceData == model.LineNo).ToList();
                var oldOutBoxsQty = labelss.Count();
                // Inner labels already bound to a box; their BoxNo totals are rewritten as well.
                var outlabels = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.ItemId == model.ItemId && p.PackingType.IsMasterUnit == true && p.SourceData == model.LineNo && p.PackageNo != null && p.PackageNo != "").ToList();

                // Box numbers come from the outer package rule detail and OutGenerationQty.
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(model.OutItemPackageRuleDetail, Convert.ToInt32(model.OutGenerationQty));
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;

                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;

                    if (expectQty > 0)
                    {
                        // A box holds OutPackageQty inner packages of PackageQty each. Example: 5
                        // × 10 = 50 with AsnDtlExpectQty 120 gives 50, 50 and 20, the last taking
                        // the remainder as it is. These are capacities; the binding loop replaces
                        // Qty with what was actually bound.
                        if (expectQty / (model.OutPackageQty * model.PackageQty) >= 1) packingLabel.Qty = model.OutPackageQty * model.PackageQty;
                        else packingLabel.Qty = expectQty;
                    }
                    else
                    {
                        packingLabel.Qty = model.OutPackageQty * model.PackageQty;
                    }

                    packingLabel.Lot = asnDtl.Lot;

                    if (itemStockData?.IsBatch == true)
                    {
                        packingLabel.ProductionDate = model.ProductDate;
                        // The box's InvalidDate is recomputed from the production date with
                        // ItemExtController.ComputeEndDate instead of taking model.InvalidDate;
                        // without a production date it stays unset.
                        if (packingLabel.ProductionDate != null) packingLabel.InvalidDate = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemStockData, packingLabel.ProductionDate.Value);
                        packingLabel.CollectTime = asnDtl.CollectDate;
                        packingLabel.ProductBatch = model.ProductBatch;
                        packingLabel.LotAtt05 = asnDtl.LotAtt05;
                        packingLabel.LotAtt06 = asnDtl.LotAtt06;
                        packingLabel.LotAtt07 = asnDtl.LotAtt07;
                        packingLabel.LotAtt08 = asnDtl.LotAtt08;
                        packingLabel.LotAtt09 = asnDtl.LotAtt09;
                        packingLabel.LotAtt10 = asnDtl.LotAtt10;
                        packingLabel.LotAtt11 = asnDtl.LotAtt11;
                        packingLabel.LotAtt12 = asnDtl.LotAtt12;
                    }

                    packingLabel.AsnNo = asnDtl.AsnNo;
                    packingLabel.OrderNo = asnDtl.OrderNo;
                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    packingLabel.SourceType = "ASN";
                    packingLabel.SourceData = asnDtl.LineNo;
                    packingLabel.SourceId = asnDtl.Id;
                    packingLabel.AsnCreateTime = asnDtl.CreateDate;
                    packingLabel.Remarks = asnDtl.Remark;
                    packingLabel.Item = asnDtl.Item;
                    packingLabel.ItemCode = asnDtl.ItemCode;
                    packingLabel.ItemSpecificationModel = asnDtl.ItemSpecificationModel;
                    packingLabel.ItemName = asnDtl.ItemName;
                    packingLabel.SupplierId = asnDtl.Asn.SupplierId;
                    packingLabel.CustomerId = asnDtl.Asn.CustomerId;
                    packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                    packingLabel.PackingTypeId = model.OutItemPackageRuleDetail.PackageUnitId;
                    packingLabel.PackingTypeName = model.OutItemPackageRuleDetail.PackageUnit.Name;
                    packingLabel.GenerateLotFlag = model.GenerateLotFlag;
                    packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                    packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                    packingLabel.BatchQty = asnDtl.ExpectQty;

                    // BoxNo is "position/total" after the boxes already on the line: 2 existing
                    // and 3 new give 3/5, 4/5 and 5/5.
                    packingLabel.BoxNo = (i + oldOutBoxsQty).ToString() + "/" + (snCount.Count + oldOutBoxsQty).ToString();

                    //采购订单行，回写采购数量与采购单位
                    if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                    {
                        packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                        packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                    }

                    SetPackingLabelFromLot(packingLabel, null);

                    packingLabels.Add(packingLabel);
                    expectQty -= packingLabel.Qty;
                }

                // Boxes are inserted with their capacity; the binding below marks them Modified
                // and the later Save writes the quantities actually bound.
                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);


                //绑定关系

                var h2 = 0;

                foreach (var t in packingLabels)
                {
                    // Without Modified the later Save would not update rows that were just
                    // inserted.
                    t.PersistenceStatus = PersistenceStatus.Modified;

                    // l is the capacity still free in this box; s sums what has been bound into
                    // it.
                    var l = t.Qty;

                    h2++;

                    decimal s = 0;

                    //确定绑定数量
                    foreach (var t1 in labels)
                    {
                        // Only unbound inner labels are taken, in descending quantity. The first
                        // one that does not fit closes the box: capacity 50 with unbound inner
                        // quantities 20, 20, 15 binds 20 and 20 (l becomes 10), stops at 15 and
                        // sets Qty 40, and the 15 goes into the next box.
                        if (t1.PackageNo.IsNullOrEmpty())
                        {
                            if ((l - t1.Qty) < 0)
                            {
                                t.Qty = s;
                                break;
                            }

                            // Binding: the inner label points to the box number and takes the
                            // box's RootId, so reading by RootId finds it under the box.
                            t1.PackageNo = t.No;
                            // The total counts new boxes plus existing ones, matching the BoxNo
                            // given to the box itself.
                            t1.BoxNo = (h2 + oldOutBoxsQty).ToString() + "/" + (packingLabels.Count() + oldOutBoxsQty).ToString();
                            l = l - t1.Qty;
                            t1.RootId = t.RootId;
                            s += t1.Qty;

                            // The serial row of the inner label follows the binding through the
                            // same PackageNo.
                            if (masterSnDict.TryGetValue(t1.No, out var asnSn))
                            {
                                asnSn.PackageNo = t.No;
                                asnSnSave.Add(asnSn);
                            }
                        }
                    }

                    // The box quantity becomes the sum bound, which can be below capacity and is 0
                    // when no unbound inner labels were left.
                    t.Qty = s;
                }

                // Return order: new boxes by number descending, then existing boxes, then inner
                // labels.
                packingLabels = packingLabels.OrderByDescending(w => w.No).AsEntityList();

                if (packlabels.Count > 0) packingLabels.AddRange(packlabels);

                packingLabels.AddRange(labels);

                if (labelss.Any())
                {
                    labelss.ForEach(w =>
                    {
                        // Existing boxes keep their position and get the new total, so "1/2"
                        // becomes "1/5" after three new boxes; a BoxNo not in "n/m" form makes
                        // int.Parse throw.
                        var h = int.Parse(w.BoxNo.Split('/')[0]);
                        var o = int.Parse(w.BoxNo.Split('/')[1]);
                        w.BoxNo = h.ToString() + "/" + (snCount.Count + oldOutBoxsQty).ToString();
                    });
                }

                if (outlabels.Any())
                {
                    outlabels.ForEach(w =>
                    {
                        var h = int.Parse(w.BoxNo.Split('/')[0]);
                        var o = int.Parse(w.BoxNo.Split('/')[1]);
                        w.BoxNo = h.ToString() + "/" + (snCount.Count + oldOutBoxsQty).ToString();
                    });
                }

                // Everything is saved before Complete, so bindings, renumbered totals and AsnSn
                // package numbers commit together.
                RepositoryFactory.Save(labels);
                RepositoryFactory.Save(packingLabels);
                RepositoryFactory.Save(labelss);
                RepositoryFactory.Save(outlabels);
                RepositoryFactory.Save(asnSnSave);


                scope.Complete();

                return packingLabels;
            }
        }

        /// <summary>
        /// 删除asn单对应的标签信息
        /// </summary>
        /// <param name="asnNos"></param>
        public virtual void DeleteAsnLabels(List<string> asnNos)
        {
            // ASN numbers go 1000 at a time. Labels are read before deleting because their
            // PackingLabelSn rows are matched by label id, which cannot be found once the labels
            // are gone.
            DataProcessEx.SplitDataExecute(asnNos, AsnNos =>
            {
                EntityList<PackingLabelEx> allLabels = AsnNos.SplitContains<PackingLabelEx, string>(nos => Query<PackingLabelEx>().Where(p => nos.Contains(p.AsnNo)).ToList());
                var labelIds = allLabels.Select(w => w.Id).ToList();

                DB.Delete<PackingLabelEx>().Where(p => AsnNos.Contains(p.AsnNo)).Execute();
                //删除标签批次信息
                DataProcessEx.SplitDataExecute(labelIds, batchIds =>
                {
                    // Serial rows of the deleted labels are removed in id chunks.
                    DB.Delete<PackingLabelSn>().Where(p => batchIds.Contains(p.PackingLabelId)).Execute();
                });
            }, 1000);
        }

        /// <summary>
        /// 取消汇总单对应的标签信息
        /// </summary>
        /// <param name="asnIds"></param>
        public virtual void DeletePortalAsnLabels(List<double> asnIds)
        {
            // Takes ASN ids, not numbers: labels are found by joining their AsnNo to Asn.No, then
            // the base PackingLabel rows and their PackingLabelSn rows are deleted by label id.
            DataProcessEx.SplitDataExecute(asnIds, AsnIds =>
            {
                //查询
                EntityList<PackingLabelEx> allLabels = AsnIds.SplitContains<PackingLabelEx, double>(ids => Query<PackingLabelEx>()
                    .Join<Asn>((x, y) => (x.AsnNo == y.No && ids.Contains(y.Id))).ToList());
                var labelIds = allLabels.Select(w => w.Id).ToList();

                DataProcessEx.SplitDataExecute(labelIds, batchIds =>
                {
                    DB.Delete<PackingLabel>().Where(p => batchIds.Contains(p.Id)).Execute();
                    DB.Delete<PackingLabelSn>().Where(p => batchIds.Contains(p.PackingLabelId)).Execute();
                });
            }, 1000);
        }


        /// <summary>
        /// 根据旧Sn 生成新的标签
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="itemPackageRultDtl"></param>
        public virtual EntityList<PackingLabelEx> GenerationLabelByOldSn(AsnDetail asnDtl, ItemPackageRuleDetail itemPackageRultDtl, string oldSn,
            PackingLabelEx pack = null, string GenerateLotFlag = "")
        {
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                var invalidatedate = GetLotInvalidDate(asnDtl);

                // The new number is the old one with "-1" appended, e.g. "L100" becomes "L100-1".
                var newSn = oldSn + "-1";

                // An existing label with that number is deleted first, so repeating the call
                // replaces that label instead of failing the uniqueness check.
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(new List<string>() { newSn }))
                    DB.Delete<PackingLabelEx>().Where(p=>p.No == newSn).Execute();

                var packingLabel = new PackingLabelEx();
                // A single label takes its id from GenerateId rather than a reserved batch.
                packingLabel.GenerateId();
                packingLabel.RootId = packingLabel.Id;

                packingLabel.No = newSn;
                // One label carries the detail's whole ExpectQty.
                packingLabel.Qty = asnDtl.ExpectQty;
                packingLabel.Lot = asnDtl.Lot;

                if (itemStockData?.IsBatch == true)
                {
                    packingLabel.ProductionDate = asnDtl.LotAtt01;
                    packingLabel.InvalidDate = invalidatedate;
                    packingLabel.CollectTime = asnDtl.CollectDate;
                    packingLabel.ProductBatch = asnDtl.LotAtt04;
                    packingLabel.LotAtt05 = asnDtl.LotAtt05;
                    packingLabel.LotAtt06 = asnDtl.LotAtt06;
                    packingLabel.LotAtt07 = asnDtl.LotAtt07;
                    packingLabel.LotAtt08 = asnDtl.LotAtt08;
                    packingLabel.LotAtt09 = asnDtl.LotAtt09;
                    packingLabel.LotAtt10 = asnDtl.LotAtt10;
                    packingLabel.LotAtt11 = asnDtl.LotAtt11;
                    packingLabel.LotAtt12 = asnDtl.LotAtt12;
                }

                packingLabel.AsnNo = asnDtl.AsnNo;
                packingLabel.OrderNo = asnDtl.OrderNo;
                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsPrinted = false;
                packingLabel.PrintTimes = 0;
                packingLabel.IsScrapped = false;
                packingLabel.PrintDate = null;
                packingLabel.SourceType = "ASN";
                packingLabel.SourceData = asnDtl.LineNo;
                packingLabel.SourceId = asnDtl.Id;
                packingLabel.AsnCreateTime = asnDtl.CreateDate;
                packingLabel.Remarks = asnDtl.Remark;
                packingLabel.ItemId = asnDtl.ItemId;
                packingLabel.SupplierId = asnDtl.Asn.SupplierId;
                packingLabel.CustomerId = asnDtl.Asn.CustomerId;
                packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                packingLabel.GenerateLotFlag = GenerateLotFlag;
                packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                // Marked serial, unlike GenerationLabel, which leaves IsSequence unset.
                packingLabel.IsSequence = true;
                //采购订单行，回写采购数量与采购单位
                if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                {
                    packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                    packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                }

                packingLabels.Add(packingLabel);

                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                scope.Complete();

                return packingLabels;
            }
        }

        /// <summary>
        /// With pack null the label is untouched; otherwise lot, dates, LotAtt05 to LotAtt12,
        /// source fields and AsnNo are overwritten from pack, so it has to run after the caller
        /// sets its own values.
        /// </summary>
        public virtual void SetPackingLabelFromLot(PackingLabelEx packlabel, PackingLabelEx pack)
        {
            if (pack != null)
            {
                packlabel.Lot = pack.Lot;
                packlabel.ProductionDate = pack.ProductionDate;
                packlabel.InvalidDate = pack.InvalidDate;
                packlabel.CollectTime = pack.CollectTime;
                packlabel.ProductBatch = pack.ProductBatch;
                packlabel.LotAtt05 = pack.LotAtt05;
                packlabel.LotAtt06 = pack.LotAtt06;
                packlabel.LotAtt07 = pack.LotAtt07;
                packlabel.LotAtt08 = pack.LotAtt08;
                packlabel.LotAtt09 = pack.LotAtt09;
                packlabel.LotAtt10 = pack.LotAtt10;
                packlabel.LotAtt11 = pack.LotAtt11;
                packlabel.LotAtt12 = pack.LotAtt12;
                packlabel.SourceType = pack.SourceType;
                packlabel.SourceId = pack.SourceId;
                packlabel.SourceData = pack.SourceData;
                packlabel.AsnNo = pack.AsnNo;
            }
        }


        /// <summary>
        /// 生成非ASN收货的标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> IsNotAsnGenerationLabel(IsNotAsnGeneration isNotAsnGeneration, ItemPackageRuleDetail itemPackageRultDtl)
        {
            //序列化物料进行验证  
            bool sequenceLabels = false;
            // Serial handling needs both a serial package level and an item with IsSerialNumber;
            // only then does OtherValidation run and are the new labels returned.
            if (itemPackageRultDtl.IsSequence)
            {
                var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(isNotAsnGeneration.ItemId);
                if (itemStockData?.IsSerialNumber == true)
                {
                    sequenceLabels = true;
                    // OtherValidation is an empty virtual method in this class, so here it checks
                    // nothing unless a subclass overrides it.
                    OtherValidation(isNotAsnGeneration.ItemId);
                }
            }

            //启用物料扩展属性验证
            var item = RF.GetById<Item>(isNotAsnGeneration.ItemId);
            // Items with extended properties need ItemExtProp; blank or whitespace is rejected
            // before the scope opens.
            if (item.EnableExtendProperty && isNotAsnGeneration.ItemExtProp.IsNullOrWhiteSpace())
                throw new ValidationException("物料扩展属性不能为空!".L10N());

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                var itemQty = isNotAsnGeneration.ItemQty;
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(isNotAsnGeneration.GenerationQty));
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");
                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;

                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;
                    // Manual runs give each label a full package; otherwise ItemQty is split like
                    // the ASN paths, 25 with PackageQty 10 giving 10, 10, 5.
                    if (isNotAsnGeneration.IsManual) packingLabel.Qty = isNotAsnGeneration.PackageQty;
                    else
                    {
                        if (itemQty > 0)
                        {
                            if (itemQty / isNotAsnGeneration.PackageQty >= 1) packingLabel.Qty = isNotAsnGeneration.PackageQty;
                            else packingLabel.Qty = isNotAsnGeneration.ItemQty % isNotAsnGeneration.PackageQty;
                        }
                        else
                        {
                            packingLabel.Qty = isNotAsnGeneration.PackageQty;
                        }
                    }



                    // Lot values come straight from the request whether or not the item is
                    // batch-managed: LotAtt02 becomes InvalidDate and LotAtt03 CollectTime.
                    packingLabel.ProductionDate = isNotAsnGeneration.LotAtt01;
                    packingLabel.InvalidDate = isNotAsnGeneration.LotAtt02;
                    packingLabel.ProductBatch = isNotAsnGeneration.LotAtt04;
                    packingLabel.CollectTime = isNotAsnGeneration.LotAtt03;
                    packingLabel.LotAtt05 = isNotAsnGeneration.LotAtt05;
                    packingLabel.LotAtt06 = isNotAsnGeneration.LotAtt06;
                    packingLabel.LotAtt07 = isNotAsnGeneration.LotAtt07;
                    packingLabel.LotAtt08 = isNotAsnGeneration.LotAtt08;
                    packingLabel.LotAtt09 = isNotAsnGeneration.LotAtt09;
                    packingLabel.LotAtt10 = isNotAsnGeneration.LotAtt10;
                    packingLabel.LotAtt11 = isNotAsnGeneration.LotAtt11;
                    packingLabel.LotAtt12 = isNotAsnGeneration.LotAtt12;

                    packingLabel.GenerateLotFlag = isNotAsnGeneration.GenerateLotFlag;

                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    packingLabel.SourceType = isNotAsnGeneration.SourceType;
                    packingLabel.Item = item;
                    packingLabel.SupplierId = isNotAsnGeneration.SupplierId;
                    packingLabel.CustomerId = isNotAsnGeneration.CustomerId;
                    packingLabel.ItemPackageRuleId = isNotAsnGeneration.PackageRuleId;
                    packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                    packingLabel.ItemExtProp = isNotAsnGeneration.ItemExtProp;
                    packingLabel.ItemExtPropName = isNotAsnGeneration.ItemExtPropName;
                    packingLabel.AsnNo = isNotAsnGeneration.AsnNo;
                    packingLabel.OrderNo = isNotAsnGeneration.OrderNo;
                    packingLabel.SourceId = isNotAsnGeneration.SourceId;
                    packingLabel.IsSequence = itemPackageRultDtl.IsSequence;
                    packingLabel.DeliveryLineNo = isNotAsnGeneration.LineNo;
                    packingLabel.PurchaseOrderId = isNotAsnGeneration.PurchaseOrderId;
                    packingLabel.PurchaseOrderDetailId = isNotAsnGeneration.PurchaseOrderDetailId;

                    packingLabels.Add(packingLabel);
                    itemQty -= packingLabel.Qty;
                }

                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                scope.Complete();
                // Labels are inserted in both cases, but only serial labels are handed back; for
                // other items the caller gets an empty list.
                if (sequenceLabels) return packingLabels;
                return new EntityList<PackingLabelEx>();
            }
        }

        /// <summary>
        /// 根据物料取标签
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetAsnLabels(string asnNo, double itemId)
        {
            // Matches every line of the ASN for this item, scrapped labels included.
            var definedLabels = Query<PackingLabelEx>()
              .Where(p => p.AsnNo == asnNo && p.ItemId == itemId)
              .ToList();

            return definedLabels;
        }

        /// <summary>
        /// 非Asn生成的标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> NewIsNotAsnGenerationLabel(IsNotAsnGeneration isNotAsnGeneration, ItemPackageRuleDetail itemPackageRultDtl)
        {
            //启用物料扩展属性验证
            var item = RF.GetById<Item>(isNotAsnGeneration.ItemId);
            if (item.EnableExtendProperty && isNotAsnGeneration.ItemExtProp.IsNullOrWhiteSpace())
                throw new ValidationException("物料扩展属性不能为空!".L10N());

            //看看这行的标签存在不，有就要和这次生成的批次对比
            var labels = GetAsnLabels(isNotAsnGeneration.AsnNo, isNotAsnGeneration.ItemId);

            var itemdata = Query<ItemStockData>().Where(p => p.ItemId == isNotAsnGeneration.ItemId).FirstOrDefault();

            var asn = Query<Asn>().Where(p => p.No == isNotAsnGeneration.AsnNo).FirstOrDefault();

            // For a purchase ASN of a batch-managed item, any existing label of this item on the
            // ASN with another ProductBatch blocks generation, keeping one production batch per
            // item on that ASN; other order types and items without stock data skip the check.
            if (asn != null && asn.OrderType == OrderType.Purchase && labels.Any() && labels.Any(p => p.ProductBatch != isNotAsnGeneration.LotAtt04) && itemdata != null && itemdata.IsBatch == true)
                throw new ValidationException("物料已启用生产批次，当前生产批次[{1}]与采购入库ASN单[{0}]已有标签生产批次不一致".FormatArgs(isNotAsnGeneration.AsnNo, isNotAsnGeneration.LotAtt04));


            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                var itemQty = isNotAsnGeneration.ItemQty;
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(isNotAsnGeneration.GenerationQty));
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;

                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;
                    // Same split as the other non-ASN path, without the manual option: a full
                    // package while one remains, otherwise ItemQty modulo PackageQty.
                    if (itemQty > 0)
                    {
                        if (itemQty / isNotAsnGeneration.PackageQty >= 1) packingLabel.Qty = isNotAsnGeneration.PackageQty;
                        else packingLabel.Qty = isNotAsnGeneration.ItemQty % isNotAsnGeneration.PackageQty;
                    }
                    else
                    {
                        packingLabel.Qty = isNotAsnGeneration.PackageQty;
                    }

                    packingLabel.ProductionDate = isNotAsnGeneration.LotAtt01;
                    packingLabel.InvalidDate = isNotAsnGeneration.LotAtt02;
                    packingLabel.ProductBatch = isNotAsnGeneration.LotAtt04;
                    packingLabel.CollectTime = isNotAsnGeneration.LotAtt03;
                    packingLabel.LotAtt05 = isNotAsnGeneration.LotAtt05;
                    packingLabel.LotAtt06 = isNotAsnGeneration.LotAtt06;
                    packingLabel.LotAtt07 = isNotAsnGeneration.LotAtt07;
                    packingLabel.LotAtt08 = isNotAsnGeneration.LotAtt08;
                    packingLabel.LotAtt09 = isNotAsnGeneration.LotAtt09;
                    packingLabel.LotAtt10 = isNotAsnGeneration.LotAtt10;
                    packingLabel.LotAtt11 = isNotAsnGeneration.LotAtt11;
                    packingLabel.LotAtt12 = isNotAsnGeneration.LotAtt12;
                    packingLabel.GenerateLotFlag = isNotAsnGeneration.GenerateLotFlag;

                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    packingLabel.SourceType = isNotAsnGeneration.SourceType;
                    packingLabel.Item = item;
                    packingLabel.SupplierId = isNotAsnGeneration.SupplierId;
                    packingLabel.CustomerId = isNotAsnGeneration.CustomerId;
                    packingLabel.ItemPackageRuleId = isNotAsnGeneration.PackageRuleId;
                    packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                    packingLabel.ItemExtProp = isNotAsnGeneration.ItemExtProp;
                    packingLabel.ItemExtPropName = isNotAsnGeneration.ItemExtPropName;
                    packingLabel.AsnNo = isNotAsnGeneration.AsnNo;
                    packingLabel.OrderNo = isNotAsnGeneration.OrderNo;
                    packingLabel.SourceId = isNotAsnGeneration.SourceId;
                    packingLabel.IsSequence = itemPackageRultDtl.IsSequence;
                    packingLabel.DeliveryLineNo = isNotAsnGeneration.LineNo;
                    packingLabel.PackingTypeName = itemPackageRultDtl.PackageUnit.Name;
                    packingLabel.ItemName = item.Name;
                    packingLabel.ItemSpecificationModel = item.SpecificationModel;
                    packingLabel.PurchaseOrderId = isNotAsnGeneration.PurchaseOrderId;
                    packingLabel.PurchaseOrderDetailId = isNotAsnGeneration.PurchaseOrderDetailId;
                    packingLabel.BatchQty = isNotAsnGeneration.BatchQty;
                    packingLabel.FKH = isNotAsnGeneration.FKH;
                    // InBoxNo counts only this run, e.g. three labels get 1/3, 2/3 and 3/3;
                    // earlier labels on the line are not included.
                    packingLabel.InBoxNo = ((i.ToString() + "/" + snCount.Count.ToString()).ToString());
                    packingLabels.Add(packingLabel);
                    itemQty -= packingLabel.Qty;
                }


                // The production batch is written into LotCode of the delivery line with this ASN
                // and line number, inside the same scope as the label insert.
                DB.Update<AsnDeliveryDetail>().Set(p => p.LotCode, isNotAsnGeneration.LotAtt04).Where(p => p.AsnId == asn.Id && p.LineNo == isNotAsnGeneration.LineNo).Execute();

                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                scope.Complete();

                // Returned by number descending; the inserted rows are not reordered.
                return packingLabels.OrderByDescending(w => w.No).AsEntityList();
            }
        }


        /// <summary>
        /// 非Asn生成的箱标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> NewIsNotAsnGenerationLabelBox(IsNotAsnGeneration isNotAsnGeneration, ItemPackageRuleDetail itemPackageRultDtl, decimal packageQty)
        {
            //非ASN收货
            //获取标签表

            var labels = Query<PackingLabelEx>().Where(p =>
            p.AsnNo == isNotAsnGeneration.AsnNo &&
            p.ItemId == isNotAsnGeneration.ItemId &&
            p.DeliveryLineNo == isNotAsnGeneration.LineNo).ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            // Labels of the delivery line split by PackingType.IsMasterUnit: inner labels largest
            // first, which sets the binding order, and existing boxes, whose count offsets BoxNo.
            var inlabels = labels.Where(p => p.PackingType.IsMasterUnit).OrderByDescending(p => p.Qty).ToList();

            var oldlableno = labels.Where(p => !p.PackingType.IsMasterUnit).Count();


            var outlabels = labels.Where(p => !p.PackingType.IsMasterUnit).OrderByDescending(p => p.Qty).ToList();

            // A box cannot be made before the line has inner labels.
            if (inlabels.Count == 0) throw new ValidationException("生成内包标签后才允许生成箱标签！".L10N());

            // At least one inner label without a PackageNo is needed, since boxes are made only to
            // take unbound inner labels.
            if (!inlabels.Any(w => w.PackageNo == "" || w.PackageNo == null)) throw new ValidationException("当前不存在没有上级条码的内包标签，无需生成外包标签！".L10N());

            //启用物料扩展属性验证
            var item = RF.GetById<Item>(isNotAsnGeneration.ItemId);
            if (item.EnableExtendProperty && isNotAsnGeneration.ItemExtProp.IsNullOrWhiteSpace())
                throw new ValidationException("物料扩展属性不能为空!".L10N());


            //看看这行的标签存在不，有就要和这次生成的批次对比
            var itemLabels = GetAsnLabels(isNotAsnGeneration.AsnNo, isNotAsnGeneration.ItemId);

            var itemdata = Query<ItemStockData>().Where(p => p.ItemId == isNotAsnGeneration.ItemId).FirstOrDefault();
            // 采购入库ASN单，该行已有标签生产批次不为空行，且标签的生产批次与本次生成批次号不一致 
            var asn = Query<Asn>().Where(p => p.No == isNotAsnGeneration.AsnNo).FirstOrDefault();

            // Same single-production-batch check as for inner labels.
            if (asn != null && asn.OrderType == OrderType.Purchase && itemLabels.Any() && itemLabels.Any(p => p.ProductBatch != isNotAsnGeneration.LotAtt04) && itemdata != null && itemdata.IsBatch == true)
                throw new ValidationException("物料已启用生产批次，当前生产批次[{1}]与采购入库ASN单[{0}]已有标签生产批次不一致".FormatArgs(isNotAsnGeneration.AsnNo, isNotAsnGeneration.LotAtt04));

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var packingLabels = new EntityList<PackingLabelEx>();
                var itemQty = isNotAsnGeneration.ItemQty;
                var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(isNotAsnGeneration.GenerationQty));
                if (snCount.Distinct().Count() != snCount.Count)
                    throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
                if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                    throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");


                var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                var i = 0;
                var count = 0;
                foreach (var t in snCount)
                {
                    var packingLabel = new PackingLabelEx();
                    packingLabel.Id = batchIds[i];
                    i++;
                    count++;
                    packingLabel.RootId = packingLabel.Id;
                    packingLabel.No = t;
                    // This Qty is provisional; the binding loop replaces it with the summed inner
                    // quantities.
                    if (itemQty > 0)
                    {
                        if (itemQty / isNotAsnGeneration.PackageQty >= 1) packingLabel.Qty = isNotAsnGeneration.PackageQty;
                        else packingLabel.Qty = isNotAsnGeneration.ItemQty % isNotAsnGeneration.PackageQty;
                    }
                    else
                    {
                        packingLabel.Qty = isNotAsnGeneration.PackageQty;
                    }

                    packingLabel.ProductionDate = isNotAsnGeneration.LotAtt01;
                    packingLabel.InvalidDate = isNotAsnGeneration.LotAtt02;
                    packingLabel.ProductBatch = isNotAsnGeneration.LotAtt04;
                    packingLabel.CollectTime = isNotAsnGeneration.LotAtt03;
                    packingLabel.LotAtt05 = isNotAsnGeneration.LotAtt05;
                    packingLabel.LotAtt06 = isNotAsnGeneration.LotAtt06;
                    packingLabel.LotAtt07 = isNotAsnGeneration.LotAtt07;
                    packingLabel.LotAtt08 = isNotAsnGeneration.LotAtt08;
                    packingLabel.LotAtt09 = isNotAsnGeneration.LotAtt09;
                    packingLabel.LotAtt10 = isNotAsnGeneration.LotAtt10;
                    packingLabel.LotAtt11 = isNotAsnGeneration.LotAtt11;
                    packingLabel.LotAtt12 = isNotAsnGeneration.LotAtt12;
                    packingLabel.GenerateLotFlag = isNotAsnGeneration.GenerateLotFlag;


                    packingLabel.GenerateDate = DateTime.Now;
                    packingLabel.IsPrinted = false;
                    packingLabel.PrintTimes = 0;
                    packingLabel.IsScrapped = false;
                    packingLabel.PrintDate = null;
                    packingLabel.SourceType = isNotAsnGeneration.SourceType;
                    packingLabel.Item = item;
                    packingLabel.SupplierId = isNotAsnGeneration.SupplierId;
                    packingLabel.CustomerId = isNotAsnGeneration.CustomerId;
                    packingLabel.ItemPackageRuleId = isNotAsnGeneration.PackageRuleId;
                    packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                    packingLabel.ItemExtProp = isNotAsnGeneration.ItemExtProp;
                    packingLabel.ItemExtPropName = isNotAsnGeneration.ItemExtPropName;
                    packingLabel.AsnNo = isNotAsnGeneration.AsnNo;
                    packingLabel.OrderNo = isNotAsnGeneration.OrderNo;
                    packingLabel.SourceId = isNotAsnGeneration.SourceId;
                    packingLabel.IsSequence = itemPackageRultDtl.IsSequence;
                    packingLabel.DeliveryLineNo = isNotAsnGeneration.LineNo;
                    packingLabel.PackingTypeName = itemPackageRultDtl.PackageUnit.Name;
                    packingLabel.ItemName = item.Name;
                    packingLabel.ItemSpecificationModel = item.SpecificationModel;
                    packingLabel.PurchaseOrderId = isNotAsnGeneration.PurchaseOrderId;
                    packingLabel.PurchaseOrderDetailId = isNotAsnGeneration.PurchaseOrderDetailId;
                    packingLabel.BatchQty = isNotAsnGeneration.BatchQty;
                    // BoxQty keeps the provisional quantity from before binding.
                    packingLabel.BoxQty = packingLabel.Qty;
                    // count runs with i, so positions start at 1 after the existing boxes: 2
                    // existing and 2 new give 3/4 and 4/4.
                    packingLabel.BoxNo = (((count + oldlableno).ToString() + "/" + (snCount.Count + oldlableno).ToString()).ToString());
                    packingLabels.Add(packingLabel);
                    itemQty -= packingLabel.Qty;
                }


                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                var count2 = 0;

                foreach (var t in packingLabels)
                {
                    t.PersistenceStatus = PersistenceStatus.Modified;
                    count2++;

                    // The box's provisional Qty serves as a count of inner labels: each bound
                    // label lowers itemQty2 by 1. Example: Qty 3 with unbound inner quantities 10,
                    // 10, 10, 5 binds three labels into the first box (Qty 30) and leaves the 5
                    // for the next.
                    var itemQty2 = t.Qty;
                    decimal boxQty = 0;

                    foreach (var t1 in inlabels)
                    {
                        if (t1.PackageNo.IsNullOrEmpty())
                        {
                            if (itemQty2 == 0)
                            {
                                break;
                            }
                            t1.PackageNo = t.No;
                            t1.BoxNo = ((count2 + oldlableno).ToString() + "/" + (packingLabels.Count() + oldlableno).ToString()).ToString();
                            // The inner label's BoxQty takes the box's provisional Qty, which is
                            // only replaced after this loop.
                            t1.BoxQty = t.Qty;
                            t1.RootId = t.RootId;
                            boxQty += t1.Qty;
                            itemQty2 = itemQty2 - 1;
                        }
                    }

                    // The box quantity becomes the sum of the inner quantities bound, 0 if none
                    // were left.
                    t.Qty = boxQty;
                }


                // Inner labels with their bindings and boxes with their bound quantities are saved
                // before the list is reordered for return.
                RepositoryFactory.Save(inlabels.AsEntityList());
                RepositoryFactory.Save(packingLabels);

                packingLabels = packingLabels.OrderByDescending(w => w.No).AsEntityList();

                if (outlabels.Count > 0) packingLabels.AddRange(outlabels);

                packingLabels.AddRange(inlabels);

                scope.Complete();

                return packingLabels;
            }
        }


        /// <summary>
        /// 判断是否可以生成新的标签
        /// </summary>
        public virtual bool CanGenerateNewLabels(string asnNo, string lineNo, double itemId, ItemPackageRuleDetail itemPackageRuleDetail, decimal qty, decimal initQty)
        {
            // Items under ERP serial management cannot get labels here.
            ValidateIsSnManage(itemId);
            // The request alone may not exceed the line's quantity.
            if (qty > initQty) throw new ValidationException("该送货明细可生成标签物料数量不能超过[{0}]".L10nFormat(initQty));

            // Only non-scrapped labels of the same delivery line and packing unit use up quantity;
            // labels of other package levels do not count here.
            var spacelabels = Query<PackingLabelEx>().Where(p => p.AsnNo == asnNo && p.ItemId == itemId && p.DeliveryLineNo == lineNo && p.PackingTypeId == itemPackageRuleDetail.PackageUnitId && !p.IsScrapped).ToList();

            //已生成的标签数量
            var labelQty = spacelabels.Sum(w => w.Qty);
            var freeQty = initQty - labelQty;

            // Example: initQty 100 with 60 already labelled leaves 40, so a request for 50 fails.
            if (qty > freeQty) throw new ValidationException("当前行号欲生成标签所需要的物料量为[{0}]，已生成标签已用物料量[{1}],超过可用物料量[{2}]".L10nFormat(qty, labelQty, freeQty));

            return true;
        }


        /// <summary>
        /// Rejects items whose stock data has IsSnManage; items without stock data pass.
        /// </summary>
        public virtual void ValidateIsSnManage(double itemId)
        {
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId);
            if (itemStockData?.IsSnManage == true)
                throw new ValidationException("启用序列号管理的物料不能生成序列号");
        }

        /// <summary>
        /// 判断是否可以生成新的箱标签
        /// </summary>
        public virtual bool CanGenerateNewLabelsBox(string asnNo, string lineNo, double itemId, ItemPackageRuleDetail itemPackageRuleDetail, decimal qty, decimal initQty, decimal packageQty)
        {
            // qty counts packages here. The request may exceed initQty by up to one package: qty
            // 3, packageQty 10, initQty 25 gives 30 − 25 = 5 and passes; qty 4 gives 15 and fails.
            if (qty * packageQty - initQty > packageQty) throw new ValidationException("该送货明细可生成标签物料数量不能超过[{0}]".L10nFormat(initQty));

            var spacelabels = Query<PackingLabelEx>().Where(p => p.AsnNo == asnNo && p.ItemId == itemId && p.DeliveryLineNo == lineNo && p.PackingTypeId == itemPackageRuleDetail.PackageUnitId && !p.IsScrapped).ToList();

            //已生成的标签数量
            var labelQty = spacelabels.Sum(w => w.Qty);
            var freeQty = initQty - labelQty;

            // The same one-package tolerance applies to the quantity still free after existing
            // labels of this level.
            if (qty * packageQty - freeQty > packageQty) throw new ValidationException("当前行号欲生成标签所需要的物料量为[{0}]，已生成标签已用物料量[{1}],超过可用物料量[{2}]".L10nFormat(qty * packageQty, labelQty, freeQty));

            return true;
        }

        /// <summary>
        /// 根据送货行号取生成的所有标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetGeneratedLabels(string asnNo, double itemId, string deliveryLineNo)
        {
            // Filtered by DeliveryLineNo, the field the non-ASN generators fill.
            var definedLabels = Query<PackingLabelEx>()
              .Where(p => p.AsnNo == asnNo && p.ItemId == itemId && p.DeliveryLineNo == deliveryLineNo).OrderByDescending(p => p.No).ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            return definedLabels;
        }
        /// <summary>
        /// 根据行号取生成的所有标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetGeneratedLabelsFromDtl(string asnNo, double itemId, string lineNo)
        {
            // Filtered by SourceData, the line number the ASN-detail generators fill.
            var definedLabels = Query<PackingLabelEx>()
              .Where(p => p.AsnNo == asnNo && p.ItemId == itemId && p.SourceData == lineNo).OrderByDescending(p => p.No).ToList(options: new EagerLoadOptions().LoadWithViewProperty());

            return definedLabels;
        }

        /// <summary>
        /// 按送货明细批量生成标签
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public virtual string DeliveryBatchGenerationLabel(BatchPrintViewModelDelivery model)
        {
            var deliveryDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetails(model.DtlIds);
            var ruleIds = deliveryDetails.Select(f => f.ItemPackageRuleId).ToList();
            // Rule details of every referenced rule are read once and matched per group in memory.
            var ruleDtls = DB.Query<ItemPackageRuleDetail>().Where(f => ruleIds.Contains(f.ItemPackageRuleId)).ToList();
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(model.AsnNo);
            var count = 0;

            // One scope around all groups, so a failing group rolls back the labels of earlier
            // groups too.
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                if (model.IsCustomerPack)
                {
                    // Customer packing merges details per item, extended property and purchase
                    // order line regardless of their own package rules, and uses the model's unit
                    // and PackQty.
                    deliveryDetails.GroupBy(p => new
                    {
                        p.ItemId,
                        p.ItemExtPropName,
                        p.ItemExtProp,
                        PurchaseOrderId = p.PurchaseOrderDetail?.PurchaseOrderId,
                        p.PurchaseOrderDetailId
                    }).ForEach(p =>
                    {
                        // The rule detail comes from the first detail's rule with the model's
                        // packing unit; null if that rule has no such unit.
                        var ruleDtl = ruleDtls.FirstOrDefault(f => f.ItemPackageRuleId == p.First().ItemPackageRuleId && f.PackageUnitId == model.PackingUnitId);
                        // Quantities of merged details are added, e.g. 30 and 25 give 55 to split.
                        var expectQty = p.Sum(a => a.ExpectQty);
                        count += CreateLabels(asn, model, ruleDtl, p.Key.ItemId, expectQty, model.PackQty.Value, p.Key.ItemExtPropName, p.Key.ItemExtProp, p.Key.PurchaseOrderId, p.Key.PurchaseOrderDetailId);
                    });
                }
                else
                {
                    // Without customer packing, rule, rule detail and pack quantity are part of
                    // the key, so details packed differently are labelled separately.
                    deliveryDetails.GroupBy(p => new
                    {
                        p.ItemId,
                        p.ItemExtPropName,
                        p.ItemExtProp,
                        p.ItemPackageRuleId,
                        p.ItemPackageRuleDetailId,
                        p.ItemPackQty,
                        PurchaseOrderId = p.PurchaseOrderDetail?.PurchaseOrderId,
                        p.PurchaseOrderDetailId
                    }).ForEach(p =>
                    {
                        var packQty = p.Key.ItemPackQty;
                        var ruleDtl = ruleDtls.FirstOrDefault(f => f.Id == p.Key.ItemPackageRuleDetailId);
                        var expectQty = p.Sum(a => a.ExpectQty);
                        count += CreateLabels(asn, model, ruleDtl, p.Key.ItemId, expectQty, packQty, p.Key.ItemExtPropName, p.Key.ItemExtProp, p.Key.PurchaseOrderId, p.Key.PurchaseOrderDetailId);
                    });
                }

                scope.Complete();
            }

            // The message reports this run's count and the generation batch flag.
            return "本次生成{0}个，生成批{1}".L10nFormat(count, model.GenerateLotFlag);
        }

        /// <summary>
        /// 按包装数量生成标签
        /// </summary>
        /// <returns>生成的标签数量</returns>
        public virtual int CreateLabels(Asn asn, BatchPrintViewModelDelivery model, ItemPackageRuleDetail ruleDtl, double itemId, decimal expectQty, decimal packQty,
            string itemExtPropName, string itemExtProp, double? purchaseOrderId, double? purchaseOrderDetailId)
        {
            var packingLabels = new EntityList<PackingLabelEx>();
            var remainQty = expectQty;
            // Example: expectQty 25, packQty 10 gives 2.5, plus 1 for the remainder gives 3.5,
            // which Convert.ToInt32 rounds to 4 numbers; the loop writes 10, 10, 5 and skips the
            // fourth. With 20 no remainder is added and 2 labels are written.
            var generationQty = expectQty / packQty;
            if (expectQty % packQty > 0) generationQty++;

            var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(ruleDtl, Convert.ToInt32(generationQty));
            if (snCount.Distinct().Count() != snCount.Count)
                throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
            if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

            var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
            var i = 0;

            foreach (var t in snCount)
            {
                var packingLabel = new PackingLabelEx();
                packingLabel.Id = batchIds[i];
                i++;
                packingLabel.RootId = packingLabel.Id;
                packingLabel.No = t;

                // A number with no quantity left is skipped with continue, so no label is built
                // for it.
                if (remainQty >= packQty) packingLabel.Qty = packQty;
                else if (remainQty % packQty > 0) packingLabel.Qty = remainQty % packQty;
                else continue;

                packingLabel.ProductionDate = model.LotAtt01;
                packingLabel.InvalidDate = model.LotAtt02;
                packingLabel.ProductBatch = model.LotAtt04;
                packingLabel.CollectTime = model.LotAtt03;
                packingLabel.LotAtt05 = model.LotAtt05;
                packingLabel.LotAtt06 = model.LotAtt06;
                packingLabel.LotAtt07 = model.LotAtt07;
                packingLabel.LotAtt08 = model.LotAtt08;
                packingLabel.LotAtt09 = model.LotAtt09;
                packingLabel.LotAtt10 = model.LotAtt10;
                packingLabel.LotAtt11 = model.LotAtt11;
                packingLabel.LotAtt12 = model.LotAtt12;
                packingLabel.GenerateLotFlag = model.GenerateLotFlag;

                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsPrinted = false;
                packingLabel.PrintTimes = 0;
                packingLabel.IsScrapped = false;
                packingLabel.PrintDate = null;
                packingLabel.SourceType = "Asn";
                packingLabel.ItemId = itemId;
                packingLabel.SupplierId = asn.SupplierId;
                packingLabel.CustomerId = asn.CustomerId;
                packingLabel.ItemPackageRuleId = ruleDtl.ItemPackageRuleId;
                packingLabel.PackingTypeId = ruleDtl.PackageUnitId;
                packingLabel.ItemExtProp = itemExtProp;
                packingLabel.ItemExtPropName = itemExtPropName;
                packingLabel.AsnNo = asn.No;
                packingLabel.PurchaseOrderDetailId = purchaseOrderDetailId;
                packingLabel.PurchaseOrderId = purchaseOrderId;

                packingLabels.Add(packingLabel);
                remainQty -= packingLabel.Qty;
            }

            // Runs in the caller's scope; this method opens none of its own.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

            // The count of labels written, which can be lower than the number of numbers fetched.
            return packingLabels.Count;
        }

        /// <summary>
        /// 按收货明细批量生成标签
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dtlIds"></param>
        /// <returns></returns>
        public virtual string DetailBatchGenerationLabel(BatchPrintViewModel model, List<double> dtlIds)
        {
            var asnDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(dtlIds, new EagerLoadOptions().LoadWithViewProperty());
            // An empty or unknown id list is rejected before any label is made.
            if (asnDetails.Count == 0) throw new ValidationException("收货明细不存在".L10N());

            var ruleIds = asnDetails.Select(f => f.ItemPackageRuleId).ToList();
            var ruleDtls = DB.Query<ItemPackageRuleDetail>().Where(f => ruleIds.Contains(f.ItemPackageRuleId)).ToList();

            var ruleDtl = new ItemPackageRuleDetail();
            decimal packQty = 0;
            // With customer packing one rule detail, picked by the model's unit among all
            // referenced rules, and one pack quantity apply to every detail; otherwise each detail
            // uses its own rule detail and ItemPackQty.
            if (model.IsCustomerPack)
            {
                ruleDtl = ruleDtls.FirstOrDefault(a => a.PackageUnitId == model.PackingUnitId);
                packQty = model.PackQty.Value;
            }

            // The ASN of the first detail is used for the final count message.
            var asn = asnDetails.FirstOrDefault().Asn;
            var count = 0;

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                foreach (var dtl in asnDetails)
                {
                    if (!model.IsCustomerPack)
                    {
                        ruleDtl = ruleDtls.FirstOrDefault(a => a.Id == dtl.ItemPackageRuleDetailId);
                        packQty = dtl.ItemPackQty;
                    }

                    // A serial package level that already has labels for the detail cannot be
                    // batch-generated.
                    if (ruleDtl.IsSequence && GetActualQty(dtl, ruleDtl.Id) > 0)
                        throw new ValidationException("生成的包装层级是序列号并且已经标签表有标签，不能进行批量生成".L10N());

                    // Full packages plus one for a remainder: ExpectQty 25 with packQty 10 gives 2
                    // + 1 = 3.
                    var generationQty = Math.Floor(dtl.ExpectQty / packQty);
                    if (dtl.ExpectQty % packQty > 0) generationQty++;

                    // GenerationLabel runs with IsManual false and no pack, so quantities follow
                    // each detail's ExpectQty and its serial checks apply per detail.
                    count += GenerationLabel(dtl, ruleDtl, packQty, generationQty, false, null, model.GenerateLotFlag).Count;
                }

                scope.Complete();
            }

            // Counted after the scope has closed, so the total includes this run and earlier
            // labels of the ASN.
            var labelCount = AppRuntime.Service.Resolve<PackingLabelExService>().GetAsnLabelCount(asn.No);
            return "已生成标签{0}个，本次生成{1}个，生成批{2}".L10nFormat(labelCount, count, model.GenerateLotFlag);
        }

        /// <summary>
        /// 生成序列号标签及其ASN序列号、标签序列号数据
        /// </summary>
        public virtual void SetPackingLabelDatas(AsnDetail asnDtl, ItemPackageRuleDetail itemPackageRultDtl, decimal packageQty, decimal generationQty, bool IsManual,
            string generateLotFlag, EntityList<PackingLabelEx> labels, EntityList<AsnSn> asnSns, EntityList<PackingLabelSn> labelSns)
        {
            // Runs in the caller's scope and fills the caller's lists, so the caller holds the
            // labels, AsnSn and PackingLabelSn rows after they are inserted.
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            var invalidatedate = GetLotInvalidDate(asnDtl);
            var expectQty = asnDtl.ExpectQty;

            var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(generationQty));
            if (snCount.Distinct().Count() != snCount.Count)
                throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
            if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

            var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
            var i = 0;

            foreach (var t in snCount)
            {
                var packingLabel = new PackingLabelEx();
                packingLabel.No = t;
                packingLabel.Id = batchIds[i];
                i++;
                packingLabel.RootId = packingLabel.Id;

                if (IsManual) packingLabel.Qty = packageQty;
                else
                {
                    // && binds tighter than ||: a remainder of 0 or less, or of at least one
                    // package, gives a full package; a positive remainder below one package gives
                    // ExpectQty modulo packageQty.
                    if (expectQty <= 0 || expectQty > 0 && expectQty / packageQty >= 1)
                        packingLabel.Qty = packageQty;
                    if (expectQty > 0 && expectQty / packageQty < 1)
                        packingLabel.Qty = asnDtl.ExpectQty % packageQty;
                }

                packingLabel.Lot = asnDtl.Lot;
                packingLabel.AsnNo = asnDtl.AsnNo;
                packingLabel.OrderNo = asnDtl.OrderNo;
                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsPrinted = false;
                packingLabel.PrintTimes = 0;
                packingLabel.IsScrapped = false;
                packingLabel.PrintDate = null;
                packingLabel.SourceType = "ASN";
                packingLabel.SourceData = asnDtl.LineNo;
                packingLabel.SourceId = asnDtl.Id;

                // On this path AsnCreateTime is set only for batch-managed items.
                if (itemStockData?.IsBatch == true)
                {
                    packingLabel.ProductionDate = asnDtl.LotAtt01;
                    packingLabel.InvalidDate = invalidatedate;
                    packingLabel.ProductBatch = asnDtl.LotAtt04;
                    packingLabel.CollectTime = asnDtl.CollectDate;
                    packingLabel.AsnCreateTime = asnDtl.CreateDate;
                    packingLabel.LotAtt05 = asnDtl.LotAtt05;
                    packingLabel.LotAtt06 = asnDtl.LotAtt06;
                    packingLabel.LotAtt07 = asnDtl.LotAtt07;
                    packingLabel.LotAtt08 = asnDtl.LotAtt08;
                    packingLabel.LotAtt09 = asnDtl.LotAtt09;
                    packingLabel.LotAtt10 = asnDtl.LotAtt10;
                    packingLabel.LotAtt11 = asnDtl.LotAtt11;
                    packingLabel.LotAtt12 = asnDtl.LotAtt12;
                }

                packingLabel.Remarks = asnDtl.Remark;
                packingLabel.Item = asnDtl.Item;
                packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                packingLabel.SupplierId = asnDtl.AsnSupplierId;
                packingLabel.CustomerId = asnDtl.AsnCustomerId;
                packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                packingLabel.GenerateLotFlag = generateLotFlag;
                packingLabel.IsSequence = true;
                packingLabel.ItemName = asnDtl.ItemName;
                packingLabel.PackingTypeName = itemPackageRultDtl.PackageUnit.Name;
                packingLabel.ItemSpecificationModel = asnDtl.ItemSpecificationModel;
                //采购订单行，回写采购数量与采购单位
                if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                {
                    packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                    packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                }

                labels.Add(packingLabel);
                expectQty -= packingLabel.Qty;

                // Each label gets one AsnSn whose SN is the label number and whose quantities copy
                // the label's.
                var sn = new AsnSn();
                sn.LineNo = asnDtl.LineNo;
                sn.AsnId = asnDtl.AsnId;
                sn.AsnDetailId = asnDtl.Id;
                sn.ItemId = asnDtl.ItemId;
                sn.ItemExtPropName = asnDtl.ItemExtPropName;
                sn.Qty = packingLabel.Qty;
                sn.SN = packingLabel.No;
                sn.PurchaseQty = packingLabel.PurchaseQty;
                sn.PurchaseUnit = packingLabel.PurchaseUnit;
                asnSns.Add(sn);

                // And one PackingLabelSn in Create state, linked to the label by id.
                var pkLabelSn = new PackingLabelSn();
                pkLabelSn.Sn = packingLabel.No;
                pkLabelSn.SNState = SNState.Create;
                pkLabelSn.PackingLabelId = packingLabel.Id;
                pkLabelSn.ItemId = asnDtl.ItemId;
                pkLabelSn.ItemExtProp = asnDtl.ItemExtProp;
                pkLabelSn.ItemExtPropName = asnDtl.ItemExtPropName;
                pkLabelSn.StorerCode = asnDtl.AsnShipperCode;
                pkLabelSn.ProjectNo = asnDtl.AsnProjectNo;
                pkLabelSn.TaskNo = asnDtl.AsnTaskNo;
                // Items whose SerialModel is 物流唛 get "*" as Lpn.
                if (itemStockData?.SerialModel == SerialModel.物流唛) //如果物料配置物流唛
                {
                    pkLabelSn.Lpn = "*";
                }

                labelSns.Add(pkLabelSn);
            }

            // The three inserts run after the loop, labels first, so the serial rows are written
            // after the labels they refer to.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels, OperateType.Receive);
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(labelSns);
        }

        /// <summary>
        /// 按指定批次信息生成序列号标签及其ASN序列号、标签序列号数据
        /// </summary>
        public virtual void SetPackingLabelDatas2(AsnDetail asnDtl, ItemPackageRuleDetail itemPackageRultDtl, decimal asnDtlExpectQty, decimal packageQty, decimal generationQty, bool IsManual,
            string generateLotFlag, DateTime? productDate, DateTime? invalidDate, string productBatch, EntityList<PackingLabelEx> labels, EntityList<AsnSn> asnSns, EntityList<PackingLabelSn> labelSns)
        {
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            // The remainder starts from the quantity given for this run, while a partial label's
            // quantity is asnDtl.ExpectQty modulo packageQty.
            var expectQty = asnDtlExpectQty;

            var snCount = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(itemPackageRultDtl, Convert.ToInt32(generationQty));
            if (snCount.Distinct().Count() != snCount.Count)
                throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
            if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(snCount))
                throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

            var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
            // The ASN is loaded for its EnterpriseId, which is written as ProductDepartmentId.
            var asn = RF.GetById<Asn>(asnDtl.AsnId);
            var i = 0;

            foreach (var t in snCount)
            {
                var packingLabel = new PackingLabelEx();
                packingLabel.No = t;
                packingLabel.Id = batchIds[i];
                i++;
                packingLabel.RootId = packingLabel.Id;

                if (expectQty <= 0 || expectQty > 0 && expectQty / packageQty >= 1)
                    packingLabel.Qty = packageQty;
                if (expectQty > 0 && expectQty / packageQty < 1)
                    packingLabel.Qty = asnDtl.ExpectQty % packageQty;

                packingLabel.Lot = asnDtl.Lot;
                packingLabel.AsnNo = asnDtl.AsnNo;
                packingLabel.OrderNo = asnDtl.OrderNo;
                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsPrinted = false;
                packingLabel.PrintTimes = 0;
                packingLabel.IsScrapped = false;
                packingLabel.PrintDate = null;
                packingLabel.SourceType = "ASN";
                packingLabel.SourceData = asnDtl.LineNo;
                packingLabel.SourceId = asnDtl.Id;

                if (itemStockData?.IsBatch == true)
                {
                    // Production date, invalid date and product batch come from the arguments, not
                    // from the detail.
                    packingLabel.ProductionDate = productDate;
                    packingLabel.InvalidDate = invalidDate;
                    packingLabel.ProductBatch = productBatch;
                    packingLabel.CollectTime = asnDtl.CollectDate;
                    packingLabel.AsnCreateTime = asnDtl.CreateDate;
                    packingLabel.LotAtt05 = asnDtl.LotAtt05;
                    packingLabel.LotAtt06 = asnDtl.LotAtt06;
                    packingLabel.LotAtt07 = asnDtl.LotAtt07;
                    packingLabel.LotAtt08 = asnDtl.LotAtt08;
                    packingLabel.LotAtt09 = asnDtl.LotAtt09;
                    packingLabel.LotAtt10 = asnDtl.LotAtt10;
                    packingLabel.LotAtt11 = asnDtl.LotAtt11;
                    packingLabel.LotAtt12 = asnDtl.LotAtt12;
                }

                packingLabel.ProductDepartmentId = asn.EnterpriseId;
                packingLabel.Remarks = asnDtl.Remark;
                packingLabel.Item = asnDtl.Item;
                packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                packingLabel.SupplierId = asnDtl.AsnSupplierId;
                packingLabel.CustomerId = asnDtl.AsnCustomerId;
                packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                packingLabel.PackingTypeId = itemPackageRultDtl.PackageUnitId;
                packingLabel.GenerateLotFlag = generateLotFlag;
                packingLabel.IsSequence = true;
                packingLabel.ItemName = asnDtl.ItemName;
                packingLabel.PackingTypeName = itemPackageRultDtl.PackageUnit.Name;
                packingLabel.ItemSpecificationModel = asnDtl.ItemSpecificationModel;
                packingLabel.BatchQty = asnDtl.ExpectQty;
                packingLabel.FKH = asnDtl.FKH;
                //采购订单行，回写采购数量与采购单位
                if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                {
                    packingLabel.PurchaseUnit = asnDtl.PurchaseUnit;
                    packingLabel.PurchaseQty = Math.Round(packingLabel.Qty / asnDtl.ConvertFigre, 5);
                }

                labels.Add(packingLabel);
                expectQty -= packingLabel.Qty;

                var sn = new AsnSn();
                sn.LineNo = asnDtl.LineNo;
                sn.AsnId = asnDtl.AsnId;
                sn.AsnDetailId = asnDtl.Id;
                sn.ItemId = asnDtl.ItemId;
                sn.ItemExtPropName = asnDtl.ItemExtPropName;
                sn.Qty = packingLabel.Qty;
                sn.SN = packingLabel.No;
                sn.PurchaseQty = packingLabel.PurchaseQty;
                sn.PurchaseUnit = packingLabel.PurchaseUnit;
                asnSns.Add(sn);

                var pkLabelSn = new PackingLabelSn();
                pkLabelSn.Sn = packingLabel.No;
                pkLabelSn.SNState = SNState.Create;
                pkLabelSn.PackingLabelId = packingLabel.Id;
                pkLabelSn.ItemId = asnDtl.ItemId;
                pkLabelSn.ItemExtProp = asnDtl.ItemExtProp;
                pkLabelSn.ItemExtPropName = asnDtl.ItemExtPropName;
                pkLabelSn.StorerCode = asnDtl.AsnShipperCode;
                pkLabelSn.ProjectNo = asnDtl.AsnProjectNo;
                pkLabelSn.TaskNo = asnDtl.AsnTaskNo;
                if (itemStockData?.SerialModel == SerialModel.物流唛) //如果物料配置物流唛
                {
                    pkLabelSn.Lpn = "*";
                }

                labelSns.Add(pkLabelSn);
            }

            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels, OperateType.Receive);
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(labelSns);
        }

        /// <summary>
        /// 生成序列号标签并回写收货明细实收数量
        /// </summary>
        public virtual EntityList<PackingLabelEx> GenerationAddImportSequenceLabel(AsnDetail asnDtl,
            ItemPackageRuleDetail itemPackageRultDtl, decimal packageQty, decimal generationQty, bool IsManual = false, string generateLotFlag = "")
        {
            // 序列号管理的物料ID
            if (itemPackageRultDtl.IsSequence)
                SerialValidation(asnDtl, packageQty, generationQty, itemPackageRultDtl.Id, IsManual);

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var labels = new EntityList<PackingLabelEx>();
                var asnSns = new EntityList<AsnSn>();
                var labelSns = new EntityList<PackingLabelSn>();

                // Labels and serial rows are written within this scope.
                SetPackingLabelDatas(asnDtl, itemPackageRultDtl, packageQty, generationQty, IsManual, generateLotFlag, labels, asnSns, labelSns);

                // ActualQty becomes the sum of all AsnSn quantities of the detail read after the
                // insert, e.g. 40 earlier plus 20 new gives 60.
                var actualQtys = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtl.Id).Sum(p => p.Qty);
                asnDtl.ActualQty = actualQtys;
                RepositoryFactory.Save(asnDtl);

                scope.Complete();

                return labels;
            }
        }

        /// <summary>
        /// 按打印模型生成序列号标签并回写收货明细实收数量
        /// </summary>
        public virtual EntityList<PackingLabelEx> GenerationAddImportSequenceLabel2(AsnDetail asnDtl, PrintLabelViewModel model)
        {
            // Quantity limits are checked only for a serial package level, before the scope opens.
            if (model.ItemPackageRuleDetail.IsSequence) ValidateBeforeGenerate(asnDtl, model);

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var labels = new EntityList<PackingLabelEx>();
                var asnSns = new EntityList<AsnSn>();
                var labelSns = new EntityList<PackingLabelSn>();

                SetPackingLabelDatas2(asnDtl, model.ItemPackageRuleDetail, model.AsnDtlExpectQty, model.PackageQty, (decimal)model.GenerationQty, model.IsManual,
                    model.GenerateLotFlag, model.ProductDate, model.InvalidDate, model.ProductBatch, labels, asnSns, labelSns);

                // Skipped when the model type equals the return-ASN detail type string, so such
                // details keep their ActualQty.
                if (model.ModelType != "CYVIVO.WMS.Receipt.RetAsnDetail")
                {
                    var actualQtys = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtl.Id).Sum(p => p.Qty);
                    asnDtl.ActualQty = actualQtys;
                    RepositoryFactory.Save(asnDtl);
                }

                scope.Complete();

                return labels;
            }
        }
        #endregion

        #region 内部方法

        /// <summary>
        /// 其他验证
        /// </summary>
        /// <param name="itemId"></param>
        public virtual void OtherValidation(double itemId)
        {
        }

        /// <summary>
        /// 序列号标签数量验证
        /// </summary>
        public virtual void SerialValidation(AsnDetail asnDtl, decimal packageQty, decimal generationQty, double itemPackRuleDetailId, bool IsManual = false)
        {
            // Only items with IsSerialNumber are checked.
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            if (itemStockData?.IsSerialNumber == true)
            {
                OtherValidation(asnDtl.ItemId);

                // Non-manual generation counts the whole ExpectQty, so any labels already at this
                // level make the check fail; manual generation counts packageQty × generationQty.
                var generateQty = asnDtl.ExpectQty;
                if (IsManual) generateQty = packageQty * generationQty;

                var actualQty = GetActualQty(asnDtl, itemPackRuleDetailId);
                // Example: ExpectQty 100, 60 labelled at this level, manual 5 × 10 = 50: 110 >
                // 100, rejected.
                if (generateQty + actualQty > asnDtl.ExpectQty)
                    throw new ValidationException("生成的标签数量过多，要求累计生成的【序列号】标签数量不大于收货明细的预期数量！".L10N());
            }
        }

        /// <summary>
        /// 生成内包标签前验证
        /// </summary>
        public virtual void ValidateBeforeGenerate(AsnDetail asnDtl, PrintLabelViewModel model)
        {
            // A null ActualQty counts as 0: ExpectQty 100 with ActualQty 30 allows at most 70.
            if (model.AsnDtlExpectQty > asnDtl.ExpectQty - asnDtl.ActualQty.GetValueOrDefault())
                throw new ValidationException("预生成的标签物料数量不能超过[{0}]".L10nFormat((asnDtl.ExpectQty - asnDtl.ActualQty).GetValueOrDefault()));

            // Sums labels of every package level on this line, scrapped ones included.
            var labelQty = Query<PackingLabelEx>().Where(p => p.AsnNo == model.AsnNo && p.SourceData == model.LineNo && p.ItemId == model.ItemId).ToList().Sum(p => p.Qty);

            // Example: ExpectQty 100, 70 labelled, 40 requested: 100 − 70 − 40 < 0, rejected as
            // full.
            if (labelQty > 0 && asnDtl.ExpectQty - labelQty - model.AsnDtlExpectQty < 0)
                throw new ValidationException("该行明细标签生成数量已满，无法再次打印".L10N());

            // The same limit stated as a difference; with no labels yet it compares the request
            // with ExpectQty.
            if (asnDtl.ExpectQty - labelQty < model.AsnDtlExpectQty)
                throw new ValidationException("预生成标签物料数量[{0}]不能超过明细预期数量与已生成标签物料数量的差值[{1}]".L10nFormat(model.AsnDtlExpectQty, asnDtl.ExpectQty - labelQty));
        }

        /// <summary>
        /// 生成箱标签前验证
        /// </summary>
        public virtual void ValidateBeforeGenerateOut(AsnDetail asnDtl, PrintLabelViewModel model)
        {
            // ActualQty is recomputed in memory from AsnSn rows already packed into a box; this
            // method does not save it.
            var asnSns = Query<AsnSn>().Where(p => p.AsnDetailId == asnDtl.Id && p.PackageNo != "" && p.PackageNo != null).ToList();
            asnDtl.ActualQty = asnSns.Sum(p => p.Qty);

            // One package of tolerance: ExpectQty 100, packed 60, GenerationQty 5, PackageQty 10
            // gives 50 − 40 = 10 and passes; GenerationQty 6 gives 20 and fails.
            if ((decimal)model.GenerationQty * model.PackageQty - (asnDtl.ExpectQty - asnDtl.ActualQty.GetValueOrDefault()) > model.PackageQty)
                throw new ValidationException("预生成的标签物料数量不能超过[{0}]".L10nFormat((asnDtl.ExpectQty - asnDtl.ActualQty).GetValueOrDefault()));

            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(asnDtl.ItemId);
            if (itemStockData?.IsSerialNumber == true)
            {
                // Serial items also subtract what is already labelled at the outer package level.
                var actualQty = GetActualQty(asnDtl, model.OutItemPackageRuleDetailId);
                if ((decimal)model.GenerationQty * model.PackageQty - (asnDtl.ExpectQty - asnDtl.ActualQty.GetValueOrDefault() - actualQty) > model.PackageQty)
                    throw new ValidationException("预生成的标签物料数[{0}],超过该收货明细预期数量[{1}]和已生成同层级的标签物料数[{2}]之差。注：这里预期数量为收货明细[预期数量]-[实收数量]"
                        .L10nFormat((decimal)model.GenerationQty * model.PackageQty, asnDtl.ExpectQty - asnDtl.ActualQty.GetValueOrDefault(), actualQty));
            }
        }

        /// <summary>
        /// 获取收货明细指定包装层级已生成的标签物料数量
        /// </summary>
        public virtual decimal GetActualQty(AsnDetail asnDtl, double itemPackRuleDetailId)
        {
            // The join keeps labels whose rule is the rule detail's rule and whose packing type is
            // that detail's unit, so only one package level counts; non-scrapped labels of this
            // ASN detail and item are summed.
            var labels = Query<PackingLabel>()
                .Join<ItemPackageRuleDetail>((x, y) => x.ItemPackageRuleId == y.ItemPackageRuleId && y.Id == itemPackRuleDetailId && x.PackingTypeId == y.PackageUnitId)
                .Where(p => p.SourceId == asnDtl.Id && p.ItemId == asnDtl.ItemId && !p.IsScrapped)
                .ToList();

            return labels.Sum(p => p.Qty);
        }

        #endregion
    }
}
