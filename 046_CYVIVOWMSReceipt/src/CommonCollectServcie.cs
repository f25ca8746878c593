/*
 * Receives goods against an ASN from scanned packing labels. It validates lot attributes and
 * purchase-order receiving limits, groups scanned labels into new ASN detail lines, writes each
 * detail's lot and source data back onto its labels and serial-number records, and cross-docks
 * received stock onto shipping order demand. DeliveryCollectCreateAsnDtl saves details through the
 * two grouping helpers and fills a map from label number to detail id (dicDtlSn);
 * CreateAsnDetailSns later reads that map to create AsnSn rows for serial-tracked items.
 * SetAsnDetailValue fills the same kind of map from labels already bound to details. Collected
 * handles the AsnCollectedMessage that PublishCollectedMQ sends, refreshing mix labels, purchase
 * order states, piles and FKH values.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.PO.PurchaseOrders.State;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.Inventory.Piles;
using CYVIVO.Warehouses;
using System.Dynamic;
using CYVIVO.Items;
using CYVIVO.Inventory.Transactions;


namespace CYVIVO.WMS.Receipt
{
  /// <summary>
  /// Holds no state of its own besides the injected AsnService; every other collaborator is
  /// resolved from AppRuntime.Service inside each call. Members are virtual, and ValidatePos calls
  /// CalculateRemainQty through the container instead of through this instance, so an override
  /// registered there is the one that takes effect.
  /// </summary>
  public class CommonCollectServcie : DomainService
  {
    /// <summary>
    /// Generates lot codes, inserts lots, updates ASN state and reads AsnSn rows for the helpers
    /// below.
    /// </summary>
    private readonly AsnService _asnService;
    public CommonCollectServcie(AsnService asnService)
    {
      _asnService = asnService;
    }

    #region atonic methods


    /// <summary>
    /// 效验批属性
    /// </summary>
    /// <param name="lot"></param>
    public virtual void ValidateLotData(LotData lot, double itemId)
    {
      // Loads the item's batch program rows once, then checks LotAtt01, LotAtt02 and LotAtt04 to
      // LotAtt12 against them; LotAtt03 is not checked here because this class fills CollectDate
      // from it elsewhere.
      var batchList = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);
      //效验非空
      ValidateLotAttribute(lot.LotAtt01, batchList, "LotAtt01");
      ValidateLotAttribute(lot.LotAtt02, batchList, "LotAtt02");
      ValidateLotAttribute(lot.LotAtt04, batchList, "LotAtt04");
      ValidateLotAttribute(lot.LotAtt05, batchList, "LotAtt05");
      ValidateLotAttribute(lot.LotAtt06, batchList, "LotAtt06");
      ValidateLotAttribute(lot.LotAtt07, batchList, "LotAtt07");
      ValidateLotAttribute(lot.LotAtt08, batchList, "LotAtt08");
      ValidateLotAttribute(lot.LotAtt09, batchList, "LotAtt09");
      ValidateLotAttribute(lot.LotAtt10, batchList, "LotAtt10");
      ValidateLotAttribute(lot.LotAtt11, batchList, "LotAtt11");
      ValidateLotAttribute(lot.LotAtt12, batchList, "LotAtt12");
      // Runs only when both dates are present; when LotAtt02 falls on a day before LotAtt01 the
      // call throws, while equal dates pass.
      if (lot.LotAtt01 != null && lot.LotAtt02 != null && lot.LotAtt02 < lot.LotAtt01)
      {
        throw new ValidationException("生产日期必须大于等于失效日期".L10N());
      }
    }


    /// <summary>
    /// 效验采购单是否在正确状态
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="pos"></param>
    /// <exception cref="ValidationException"></exception>
    public virtual void ValidatePos(Asn asn,
      EntityList<PurchaseOrder> pos,
      Dictionary<double, PurchaseOrderDetail> collectPoDetailDic,
      Dictionary<double, List<decimal>> actualAmountDic)
    {
      // A null or empty purchase order list skips every check, so an ASN with no linked orders is
      // never blocked here.
      if (pos != null && pos.Count > 0)
      {
        #region 采购单是否在收货状态
        // Closed orders are checked before MoveInComplete ones; the first state that matches
        // throws and lists every order number in that state at once.
        if (pos.Any(p => p.State == State.Close))
        {
          List<string> poNoClosedNos = pos.Where(p => p.State == State.Close).Select(p => p.No).ToList();
          throw new ValidationException("采购订单[{0}]已经关闭,不能进行收货！".L10nFormat(string.Join(",", poNoClosedNos)));
        }

        if (pos.Any(p => p.State == State.MoveInComplete))
        {
          List<string> poNoClosedNos = pos.Where(p => p.State == State.MoveInComplete).Select(p => p.No).ToList();
          throw new ValidationException("采购订单[{0}]已经关闭,不能进行操作！".L10nFormat(string.Join(",", poNoClosedNos)));
        }
        #endregion

        #region 没有做预录入的单据来收货的时候只能收一次
        // The dictionary serves only as a set of order ids (key and value are the same id).
        // MoveInComplete orders have already thrown above, so in practice only PartMoveIn orders
        // reach this point.
        Dictionary<double, double?> poIdDic = pos.Where(p => p.State == State.PartMoveIn || p.State == State.MoveInComplete).Select(p => p.Id).ToDictionary(p => p, p => (double?)p);
        //循环来找明细该来源单据采购单明细是否已经收货完了？ 
        if (collectPoDetailDic.Values.Any(p => poIdDic.ContainsKey((double)p.PurchaseOrderId) && p.NotReceiveQty <= 0))
        {
          // Each receipt line whose order is already partly received and whose NotReceiveQty is
          // zero or below is reported by its line number, and the receipt is refused.
          List<string> detailLineNos = collectPoDetailDic.Values.Where(p => poIdDic.ContainsKey((double)p.PurchaseOrderId) && p.NotReceiveQty <= 0).Select(p => p.LineNo).ToList();
          throw new ValidationException("ASN[{0}]收货明细行[{1}]对应的采购订单明细已经收货完，不能重复收货！".L10nFormat(asn.No, string.Join(",", detailLineNos)));
        }
        #endregion

        #region 预录入单越库时，确认提交时判断收货数量不能大于“超额收货数=采购明细数量*作业上限*来源单据行状态=已审核中收货数量总和

        // The over-receipt limit is enforced only when the ASN enable setting exists and has
        // IsUpExpectQty switched on.
        var configV = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
        if (configV != null && configV.IsUpExpectQty)
        {
          var itemIds = collectPoDetailDic.Values.Select(p => p.ItemId).Distinct().ToList();
          // ToDictionary throws if the controller returns two limit rows for the same item.
          var itemIOLimitDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(itemIds, asn.WarehouseId).ToDictionary(p => (double)p.ItemId);
          collectPoDetailDic.Values.ForEach(p =>
          {
            if (actualAmountDic.ContainsKey(p.Id))
            {
              // When an item has no limit row, itemIOLimit stays null and CalculateRemainQty adds
              // no allowance.
              itemIOLimitDic.TryGetValue(p.ItemId, out var itemIOLimit);
              // Passing IsUpExpectQty false selects NotReceiveQty plus the allowance. For example,
              // with NotReceiveQty 10 and an allowance of 2 the remaining quantity is 12, so
              // scanned amounts of 5 and 8 (sum 13) throw.
              var remainQty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, itemIOLimit, false, true);
              if (actualAmountDic[p.Id].Sum() > remainQty)
              {
                throw new ValidationException("采购订单[{0}]中采购明细[{1}]收货数量超过未接收数量[{2}]！".L10nFormat(p.PurchaseOrder.No, p.LineNo, remainQty));
              }
            }
          });
        }

        #endregion

      }
    }

    /// <summary>
    /// An attribute counts as missing when it is null or its ToString is empty. The call throws
    /// only when a batch program row with that code exists and is Mandatory; an attribute with no
    /// program row always passes.
    /// </summary>
    private void ValidateLotAttribute(object attribute, EntityList<ItemBatchProgramDetail> batchDetailList, string detailCode)
    {
      if (attribute == null || string.IsNullOrEmpty(attribute.ToString()))
      {
        var batchDetail = batchDetailList.FirstOrDefault(p => p.Code == detailCode);
        if (batchDetail != null && batchDetail.InputType == InputType.Mandatory)
        {
          throw new ValidationException("{0}为必填项".L10nFormat(batchDetail.Name));
        }

      }
    }


    /// <summary>
    /// Returns the base open quantity plus an over-receipt allowance. The allowance is the smaller
    /// of MaxInUpLimit and InUpLimitMultiple × detail.Quantity, and it is zero unless both values
    /// are set and non-zero.
    /// </summary>
    public virtual decimal CalculateRemainQty(PurchaseOrderDetail detail
      , ItemIOLimit itemIOLimit
      , bool IsUpExpectQty
      , bool isCollect
      )
    {
      decimal remainQty = 0;

      #region 获取最大超额收货数


      var maxInUpLimit = 0.0M;
      var inUpLimitMultiple = 0.0M;
      var applyQty = 0.0M;
      if (itemIOLimit != null)
      {
        // Trace: MaxInUpLimit 5, multiple 0.1 and Quantity 100 give 10, and 5 − 10 < 0, so the
        // allowance is 5; with Quantity 30 the product is 3 and the allowance is 3. If
        // MaxInUpLimit is 0 and the product is 10, then 0 − 10 < 0 and the allowance becomes 0.
        if (itemIOLimit.MaxInUpLimit is not null && itemIOLimit.MaxInUpLimit.Value != 0)
          maxInUpLimit = itemIOLimit.MaxInUpLimit.Value;
        else
          maxInUpLimit = 0.0M;

        if (itemIOLimit.InUpLimitMultiple is not null && itemIOLimit.InUpLimitMultiple.Value != 0)
          inUpLimitMultiple = itemIOLimit.InUpLimitMultiple.Value * detail.Quantity;
        else
          inUpLimitMultiple = 0.0M;

        if (maxInUpLimit - inUpLimitMultiple >= 0)
          applyQty = inUpLimitMultiple;
        else
          applyQty = maxInUpLimit;
      }
      #endregion

      #region 计算未接收数量
      // With IsUpExpectQty set, a collect call starts from DeliveredQty and any other call starts
      // from UnDeliveredQty; without it, both start from NotReceiveQty.
      if (IsUpExpectQty)
      {
        if (isCollect)
        {
          remainQty = detail.DeliveredQty + applyQty;
        }
        else
        {
          remainQty = detail.UnDeliveredQty + applyQty;
        }
      }
      else
      {
        remainQty = detail.NotReceiveQty + applyQty;
      }
      #endregion

      return remainQty;
    }



    public virtual List<AsnDetail> DeliveryCollectCreateAsnDtl(Asn asn,
     List<LabelCollectData> lowestlabels,
     List<LabelCollectData> packageNoLabels,
     Dictionary<string, double> dicDtlSn,
     double locId,
     string lpn,
     Dictionary<double, ItemStockData> itemStockDataDict = null
     )
    {
      // Creates and saves ASN details from the lowest-level scanned labels, maps every matched
      // label number to its new detail id in dicDtlSn, and then back-writes the detail data onto
      // those labels.
      var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
      // Receives the details from both grouping helpers: labels without a lot first, then labels
      // that carry a lot. Both helpers also append to asn.AsnDetailList, so the second one
      // continues line numbering after the first.
      List<AsnDetail> asnDetails = new List<AsnDetail>();
      // Only the lowest-level labels supply package rule ids; packageNoLabels are used later only
      // for matching.
      var RemainPackageRuleIds = lowestlabels.Select(p => (double)p.ItemPackageRuleId).Distinct().ToList();
      // Keyed by ItemPackageRuleId, so ToDictionary throws if the controller returns two
      // master-unit rows for one rule. A rule missing from this dictionary makes either grouping
      // helper throw.
      var itemPackageRuleDtlDict = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(RemainPackageRuleIds).ToDictionary(
        p => p.ItemPackageRuleId, p => p);
      //待新建明细
      DateTime dt = DateTime.Now;

      //不带批属性的数据
      HandleNotLotLabelGroupDatas(asnDetails, lowestlabels, asn, locId, lpn, itemPackageRuleDtlDict, dt);

      //带批属性的数据
      HandleHasLotLabelGroupDatas(asnDetails, lowestlabels, asn, locId, lpn, itemPackageRuleDtlDict, dt);


      // Item stock data is loaded only when the caller did not pass it in; it is keyed by ItemId.
      if (itemStockDataDict == null)
      {
        itemStockDataDict = itemCtl.GetItemStockData(asnDetails.Select(f => f.ItemId).ToList()).ToDictionary(p => p.ItemId);
      }


      // Union also drops entries that repeat under the type's default equality, so a label passed
      // in both lists is matched only once.
      var allLabels = lowestlabels.Union(packageNoLabels);
      asnDetails.ForEach(q =>
      {
        // isAuto is true only for serial-tracked items whose serial model is Auto. It is passed as
        // isLocation, so the label back-write below is skipped for those items.
        var isSerialNumber = false;
        var isAuto = false;
        var sst = itemStockDataDict.TryGetValue(q.ItemId, out ItemStockData itemStockData);
        if (sst && itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value)
        {
          isSerialNumber = true;
          if (itemStockData.SerialModel == SerialModel.Auto)
          {
            isAuto = true;
          }
        }
        List<LabelCollectData> hasSourceQtylabels;
        List<double>? ids;
        List<string>? pkgNos = null;
        // IsReturnSourceLot is set only by HandleHasLotLabelGroupDatas when a lot was found. Such
        // details are matched by lot, item, extension property, package rule and delivery line,
        // without comparing individual lot attributes.
        if (q.IsReturnSourceLot != null && q.IsReturnSourceLot.Value == true)
        {
          hasSourceQtylabels = allLabels.Where(p => q.ItemId == p.ItemId && q.Lot == p.Lot
                    && q.ItemExtPropName == p.ItemExtPropName && q.ItemExtProp == p.ItemExtProp
                    && q.ItemPackageRuleId == p.ItemPackageRuleId && q.DeliveryLineNo == p.DeliveryLineNo).ToList();

          // ids holds labels that have no parent package; pkgNos holds the distinct parent package
          // numbers of the remaining matched labels.
          ids = hasSourceQtylabels.Where(p => p.PackageNo.IsNullOrEmpty()).Select(t => t.Id).Distinct().ToList();//是收货单中扫描的标签

          pkgNos = hasSourceQtylabels.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
          // Dictionary.Add throws if a label number is already mapped, which happens when one
          // label matches two details.
          hasSourceQtylabels.ForEach(f => { dicDtlSn.Add(f.No, q.Id); });

        }
        else
        {
          // The product-date verification setting is read again for each detail and takes part in
          // the attribute match below.
          var config = ConfigService.GetConfig<AsnProductDateVerifyValue>(new AsnProductDateVerifyConfig(), typeof(Asn));
          hasSourceQtylabels = allLabels.Where(p => (p.Lot.IsNullOrEmpty() || p.Lot == q.Lot)
                              && q.ItemId == p.ItemId && !config.IsEnable
                              ? q.LotAtt01.GetValueOrDefault().Date ==
                              p.ProductionDate.GetValueOrDefault().Date
                              : q.LotAtt02 == p.InvalidDate
                              && q.LotAtt04 == p.ProductBatch && q.LotAtt05 == p.LotAtt05
                              && q.LotAtt06 == p.LotAtt06 && q.LotAtt07 == p.LotAtt07
                              && q.LotAtt08 == p.LotAtt08 && q.LotAtt09 == p.LotAtt09
                              && q.LotAtt10 == p.LotAtt10 && q.LotAtt11 == p.LotAtt11
                              && q.LotAtt12 == p.LotAtt12
                              && q.ItemExtPropName == p.ItemExtPropName
                              && q.ItemExtProp == p.ItemExtProp
                              && q.ItemPackageRuleId == p.ItemPackageRuleId
                              && p.DeliveryLineNo == q.DeliveryLineNo)
                    .ToList(); //待处理标签集合
          ids = hasSourceQtylabels.Where(p => p.PackageNo.IsNullOrEmpty()).Select(t => t.Id).Distinct().ToList();//是收货单中扫描的标签

          pkgNos = hasSourceQtylabels.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
          hasSourceQtylabels.ForEach(f => { dicDtlSn.Add(f.No, q.Id); });
        }
        //更新没有赋值值的标签
        UpdateNotLocationLabels(asn, q, ids, pkgNos, isAuto, isSerialNumber);
      });
      return asnDetails;
    }

    /// <summary>
    /// Loads the ASN with its delivery and receipt lines and copies each receipt line's
    /// ToErpWarehouseId onto the delivery line with the same item and line number. When several
    /// receipt lines point to one delivery line, the last one wins.
    /// </summary>
    public virtual void UpdateDeliveryErpWarehouseByDtls(double asnId)
    {
      var delivery = DB.Query<Asn>().Where(t => t.Id == asnId).FirstOrDefault(new EagerLoadOptions()
                                   .LoadWith(Asn.AsnDeliveryDetailListProperty)
                                   .LoadWith(Asn.AsnDetailListProperty));
      // Without receipt lines there is nothing to copy, and nothing is saved.
      if (!delivery.AsnDetailList.Any())
      {
        return;
      }
      var list = delivery.AsnDeliveryDetailList;
      foreach (var item in delivery.AsnDetailList)
      {
        var deliveryDetail = list.Where(t => t.ItemId == item.ItemId && t.LineNo == item.DeliveryLineNo).FirstOrDefault();
        if (deliveryDetail != null)
        {
          deliveryDetail.ToErpWarehouseId = item.ToErpWarehouseId;
        }
      }
      // Saves the whole delivery line list, including lines that no receipt line touched.
      RepositoryFactory.Save(list);
    }

    /// <summary>
    /// 组装明细中没有批属性的标签集合
    /// </summary>
    /// <param name="asnDetails"></param>
    /// <param name="labels"></param>
    /// <param name="asn"></param>
    /// <param name="locId"></param>
    /// <param name="lpn"></param>
    /// <param name="itemPackageRuleDtlDict"></param>
    /// <param name="dt"></param>
    private void HandleNotLotLabelGroupDatas(List<AsnDetail> asnDetails,
        List<LabelCollectData> labels,
        Asn asn,
        double locId,
        string lpn,
        Dictionary<double, ItemPackageRuleDetail> itemPackageRuleDtlDict,
        DateTime dt)
    {
      #region 无批属性的数据

      // Groups the labels that carry no lot, so each group becomes one detail line with its lot
      // generated from the group's attributes.
      var NotLotLabelGroupDatas = labels.Where(t => t.Lot == null || t.Lot == string.Empty).ToList();

      // When the setting is enabled, the production date is left out of the grouping key (every
      // group uses MinValue) and is taken later from a label. When it is disabled, only the date
      // part is grouped, so labels produced at 08:00 and 17:00 on the same day merge into one
      // line.
      var config = ConfigService.GetConfig<AsnProductDateVerifyValue>(new AsnProductDateVerifyConfig(), typeof(Asn));

      //换成按计划单明细来组装
      var groupDatas = NotLotLabelGroupDatas.GroupBy(p =>
          new
          {
            ItemId = p.ItemId,
            ProductionDate = !config.IsEnable ? p.ProductionDate.GetValueOrDefault().Date : DateTime.MinValue,
            p.InvalidDate,
            p.CollectTime,
            p.ProductBatch,
            p.LotAtt05,
            p.LotAtt06,
            p.LotAtt07,
            p.LotAtt08,
            p.LotAtt09,
            p.LotAtt10,
            p.LotAtt11,
            p.LotAtt12,
            p.ItemExtProp,
            p.ItemExtPropName,
            p.ItemPackageRuleId,
            p.PurchaseOrderId,
            p.PurchaseOrderDetailId,
            p.DeliveryLineNo
          }).ToList();

      int maxLineNo = asn.AsnDetailList.Any() ? asn.AsnDetailList.Max(c => int.Parse(c.LineNo)) : 0;
      groupDatas.ForEach(p =>
      {
        // Searches all labels passed in, not only those without a lot, for the earliest
        // ProductionDate on the same item and delivery line. A null date sorts first. The result
        // is used only when the date-verify setting is enabled.
        var label = labels.OrderBy(TempN => TempN.ProductionDate).FirstOrDefault(t => t.ItemId == p.Key.ItemId && t.DeliveryLineNo == p.Key.DeliveryLineNo);
        // The delivery line is matched by item and by the group's delivery line number.
        var deliveryDtl = asn.AsnDeliveryDetailList.FirstOrDefault(t => t.ItemId == p.Key.ItemId && t.LineNo == p.Key.DeliveryLineNo);
        AsnDetail detail = new AsnDetail() { LineNo = (maxLineNo + 1).ToString(), DeliveryLineNo = p.Key.DeliveryLineNo };
        detail.GenerateId();
        #region 给detail的属性赋值
        detail.AsnId = asn.Id;
        detail.ItemId = p.Key.ItemId.Value;
        detail.AsnState = AsnState.Audit;
        // Expected and actual quantities are both the sum of the group's labels; for example,
        // three labels of 10, 10 and 5 give 25.
        detail.ExpectQty = p.Sum(q => q.Qty);
        detail.ActualQty = p.Sum(q => q.Qty);
        detail.ItemPackageRuleId = p.Key.ItemPackageRuleId.Value;
        detail.ReceiveStorageLocationId = locId;
        detail.Lpn = lpn;
        detail.IsNeedIqc = deliveryDtl?.IsNeedIqc ?? false;
        itemPackageRuleDtlDict.TryGetValue(p.Key.ItemPackageRuleId.Value, out var itemPackDtl);
        // A package rule without a master-unit detail throws for the whole call, including groups
        // not yet processed.
        if (itemPackDtl == null) throw new ValidationException("未维护物料包装规则明细".L10N());
        detail.ItemPackQty = itemPackDtl.Qty;
        detail.ItemPackageRuleDetailId = itemPackDtl.Id;

        detail.LotAtt01 = config.IsEnable ? label.ProductionDate : p.Key.ProductionDate;
        detail.LotAtt02 = p.Key.InvalidDate;
        detail.CollectDate = p.Key.CollectTime != null ? p.Key.CollectTime : dt;
        detail.LotAtt04 = p.Key.ProductBatch;
        detail.LotAtt05 = p.Key.LotAtt05;
        detail.LotAtt06 = p.Key.LotAtt06;
        detail.LotAtt07 = p.Key.LotAtt07;
        detail.LotAtt08 = p.Key.LotAtt08;
        detail.LotAtt09 = p.Key.LotAtt09;
        detail.LotAtt10 = p.Key.LotAtt10;
        detail.LotAtt11 = p.Key.LotAtt11;
        detail.LotAtt12 = p.Key.LotAtt12;
        detail.ItemExtProp = p.Key.ItemExtProp;
        detail.ItemExtPropName = p.Key.ItemExtPropName;
        detail.SourceErpWarehouseId = deliveryDtl.SourceErpWarehouseId ?? 0;
        detail.PurchaseOrderId = p.Key.PurchaseOrderId;
        detail.PurchaseOrderDetailId = p.Key.PurchaseOrderDetailId;
        detail.IsGift = deliveryDtl.IsGift;
        detail.SourceKey = deliveryDtl.SourceKey;
        string supCode = asn.Supplier == null ? string.Empty : asn.Supplier.Code;
        // The lot code comes from AsnService using the detail's attributes and the supplier code,
        // which is empty when the ASN has no supplier.
        detail.Lot = _asnService.GetBatchProgramCode(detail, supCode, asn.Id, null);
        #endregion

        // The detail is saved before its lot is inserted. For the shared "LotDefault" code no
        // per-detail lot is inserted; that lot is only created once if it does not exist yet.
        RepositoryFactory.Save(detail);
        if (detail.Lot != "LotDefault")
          _asnService.InsertLot(detail, true);
        else
        {
          if (AppRuntime.Service.Resolve<LotController>().GetLot("LotDefault") == null)
          {
            AppRuntime.Service.Resolve<LotController>().InsertDefaultLot();
          }
        }
        asnDetails.Add(detail);
        asn.AsnDetailList.Add(detail);
        // Keeps the next line number unique within this call, because maxLineNo is read only once
        // before the loop.
        maxLineNo++;
      });
      #endregion
    }



    /// <summary>
    /// 组装明细中有批属性的标签集合
    /// </summary>
    /// <param name="asnDetails"></param>
    /// <param name="labels"></param>
    /// <param name="asn"></param>
    /// <param name="locId"></param>
    /// <param name="lpn"></param>
    /// <param name="itemPackageRuleDtlDict"></param>
    /// <param name="dt"></param>
    private void HandleHasLotLabelGroupDatas(List<AsnDetail> asnDetails,
        List<LabelCollectData> labels,
        Asn asn,
        double locId,
        string lpn,
        Dictionary<double, ItemPackageRuleDetail> itemPackageRuleDtlDict,
        DateTime dt)
    {
      #region 有批属性的数据
      // Selects the labels that already carry a lot; their attributes come from that lot instead
      // of from the labels.
      var NotLotLabelGroupDatas = labels.Where(t => t.Lot != null && t.Lot != string.Empty).ToList();
      // The lot stands in for all the individual attributes in the key, so labels of one lot,
      // item, extension property, rule, order line and delivery line merge into one detail.
      var groupDatas = NotLotLabelGroupDatas.GroupBy(p =>
          new
          {
            p.ItemId,
            p.Lot,
            p.ItemExtProp,
            p.ItemExtPropName,
            p.ItemPackageRuleId,
            p.PurchaseOrderId,
            p.PurchaseOrderDetailId,
            p.DeliveryLineNo,
          }).ToList();

      int maxLineNo = asn.AsnDetailList.Any() ? asn.AsnDetailList.Max(c => int.Parse(c.LineNo)) : 0;
      groupDatas.ForEach(p =>
      {
        var deliveryDtl = asn.AsnDeliveryDetailList.FirstOrDefault(t => t.ItemId == p.Key.ItemId && t.LineNo == p.Key.DeliveryLineNo);
        AsnDetail detail = new AsnDetail() { LineNo = (maxLineNo + 1).ToString(), DeliveryLineNo = p.Key.DeliveryLineNo };
        detail.GenerateId();
        #region 给detail的属性赋值
        detail.AsnId = asn.Id;
        detail.ItemId = p.Key.ItemId.Value;
        detail.AsnState = AsnState.Audit;
        detail.ExpectQty = p.Sum(q => q.Qty);
        detail.ActualQty = p.Sum(q => q.Qty);
        detail.ItemPackageRuleId = p.Key.ItemPackageRuleId.Value;
        detail.Lot = p.Key.Lot;

        detail.ReceiveStorageLocationId = locId;
        detail.Lpn = lpn;
        detail.IsNeedIqc = deliveryDtl?.IsNeedIqc ?? false;
        detail.ItemExtProp = p.Key.ItemExtProp;
        detail.ItemExtPropName = p.Key.ItemExtPropName;
        detail.PurchaseOrderId = p.Key.PurchaseOrderId;
        detail.PurchaseOrderDetailId = p.Key.PurchaseOrderDetailId;
        // Unlike the lot-less helper, every delivery-line field here is read null-safely, so a
        // missing delivery line leaves these fields null.
        detail.SourceErpWarehouseId = deliveryDtl?.SourceErpWarehouseId ?? null;
        detail.LotAtt08 = deliveryDtl?.LotAtt08 ?? null;
        if (deliveryDtl != null)
        {
          detail.IsGift = deliveryDtl.IsGift;
        }

        itemPackageRuleDtlDict.TryGetValue(p.Key.ItemPackageRuleId.Value, out var itemPackDtl);
        if (itemPackDtl == null) throw new ValidationException("未维护物料包装规则明细".L10N());
        detail.ItemPackageRuleDetailId = itemPackDtl.Id;
        detail.ItemPackQty = itemPackDtl.Qty;

        // No lot is looked up for "LotDefault", so such details keep only LotAtt08 from the
        // delivery line and never get IsReturnSourceLot set.
        Lot lot = null;
        if (detail.Lot != "LotDefault")
          lot = _asnService.InsertLot(detail, true);

        if (lot != null)
        {
          // Attributes are copied from the stored lot. LotAtt03 becomes the collect date, or the
          // shared call timestamp when it is empty. IsReturnSourceLot and SourceLotId make
          // DeliveryCollectCreateAsnDtl match labels by lot for this detail.
          detail.LotAtt01 = lot.LotAtt01;
          detail.LotAtt02 = lot.LotAtt02;
          detail.CollectDate = lot.LotAtt03 != null ? lot.LotAtt03 : dt;
          detail.LotAtt04 = lot.LotAtt04;
          detail.LotAtt05 = lot.LotAtt05;
          detail.LotAtt06 = lot.LotAtt06;
          detail.LotAtt07 = lot.LotAtt07;
          detail.LotAtt08 = lot.LotAtt08;
          detail.LotAtt09 = lot.LotAtt09;
          detail.LotAtt10 = lot.LotAtt10;
          detail.LotAtt11 = lot.LotAtt11;
          detail.LotAtt12 = lot.LotAtt12;
          detail.IsReturnSourceLot = true;
          detail.SourceLotId = lot.Id;
        }
        #endregion
        if (deliveryDtl != null)
        {
          detail.SourceKey = deliveryDtl.SourceKey;
        }
        RepositoryFactory.Save(detail);
        asnDetails.Add(detail);
        asn.AsnDetailList.Add(detail);
        maxLineNo++;
      });
      #endregion
    }

    /// <summary>
    /// 更新没有赋值值的标签
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="q"></param>
    /// <param name="ids"></param>
    /// <param name="pkgNos"></param>
    private void UpdateNotLocationLabels(Asn asn, AsnDetail q, List<double> ids, List<string> pkgNos, bool isLocation, bool isSerialNumber)
    {
      // Writes the detail's ASN number, supplier, line, id, lot and extension property onto the
      // matched labels with the ToPreReceived operation. Loose labels are updated by id, and
      // packaged ones through their parent package numbers. When isLocation is true, nothing is
      // written.
      var labelCtl = AppRuntime.Service.Resolve<PackingLabelExService>();
      if (!isLocation && ids.Any())
      {
        labelCtl
            .UpdatePackingLabels(ids, query =>
            {
              query
               .Set(t => t.AsnNo, asn.No)
               .Set(t => t.SupplierId, asn.SupplierId)
               .Set(t => t.SourceData, q.LineNo)
               .Set(t => t.SourceId, q.Id)
               .Set(t => t.Lot, q.Lot)
               .Set(p => p.ItemExtProp, q.ItemExtProp)
               .Set(p => p.ItemExtPropName, q.ItemExtPropName);
              // Full lot attributes are written only for real lots; "LotDefault" labels receive
              // only LotAtt08.
              if (q.Lot != "LotDefault")
              {
                query
                 .Set(p => p.CollectTime, q.CollectDate)
                 .Set(p => p.ProductionDate, q.LotAtt01)
                 .Set(p => p.InvalidDate, q.LotAtt02)
                 .Set(p => p.ProductBatch, q.LotAtt04)
                 .Set(p => p.LotAtt05, q.LotAtt05)
                 .Set(p => p.LotAtt06, q.LotAtt06)
                 .Set(p => p.LotAtt07, q.LotAtt07)
                 .Set(p => p.LotAtt08, q.LotAtt08)
                 .Set(p => p.LotAtt09, q.LotAtt09)
                 .Set(p => p.LotAtt10, q.LotAtt10)
                 .Set(p => p.LotAtt11, q.LotAtt11)
                 .Set(p => p.LotAtt12, q.LotAtt12);
              }
              else
              {
                query.Set(p => p.LotAtt08, q.LotAtt08);
              }
            }, OperateType.ToPreReceived);
      }

      if (!isLocation && pkgNos.Any())
      {
        labelCtl
          .UpdatePackingLabelByParentNos(pkgNos, query =>
          {
            query
             .Set(t => t.AsnNo, asn.No)
             .Set(t => t.SupplierId, asn.SupplierId)
             .Set(t => t.SourceData, q.LineNo)
             .Set(t => t.SourceId, q.Id)
             .Set(t => t.Lot, q.Lot)
             .Set(p => p.ItemExtProp, q.ItemExtProp)
             .Set(p => p.ItemExtPropName, q.ItemExtPropName);
            if (q.Lot != "LotDefault")
            {
              query
               .Set(p => p.CollectTime, q.CollectDate)
               .Set(p => p.ProductionDate, q.LotAtt01)
               .Set(p => p.InvalidDate, q.LotAtt02)
               .Set(p => p.ProductBatch, q.LotAtt04)
               .Set(p => p.LotAtt05, q.LotAtt05)
               .Set(p => p.LotAtt06, q.LotAtt06)
               .Set(p => p.LotAtt07, q.LotAtt07)
               .Set(p => p.LotAtt08, q.LotAtt08)
               .Set(p => p.LotAtt09, q.LotAtt09)
               .Set(p => p.LotAtt10, q.LotAtt10)
               .Set(p => p.LotAtt11, q.LotAtt11)
               .Set(p => p.LotAtt12, q.LotAtt12);
            }
            else
            {
              query.Set(p => p.LotAtt08, q.LotAtt08);
            }
          }, OperateType.ToPreReceived);
      }


    }

    /// <summary>
    /// Builds an unsaved AsnSn from a detail and a label and tags it as a Collect source. The
    /// overload below also takes the source type and copies FSerialNote. ItemId.Value throws when
    /// the label has no item.
    /// </summary>
    public virtual CYVIVO.WMS.Receipt.AsnSn CreateNewAsnSn(Asn asn, AsnDetail p, LabelCollectData q)
    {
      var newSn = new CYVIVO.WMS.Receipt.AsnSn();
      newSn.AsnId = asn.Id;
      newSn.AsnDetailId = p.Id;
      newSn.ItemId = q.ItemId.Value;
      newSn.Qty = q.Qty;
      newSn.SN = q.No;
      newSn.SourceType = CYVIVO.Inventory.Task.SourceType.Collect;
      newSn.LineNo = p.LineNo;
      newSn.ItemExtPropName = q.ItemExtPropName;
      newSn.PackageNo = q.PackageNo;
      return newSn;
    }
    public virtual CYVIVO.WMS.Receipt.AsnSn CreateNewAsnSn(Asn asn, AsnDetail p, LabelCollectData q, CYVIVO.Inventory.Task.SourceType sourceType)
    {
      var newSn = new CYVIVO.WMS.Receipt.AsnSn();
      newSn.AsnId = asn.Id;
      newSn.AsnDetailId = p.Id;
      newSn.ItemId = q.ItemId.Value;
      newSn.Qty = q.Qty;
      newSn.SN = q.No;
      newSn.SourceType = sourceType;
      newSn.LineNo = p.LineNo;
      newSn.ItemExtPropName = q.ItemExtPropName;
      newSn.PackageNo = q.PackageNo;
      newSn.FSerialNote = q.FSerialNote;
      return newSn;
    }
    /// <summary>
    /// 按位置码绑定外部仓库来创建收货单
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="collectAsnDetails"></param>
    /// <param name="receviceLoc"></param>
    /// <param name="lpn"></param>
    /// <param name="lowestlabels"></param>
    /// <param name="dicDtlSn"></param>
    /// <exception cref="ValidationException"></exception>
    public virtual void SetAsnDetailValue(Asn asn,
       List<AsnDetail> collectAsnDetails,
       StorageLocationData receviceLoc,
       string lpn,
       List<LabelCollectData> lowestlabels,
       Dictionary<string, double> dicDtlSn
       )
    {
      // Every label must already be bound to a detail id; otherwise the call throws before any
      // detail or map entry is changed.
      if (lowestlabels.Any(f => f.SourceId == null))
        throw new ValidationException("标签没有与明细Id绑定".L10N());
      var groupDatas = lowestlabels.GroupBy(p => new { SourceId = p.SourceId.Value }).ToList();
      var asnDetailList = asn.AsnDetailList;
      groupDatas.ForEach(p =>
      {
        AsnDetail detail = asnDetailList.FirstOrDefault(q => q.Id == p.Key.SourceId);
        p.ForEach(f =>
        {
          // Every label number is mapped, even when its detail is not on this ASN. Add throws on a
          // number that is already in the map.
          dicDtlSn.Add(f.No, p.Key.SourceId);
        });
        if (detail != null)
        {
          // ActualQty is replaced with the group's label total, not added to it.
          detail.ActualQty = p.Sum(q => q.Qty);
          detail.ReceiveStorageLocationId = receviceLoc.Id;
          detail.Lpn = lpn;
          collectAsnDetails.Add(detail);
        }
      });
    }

    /// <summary>
    /// 生成收货明细的SN
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="lowestlabels"></param>
    /// <param name="dicDtlSn"></param>
    /// <returns></returns>
    public virtual EntityList<AsnSn> CreateAsnDetailSns(Asn asn, List<AsnDetail> asnDetails, List<LabelCollectData> lowestlabels, Dictionary<string, double> dicDtlSn, Dictionary<double, ItemStockData> itemStockDataDict)
    {
      // For each detail whose item passes CheckIsSerialNumber, creates one AsnSn per map entry
      // pointing at that detail, skipping label numbers missing from lowestlabels. Building
      // labelDic throws on duplicate label numbers. All rows are batch-saved and returned.
      var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
      var labelDic = lowestlabels.ToDictionary(p => p.No);
      var asnSns = new EntityList<AsnSn>();
      asnDetails.ForEach(p =>
      {
        var issc = itemStockDataDict.TryGetValue(p.ItemId, out var itemStockData);
        if (issc && itemCtl.CheckIsSerialNumber(itemStockData))
        {
          dicDtlSn.Where(f => f.Value == p.Id).ForEach(f =>
              {
                var sst = labelDic.TryGetValue(f.Key, out var q);
                if (q != null)
                {
                  asnSns.Add(CreateNewAsnSn(asn, p, q));
                }
              });
        }
      });
      AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);
      return asnSns;
    }
    /// <summary>
    /// 生成收货明细的SN
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="lowestlabels"></param>
    /// <param name="dicDtlSn"></param>
    /// <returns></returns>
    public virtual EntityList<AsnSn> CreateAsnDetailSns(Asn asn, List<AsnDetail> asnDetails, List<LabelCollectData> lowestlabels, Dictionary<string, double> dicDtlSn, Dictionary<double, ItemStockData> itemStockDataDict , CYVIVO.Inventory.Task.SourceType sourceType)
    {
      // Same flow as the overload above, except that the caller's source type is used and
      // FSerialNote is copied onto each AsnSn.
      var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
      var labelDic = lowestlabels.ToDictionary(p => p.No);
      var asnSns = new EntityList<AsnSn>();
      asnDetails.ForEach(p =>
      {
        var issc = itemStockDataDict.TryGetValue(p.ItemId, out var itemStockData);
        if (issc && itemCtl.CheckIsSerialNumber(itemStockData))
        {
          dicDtlSn.Where(f => f.Value == p.Id).ForEach(f =>
          {
            var sst = labelDic.TryGetValue(f.Key, out var q);
            if (q != null)
            {
              asnSns.Add(CreateNewAsnSn(asn, p, q, sourceType));
            }
          });
        }
      });
      AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);
      return asnSns;
    }

    #region 越库逻辑


    public virtual string AsnCross(EntityList<Asn> asnList, List<double> asnDetailIds)
    {
      // Collects user-facing messages instead of throwing. ASNs and details that cannot be
      // cross-docked are skipped, and the returned text stays empty when nothing needs reporting.
      string errMsg = string.Empty;
      Dictionary<string, int> dic = new Dictionary<string, int>();
      EntityList<Function> funs = DB.Query<Function>().ToList();
      asnList.Where(f => f.ShippingOrderNos.IsNotEmpty()).ForEach(p =>
      {
        List<double> successDtlIds = new List<double>();
        List<double> soDetailIdsToPick = new List<double>();
        // The function record is found by the display label of the ASN order type; its IsCrossPick
        // flag decides whether automatic picking is attempted.
        var fun = funs.FirstOrDefault(f => f.Name == p.OrderType.ToLabel());
        // Only the requested details of this ASN that have a positive qualified quantity and are
        // in QuaInspection or Grounding state take part.
        var asnDtls = p.AsnDetailList.Where(f => asnDetailIds.Contains(f.Id) && f.AsnId == p.Id && f.QualifiedQty > Decimal.Zero && (f.AsnState == AsnState.QuaInspection || f.AsnState == AsnState.Grounding)).ToList();
        if (asnDtls.Count > 0)
        {
          // Shipping order numbers are stored comma-separated; empty parts are dropped.
          List<string> soNoList = p.ShippingOrderNos.Split(',').Where(f => f.IsNotEmpty()).ToList(); ;
          var soDtls = AppRuntime.Service.Resolve<IShippingOrder>().GetSoDetailDatas(soNoList, asnDtls.Select(f => f.ItemId).Distinct().ToList(), p.ProjectNo, p.TaskNo).Where(f => f.ExceptQty > Decimal.Zero).ToList();
          if (soDtls.Count > 0)
          {
            bool isCross = false;
            asnDtls.ForEach(dtl =>
            {
              List<SoDetailData> curSoDtls;
              // A detail with an extension property name matches only shipping lines with the same
              // name; a detail without one matches only shipping lines without one.
              if (dtl.ItemExtPropName.IsNotEmpty())
                curSoDtls = soDtls.Where(f => f.ItemExtPropName == dtl.ItemExtPropName && f.ItemId == dtl.ItemId && f.ExceptQty > Decimal.Zero).ToList();
              else
                curSoDtls = soDtls.Where(f => f.ItemId == dtl.ItemId && f.ItemExtPropName.IsNullOrEmpty() && f.ExceptQty > Decimal.Zero).ToList();
              if (curSoDtls.Count > 0)
              {
                var curoHands = AppRuntime.Service.Resolve<InvOnhandController>().GetCrossLotLpnOnhands(p.WarehouseId, null, null, dtl.ItemId, null, p.ShipperCode, null, p.ProjectNo, p.TaskNo, true, OnhandState.Available, dtl.ItemExtProp, string.Empty, dtl.ItemExtPropName);
                var avaiOnhands = curoHands.Where(f => f.AvailableQty > Decimal.Zero).ToList();
                // An empty Lpn is turned into "*" on both the onhand rows and the detail so the
                // comparison below matches. The detail change is persisted by the save after the
                // loop.
                avaiOnhands.Where(f => f.Lpn == string.Empty).ForEach(f => f.Lpn = "*");
                if (dtl.Lpn == string.Empty) dtl.Lpn = "*";
                // Stock counts only when it sits in the lot, Lpn and location this detail was
                // received into.
                var curAvaiOnhands = avaiOnhands.Where(f => f.LotCode == dtl.Lot && f.Lpn == dtl.Lpn && f.StorageLocationId == dtl.ReceiveStorageLocationId).ToList();
                // Any failure in AssignSoDetail is swallowed; that detail then stays in its state
                // and is not counted as a success.
                try
                {
                  AssignSoDetail(curSoDtls, soDetailIdsToPick, curAvaiOnhands, fun.IsCrossPick, dtl.Id);
                  dtl.AsnState = AsnState.Grounding;
                  successDtlIds.Add(dtl.Id);
                  isCross = true;
                }
                catch
                { }
              }
            });
            // At least one successful detail marks the ASN as cross-dock priority, recalculates
            // its state and flags cross-docking as finished.
            if (isCross)
            {
              p.PriorityType = PriorityType.Cross;
              _asnService.UpdateAsnState(p);
              p.IsFinishCross = true;
            }
          }
          else
            dic.Add(p.No, 2);
        }
        // The ASN is saved even when no detail changed.
        RepositoryFactory.Save(p);
        //先更新托盘库存
        var lpns = p.AsnDetailList.Where(f => asnDetailIds.Contains(f.Id) && f.Lpn.IsNotEmpty()).Select(t => t.Lpn).Distinct().ToList();
        AppRuntime.Service.Resolve<PileController>().UpdatePiles(lpns, p.No);
        
        CloseAsnCrossTasks(successDtlIds);
        //自动拣货
        try
        {
          if (soDetailIdsToPick.Count > 0)
            AppRuntime.Service.Resolve<IShippingOrder>().PickingShippingOrderDetail(soDetailIdsToPick);
        }
        catch (Exception ex)
        {
          errMsg += "自动拣货失败：" + ex.Message;
        }
      });
      if (dic.Count > 0)
      {
        var noStocks = dic.Where(f => f.Value == 1).Select(f => f.Key);
        var noShips = dic.Where(f => f.Value == 2).Select(f => f.Key);
        if (noStocks.Any())
        {
          errMsg += "越库库存不足，ASN单[{0}]".L10nFormat(string.Join("、", noStocks));
        }
        if (noShips.Any())
        {
          errMsg += "越库没有找到符合的发运单明细，ASN单[{0}]".L10nFormat(string.Join("、", noShips));
        }
      }
      return errMsg;
    }

    private void CloseAsnCrossTasks(List<double> successDtlIds)
    {
      // Closes the inbound tasks of the cross-docked details and resets their actual quantity to
      // zero so no further putaway is recorded for them.
      if (successDtlIds.Count > 0)
      {
        var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagementsFromDtlIds(successDtlIds, OperationType.Inbound);
        if (tasks.Count > 0)
        {
          tasks.ForEach(f =>
          {
            f.State = TaskState.Closed;
            f.ActualQty = 0;
          });
          RepositoryFactory.Save(tasks);
        }
      }
    }
    private void AssignSoDetail(List<SoDetailData> curSoDtls, List<double> soDetailIdsToPick, List<LotLpnOnhand> curOnhands, bool isCrossPick, double detailId)
    {
      // Spreads the summed available quantity over the shipping lines in the order shipping date,
      // shipping order, line number, reducing each line's ExceptQty in place. Those objects belong
      // to the caller's list, so later details of the same ASN see the reduced demand.
      decimal avaiQty = curOnhands.Sum(f => f.AvailableQty);
      List<double> soIds = new List<double>();
      List<double> soDtlIds = new List<double>();
      List<string> asnSnsPass = new List<string>();
      while (avaiQty > Decimal.Zero)
      {
        //按发运计划，备货明细，发运单明细排序，扣减标签剩余数量
        curSoDtls.Where(f => f.ExceptQty > Decimal.Zero).OrderBy(f => f.ShippingDate.Value).ThenBy(f => f.ShippingOrderId).ThenBy(f => f.SoDetailLineNo).ForEach(f =>
        {
          // With cross picking enabled and a line needing at least the available quantity, the
          // detail's SNs are loaded. If their total fits the need, the line is queued for
          // automatic picking and the SN numbers are passed along.
          if (isCrossPick && f.ExceptQty >= avaiQty)
          {
            var curSns = _asnService.GetAsnSn(detailId);
            if (curSns.Sum(a => a.Qty) <= f.ExceptQty)
            {
              //整箱数量小于此发运需求，进行自动拣货
              soDetailIdsToPick.Add(f.SoDetailId);
              asnSnsPass = curSns.Select(a => a.SN).ToList();
            }
          }
          // Trace: 30 available against needs of 20 and 15; the first line drops to 0 and leaves
          // 10, then the second drops to 5 and leaves 0.
          if (avaiQty > f.ExceptQty)
          {
            avaiQty -= f.ExceptQty;
            f.ExceptQty = 0;
          }
          else
          {
            f.ExceptQty -= avaiQty;
            avaiQty = 0;
          }
          soIds.Add(f.ShippingOrderId);
          soDtlIds.Add(f.SoDetailId);
        });
        // Zeroing here means the loop body runs at most once.
        avaiQty = 0;
      }
      if (soIds.Count > 0)
      {
        // Hands the touched shipping orders, their lines, the onhand rows and any passed SNs to
        // the shipping order service for assignment.
        AppRuntime.Service.Resolve<IShippingOrder>().AssignShippingOrderFromAsn(soIds, soDtlIds, curOnhands.Select(f => f.Id).ToList(), asnSnsPass);
      }
    }
    #endregion

    /// <summary>
    /// 对比扫描的标签与按整箱包装的标签数量是否一致
    /// </summary>
    /// <param name="topSnDic">扫描的标签dic</param>
    /// <param name="lowSnDic">系统生成的最小SN标签dic</param>
    public virtual List<LabelCollectData> CompareScanNoAndLowestLabelQty(Dictionary<string, string> topSnDic,
      Dictionary<string, string> lowSnDic)
    {
      // Every scanned number must exist, which is checked by comparing counts, and no scanned
      // label may have a parent; each failure throws and lists the offending numbers.
      var labelEx = AppRuntime.Service.Resolve<PackingLabelExService>();
      var topLabels = labelEx.GetLabelBaseDatas(topSnDic.Keys.ToList(), false);
      if (topLabels.Count != topSnDic.Count)
      {
        var noExistList = topSnDic.Keys.Where(a => !topLabels.Select(b => b.No).ToList().Contains(a)).ToList();
        throw new ValidationException("条码不存在[{0}]".L10nFormat(String.Join(",", noExistList)));
      }
      if (topLabels.Any(f => f.PackageNo.IsNotEmpty()))
      {
        var packageLabels = topLabels.Where(f => f.PackageNo.IsNotEmpty()).Select(a => a.No).ToList();
        throw new ValidationException("扫描的标签[{0}]有上级标签".L10nFormat(String.Join(",", packageLabels)));
      }
      // Loads the full label tree under the scanned labels; parNoDic is the set of numbers that
      // are a parent of some label, so any label not in it is a leaf.
      var allLabels = labelEx.GetLabelCollectDatasTreeByRootIds(topLabels.Select(a=>a.Id).ToList());
      var parNoDic = allLabels.Where(f => f.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToDictionary(p => p);
      //无序扫描的最下级的数量与最小箱数量是否为不一致
      topLabels.ForEach(f =>
      {
        //有最小包装的上级包装取最小值
        var scanSum = allLabels.Where(p => p.RootId == f.Id && !parNoDic.ContainsKey(p.No) && lowSnDic.ContainsKey(p.No)).Sum(a => a.Qty);
        // Sums the leaves of each scanned label that also appear in lowSnDic; for example, a
        // carton of 20 with leaves of 12 and 8 passes, but if the 8 is missing from lowSnDic then
        // 12 ≠ 20 throws.
        if (scanSum != f.Qty)
        {
          throw new ValidationException("{0}扫描条码的数量与最下级汇总的数量不一致".L10nFormat(f.No));
        }
      });
      return allLabels;
    }


    /// <summary>
    /// 带SN明细清洗
    /// </summary>
    /// <param name="asn"></param>
    /// <param name="asnDetail"></param>
    /// <param name="asnDisk"></param>
    /// <param name="detailSnNos"></param>
    /// <param name="labelDic"></param>
    /// <param name="labelSnDic"></param>
    /// <param name="itemStockData"></param>
    /// <param name="isQc"></param>
    public virtual void SetAsnDetailBySn(Asn asn,
      AsnDetail asnDetail, AsnDisk asnDisk, List<string> detailSnNos,
      Dictionary<string, LabelCollectData> labelDic,
      Dictionary<string, LabelSnLocationData> labelSnDic, ItemStockData itemStockData, bool isQc)
    {
      var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
      bool isSerialNumber = false;
      double? locId = null;
      string lpn = string.Empty;
      // Non-serial items return without touching labels or SNs.
      if (!itemCtl.CheckIsSerialNumber(itemStockData))
      {
        return;
      }

      isSerialNumber = true;
      // Only Auto serial items get a location and Lpn ("*" when the detail has none). For other
      // serial items, locId stays null and lpn empty, and those values are written to existing SN
      // rows below.
      if (itemStockData.SerialModel == SerialModel.Auto)
      {
        locId = asnDetail.ReceiveStorageLocationId;
        lpn = asnDetail.Lpn.IsNotEmpty() ? asnDetail.Lpn : "*";
      }
      var newSns = new EntityList<PackingLabelSn>();
      var updateSnData = new List<LabelSnLocationData>();
      List<double> updateLabelsIds = new List<double>();
      EntityList<PackingLabelEx> newProductStorages = new EntityList<PackingLabelEx>();
      detailSnNos.ForEach(p =>
      {
        labelDic.TryGetValue(p, out var label);

        // Numbers not in labelDic are skipped. A number without an SN record gets a new Reserved
        // record, which CreatePackLabelSn also adds to labelSnDic, so a repeated number is then
        // treated as existing.
        if (label != null)
        {
          SetDetailLabelValue(label, asn, asnDetail, isSerialNumber);
          updateLabelsIds.Add(label.Id);
          labelSnDic.TryGetValue(p, out var snLabel);
          if (snLabel == null)
          {
            var newSn = CreatePackLabelSn(label.No, label.Id, asn,
                asnDetail, asnDisk, itemStockData, labelSnDic, isQc, SNState.Reserved);

            newSns.Add(newSn);
          }
          else
          {
            SetPackingLabelSnData(asn, asnDetail, locId, lpn, snLabel, itemStockData);
            updateSnData.Add(snLabel);
          }
        }
      });
      AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(newProductStorages, OperateType.Collected);
      // Also updates the outer packaging of each label, not just the labels listed.
      UpdateDetailLabels(updateLabelsIds, asn, asnDetail, isSerialNumber);

      AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(newSns);
      // Existing SN rows become QualityConcern when the detail goes to quality check, otherwise
      // Available.
      UpdateDetailLabelSns(updateSnData, asn, locId, lpn, isQc ? OnhandState.QualityConcern : OnhandState.Available, asnDetail.ItemExtPropName);
    }
    private void SetPackingLabelSnData(Asn asn,
      AsnDetail asnDetail,
      double? locationId,
      string lpn,
      LabelSnLocationData snLabel,
      ItemStockData itemStockData)
    {
      var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
      snLabel.SNState = SNState.Reserved;
      snLabel.WarehouseId = asn.WarehouseId;

      // The location and Lpn are set only for location-tracked items. For encoded-disk details
      // they come from the caller, otherwise from the receipt detail.
      if (itemCtl.CheckIsLocation(itemStockData))
      {
        if (asnDetail.IsEncodingDisk)
        {
          snLabel.StorageLocationId = locationId;
          snLabel.Lpn = lpn;
        }
        else
        {
          snLabel.StorageLocationId = asnDetail.ReceiveStorageLocationId;
          snLabel.Lpn = asnDetail.Lpn;
        }


      }
      // An empty storer, project or task becomes "*".
      snLabel.StorerCode = asn.ShipperCode.IsNotEmpty() ? asn.ShipperCode : "*";
      snLabel.ProjectNo = asn.ProjectNo.IsNotEmpty() ? asn.ProjectNo : "*";
      snLabel.TaskNo = asn.TaskNo.IsNotEmpty() ? asn.TaskNo : "*";
      snLabel.ItemExtProp = asnDetail.ItemExtProp;
      snLabel.ItemExtPropName = asnDetail.ItemExtPropName;
      snLabel.FKH = asnDetail.FKH;
    }


    /// <summary>
    /// Updates in memory the same label fields that UpdateDetailLabels writes to the database, so
    /// the caller's label objects stay consistent with the stored rows.
    /// </summary>
    private void SetDetailLabelValue(LabelCollectData label, Asn asn, AsnDetail asnDetail, bool isSerialNumber)
    {
      label.AsnNo = asn.No;
      label.SupplierId = asn.SupplierId;
      label.SourceData = asnDetail.LineNo;
      label.SourceId = asnDetail.Id;
      label.Lot = asnDetail.Lot;
      label.ItemExtProp = asnDetail.ItemExtProp;
      label.ItemExtPropName = asnDetail.ItemExtPropName;
      if (asnDetail.Lot != "LotDefault")
      {
        label.CollectTime = asnDetail.CollectDate;
        label.ProductionDate = asnDetail.LotAtt01;
        label.InvalidDate = asnDetail.LotAtt02;
        label.ProductBatch = asnDetail.LotAtt04;
        label.LotAtt05 = asnDetail.LotAtt05;
        label.LotAtt06 = asnDetail.LotAtt06;
        label.LotAtt07 = asnDetail.LotAtt07;
        label.LotAtt08 = asnDetail.LotAtt08;
        label.LotAtt09 = asnDetail.LotAtt09;
        label.LotAtt10 = asnDetail.LotAtt10;
        label.LotAtt11 = asnDetail.LotAtt11;
        label.LotAtt12 = asnDetail.LotAtt12;
      }


    }

    /// <summary>
    /// 批量更新明细标签数据（含外层包装标签）
    /// </summary>
    /// <param name="updateLabelsIds"></param>
    private void UpdateDetailLabels(List<double> updateLabelsIds, Asn asn, AsnDetail asnDetail, bool isSerialNumber)
    {
      var labelCtl = AppRuntime.Service.Resolve<PackingLabelExService>();
      List<double> outPackingLabelIds = new List<double>();

      // Looks up outer packaging ids through SplitDataExecute with 1000 as the split size.
      // AddRange appends them to the caller's list before the local copy is de-duplicated.
      DataProcessEx.SplitDataExecute(updateLabelsIds, ids => { outPackingLabelIds.AddRange(labelCtl.GetOutPackingLabelIds(ids)); }, 1000);

      updateLabelsIds.AddRange(outPackingLabelIds);
      updateLabelsIds = updateLabelsIds.Distinct().ToList();
      // Besides the source fields, this update also sets IsCollect and FKH. As with the other
      // back-writes, lot attributes are written only for lots other than "LotDefault".
      labelCtl
         .UpdatePackingLabels(updateLabelsIds, query =>
         {
           query
              .Set(t => t.AsnNo, asn.No)
              .Set(t => t.SupplierId, asn.SupplierId)
              .Set(t => t.SourceData, asnDetail.LineNo)
              .Set(t => t.SourceId, asnDetail.Id)
              .Set(t => t.Lot, asnDetail.Lot)
              .Set(t => t.IsCollect, true)
              .Set(p => p.ItemExtProp, asnDetail.ItemExtProp)
              .Set(p => p.FKH, asnDetail.FKH)
              .Set(p => p.ItemExtPropName, asnDetail.ItemExtPropName);
           if (asnDetail.Lot != "LotDefault")
           {
             query
              .Set(p => p.CollectTime, asnDetail.CollectDate)
              .Set(p => p.ProductionDate, asnDetail.LotAtt01)
              .Set(p => p.InvalidDate, asnDetail.LotAtt02)
              .Set(p => p.ProductBatch, asnDetail.LotAtt04)
              .Set(p => p.LotAtt05, asnDetail.LotAtt05)
              .Set(p => p.LotAtt06, asnDetail.LotAtt06)
              .Set(p => p.LotAtt07, asnDetail.LotAtt07)
              .Set(p => p.LotAtt08, asnDetail.LotAtt08)
              .Set(p => p.LotAtt09, asnDetail.LotAtt09)
              .Set(p => p.LotAtt10, asnDetail.LotAtt10)
              .Set(p => p.LotAtt11, asnDetail.LotAtt11)
              .Set(p => p.LotAtt12, asnDetail.LotAtt12);
           }
         }, OperateType.ToPreReceived);


    }
    private void UpdateDetailLabelSns(List<LabelSnLocationData> data, Asn asn, double? locId, string lpn, OnhandState onhandState, string itemExtPropName)
    {
      // Issues one UPDATE per SN row. ASN storer, project and task are written as they are, and
      // the location and Lpn come from the caller.
      var ids = data.Select(t => t.Id);
      foreach (var item in data)
      {
        DB.Update<PackingLabelSn>()
                .Set(p => p.SNState, SNState.Reserved)
                .Set(p => p.WarehouseId, asn.WarehouseId)
                .Set(p => p.StorerCode, asn.ShipperCode)
                .Set(p => p.ProjectNo, asn.ProjectNo)
                .Set(p => p.TaskNo, asn.TaskNo)
                .Set(p => p.OnhandState, onhandState)
                .Set(p => p.FKH, item.FKH)
                .Set(p => p.ItemExtPropName, itemExtPropName)
                .Set(p => p.StorageLocationId, locId)
                .Set(p => p.Lpn, lpn)
                .Where(t => t.Id == item.Id).Execute();
      }
    }


    public virtual PackingLabelSn CreatePackLabelSn(string no, double labelId, Asn asn,
      AsnDetail asnDetail, AsnDisk asnDisk, ItemStockData itemStockData, Dictionary<string, LabelSnLocationData> labelSnDataDic, bool isQc, SNState sNState = SNState.Reserved)
    {
      // Fills a new PackingLabelSn and a matching LabelSnLocationData with the same values,
      // returns the SN unsaved and registers the location data in labelSnDataDic.
      var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();

      LabelSnLocationData labelSnLocationData = new LabelSnLocationData();

      PackingLabelSn sn = new PackingLabelSn();
      sn.Sn = labelSnLocationData.Sn = no;
      // A label id of 0 leaves PackingLabelId unset on both objects.
      if (labelId != 0)
        sn.PackingLabelId = labelSnLocationData.PackingLabelId = labelId;
      sn.FKH = asnDetail.FKH;
      sn.ItemId = labelSnLocationData.ItemId = asnDetail.ItemId;
      sn.SNState = labelSnLocationData.SNState = sNState;
      sn.WarehouseId = labelSnLocationData.WarehouseId = asn.WarehouseId;
      sn.ProjectNo = labelSnLocationData.ProjectNo = asn.ProjectNo;
      sn.TaskNo = labelSnLocationData.TaskNo = asn.TaskNo;

      sn.ItemExtProp = labelSnLocationData.ItemExtProp = asnDetail.ItemExtProp;
      sn.ItemExtPropName = labelSnLocationData.ItemExtPropName = asnDetail.ItemExtPropName;

      sn.StorerCode = labelSnLocationData.StorerCode = asn.ShipperCode.IsNotEmpty() ? asn.ShipperCode : "*";
      if (isQc)
        sn.OnhandState = OnhandState.QualityConcern;
      else
        sn.OnhandState = OnhandState.Available;
      labelSnLocationData.OnhandState = sn.OnhandState;

      // For location-tracked items on encoded-disk details, the disk's advised location and Lpn
      // take precedence; without a disk, the detail's location and its Lpn (or "*") are used.
      if (itemExtController.CheckIsLocation(itemStockData))
      {
        var lpn = asnDetail.Lpn.IsNotEmpty() ? asnDetail.Lpn : "*";
        if (asnDetail.IsEncodingDisk)
        {
          sn.StorageLocationId = asnDisk != null ? asnDisk.AdviseStorageLocationId : asnDetail.ReceiveStorageLocationId;
          sn.Lpn = asnDisk != null ? asnDisk.Lpn : lpn;
        }
        else
        {
          sn.StorageLocationId = asnDetail.ReceiveStorageLocationId;
          sn.Lpn = lpn;
        }

      }

      labelSnLocationData.StorageLocationId = sn.StorageLocationId;
      labelSnLocationData.Lpn = sn.Lpn;

      // Add throws if the number is already in the dictionary, so callers create only numbers that
      // are not there yet.
      if (labelSnDataDic != null) labelSnDataDic.Add(labelSnLocationData.Sn, labelSnLocationData);
      return sn;
    }
    #endregion
    /// <summary>
    /// 自动送检
    /// </summary>
    /// <param name="collectDetails"></param>
    public virtual void AutoInspection(List<AsnDetail> collectDetails)
    {
      // Collects detail ids, despite the list name, of lines that need IQC and are in Collect
      // state; they are sent to inspection only when the QMS rule setting is on.
      List<double> asnIds = new List<double>();
      var config = CYVIVO.Common.Configs.ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
      if (config != null && config.AsnQmsRule)
      {
        asnIds.AddRange(collectDetails.Where(q => q.IsNeedIqc && q.AsnState == AsnState.Collect)
                .Select(q => q.Id).ToList());
        if (asnIds.Count > 0)
        {
          AppRuntime.Service.Resolve<AsnIqcInspectionController>().InspectionAsnDetail(asnIds);
        }
      }
    }
    
    #region MQ消息推送
    public virtual void PublishCollectedMQ(AsnCollectedMessage mqMessage)
    {
      // Logs the message as JSON before handing it to the message bus.
      AppRuntime.Logger.Info($"CYVIVO.WMS.Receipt.Collected 发布按单收货后消息:" + Newtonsoft.Json.JsonConvert.SerializeObject(mqMessage));
      AppRuntime.MQueueEventBus.PublishAsync(mqMessage);
    }


    public virtual void Collected(AsnCollectedMessage mqMessage)
    {
      // Sets the runtime inventory organisation from the message first, so the lookups below run
      // under that organisation. Each later step runs only when its part of the message is
      // present.
      if (mqMessage == null) return;
      AppRuntime.InvOrg = mqMessage.InvOrg;
      if (mqMessage.ParNos != null && mqMessage.ParNos.Count > 0)
      {
        AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(mqMessage.ParNos, null, null, null, null, false);
      }
      if (mqMessage.PoIds != null && mqMessage.PoIds.Count > 0)
      {
        var pos = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrders(mqMessage.PoIds);
        _asnService.UpdatePurchaseOrderState(pos);
      }
      if (mqMessage.Lpns != null && mqMessage.Lpns.Count > 0)
      {
        AppRuntime.Service.Resolve<PileController>().UpdatePiles(mqMessage.Lpns, mqMessage.AsnNo);
      }
      // Detail ids are only checked for null, so an empty list is still passed on.
      if (mqMessage.AsnDetailIds != null)
      {
        AppRuntime.Service.Resolve<AsnKitExtService>().UpdateApsUrgentOrder(mqMessage.AsnDetailIds, false);
      }

      if (mqMessage.AsnNo.IsNotEmpty())
      {
        // Reloads the ASN and copies FKH from each delivery line to every receipt line with that
        // delivery line number, then saves the receipt lines.
        EagerLoadOptions op = new EagerLoadOptions().LoadWith(Asn.AsnDeliveryDetailListProperty).LoadWith(Asn.AsnDetailListProperty);
        var asn = AppRuntime.Service.Resolve<AsnController>().GetAsnListByNo(new List<string>() { mqMessage.AsnNo }, op).FirstOrDefault();
        if (asn != null)
        {
          Dictionary<string, string> fkhDic = new Dictionary<string, string>();
          foreach (AsnDeliveryDetail delivery in asn.AsnDeliveryDetailList)
          {
            asn.AsnDetailList.ForEach(t =>
            {
              if (t.DeliveryLineNo == delivery.LineNo) 
              {
                t.FKH = delivery.FKH;
              }
            });
          }
          RepositoryFactory.Save(asn.AsnDetailList);
          var asnSns = AppRuntime.Service.Resolve<AsnService>().GetAsnSnByAsnId(asn.Id,null,null);
          // Pushes each detail's FKH onto the SN and label rows whose number equals the serial
          // number of one of that detail's AsnSn rows, with two UPDATE statements per serial
          // number.
          foreach(var item in asn.AsnDetailList)
          {
            asnSns.ForEach(t =>
            {
              if (t.AsnDetailId == item.Id)
              {
                DB.Update<PackingLabelSn>().Where(x => x.Sn == t.SN).Set(x => x.FKH,item.FKH).Execute();
                DB.Update<PackingLabelEx>().Where(x => x.No == t.SN).Set(x => x.FKH, item.FKH).Execute();
              }
            });
          }

        }
      }
    }
    #endregion
  }
}
