/*
 * Binds registration-certificate data to receipt detail lines and checks receipts before
 * receiving: that required certificates are bound, that detail lines are in an allowed state, and
 * that expected quantities fit what purchase orders can still take. Binding copies the
 * certificate's number and effect day onto the detail, then onto the packing labels for its serial
 * numbers and onto its lot, all in one WMS transaction. The checks either throw
 * ValidationException or return false; they do not write data. The remaining methods are plain
 * queries by ASN id for schedules and document bindings.
 */
namespace CYVIVO.WMS.Receipt
{

    using PO.PurchaseOrders;
    using CYVIVO;
    using CYVIVO.Commom.Entities;
    using CYVIVO.Common.Configs;
    using CYVIVO.Core.Items;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.WMS.Receipt;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.MES.RegisterInfos;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Common.Configs;
    using CYVIVO.WMS.Receipt.Configs;
    using CYVIVO.WMS.Receipt.FinReceipt.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Warehouses;
    using System.Data.Common;
    using System.Data;
    using CYVIVO.Services;
using AppRuntime = CYVIVO.AppRuntime;

    /// <summary>
    /// ASN控制器
    /// </summary>
    public partial class AsnController
        : DomainController, IAsnService
    {
        private const string ItemNeedPackingRuleMsg = "物料【{0}】需要配置包装规则";

        #region 费用类型ASN

        /// <summary>
        /// 绑定注册证信息
        /// </summary>
        /// <param name="showError">抛出指定异常,默认true</param>
        public virtual void BinRegisterInfoToAsnDetail(BindRegisterInfoViewModel model, bool showError = true)
        {
            // The certificate is looked up first; with showError false a missing certificate or
            // detail ends the method quietly and nothing is saved.
            var registerInfo = RF.GetById<RegisterInfo>(model.RegisterInfoId);
            if (registerInfo == null)
            {
                if (showError)
                {
                    throw new Exception("注册证不存在");
                }
                return;
            }

            var asnDetail = RF.GetById<AsnDetail>(model.AsnDetailId);
            if (asnDetail == null)
            {
                if (showError)
                {
                    throw new Exception("收货明细不存在");
                }
                return;
            }

            // LotAtt06 takes the registration number and LotAtt11 the effect day; the same two
            // attributes are written to labels and the lot below so all three agree.
            asnDetail.LotAtt06 = registerInfo.RegisterNo;
            asnDetail.LotAtt11 = registerInfo.EffectDay;

            // Serial numbers are read before the transaction opens; labels are matched by their No
            // against these SNs, so a detail with no serials updates no labels.
            var asnSnList = Query<AsnSn>().Where(t => t.AsnDetailId == asnDetail.Id).Select(t => new { t.SN }).ToList();
            var snList = asnSnList.Select(t => t.SN);

            // The detail save and both bulk updates share one "WMS" transaction scope, and none of
            // them is committed unless Complete is reached.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(asnDetail);
                //更新已生成的托盘信息
                DB.Update<PackingLabelEx>()
                    .Set(t => t.LotAtt06, registerInfo.RegisterNo)
                    .Set(t => t.LotAtt11, registerInfo.EffectDay)
                    .Where(t => snList.Contains(t.No)).Execute();
                //更新已生成的批次信息
                DB.Update<Lot>()
                   .Set(t => t.LotAtt06, registerInfo.RegisterNo)
                    .Set(t => t.LotAtt11, registerInfo.EffectDay)
                   .Where(t => t.Code == asnDetail.Lot).Execute();

                tran.Complete();
            };
        }

