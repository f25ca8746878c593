/*
 * Creates per-unit packing labels for an ASN delivery line, validates scanned labels, resolves a
 * scanned code to an item code, and lists ASNs that still have something to receive. CreateLabels
 * calls GetBoxIsNotAsnItemData for the item's shelf life and sequence flag. It reuses the product
 * batch of an existing label, or calls GetProductBatchNo for a new one. It then fills a generation
 * context, builds one label per serial, writes the batch back to the delivery detail and inserts
 * the labels. GetNotCollectList delegates to GetNotCollectAsn, which gathers ASN ids from two
 * sources, loads and filters the ASNs, and pages the summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt.Labels.ViewModels;
using CYVIVO;
using CYVIVO.EventMessages;
using CYVIVO.Core;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Commom;
using CYVIVO.CSM.Customers;
using System.Data.SqlClient;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.CSM;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.LES;
using CYVIVO.Common.NumberRules;
using OrderType = CYVIVO.Core.Enums.OrderType;
using Microsoft.Scripting.Utils;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController: DomainController
    {

        /// <summary>
        /// Builds one label with Qty 1 for each string in snList. allCount is stored on every label
        /// as BatchQty and does not affect how many labels are made. The result is sorted by No
        /// descending, so for "A10" and "A2" the returned order is "A2", "A10".
        /// </summary>
        private EntityList<PackingLabelEx> CreateLabels(List<string> snList, int allCount, Asn asn, AsnDeliveryDetail deliveryDetail, ItemPackageRuleDetail ruleDetail)
        {
            // Copied into ctx.BoxQty below; the per-label loop does not read it.
            int wh = 1;
            {

                //1.清除重复箱条码
                DB.Delete<PackingLabelEx>().Where(t => snList.Contains(t.No)).Execute();

                //2.创建标签
                var labelService = AppRuntime.Service.Resolve<LabelController>();
                //获取物料的包装属性
                IsNotAsnItemData outPackageLabel = GetBoxIsNotAsnItemData(deliveryDetail.ItemId, deliveryDetail.IsGift);
                // Every label of an item on one ASN shares a batch. If the ASN already has labels
                // for this item, the first one's ProductBatch is reused; otherwise a new value
                // comes from GetProductBatchNo.
                string productBatchNo = "";

                var existLabels = labelService.GetAsnLabels(asn.No, deliveryDetail.ItemId);
                if (!existLabels.Any())
                {

                    //生产批次为未入库改接口之前的条码
                    productBatchNo = GetProductBatchNo(asn.OrderType, asn.No, deliveryDetail.LineNo);
                }
                else
                {
                    productBatchNo = (existLabels[0] as PackingLabel).ProductBatch;
                }

                var Item = deliveryDetail.Item;
                // Loads the purchase order detail together with its purchase order. The result can
                // be null, which is why PurchaseOrderId is read with ?. further down.
                var orderDetail = RF.GetById<PurchaseOrderDetail>(deliveryDetail.PurchaseOrderDetailId, new EagerLoadOptions().LoadWith(PurchaseOrderDetail.PurchaseOrderProperty));

                // Starts from the ASN-derived generation data and then overwrites fields. Where a
                // field is assigned more than once in the lines below, the last assignment is the
                // value the labels get.
                var ctx = GetAsnGenerationData(deliveryDetail, asn);
                ctx.LineNo = deliveryDetail.LineNo;

                ctx.PurchaseOrderId = orderDetail?.PurchaseOrderId;
                ctx.PurchaseOrderDetailId = deliveryDetail?.PurchaseOrderDetailId;
                ctx.BatchQty = allCount;

                ctx.LotAtt04 = productBatchNo;
                // Shelf life and the sequence flag come from the item's default package rule, read
                // through GetBoxIsNotAsnItemData.
                ctx.ShelfLife = outPackageLabel.ShelfLife;
                ctx.ShelfLifeUnit = outPackageLabel.ShelfLifeUnit;
                ctx.RuleDetailIsSequence = outPackageLabel.IsSequence.GetValueOrDefault();
                ctx.ItemQty = snList.Count;
                ctx.ItemId = deliveryDetail.ItemId;
                ctx.AsnNo = asn.No;
                ctx.EnableExtPro = deliveryDetail.ItemEnableExtendProperty;

                ctx.ItemQty = snList.Count;
                ctx.IsManual = true;

                ctx.PackageRuleId = deliveryDetail.ItemPackageRuleId;
                ctx.ItemPackageRuleDetailId = deliveryDetail.ItemPackageRuleDetailId;
                ctx.RuleDetailIsSequence = outPackageLabel.IsSequence.GetValueOrDefault();
                // With PackageQty fixed at 1, GenerationQty equals the serial count: 5 serials
                // give ItemQty 5, and ceil(5 / 1) gives 5.
                ctx.PackageQty = 1;
                ctx.GenerationQty = Math.Ceiling(ctx.ItemQty / ctx.PackageQty).ToInt();
                ctx.ItemExtPropName = null;
                ctx.ItemExtProp = null;
                ctx.SupplierId = asn.SupplierId;
                ctx.CustomerId = asn.CustomerId;
                // LotAtt01 becomes each label's ProductionDate. LotAtt02, set to
                // DateTime.MaxValue, becomes each label's InvalidDate.
                ctx.LotAtt01 = deliveryDetail.ProduceDate;
                ctx.LotAtt02 = DateTime.MaxValue;
                ctx.LotAtt03 = null;
                ctx.LotAtt04 = productBatchNo;
                ctx.LotAtt05 = null;
                ctx.LotAtt08 = deliveryDetail.LotAtt08;
                ctx.LineNo = deliveryDetail.LineNo;

                ctx.PurchaseOrderId = orderDetail?.PurchaseOrderId;
                ctx.PurchaseOrderDetailId = deliveryDetail?.PurchaseOrderDetailId;
                ctx.BatchQty = allCount;
                ctx.BoxQty = wh;
                var snLists = new EntityList<PackingLabelEx>();
                // Reserves snList.Count ids in one call. indexTemp walks them in order, so each
                // label gets a distinct preallocated id.
                var PackingLabelIdList = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snList.Count);
                int indexTemp = 0;
                foreach (var sn in snList)
                {
                    var label = new PackingLabelEx();
                    label.Id = PackingLabelIdList[indexTemp];
                    // indexTemp is incremented before InBoxNo is built, so positions are 1-based:
                    // three serials give "1/3", "2/3" and "3/3".
                    indexTemp++;
                    // Each label is its own root because it is created without a parent.
                    label.RootId = label.Id;
                    label.No = sn;
                    label.Qty = 1;
                    label.ProductionDate = ctx.LotAtt01;
                    label.InvalidDate = ctx.LotAtt02;
                    label.ProductBatch = ctx.LotAtt04;
                    label.CollectTime = ctx.LotAtt03;
                    label.LotAtt05 = ctx.LotAtt05;
                    label.LotAtt06 = ctx.LotAtt06;
                    label.LotAtt07 = ctx.LotAtt07;
                    label.LotAtt08 = ctx.LotAtt08;
                    label.LotAtt09 = ctx.LotAtt09;
                    label.LotAtt10 = ctx.LotAtt10;
                    label.LotAtt11 = ctx.LotAtt11;
                    label.LotAtt12 = ctx.LotAtt12;
                    label.GenerateLotFlag = ctx.GenerateLotFlag;
                    label.GenerateDate = DateTime.Now;
                    label.IsPrinted = false;
                    label.PrintTimes = 0;
                    label.IsScrapped = false;
                    label.PrintDate = null;
                    label.SourceType = ctx.SourceType;
                    label.Item = Item;
                    label.SupplierId = ctx.SupplierId;
                    label.CustomerId = ctx.CustomerId;
                    label.ItemPackageRuleId = ctx.PackageRuleId;
                    // The packing type, sequence flag and packing type name come from the
                    // ruleDetail argument rather than ctx. ruleDetail and its PackageUnit are
                    // dereferenced, so both must be non-null.
                    label.PackingTypeId = ruleDetail.PackageUnitId;
                    label.ItemExtProp = ctx.ItemExtProp;
                    label.ItemExtPropName = ctx.ItemExtPropName;
                    label.AsnNo = ctx.AsnNo;
                    label.OrderNo = ctx.OrderNo;
                    label.SourceId = ctx.SourceId;
                    label.IsSequence = ruleDetail.IsSequence;
                    label.DeliveryLineNo = ctx.LineNo;
                    label.PackingTypeName = ruleDetail.PackageUnit.Name;
                    label.ItemName = Item.Name;
                    label.ItemSpecificationModel = Item.SpecificationModel;
                    label.PurchaseOrderId = ctx.PurchaseOrderId;
                    label.PurchaseOrderDetailId = ctx.PurchaseOrderDetailId;
                    label.BatchQty = ctx.BatchQty;
                    label.FKH = ctx.FKH;
                    label.InBoxNo = indexTemp + "/" + snList.Count;
                    
                    snLists.Add(label);
                }


                // Stores the chosen batch as LotCode on every delivery detail row with this ASN id
                // and line number, before the labels are inserted.
                DB.Update<AsnDeliveryDetail>().Set(p => p.LotCode, ctx.LotAtt04)
                                          .Where(p => p.AsnId == asn.Id && p.LineNo == ctx.LineNo).Execute();



                // The insert is recorded with the 创建箱码 operation type. The ordering below is
                // applied only to the returned list.
                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(snLists, OperateType.创建箱码, null);
                var lists = snLists.OrderByDescending(w => w.No).AsEntityList<PackingLabelEx>();
                return lists;
            }
        }


        /// <summary>
        /// Builds packaging and lot-attribute settings for an item from its default package rule.
        /// The master rule detail fills the inner fields and the box rule detail fills the "Out"
        /// fields. Throws ValidationException when the item has no default rule. Lot-attribute
        /// input types come from the batch program only when the item is batch-managed and the
        /// program has details; otherwise all twelve are Hidden.
        /// </summary>
        private IsNotAsnItemData GetBoxIsNotAsnItemData(double itemId, bool IsGift)
        {
            var result = new IsNotAsnItemData();

            // Keyed by batch-program detail Code. Add throws on a duplicate code, and the lookups
            // below throw if any of LotAtt01–LotAtt12 is absent, so the program must define each
            // of the twelve codes exactly once.
            Dictionary<string, InputType> itemLotBatchs = new Dictionary<string, InputType>();


            ItemPackageRule itemPackageRule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemId);
            if (itemPackageRule != null)
            {
                var packRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(itemPackageRule.Id);
                var boxPackRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetBoxItemPackageRuleDetail(itemPackageRule.Id);
                // Both rule details are dereferenced for their Id, so both must exist. Only a
                // missing PackageUnit is tolerated, and it yields an empty name.
                var packPackageUnitName = packRuleDetail.PackageUnit != null ? packRuleDetail.PackageUnit.Name : "";
                result.ItemPackageRuleId = itemPackageRule.Id;
                result.ItemPackageRuleDetailId = packRuleDetail.Id;
                result.ItemPackageRuleDetailName = packPackageUnitName;
                result.PackageQty = packRuleDetail.Qty; //get qty from package
                result.IsSequence = packRuleDetail.IsSequence;
                result.NumberRuleId = packRuleDetail.NumberRuleId;
                result.TemplateId = packRuleDetail.PrintTemplateId;
                result.TemplateName = packRuleDetail.PrintTemplateName;
                result.OutItemPackageRuleDetailId = boxPackRuleDetail.Id;
                result.OutItemPackageRuleDetailName = boxPackRuleDetail.PackageUnit != null ? boxPackRuleDetail.PackageUnit.Name : "";
                result.BoxQty = boxPackRuleDetail.Qty;
                result.OutIsSequence = boxPackRuleDetail.IsSequence;
                result.OutNumberRuleId = boxPackRuleDetail.NumberRuleId;
                result.OutTemplateId = boxPackRuleDetail.PrintTemplateId;
                result.OutTemplateName = boxPackRuleDetail.PrintTemplateName;
                result.IsGift = IsGift;
                // Takes the date part of the database server's time, not the application's local
                // clock.
                result.ProductDate = RepositoryFactory.Find<ItemPackageRuleDetail>().GetDbTime().Date;
                var item = RF.GetById<Item>(itemId);
                result.ItemEnableExtendProperty = item.EnableExtendProperty;
                var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId);
                var itemBatchProgramDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);
                // ShelfLife and ShelfLifeUnit are set only on this branch. On the Hidden branch
                // they keep their defaults, and CreateLabels copies whatever they hold into its
                // context.
                if (itemStockData != null && itemStockData.IsBatch.HasValue && itemStockData.IsBatch.Value && itemBatchProgramDetails.Count > 0)
                {
                    result.ShelfLife = itemStockData.ShelfLife;
                    result.ShelfLifeUnit = itemStockData.ShelfLifeUnit;
                    for (int i = 0; i < itemBatchProgramDetails.Count; i++)
                    {
                        itemLotBatchs.Add(itemBatchProgramDetails[i].Code, itemBatchProgramDetails[i].InputType);
                    }
                    result.IsProductDate = itemLotBatchs["LotAtt01"];
                    result.IsInvalidDate = itemLotBatchs["LotAtt02"];
                    result.IsCollectTime = itemLotBatchs["LotAtt03"];
                    result.IsProductBatch = itemLotBatchs["LotAtt04"];
                    result.IsBatchArr05 = itemLotBatchs["LotAtt05"];
                    result.IsBatchArr06 = itemLotBatchs["LotAtt06"];
                    result.IsBatchArr07 = itemLotBatchs["LotAtt07"];
                    result.IsBatchArr08 = itemLotBatchs["LotAtt08"];
                    result.IsBatchArr09 = itemLotBatchs["LotAtt09"];
                    result.IsBatchArr10 = itemLotBatchs["LotAtt10"];
                    result.IsBatchArr11 = itemLotBatchs["LotAtt11"];
                    result.IsBatchArr12 = itemLotBatchs["LotAtt12"];
                }
                else
                {
                    result.IsProductDate = InputType.Hidden;
                    result.IsInvalidDate = InputType.Hidden;
                    result.IsCollectTime = InputType.Hidden;
                    result.IsProductBatch = InputType.Hidden;
                    result.IsBatchArr05 = InputType.Hidden;
                    result.IsBatchArr06 = InputType.Hidden;
                    result.IsBatchArr07 = InputType.Hidden;
                    result.IsBatchArr08 = InputType.Hidden;
                    result.IsBatchArr09 = InputType.Hidden;
                    result.IsBatchArr10 = InputType.Hidden;
                    result.IsBatchArr11 = InputType.Hidden;
                    result.IsBatchArr12 = InputType.Hidden;
                }

            }
            else
            {
                throw new ValidationException("物料没有维护包装规则！".L10N());
            }


            return result;
        }

        /// <summary>
        /// Chooses a product batch number by order type. Other-inbound, customer-order and MES
        /// work-order ASNs look it up from the delivery line. Purchase orders generate one from a
        /// number rule unless the config says to take it from the PO. Every other case, including
        /// the take-from-PO case, returns "".
        /// </summary>
        private string GetProductBatchNo(OrderType orderType, string asnNo, string lineNo)
        {
            //生产批次为未入库改接口之前的条码

            if (orderType == OrderType.采购订单)
            {
                var productBatchNo = ConfigService.GetConfig(new ProductBatchNoConfig(), typeof(PackingLabelEx));
                // A missing config is handled like IsGetValFromPo being false: a number is to be
                // generated, and the check below then reports the missing rule.
                if (productBatchNo == null || !productBatchNo.IsGetValFromPo)
                {
                    if (productBatchNo == null || productBatchNo.ProductBatchNoRule == null)
                        throw new ValidationException("未找到生产批次单号生成规则,请检查规则配置".L10N());

                    // Requests one number from the configured rule. FirstOrDefault yields null if
                    // none comes back. ProductBatchNoRuleId is read with .Value, so it must be set
                    // whenever ProductBatchNoRule is.
                    return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(productBatchNo.ProductBatchNoRuleId.Value, 1).ToList().FirstOrDefault();
                }
            }
            else if (orderType == OrderType.其他入库 || orderType == OrderType.客户订单 || orderType == OrderType.MES工单入库)
            {
                // Delegates to AsnController, which looks up the batch code for this ASN number
                // and delivery line number.
                return AppRuntime.Service.Resolve<AsnController>().GetDeliveryDtlProductBatchCode(asnNo, lineNo);
            }
            return "";
        }




        /// <summary>
        /// 校验条码是否可操作
        /// </summary>
        /// <param name="label"></param>
        private void ValidatePackageNoNull(PackingLabelEx label)
        {
            // The null test comes first, so IsScrapped is never read on a null label.
            if (null == label || label.IsScrapped)
            {
                throw new ValidationException("条码不存在或已作废".L10N());
            }

            // A label that already has a parent PackageNo is rejected, so a label can only be
            // operated on while it has no parent.
            if (label.PackageNo.IsNotEmpty())
            {
                throw new ValidationException("条码存在上级条码".L10N());
            }
        }

        /// <summary>
        /// 物料条码扫描
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [ApiService("收货:物料扫描识别")]
        [return: ApiReturn("返回物料编码：itemCode")]
        public virtual string GetAutoScanItem([ApiParameter("物料编码识别")]string code)
        {
            // Tries three interpretations in order: item code, then lot, then LPN via CheckLpn. A
            // direct item code is returned unchanged. A lot or LPN is mapped to its item code. No
            // match throws ValidationException.
            string itemCode = code;
            var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(code);
            if (item == null)
            {
                var lot = AppRuntime.Service.Resolve<LotController>().GetLot(code);
                if (lot != null)
                    itemCode = lot.Item.Code;
                else
                {
                    var lpn = CheckLpn(code);
                    if (lpn != null)
                        itemCode = lpn.ItemCode;
                    else
                        throw new ValidationException("查无内容！".L10N());
                }
            }
            return itemCode;
        }
        /// <summary>
        /// 获取未入库Asn列表
        /// </summary>
        [ApiService("标准收货:获取未收货的ASN列表")]
        [return: ApiReturn("获取未收货ASN列表，不包含已经码盘的ASN单。参数类型：List<NotCollectAsnData>")]
        public virtual List<NotCollectAsnData> GetNotCollectList([ApiParameter("仓库Id")]double warehouseId,
                                                                  [ApiParameter("关键字")]string keyword,
                                                                  [ApiParameter("交货日期")]string deliveryTime,
                                                                  [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            // Passing isDisk false means ASN detail lines flagged IsEncodingDisk are excluded by
            // the filter in GetNotCollectAsn.
            return GetNotCollectAsn(warehouseId, keyword, deliveryTime, pageNumber, pageSize, false);
        }

        /// <summary>
        /// Returns one summary row per ASN that has receivable lines. Rows are ordered by priority
        /// descending, then by creation date, and the list is paged at the end.
        /// </summary>
        private List<NotCollectAsnData> GetNotCollectAsn(double warehouseId, string keyword, string deliveryTime,
                                                         int pageNumber, int pageSize, bool isDisk)
        {
            var results = new List<NotCollectAsnData>();

            keyword = ToolController.ConvertKeyword(keyword);


            // Candidate ASN ids come from both ASN detail lines and delivery lines. The same id
            // can appear in both sources, which is why Distinct is applied before loading.
            var asnDetails = AppRuntime.Service.Resolve<AsnService>().GetReceivingAsnDetails(warehouseId, keyword, deliveryTime, isDisk);
            var asnDeliveryDetails = GetReceivingAsnDeliverys(warehouseId, keyword, deliveryTime);

            var asnNos = asnDetails.GroupBy(p => p.AsnId).Select(p => p.Key).ToList();
            asnNos.AddRange(asnDeliveryDetails.Select(p => p.AsnId).Distinct());
            // With no candidates, the empty list is returned directly without going through
            // ToPageData.
            if (!asnNos.Any())
                return results;

            // Loads the ASNs with their view properties. The sort applied here is superseded by
            // the priority-then-date ordering on the next statement.
            var asnList = asnNos.Distinct().SplitContains(nos => Query<Asn>().Where(x => nos.Contains(x.Id)).OrderByDescending(p => p.PriorityType).ToList(new EagerLoadOptions().LoadWithViewProperty()));

            asnList.OrderByDescending(p => p.PriorityType).ThenBy(p => p.CreateDate).ForEach(p =>
            {
                // && binds tighter than ||, so a non-frozen line qualifies in either of two cases.
                // In the first, the ASN is not received by delivery, the line is not disk-encoded
                // (unless isDisk), and the line is Audit or PartCollect. In the second, the line
                // is Init and the ASN is received by delivery.
                var details = p.AsnDetailList.Where(q => !q.IsFrozen &&
                    (!p.IsDelivery && (!q.IsEncodingDisk || isDisk) && (q.AsnState == AsnState.Audit || q.AsnState == AsnState.PartCollect) || q.AsnState == AsnState.Init && p.IsDelivery)).ToList();
                if (details.Count > 0)
                {
                    var temp = new NotCollectAsnData();
                    temp.AsnId = p.Id;
                    temp.AsnNo = p.No;
                    // The output's IsDelivery takes the ASN's IsEnableDelivery, while
                    // IsCollectByDelivery takes the ASN's IsDelivery.
                    temp.IsDelivery = p.IsEnableDelivery;
                    temp.IsCollectByDelivery = p.IsDelivery;
                    //客户或者供应商有可能为空
                    if (p.SupplierId.HasValue)
                    {
                        temp.Name = p.SupplierName;
                    }
                    else if (p.EnterpriseId.HasValue)
                    {
                        temp.Name = p.EnterpriseName;
                    }
                    else if (p.CustomerId.HasValue)
                    {
                        temp.Name = p.CustomerName;
                    }
                    else
                    {
                        temp.Name = string.Empty;
                    }
                    // Count is the number of qualifying detail lines, and NotCollectQty is the sum
                    // of their ExpectQty.
                    temp.Count = details.Count;
                    temp.NotCollectQty = details.Sum(q => q.ExpectQty);
                    temp.OrderType = p.OrderType.ToLabel();
                    temp.PriorityType = p.PriorityType.ToLabel();
                    temp.Priority = (int)p.PriorityType;
                    temp.CreateByName = p.CreateByName;
                    // Formatted with the MMddHHmm pattern, so the year and seconds are dropped
                    // from the displayed creation date.
                    temp.CreateDate = p.CreateDate.ToString(DateTimeFormat.MMddHHmm);
                    results.Add(temp);
                }
                else
                {

                    // Fallback when no detail line qualifies: delivery lines with remaining
                    // quantity ExpectQty − ReceiveQty − CancelQty above zero. For example, 10
                    // expected, 4 received and 1 cancelled leaves 5, so the line is kept.
                    var deliverys = p.AsnDeliveryDetailList.Where(q => q.ExpectQty - q.ReceiveQty - q.CancelQty > 0).ToList(); ;
                    // The delivery-based row is added only when no detail line of the ASN is in
                    // Audit state.
                    if (!p.AsnDetailList.Any(t => t.AsnState == AsnState.Audit) && deliverys.Count > 0)
                    {
                        var temp = new NotCollectAsnData();
                        temp.AsnId = p.Id;
                        temp.AsnNo = p.No;
                        temp.IsCollectByDelivery = p.IsDelivery;
                        //客户或者供应商有可能为空
                        if (p.SupplierId.HasValue)
                        {
                            temp.Name = p.SupplierName;
                        }
                        else if (p.EnterpriseId.HasValue)
                        {
                            temp.Name = p.EnterpriseName;
                        }
                        else if (p.CustomerId.HasValue)
                        {
                            temp.Name = p.CustomerName;
                        }
                        else
                        {
                            temp.Name = string.Empty;
                        }
                        temp.IsDelivery = p.IsEnableDelivery;
                        temp.Count = deliverys.Count;
                        temp.CreateByName = p.CreateByName;
                        // Here NotCollectQty is the remaining quantity rather than ExpectQty. In
                        // the example above this line contributes 5, not 10.
                        temp.NotCollectQty = deliverys.Sum(q => q.ExpectQty - q.ReceiveQty - q.CancelQty);
                        temp.OrderType = p.OrderType.ToLabel();
                        temp.PriorityType = p.PriorityType.ToLabel();
                        temp.Priority = (int)p.PriorityType;
                        temp.CreateDate = p.CreateDate.ToString(DateTimeFormat.MMddHHmm);
                        results.Add(temp);
                    }
                }
            });
            // Paging is applied after all qualifying ASNs are summarised and sorted, so page
            // boundaries follow the priority-then-date order.
            return ToPageData(results, pageNumber, pageSize);
        }
    }
}
