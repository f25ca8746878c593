/*
 * Handles serial-number inbound receipt from a handheld client in three calls: finding an ASN's
 * serial-managed delivery lines that no packing label covers yet, checking whether a scanned label
 * is free, and submitting scanned serials against one delivery line. The submit path reuses
 * packing labels whose number equals a scanned serial and refills them from values built by
 * GetAsnGenerationData. It then creates labels for the other serials, posts an order-based collect
 * and renumbers box positions with ResetInBoxNo, all inside one WMS transaction scope. Only after
 * that scope is completed does it upload the ASN to the ERP. ScanAsnForSnInstorage supplies the
 * ASN number and delivery-line ids that SnInstorageSubmit expects as input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.WMS.Receipt;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Packages;
using Item = CYVIVO.Items.Item;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Receipt.Interfaces.ApiModels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController:CYVIVO.DomainController
    {
        /// <summary>
        /// Returns the ASN with its remaining serial-managed delivery lines, or a stub flagged
        /// NeedAudit when the ASN is still in Save state.
        /// </summary>
        [ApiService("序列号入库：获取Asn送货详情")]
        [return: ApiReturn("ASN详情：SnInstorageAsnModel")]
        public virtual SnInstorageAsnModel ScanAsnForSnInstorage([ApiParameter("Asn单号")]string keyword, [ApiParameter("送货时间")]string deliveryTime)
        {
            DateTime? searchDate = null;
            double? dayNo = null;
            // An empty deliveryTime applies no date filter. A value matching
            // DateTimeFormat.YYYMMdd2 in the current culture becomes searchDate. Any other value
            // must parse as a number, or a validation error is thrown.
            if (!string.IsNullOrEmpty(deliveryTime))
            {
                DateTime date;
                if (DateTime.TryParseExact(deliveryTime, DateTimeFormat.YYYMMdd2, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    searchDate = date;
                }
                else
                {
                    double day;
                    // Numeric input is accepted without error, but the query below filters only on
                    // searchDate.
                    if (double.TryParse(deliveryTime, out day))
                    {
                        dayNo = day;
                    }
                    else
                    {
                        throw new ValidationException("日期结构不正确");
                    }
                }
            }

            // Only ASNs in Audit, Save or PartCollect state match; if several share the number,
            // the first one returned is used.
            var asn = this.Query<Asn>()
                        .Where(t => t.No == keyword)
                        .Where(t => t.AsnState == AsnState.Audit || t.AsnState == AsnState.Save || t.AsnState == AsnState.PartCollect)
                        .FirstOrDefault();
            if (asn == null)
            {
                throw new ValidationException("扫描的单号不存在或者没有符合的物料收货明细");
            }
            
            // The inner joins to Item and ItemStockData keep only lines whose item is
            // serial-managed. The left joins keep lines whose item has no manager or unit, leaving
            // those names null. The delivery-date filter is added only when searchDate was parsed.
            var retAsnDetails = this.Query<AsnDeliveryDetail>()
                    .Join<Item>((d, i) => d.ItemId == i.Id)
                    .Join<Item, ItemStockData>((i, s) => i.Id == s.ItemId)
                    .LeftJoin<Item, CYVIVO.Common.Employees.Employee>((i, e) => i.ItemManagerId == e.Id)
                    .LeftJoin<Item, CYVIVO.Items.Unit>((i, u) => i.UnitId == u.Id)
                    .Where((d, i, s) => d.AsnId == asn.Id && s.IsSnManage)
                    .WhereIf(searchDate.HasValue, (d, i, s) => d.DeliveryDate == searchDate)
                    .Select((d, i, s, e, u) => new
                    {
                        Qty = d.ExpectQty,
                        LineNo=d.LineNo,
                        ItemCode = i.Code,
                        ItemName = i.Name,
                        ItemManagerName = e.Name,
                        ItemSpecificationModel=i.SpecificationModel,
                        ItemUnitName = u.Name,
                        Id = d.Id
                    })
                    .ToList<SnInstorageRetModel>();
            // Labels already generated for this ASN mark their delivery lines as handled.
            var packingLabels = AppRuntime.Service.Resolve<AsnController>().GetPackingLabelsByAsnId(asn.Id);//收货条码表
            List<string> deliveryLineNos = packingLabels.Select(p => p.DeliveryLineNo).ToList();//个数为收货条码个数，里面可包含重复的lineno

            retAsnDetails = retAsnDetails.Where(t => !deliveryLineNos.Contains(t.LineNo)).ToList();//排除收货条码里面已经包含的lineno
            // Uses the same message as a missing ASN, so the caller sees one error for both cases.
            if (!retAsnDetails.Any())
            {
                throw new ValidationException("扫描的单号不存在或者没有符合的物料收货明细");
            }

            // The Save check comes after the line check, so a Save ASN with no remaining lines
            // still raises the error instead of reporting NeedAudit. The returned stub carries no
            // Details.
            if (asn.AsnState == AsnState.Save)//保存状态提示需要走审核流程
            {
                return new SnInstorageAsnModel()
                {
                    Id = asn.Id,
                    AsnNo = asn.No,
                    NeedAudit = true
                };
            }


            var retAsn = new SnInstorageAsnModel()
            {
                Id = asn.Id,
                AsnNo = asn.No,
                OrderType = asn.OrderType.ToLabel()
            };
            // Every detail points back to the one shared ASN model.
            retAsnDetails.ForEach(t =>
            {
                t.Asn = retAsn;
            });
            retAsn.Details = retAsnDetails.ToList();
            return retAsn;
        }

        /// <summary>
        /// Returns true only when no serial record is found with a state other than Shipped under a
        /// non-scrapped sequence label of this number. Any such record makes the label unavailable.
        /// </summary>
        [ApiService("序列号入库：序列号入库扫描标签")]
        [return: ApiReturn("标签是否可用：boolean")]
        public virtual bool CheckLabelForSnInstorage([ApiParameter("扫描的标签")] string label)
        {
            var countSn = this.Query<PackingLabelSn>()
                                    .Where(t => t.PackingLabel.IsSequence)
                                    .Where(t => t.PackingLabel.IsScrapped == false)
                                    .Where(t => t.SNState != SNState.Shipped)
                                    .Where(t => t.PackingLabel.No == label)
                                    .Count();
            return countSn == 0 ? true : false;
        }

        [ApiService("序列号入库：提交")]
        public virtual void SnInstorageSubmit([ApiParameter("序列号入库提交数据")]SnInstorageSubmitModel input)
        {
            // Duplicates in SnList collapse in sns, which drives label creation, the collect
            // entries and the total passed to CreateLabels. The raw SnList is still used for the
            // database lookups.
            var sns = input.SnList.Distinct();
            var packingLabelSns = this.Query<CYVIVO.WMS.Common.PackingLabelSn>().Where(t => input.SnList.Contains(t.Sn)).ToList();
            // Every scanned serial already on record must be in Shipped state, and the error lists
            // each one that is not. Serials with no record pass this check.
            if (packingLabelSns.Any(t => t.SNState != SNState.Shipped))
            {
                throw new ValidationException("序列号：" + string.Join("、", packingLabelSns.Where(t => t.SNState != SNState.Shipped).Select(t => t.Sn)) + " 不是出库状态。");
            }

            //获取标签表
            var packingLabels = this.Query<CYVIVO.WMS.Common.PackingLabelEx>().Where(t => input.SnList.Contains(t.No)).ToList();
            // RecourceId is the delivery-detail id. View properties are loaded so that ItemCode,
            // ItemName, unit and manager names are available to the collect data below.
            var deliveryDetail = CYVIVO.Domain.RF.GetById<AsnDeliveryDetail>(input.RecourceId,new EagerLoadOptions().LoadWithViewProperty());
            // Each serial counts as one unit, both on labels and in the collect data.
            var packageQty = (decimal)1;
            var productData = CYVIVO.Common.Configs.ConfigService.GetConfig<AsnProductDateVerifyValue>(new AsnProductDateVerifyConfig(), typeof(Asn));
            // input.AsnNo must name an existing ASN, because its fields are read in
            // GetAsnGenerationData and in the later steps.
            var asn = this.Query<Asn>().Where(t => t.No == input.AsnNo).FirstOrDefault();

            IsNotAsnGeneration isNotAsnGeneration = GetAsnGenerationData(deliveryDetail, asn);
            // The rule detail comes from the delivery line's package rule detail. It supplies the
            // packing type, its name and IsSequence for the reused labels.
            var ruleDetail = CYVIVO.Domain.RF.GetById<CYVIVO.Packages.ItemPackageRuleDetail>(isNotAsnGeneration.ItemPackageRuleDetailId);//按照上面查出来的规则 编码和批次 查应该生成的条码信息
            var itemExProp = isNotAsnGeneration.ItemExtProp;
            var itemExtPropName = isNotAsnGeneration.ItemExtPropName;

            // Reused labels are moved to this delivery line and reset to a fresh state: unprinted,
            // not scrapped, quantity 1 and no lot. They take their lot attributes and source
            // fields from the generation data.
            packingLabels.ForEach(t =>
            {
                t.DeliveryLineNo = deliveryDetail.LineNo;
                t.Qty = packageQty;
                t.ProductionDate = isNotAsnGeneration.LotAtt01;
                t.InvalidDate = isNotAsnGeneration.LotAtt02;
                t.ProductBatch = isNotAsnGeneration.LotAtt04;
                t.CollectTime = isNotAsnGeneration.LotAtt03;
                t.LotAtt05 = isNotAsnGeneration.LotAtt05;
                t.LotAtt06 = isNotAsnGeneration.LotAtt06;
                t.LotAtt07 = isNotAsnGeneration.LotAtt07;
                t.LotAtt08 = isNotAsnGeneration.LotAtt08;
                t.LotAtt09 = isNotAsnGeneration.LotAtt09;
                t.LotAtt10 = isNotAsnGeneration.LotAtt10;
                t.LotAtt11 = isNotAsnGeneration.LotAtt11;
                t.LotAtt12 = isNotAsnGeneration.LotAtt12;
                t.GenerateLotFlag = isNotAsnGeneration.GenerateLotFlag;//批次生成方式
                // GenerateDate and AsnCreateTime take the server's local time.
                t.GenerateDate = DateTime.Now;
                t.IsPrinted = false;
                t.PrintTimes = 0;
                t.IsScrapped = false;
                t.PrintDate = null;
                t.SourceType = isNotAsnGeneration.SourceType;
                t.ItemId = deliveryDetail.ItemId;
                t.SupplierId = isNotAsnGeneration.SupplierId;
                t.CustomerId = isNotAsnGeneration.CustomerId;
                t.ItemPackageRuleId = isNotAsnGeneration.PackageRuleId;
                t.PackingTypeId = ruleDetail.PackageUnitId;
                t.ItemExtProp = itemExProp;
                t.ItemExtPropName = itemExtPropName;
                t.AsnNo = isNotAsnGeneration.AsnNo;
                t.OrderNo = isNotAsnGeneration.OrderNo;
                t.SourceId = isNotAsnGeneration.SourceId;
                t.IsSequence = ruleDetail.IsSequence;
                t.PackingTypeName = ruleDetail.PackageUnit.Name;
                t.ItemName = deliveryDetail.Item.Name;
                t.ItemSpecificationModel = deliveryDetail.Item.SpecificationModel;
                t.PurchaseOrderId = isNotAsnGeneration.PurchaseOrderId;
                t.PurchaseOrderDetailId = isNotAsnGeneration.PurchaseOrderDetailId;
                t.BatchQty = isNotAsnGeneration.BatchQty;
                t.FKH = isNotAsnGeneration.FKH;
                t.No = t.No;
                t.Lot = null;
                t.EnterpriseId = t.EnterpriseId;
                t.AsnCreateTime = DateTime.Now;
                t.BoxQty = t.BoxQty;
                t.IsCollect = t.IsCollect;
            });

            var byorderCollectService = AppRuntime.Service.Resolve<ByOrderCollectService>();
            // Label saves, serial-record updates, new labels, the collect posting and box
            // renumbering all share this scope. Complete is called only after every one of them
            // has returned.
            using (CYVIVO.Data.Transaction.SingleTransactionScope transcation_asn = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))     
            {
                // Serial records are written back only when at least one label was reused.
                if (packingLabels.Any())
                {
                    RepositoryFactory.Save(packingLabels);
                    packingLabelSns.ForEach(t =>
                    {
                        // Marking the records as Update makes Save persist them as existing rows.
                        t.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Update;
                    });
                    RepositoryFactory.Save(packingLabelSns);
                }
                // Serials with no matching label number get new labels. For example, with 5
                // distinct serials of which 2 match labels, CreateLabels receives the other 3
                // serials and a total of 5.
                var noLabelSnList = sns.Except(packingLabels.Select(t => t.No));
                if (noLabelSnList.Any())
                {
                    //生成收货总标签
                    CreateLabels(noLabelSnList.ToList(), sns.Count(), asn, deliveryDetail, ruleDetail);

                }
                // Adds one collect entry per distinct serial, each tied to this delivery line with
                // quantity 1, under a fixed Lpn of "*" and empty shipping order numbers.
                byorderCollectService.ByOrderCollectAsn(new SubmitBillCollectData()
                {
                    AsnNo = input.AsnNo,
                    LocCode = input.Location,
                    Lpn = "*",
                    WarehouseId = input.WarehouseId,
                    ShippingOrderNos = "",
                    SubmitBillCollectSnDatas = sns.Select(t => new SubmitBillCollectSnData
                    {
                        AsnDetailId = null,
                        ScanSn = t,
                        SnList = new List<SnDataBase>
                        {
                             new SnDataBase
                             {
                                 Sn=t,
                                    SourceId=deliveryDetail.Id,
                                    ItemCode=deliveryDetail.ItemCode,
                                    ItemManager=deliveryDetail.ItemManagerName,
                                    ItemName=deliveryDetail.ItemName,
                                    Qty=packageQty,
                                    UnitName=deliveryDetail.ItemUnitName,
                                    ItemSpecificationModel=deliveryDetail.ItemSpecificationModel,
                                    ItemExtPropName=deliveryDetail.ItemExtPropName,
                                    ItemExtProp=deliveryDetail.ItemExtProp


                             }
                        }
                    }).ToList()
                });

                // Runs after both reuse and creation, so the numbering covers every label of the
                // line.
                ResetInBoxNo(asn.No, deliveryDetail.ItemId, deliveryDetail.LineNo);//无论是扫描时生成标签，还是激标签，都要重新排序
                transcation_asn.Complete();
            }
            // Logging and the ERP upload run outside the transaction scope, after Complete has
            // been called.
            Logging.LogManager.Logger.Info("PDA按序列号入库上传ERP:ASN{0}".L10nFormat(asn.No));
            AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(new List<double> { asn.Id });
        }

        /// <summary>
        /// Renumbers every generated label for the ASN, item and line as "position/total" in Id
        /// order, then saves them all. For example, labels with Ids 7, 9 and 12 get 1/3, 2/3 and
        /// 3/3.
        /// </summary>
        private void ResetInBoxNo(string asnNo, double itemId, string lineNo)
        {
            EntityList<PackingLabelEx> orderByLabels = AppRuntime.Service.Resolve<LabelController>().GetGeneratedLabels(asnNo, itemId, lineNo).OrderBy(t => t.Id).AsEntityList();
            for (var i = 0; i < orderByLabels.Count; i++)
            {
                orderByLabels[i].InBoxNo = (i + 1) + "/" + orderByLabels.Count;
            }
            RepositoryFactory.Save(orderByLabels);
        }

        /// <summary>
        /// Builds the values copied onto reused labels. Item and package rule ids, production date
        /// and LotAtt08 come from the delivery line, and supplier and customer come from the ASN.
        /// Expiry is fixed to DateTime.MaxValue, package and box quantity are 1, and no extended
        /// property is set. Fields not assigned here keep the object's defaults.
        /// </summary>
        private IsNotAsnGeneration GetAsnGenerationData(AsnDeliveryDetail deliveryDetail, Asn asn)
        {
            Int32 newBoxQty = (Int32)1;
            var asnGeneration = new IsNotAsnGeneration();
            asnGeneration.ItemId = deliveryDetail.ItemId;
            asnGeneration.AsnNo = asn.No;
            asnGeneration.EnableExtPro = deliveryDetail.ItemEnableExtendProperty;
            asnGeneration.IsManual = true;
            asnGeneration.PackageRuleId = deliveryDetail.ItemPackageRuleId;
            asnGeneration.ItemPackageRuleDetailId = deliveryDetail.ItemPackageRuleDetailId;
            asnGeneration.PackageQty = (decimal)1;
            asnGeneration.GenerationQty = (int)Math.Ceiling(asnGeneration.ItemQty / asnGeneration.PackageQty);
            asnGeneration.ItemExtPropName = null;
            asnGeneration.ItemExtProp = null;
            asnGeneration.SupplierId = asn.SupplierId;
            asnGeneration.CustomerId = asn.CustomerId;
            asnGeneration.LotAtt01 = deliveryDetail.ProduceDate;
            asnGeneration.LotAtt02 = DateTime.MaxValue;
            asnGeneration.LotAtt03 = null;
            asnGeneration.LotAtt05 = null;
            asnGeneration.LotAtt08 = deliveryDetail.LotAtt08;
            asnGeneration.BoxQty = (decimal)newBoxQty;
            return asnGeneration;
        }
    }
}