        /// <summary>
        /// 校验收货单明细是否已绑定注册证
        /// </summary>
        /// <param name="asnIds">收货单主键集合</param>
        public virtual void ValidationBindRegister(double[] asnIds)
        {
            // The check runs only when the UDI config exists and RequireUdi is set; otherwise the
            // method returns without querying.
            var configResult = ConfigService.GetConfig<ValidationUDIConfigValue>(new ValidationUDIConfig());
            if (configResult != null && configResult.RequireUdi)
            {
                // Item and Asn are eager-loaded because the check reads Item.IsRegister and the
                // message shows the ASN number and item code.
                var asnDetailList = Query<FinAsnDetail>().Where(p => asnIds.Contains(p.AsnId))
                    .ToList(null, new EagerLoadOptions()
                    .LoadWith(FinAsnDetail.ItemProperty)
                    .LoadWith(FinAsnDetail.AsnProperty));

                // Grouping by ASN gives the ASN number for the message; the first offending line
                // throws, so at most one line is reported per call.
                var asnDetailGroup = asnDetailList.GroupBy(t => t.Asn);
                foreach (var item in asnDetailGroup)
                {
                    var asnDetailList2 = item.ToList();
                    foreach (var asnDetail in asnDetailList2)
                    {
                        // A line fails when it has no registration number in LotAtt06 and its item
                        // is flagged IsRegister.
                        if (string.IsNullOrEmpty(asnDetail.LotAtt06) && asnDetail.Item.IsRegister)
                            throw new ValidationException("单据【{0}】明细物料{1}未绑定注册证，不能进行收货操作！".L10N().FormatArgs(item.Key.No, asnDetail.Item?.Code));
                    }
                }
            }
        }

        #endregion 费用类型ASN

        #region 采购收货单

        /// <summary>
        /// 获取收货单计划
        /// </summary>
        public virtual PurAsnSchedule GetPurAsnSchedule(double asnId)
        {
            // Returns the first schedule for the ASN, or null when none exists.
            var purAsnSchedule = Query<PurAsnSchedule>()
                .Where(p => p.AsnId == asnId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return purAsnSchedule;
        }

        /// <summary>
        /// 获取收货原始单据相关数据
        /// </summary>
        /// <param name="asnId">收货单标识</param>
        /// <param name="orderInfos">排序</param>
        /// <returns>清点单据与收货单绑定关系集合</returns>
        public virtual EntityList<AsnDocument> GetAsnDocuments(double asnId, IList<OrderInfo> orderInfos = null)
        {
            var documents = Query<AsnDocument>().Where(p => p.AsnId == asnId).OrderBy(orderInfos)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return documents;
        }

        /// <summary>
        /// 获取收货原始单据相关数据
        /// </summary>
        /// <param name="asnId">收货单标识</param>
        /// <param name="orderInfos">排序</param>
        /// <returns>清点单据与收货单绑定关系集合</returns>
        public virtual EntityList<AsnDocumentRecord> GetAsnDocumentRecords(double asnId, IList<OrderInfo> orderInfos = null)
        {
            var documentRecords = Query<AsnDocumentRecord>().Where(p => p.AsnId == asnId).OrderBy(orderInfos)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return documentRecords;
        }

        /// <summary>
        /// 校验清点单明细数据状态
        /// </summary>
        /// <param name="models">ASN清点单明细视图模型</param>
        /// <returns>校验结果</returns>
        public virtual bool VerifyDetailStateByDelivery(List<AsnDeliveryDetailViewModel> models)
        {
            var flag = true;

            // The ASN id comes from the first model only, so lines of any other ASN in the list
            // are not checked.
            var asnId = models?.FirstOrDefault()?.AsnId;
            var lineNos = models?.Select(x => x.LineNo).ToList();
            var itemIds = models?.Select(x => x.ItemId).ToList();

            // Line numbers and item ids are matched as two separate lists, so a detail passes the
            // filter when its line number and item id each occur in some model, not necessarily in
            // the same one.
            var details = Query<AsnDetail>().Where(p => p.AsnId == asnId && lineNos.Contains(p.LineNo) && itemIds.Contains(p.ItemId)).ToList();

            // The condition reduces to: any matched detail in Cancel, PartGrounding or Grounding
            // state makes the result false.
            if (details.Any(p => !(p.AsnState != AsnState.Cancel && p.AsnState != AsnState.PartGrounding) || p.AsnState == AsnState.Grounding))
            {
                flag = false;
            }

            // When no detail matches, Any is false and true is returned.
            return flag;
        }

        /// <summary>
        /// 校验收货单明细数据状态
        /// </summary>
        /// <param name="documents">ASN清点单明细视图模型</param>
        /// <returns>校验结果</returns>
        public virtual bool VerifyDetailStateByDocument(List<AsnDocument> documents)
        {
            var flag = true;

            var asnId = documents?.FirstOrDefault()?.AsnId;
            var lineNos = documents?.Select(x => x.LineNo).ToList();
            var itemIds = documents?.Select(x => x.ItemId).ToList();

            // Same matching as VerifyDetailStateByDelivery, with the ASN id, line numbers and item
            // ids taken from the documents.
            var details = Query<AsnDetail>().Where(p => p.AsnId == asnId && lineNos.Contains(p.LineNo) && itemIds.Contains(p.ItemId)).ToList();

            // False when any matched detail is in Cancel, PartGrounding or Grounding state.
            if (details.Any(p => !(p.AsnState != AsnState.Cancel && p.AsnState != AsnState.PartGrounding) || p.AsnState == AsnState.Grounding))
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 校验采购收货单预期数量是否超出采购订单可收数量
        /// </summary>
        /// <param name="asn">采购收货单</param>
        public virtual void ValidatePurchaseOrderAmountByPurAsn(PurAsn asn)
        {
            // Lines are fetched through AsnService by the ids of the ASN's own lines, giving a
            // second set of quantities to compare with the in-memory ones.
            var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asn.AsnDetailList.Select(p => p.Id).ToList(), null);

            // Sums ExpectQty per purchase order detail over the fetched lines, skipping lines with
            // no purchase order detail.
            var poDtlSum = asnDetailList.Where(p => p.PurchaseOrderDetailId.HasValue).GroupBy(p => p.PurchaseOrderDetailId)
                .Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id, x => x.ExpectAmount);

            // Sums ExpectQty per purchase order detail over the lines held on the passed ASN.
            var poDtlAmount = asn.AsnDetailList.Where(p => p.PurchaseOrderDetailId.HasValue).GroupBy(p => p.PurchaseOrderDetailId)
                .Select(p => new { Id = p.Key, ExpectAmount = p.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id, x => x.ExpectAmount);

            var itemIdList = asn.AsnDetailList.Select(p => p.ItemId).Distinct().ToList();

            // An ASN with no lines tied to a purchase order detail has nothing to check.
            if (poDtlAmount.Count == 0)
                return;

            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);
            eagerLoadOptions.LoadWithViewProperty();

            var detailIds = poDtlAmount.Select(p => p.Key).ToList();

            var purchaseOrderDetailList = Query<PurchaseOrderDetail>()
                .Where(p => detailIds.Contains(p.Id))
                .ToList(null, eagerLoadOptions);

            // Limits are loaded for every item on the ASN; the warehouse is matched per detail
            // below.
            var itemIOLimitList = Query<ItemIOLimit>().Where(p => itemIdList.Contains(p.ItemId)).ToList();

            //获取超收配置
            var config = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            purchaseOrderDetailList.ForEach(p =>
            {
                var itemIOLimit = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == asn.WarehouseId);

                // Over-receipt is allowed in the remaining-quantity calculation only when the
                // config exists and IsUpExpectQty is true.
                var maxQty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, itemIOLimit, config != null && config.IsUpExpectQty, false);

                // Allowed quantity is maxQty plus the fetched sum minus the ASN sum; with maxQty
                // 10, fetched 4 and ASN 16 it is -2 and the check throws.
                var totalExpectQty = maxQty;
                if (poDtlSum.ContainsKey(p.Id))
                {
                    totalExpectQty += poDtlSum[p.Id];
                }
                if (poDtlAmount.ContainsKey(p.Id))
                {
                    totalExpectQty -= poDtlAmount[p.Id];
                }

                // A result of exactly zero passes; the message reports maxQty, not the excess.
                if (totalExpectQty < 0)
                {
                    throw new ValidationException("采购订单[{0}]中物料[{1}]超过了采购预期数量[{2}]！".L10nFormat(p.PurchaseOrderNo, p.ItemCode, maxQty));
                }
            });
        }

        #endregion 采购收货单
    }
}
