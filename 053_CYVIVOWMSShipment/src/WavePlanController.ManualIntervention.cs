/*
 * Handles manual interventions on outbound wave plans. These cover direct shipping or packing of
 * one item's wave rows, abnormal release, withdrawal, stocking completion, cancellation with
 * re-splitting, reallocation by container or by a selected stock, and saving finished allocations.
 * Most methods load a wave plan or receive one, walk its detail rows and their allocation rows,
 * and turn each allocation into an InvCollectData through AddAllotInvCollectData. That list then
 * goes to the wave shipping service (ShippingByWaveNo_T or ShippingByWaveNo_NT) to push the
 * pending-pick state. Entity changes are marked through PersistenceStatus and written by Save or
 * SaveWithoutChanges, and iInvAttrQueryDbContext is a shared filter context that two reallocation
 * methods refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Enums;
using System.Transactions;
using CYVIVO;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.WfProcesses;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.WMS.Shipment
{
  //波次计划
  public partial class WavePlanController : DomainController
  {
    #region 定制流程
    /// <summary>
    /// 按波次行+分配记录直接出库
    /// </summary>
    /// <param name="wavePlanId">波次</param>
    public virtual void ShippingByWaveRow_Ing(int userId, double wavePlanId, double itemId, string itemExtProp)
    {
      // Required joins an ambient transaction or starts one, and async flow lets it follow async
      // continuations. Every step through the packing order is rolled back unless tran.Complete()
      // is reached, so any BusinessException below undoes all earlier work.
      using var tran = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }, TransactionScopeAsyncFlowOption.Enabled);
      // The wave is loaded with its picking-from location and warehouse area included, and
      // OutPlaned is passed to CheckState as the state it must be in.
      var wavePlan = QueryDbTran(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });
      wavePlan.CheckState(WaveState.OutPlaned);

      // The batch-managed flag is taken from the detail row of the shipped item, or from the first
      // row when none matches. First() throws if the wave has no detail rows.
      bool isInvBatchManaged = (wavePlan.WavePlanDetailList.FirstOrDefault(w => itemId == w.ItemId && itemExtProp == w.ItemInvExtPropLabel) ?? wavePlan.WavePlanDetailList.First()).ItemSnapshot.IsInvBatchManaged;
      // The current user's identity code is stamped on every InvCollectData built in this method.
      string employeeCode = _user.IdentityCode;

      // These are working copies of the current detail row's quantities. Each row overwrites all
      // four before SetExecuteQty, so no value carries over from one row to the next.
      double allotAssignQty = 0;//分配数
      double allotShipmentQty = 0;//发运数
      double allotPsQty = 0;//已装箱数
      double diffShipmentQty = 0;//差异数

      // 取波次分配待出库库存
      var invCollectDataList = new List<InvCollectData>();

      // Only detail rows for the requested item and inventory extension label take part; their ids
      // select the allocation rows below.
      List<double> waveDtlIds = wavePlan.WavePlanDetailList.Where(w => itemId == w.ItemId && itemExtProp == w.ItemInvExtPropLabel).Select(q => q.Id).ToList();
      var operateStation = CYVIVO.WMS.Common.Enums.OperateStationType.Manual;

      //波次分配列表
      var assigns = wavePlan.WavePlanAssignList.Where(f => waveDtlIds.Contains(f.WavePlanDetailId));

      //生成出库拣货
      wavePlan.WavePlanDetailList.Where(q => waveDtlIds.Contains(q.Id)).ForEach(q =>
      {
        var waveAssigns = assigns.Where(a => a.WavePlanDetailId == q.Id);

        allotAssignQty = q.AllotAssignQty;
        allotShipmentQty = q.AllotShipmentQty;
        allotPsQty = q.AllotPsQty;
        diffShipmentQty = q.DiffShipmentQty;

        waveAssigns.ForEach(a =>
        {
          // Each allocation of the row becomes an InvCollectData in mode 1 and is flagged Updated
          // so that the save writes it back.
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
          a.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Updated;
        });

        //统计分配数和差异数
        SetExecuteQty(1, q, q.AllMatchQty, allotAssignQty, allotShipmentQty, allotPsQty, diffShipmentQty);
      });

      // 推送功能「出库_待拣」
      //拼波次中各出库单的出库拣货
      List<PickData> pickDataList = this.GeneratePickDataFromWaveDtl(wavePlan, invCollectDataList, isInvBatchManaged, operateStation);

      // Exactly one pick record must result: none means the item has nothing to pick, more than
      // one means several batches. Both cases throw and abort the scope.
      if (pickDataList.Count == 0) throw new BusinessException("无该物料拣货数据！");
      if (pickDataList.Count > 1) throw new BusinessException("拣货数据有多个批次！");

      var pickData = pickDataList.First();

      // Pre-submit runs before confirm, and confirm receives all collected allocations merged into
      // a single InvCollectData.
      _siteServices.PickServiceManager.PreSubmitProcess(userId, pickData);
      _siteServices.PickServiceManager.ConfirmProcess(userId, pickData, new InvCollectData(invCollectDataList));

      //自动拣货确认盘点处理
      var invCollectList = _siteServices.PickServiceManager.AutoConfirm_SerialCodeRule(userId, pickData.transTaskList, isInvBatchManaged);

      //生成装箱
      _siteServices.WorkingUnitCtrlManager.Save_ListItemInvLabelMonitor(userId, CYVIVO.WMS.Common.Enums.WuActionType.PSAndKit, out List<PackingWorkingUnitCtrl> newPackingWorkingUnitCloseList);

      //装箱
      _siteServices.WaveShippingServiceManager.CartonPack(userId, wavePlanId, itemId, itemExtProp);

      //拣货确认
      Save_InvCollectDataList(userId, invCollectDataList);

      //生成包装运单
      _siteServices.WorkingUnitCtrlManager.Generate_PackingWorkingUnitOrder_Async(userId, CYVIVO.WMS.Common.Enums.PackingOrderAction.PickingComplete);

      // This is the commit point. It is reached only after picking, packing, pick confirmation and
      // packing order generation have all returned.
      tran.Complete();
    }

    /// <summary>
    /// 波次装箱
    /// </summary>
    public virtual void Save_WavePack(double wavePlanId, double itemId, string itemExtProp)
    {
      // Uses the same scope, loading and row filter as ShippingByWaveRow_Ing, but picks nothing.
      // It records executed quantities on the matching rows, then packs and creates the packing
      // order with the Packing action. Allocations are not flagged Updated here.
      using var tran = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }, TransactionScopeAsyncFlowOption.Enabled);
      var wavePlan = QueryDbTran(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });
      wavePlan.CheckState(WaveState.OutPlaned);

      string employeeCode = _user.IdentityCode;

      double allotAssignQty = 0;//分配数
      double allotShipmentQty = 0;//发运数
      double allotPsQty = 0;//已装箱数
      double diffShipmentQty = 0;//差异数

      // 取波次分配待出库库存
      var invCollectDataList = new List<InvCollectData>();

      List<double> waveDtlIds = wavePlan.WavePlanDetailList.Where(w => itemId == w.ItemId && itemExtProp == w.ItemInvExtPropLabel).Select(q => q.Id).ToList();

      //波次分配列表
      var assigns = wavePlan.WavePlanAssignList.Where(f => waveDtlIds.Contains(f.WavePlanDetailId));

      //生成装箱
      wavePlan.WavePlanDetailList.Where(q => waveDtlIds.Contains(q.Id)).ForEach(q =>
      {
        var waveAssigns = assigns.Where(a => a.WavePlanDetailId == q.Id);

        allotAssignQty = q.AllotAssignQty;
        allotShipmentQty = q.AllotShipmentQty;
        allotPsQty = q.AllotPsQty;
        diffShipmentQty = q.DiffShipmentQty;

        waveAssigns.ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
        });

        //统计分配数和差异数
        SetExecuteQty(1, q, q.AllMatchQty, allotAssignQty, allotShipmentQty, allotPsQty, diffShipmentQty);
      });

      //生成装箱
      _siteServices.WorkingUnitCtrlManager.Save_ListItemInvLabelMonitor(_user, CYVIVO.WMS.Common.Enums.WuActionType.PSAndKit, out List<PackingWorkingUnitCtrl> newPackingWorkingUnitCloseList);

      //装箱
      _siteServices.WaveShippingServiceManager.CartonPack(_user, wavePlanId, itemId, itemExtProp);
      //生成包装运单
      _siteServices.WorkingUnitCtrlManager.Generate_PackingWorkingUnitOrder_Async(_user, CYVIVO.WMS.Common.Enums.PackingOrderAction.Packing);

      tran.Complete();
    }

    /// <summary>
    /// 异常释放
    /// </summary>
    [Transaction]
    public virtual void ReleaseAbnormity(WavePlan wavePlan, List<double> shippingOrderDtlIdList)
    {
      // Reads the wave's remaining assign, shipment and pack quantities, then writes them back at
      // wave level through SetExecuteQty mode 2. The assigned quantity is passed as both the match
      // amount and the assign amount, and the difference is zero.
      wavePlan.GetPrepareRemaining(out double allotAssignQty, out double allotShipmentQty, out double allotPsQty);
      SetExecuteQty(2, wavePlan, allotAssignQty, allotAssignQty, allotShipmentQty, allotPsQty, 0);

      var invCollectDataList = new List<InvCollectData>();

      string employeeCode = _user.IdentityCode;
      // 取波次待拣货（发运单明细）
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id).ForEach(a =>
        {
          // All allocations of all detail rows are collected, not only those of the listed
          // shipping order details.
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
        });
      });

      // 清空实物容器条码
      wavePlan.ShippingOrderList.ForEach(p =>
      {
        p.ShippingOrderDetailList.Where(q => shippingOrderDtlIdList.Contains(q.Id)).ForEach(q =>
        {
          // Only the detail rows whose id is in shippingOrderDtlIdList lose their physical
          // container barcode; other details of the wave keep theirs.
          q.PhysicalContainerSN = "";
        });
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);
    }

    /// <summary>
    /// 保存波次信息
    /// </summary>
    [Transaction]
    public virtual void SaveWaveInfo(WavePlan wavePlan, HandWavePlan selOrder, List<double> waveSoDtlIds)
    {
      wavePlan.GetPrepareRemaining(out double allotAssignQty, out double allotShipmentQty, out double allotPsQty);

      var invCollectDataList = new List<InvCollectData>();
      string employeeCode = _user.IdentityCode;

      // 取波次待拣货（发运单明细）
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id).ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
          a.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Updated;
        });

        // 清空备货数
        q.WaveSoDtlIds.Split(',').ForEach(a => { if (a.IsNotEmpty()) waveSoDtlIds.Add(double.Parse(a)); });
        // The row's comma-separated WaveSoDtlIds have just been parsed into the caller's
        // waveSoDtlIds list, skipping empty parts: "12,15," adds 12 and 15. A non-numeric part
        // makes double.Parse throw.
        q.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Updated;
      });

      // 不再备货的备货容器发运单
      wavePlan.WaveShippingOrderDetailList.Where(f => waveSoDtlIds.Contains(f.Id)).ForEach(f => { f.WavePlanDetailId = null; });

      // 清空波次计算号
      if (!wavePlan.WavePlanDetailList.Any())
      {
        // Only when the wave has no detail rows left are its number and type cleared, together
        // with those of the matching shipping order details.
        wavePlan.WavePlanNo = null;
        wavePlan.WavePlanType = null;

        // 清空发运单的波次计算号
        List<double?> aa = new List<double?>();
        wavePlan.ShippingOrderList.ForEach(a => { aa.Add(a.Id); });
        // Shipping orders are reloaded by the ids of the wave's orders. Only details whose id is
        // in waveSoDtlIds lose their wave number and type.
        var shippingOrders = GetShippingOrder(aa);
        shippingOrders.ForEach(p =>
        {
          p.ShippingOrderDetailList.Where(f => waveSoDtlIds.Contains(f.Id)).ForEach(d => { d.WavePlanNo = null; d.WavePlanType = null; });
        });
      }

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);

      // 保存并撤销波次
      SaveWithoutChanges();
      // Changes are saved before the withdrawal runs, and the withdrawal works on selOrder's wave
      // and orders.
      WithdrawWavePlanDialogImp(selOrder);
    }

    /// <summary>
    /// 撤销波次计划手工录入
    /// </summary>
    public virtual void WithdrawWavePlanDialogImp(HandWavePlan selOrder)
    {
      var tmpShippingOrderList = new List<ShippingOrder>();
      // All() is true for an order with no detail rows. Such orders are therefore taken along with
      // orders whose every detail carries selOrder's order number.
      ShippingOrders.Where(o => o.ShippingOrderDetailList.All(d => d.OrderNo == selOrder.OrderNo))
      .ForEach(o => { tmpShippingOrderList.Add(o); });

      // First() throws if no wave has selOrder.WavePlanId. The undo steps below run in order:
      // clear identification and push, reverse allocations, then delete package relationships.
      var wavePlan = WavePlans.Where(w => w.Id == selOrder.WavePlanId).First();

      // 创建波次撤销处理对象
      var undoDto = new UndoWaveProcessBase(_user, iCommonServiceItem);

      // 清除波次计划标识，并推送功能「出库_待拣」
      undoDto.ClearWavePlaneIdentificationInfo(wavePlan, tmpShippingOrderList);

      // 清除波次分配数据 并 清空对分配原库存的影响
      undoDto.CancelWavePlaneAssignmentEffectsOriginalInventory(wavePlan);

      // 删除指定波次计划的包装关系 【已包装的不能撤销】
      undoDto.DeletePackageRelationshipsForSpecifiedWavePlan(wavePlan);
    }

    /// <summary>
    /// 备货完成
    /// </summary>
    [Transaction]
    public virtual void ShippingByContainerCode_Ing(double wavePlanId, List<InvStock> invStockList, string waveRlueCode)
    {
      var wavePlan = QueryDbTran(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });

      // 取波次分配待出库库存
      var invCollectDataList = new List<InvCollectData>();

      string employeeCode = _user.IdentityCode;
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        // Only this wave's allocations that still have no InventoryId are collected for the push.
        q.WavePlanAssignList.Where(a => a.WavePlanId == wavePlan.Id
          && a.InventoryId.IsNull()).ForEach(a =>
          {
            invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
          });
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_NT(_user, wavePlan, invCollectDataList, false, true);

      // 自动配库
      if (waveRlueCode == WaveRule.STD003.ToInt().ToString())
      {
        // Automatic rule matching runs only when the rule code text equals WaveRule.STD003
        // converted to an int and then to a string.
        RuleMatchingInventory(wavePlan);
      }

      this.Save();
    }

    /// <summary>
    /// 设置拣货单已包装
    /// </summary>
    [Transaction]
    public virtual void SetPickOrderPacked_Ing(double wavePlanId, string employeeCode, List<SiteStock> siteStockList)
    {
      //取波次分配待出库库存
      var invCollectDataList = new List<InvCollectData>();
      var wavePlan = QueryDbTran(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });

      double allotAssignQty = 0;//分配数
      double allotShipmentQty = 0;//发运数
      double allotPsQty = 0;//已装箱数
      double diffShipmentQty = 0;//差异数

      //生成出库拣货
      siteStockList.ForEach(s =>
      {
        // First() throws if a site stock names a detail row that is not in this wave. Allocations
        // are then matched to the stock by InvLabel.
        var wavePlanDetail = wavePlan.WavePlanDetailList.Where(a => a.Id == s.WavePlanDetailId).First();
        var waveAssigns = wavePlanDetail.WavePlanAssignList.Where(f => f.InvLabel == s.InvLabel);

        allotAssignQty = wavePlanDetail.AllotAssignQty;
        allotShipmentQty = wavePlanDetail.AllotShipmentQty;
        allotPsQty = wavePlanDetail.AllotPsQty;
        diffShipmentQty = wavePlanDetail.DiffShipmentQty;

        waveAssigns.ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, wavePlanDetail, a, 1, employeeCode));
          a.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Updated;
        });

        //统计分配数和差异数
        SetExecuteQty(1, wavePlanDetail, wavePlanDetail.MatchQty, allotAssignQty, allotShipmentQty, allotPsQty, diffShipmentQty);
      });

      // 推送功能「出库_待拣」
      //拼波次中各出库单的出库拣货
      List<PickOrder> pickOrderList = this.Generate_PickOrder_From_Wave(wavePlan, invCollectDataList, true);
      // The pick orders built from the wave are tied to the collected inventory before
      // Save_InvCollectDataList confirms the pick. The collected rows carry employeeCode, while
      // both service calls use _user.
      _siteServices.PickServiceManager.Associated_ConfirmInventory_With(_user, invCollectDataList, pickOrderList);

      //拣货确认
      Save_InvCollectDataList(_user, invCollectDataList);
    }

    /// <summary>
    /// 取消波次指定出库单, 以撤销单据的方式来减少对分配数量的通过装置
    /// </summary>
    /// <param name="totalCancelsoDtlIds">波次下的列表</param>
    /// <param name="piOutNos">出库拣货单ID集合</param>
    /// <param name="cancelsoDtlIds">通过装置的列表</param>
    [Transaction]
    public virtual void CancelShippingByOrderNos(double wavePlanId, List<double?> totalCancelsoDtlIds, List<double?> piOutNos, List<double?> cancelsoDtlIds)
    {
      var wavePlan = WavePlans.Get(new WavePlanCriteria { Id = wavePlanId });

      // 删除已包装的拣货单，并校验未充分包装的拣货单
      _siteServices.PickServiceManager.DelNotFullPacking_ByPickOutId(piOutNos, totalCancelsoDtlIds, out List<PickOutCancellation> pickOutCancellationList);

      // 撤销明细出库单，不影响Shipment_num已包装
      var soCancellation = new SoCancellation();
      // Every shipping order of the wave has its directive status cancelled as one wave operation.
      soCancellation.CancelMultiOrderDirectiveStatus_Wave(_user, wavePlan.ShippingOrderList);

      // Detail rows tied to cancelled wave shipping detail ids are split. Among the resulting
      // rows, those flagged Updated are emptied of order quantity, out-stock locations and
      // WaveSoDtlIds.
      _siteServices.WavePlanServiceManager.Split_WavePlanDetailList(_user, wavePlan.WavePlanDetailList.Where(q => cancelsoDtlIds.Contains(q.WaveSoDtlId)).ToList(), out List<WavePlanDetail> newWavePlanDetails);
      newWavePlanDetails.Where(q => q.PersistenceStatus == CYVIVO.Domain.PersistenceStatus.Updated).ForEach(q =>
      {
        q.ShippingOrderQty = 0;
        q.OutStockLoc = "";
        q.DelegateOutStockLoc = "";
        q.WaveSoDtlIds = "";
      });

      #region 重拆
      // Allocations of cancelled shipping order details are flagged Deleted. The working list
      // keeps every allocation except those and except allocations of rows being re-split.
      wavePlan.WavePlanAssignList.Where(q => totalCancelsoDtlIds.Contains(q.ShippingOrderDtlId)).ForEach(q => { ((CYVIVO.Domain.Entity)q).PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Deleted; });
      var tmpwavePlanAssignList = new List<WavePlanAssign>(wavePlan.WavePlanAssignList.Where(a => !totalCancelsoDtlIds.Contains(a.ShippingOrderDtlId)
        && !wavePlan.WavePlanDetailList.Any(q => q.Id == a.WavePlanDetailId && cancelsoDtlIds.Contains(q.WaveSoDtlId))));
      // Each re-split row gets statistics of its allocations, which
      // QtyAllocationByMandatorySelection uses to reallocate it against the wave and the working
      // list.
      wavePlan.WavePlanDetailList.Where(q => cancelsoDtlIds.Contains(q.WaveSoDtlId)).ForEach(q =>
      {
        var dict = _siteServices.WavePlanServiceManager.Get_WavePlanAssign_DetailQtyStatisticsResult(q, _user.CurPlant.SetItem, false);
        _siteServices.WavePlanServiceManager.QtyAllocationByMandatorySelection(wavePlan, q, tmpwavePlanAssignList, q.ReturnNos, dict);
      });

      // The temporary list replaces the wave's allocation list. Allocations of rows not
      // reallocated here are carried over.
      wavePlan.WavePlanAssignList = tmpwavePlanAssignList;
      #endregion

      this.Save();
    }

    /// <summary>
    /// 根据料箱码进行波次汇总并分配
    /// </summary>
    /// <param name="invStockList">随箱码选中的容器实时库存</param>
    /// <param name="labelSnList">随选中的箱码</param>
    /// <param name="waveRlueCode">波次规则</param>
    /// <param name="wavePlanId">当前波次</param>
    /// <param name="mAllowItemLotAllMatch">定义物料是否强制整批原则的值</param>
    [Transaction]
    public virtual void CollectAndAATByRC(string employeeCode, List<InvStock> invStockList, List<LabelSnBaseData> labelSnList, int? waveRlueCode, double wavePlanId, bool mAllowItemLotAllMatch)
    {
      var wavePlan = WavePlans.Where(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });

      // 取波次分配待出库库存
      var curAssignSn = wavePlan.WavePlanAssignList.Where(f => f.AssignId == WaveSourceType.PalletSn.ToInt().ToString()).Select(q => q.LabelSn).ToList();

      // curAssignSn holds the label SNs of pallet-SN-sourced allocations. A row's allocation with
      // one of those SNs is collected unless its AssignId equals the row's picking lot code.
      var invCollectDataList = new List<InvCollectData>();
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        q.WavePlanAssignList.Where(p => curAssignSn.Contains(p.LabelSn) && p.AssignId != q.ItemInvAtts.PickingLot.Code).ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
        });
      });

      // Matching runs for the given stock and labels with quantity 0m against this wave.
      GetInventoryMatch(employeeCode, invStockList, labelSnList, 0m, false, wavePlanId, out string errorMsg);

      // 重新同步分配数
      wavePlan.WavePlanAssignList.Where(a => a.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ForEach(a =>
      {
        // An inventory-sourced allocation is recollected only when a row has the same item and a
        // picking lot code equal to its AssignId; otherwise it is skipped.
        var row = wavePlan.WavePlanDetailList.Where(q => q.ItemId == a.ItemId && q.ItemInvAtts.PickingLot.Code == a.AssignId).FirstOrDefault();
        if (row.IsNotNull())
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, row, a, 1, employeeCode));
        }
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);

      this.Save();
    }

    /// <summary>
    /// 替换匹配库存
    /// </summary>
    /// <param name="matchInvStocks">选中的可匹配库存</param>
    [Transaction]
    public virtual void Wave_ReplaceMatchInvStock(IEnumerable<SiteStock> matchInvStocks, WavePlanCriteria wavePlanCriteria)
    {
      // Exactly one stock must be selected; zero or several throw ShippingController_SingleChoice.
      if (matchInvStocks.Count() != 1) throw new BusinessMessageException(Message.WMS.ShippingController_SingleChoice);

      var siteStock = matchInvStocks.First();
      var ciPropStr = siteStock.InvExtPropString;

      var wavePlan = WavePlans.Where(a => a.PickingFromLocation, a => a.WarehouseArea).Get(wavePlanCriteria);
      var shippingOrders = ShippingOrders.Where(s => s.ShippingOrderDetailList)
          .FindAll(new ShippingOrderCriteria { IdIn = wavePlan.ShippingOrderList.Select(i => i.Id).Distinct().ToList() }).ToList();
      var invCollectDataList = new List<InvCollectData>();

      wavePlan.WavePlanAssignList.Where(q => q.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ForEach(a =>
      {
        var row = wavePlan.WavePlanDetailList.Where(q => q.ItemId == a.ItemId && q.ItemInvAtts.PickingLot.Code == a.AssignId).FirstOrDefault();

        invCollectDataList.Add(AddAllotInvCollectData(wavePlan, row, a, 1, _user.IdentityCode));
      });
     
      // The wave's inventory-sourced allocations are first released here, then pushed, then
      // flagged Deleted, so that the selected stock can replace them.
      int delCount = _siteServices.WavePlanServiceManager.Confirm_UpdateInventory(_user, invCollectDataList, 1, true, out double delQty);  //解分配

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);
      wavePlan.WavePlanAssignList.Where(f => f.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ForEach(p => { ((CYVIVO.Domain.Entity)p).PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Deleted; });

      // Live stock rows are fetched by the selected stocks' InvBalanceId, with item and warehouse
      // included.
      var invStockCriteria = new InvStockCriteria { IdIn = matchInvStocks.Select(q => q.InvBalanceId).ToList() };
      var ivSDatas = InvStocks.Where(i => i.Item, i => i.Warehouse).FindAll(invStockCriteria);

      // matchAllotQty is reset for each row. qtyAllocation and cumulative keep growing across all
      // rows of this call.
      double matchAllotQty = 0; //可分配数
      double qtyAllocation = 0; //本次分配的料箱数量
      double cumulative = 0;  //累计分配
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        // Once earlier rows have matched as much as the fetched stock holds, return skips this
        // row. cumulative then stops growing, so every later row is skipped too. The sum is
        // recomputed for each row.
        if (cumulative >= ivSDatas.Sum(a => a.MatchLoadQtyDouble)) return;

        // 定义物料库存属性
        iInvAttrQueryDbContext.Itemname.Clear();
        // The shared attribute lists are reset and then refilled with only this row's attributes
        // plus the selected stock's extension properties. Values from a previous row would
        // otherwise still filter this row's match.
        iInvAttrQueryDbContext.Lotname.Clear();
        iInvAttrQueryDbContext.SupplBatchCodename.Clear();
        iInvAttrQueryDbContext.Supplsname.Clear();
        iInvAttrQueryDbContext.QualityStaname.Clear();
        iInvAttrQueryDbContext.Manufacdate.Clear();
        iInvAttrQueryDbContext.Invlabelname.Clear();
        iInvAttrQueryDbContext.ExtProp.Clear();

        iInvAttrQueryDbContext.Itemname.Add(q.ItemId);
        iInvAttrQueryDbContext.Lotname.Add(q.ItemInvAtts.PickingLot.Code);
        iInvAttrQueryDbContext.SupplBatchCodename.Add(q.ItemInvAtts.SupplBatchCode);
        iInvAttrQueryDbContext.Supplsname.Add(q.ItemInvAtts.SuppliersId);
        iInvAttrQueryDbContext.QualityStaname.Add(q.ItemInvAtts.QualityState);
        iInvAttrQueryDbContext.Manufacdate.Add(q.ItemInvAtts.ManufacDate);
        iInvAttrQueryDbContext.Invlabelname.Add(q.ItemInvAtts.InvLabel);
        iInvAttrQueryDbContext.ExtProp.Add(ciPropStr);

        AddCustomInvExtProp(q.ItemInvAtts);

        // 根据容器实时库存获取可用数量
        ivSDatas.ForEach(d =>
        {
          // A stock counts only if both the item/location check and the location/availability
          // check pass. Otherwise 0m goes to CustomSearch, which may still change the amount by
          // ref.
          var isAllotAssign = AATSelectInvStock(d, q.ItemId, q.OutStockLocId.ToString(), q.OutStockLocWhaId.ToString());
          var availAttr = q.ItemInvAtts.AvailStatus + "," + q.ItemInvAtts.QualityState;
          var isAllotAssign02 = _siteServices.InventoryAllocationServiceManager.IsMatched_Location_AvailState(d, _user.CurPlant.SetItem, availAttr);

          decimal seachQty = isAllotAssign && isAllotAssign02 ? d.MatchLoadQty : 0m; // 0m表示忽略库存可用数量
          CustomSearch(d.Item, d.Warehouse, ref seachQty);
          matchAllotQty += Convert.ToDouble(seachQty);
        });

        // 去掉选中的差异数
        if (matchAllotQty >= siteStock.MatchLoadQtyDouble && qtyAllocation < q.RealUnAssignQty)
        {
          // A new allocation is made only when the summed match covers the selected stock's
          // quantity and the total allocated so far is still below this row's RealUnAssignQty.
          WavePlanAssign assign = new WavePlanAssign();
          _siteServices.WavePlanServiceManager.FillUpWaveDtlAssignForSingle(assign, q, null, null, WaveSourceType.InventoryId.ToInt().ToString(), siteStock.InvBalanceId.ToString(), siteStock.LabelSn);
          wavePlan.WavePlanAssignList.Add(assign);

          var tmpUnAssignQty = Convert.ToDecimal(q.UnAssignQty);

          // The collect list is reused to hold only the new allocation, so Confirm_UpdateInventory
          // allocates just the selected stock.
          invCollectDataList.Clear();
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, assign, 1, _user.IdentityCode));

          _siteServices.WavePlanServiceManager.Confirm_UpdateInventory(_user, invCollectDataList, 1, true, out double tmpNum);  //选中分配

          // 已经发送给【出库】的“必选行”
          iWaveShippingServiceItem.AddMandatorySelectionRowBySendToShipmentSideEffectsShipping_ItemId_T(_user, wavePlan, q.ItemId ?? 0, invCollectDataList, false, true);

          // The amount allocated is read from the drop in UnAssignQty, rounded to QtyFraction: 10
          // before and 4 after adds 6 to qtyAllocation.
          qtyAllocation += Convert.ToDouble(Math.Round(tmpUnAssignQty - Convert.ToDecimal(q.UnAssignQty), _siteBase.Basic.QtyFraction));
        }
        cumulative += matchAllotQty;
        // The row's matched amount is added to cumulative before the reset, which feeds the skip
        // check of the next row.
        matchAllotQty = 0;
      });

      // The allocation export runs before the save.
      _siteServices.WavePlanServiceManager.ExportAllotWavePlanExcel(wavePlan, false);
      this.Save();
    }

    /// <summary>
    /// 汇总发货数和分配数
    /// </summary>
    /// <param name="wavePlanId">波次ID</param>
    /// <param name="oldNum">原分配数</param>
    /// <param name="newNum">新分配数</param>
    /// <param name="mAllowItemLotAllMatch">物料整批原则</param>
    [Transaction]
    public virtual void Summary_AllotQty_And_UpdateAllot(double wavePlanId, decimal oldNum, decimal newNum, string employeeCode, bool mAllowItemLotAllMatch)
    {
      var wavePlan = WavePlans.Where(a => a.PickingFromLocation, a => a.WarehouseArea).Get(new WavePlanCriteria { Id = wavePlanId });

      #region 分配撤销

      // 分配撤销（不考虑整批）
      var invCollectDataList = new List<InvCollectData>();
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        // Every allocation whose AssignId differs from its row's picking lot code is collected for
        // the release push.
        q.WavePlanAssignList.Where(a => a.AssignId != q.ItemInvAtts.PickingLot.Code).ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
        });
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);

      // 重新同步分配数和差异数
      wavePlan.WavePlanAssignList.Where(a => a.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ForEach(a =>
      {
        // An inventory-sourced allocation is recollected when a row has the same item and a
        // Lotname equal to its AssignId.
        var row = wavePlan.WavePlanDetailList.Where(q => q.ItemId == a.ItemId && q.ItemInvAtts.Lotname == a.AssignId).FirstOrDefault();
        if (row != null)
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, row, a, 1, employeeCode));
        }
      });
      #endregion
      #region 同步等分原则

      // 统计每行物料匹配数并分配
      var waveCount = wavePlan.WavePlanDetailList.Count;
      // This is decimal division: newNum 90 over 3 rows gives 30 per row. A wave with no rows
      // throws DivideByZeroException.
      var averageWaveQty = newNum / waveCount;

      decimal AA = 0;
      // Pairs each row with its allocations, carrying the allocation's AllotQty as MatchQty and
      // the row's RealUnAssignQty.
      var results = wavePlan.WavePlanDetailList.Join(wavePlan.WavePlanAssignList, q => q.Id, a => a.WavePlanDetailId,
        (q, a) => new WaveResult { Id = q.Id, ItemId = a.ItemId, MatchQty = (decimal)a.AllotQty, RealUnAssignQty = (decimal)q.RealUnAssignQty, AssignId = a.AssignId });

      var tmpList = new List<InvStockCriteria>();

      // 物料同中的批次在不同行
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        #region 瀑布流匹配
        var xMatchQty = 0m;

        // aa holds this item's inventory-sourced pairs.
        var aa = results.Where(a => a.ItemId == q.ItemId && a.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ToList();
        xMatchQty = BWGetInventoryMatch(employeeCode, q, aa, true, averageWaveQty);
        // The BWGetInventoryMatch result is replaced by BW2GetInventoryMatch, which receives
        // tmpList by ref.
        xMatchQty = _siteServices.WavePlanServiceManager.BW2GetInventoryMatch(employeeCode, q, aa, false, ref tmpList);

        // 有序置换库存炸裂且行均切分且数量充足方案下非发运单匹配(单行和多行)
        if (xMatchQty < q.RealUnAssignQty)
        {
          var matchQty = 0m;
          // Same-item quantities matched under AssignIds not in aa are summed and taken off the
          // per-row target: a target of 30 with 8 matched elsewhere leaves 22.
          results.Where(a => a.ItemId == q.ItemId && aa.Exists(d => d.AssignId == a.AssignId) == false).ForEach(a =>
          {
            matchQty += a.MatchQty;
          });

          if (matchQty > 0)
          {
            var newAverageWaveQty = averageWaveQty - matchQty;

            // 可分配数不同
            if (q.InProgressQty != 0)
            {
              // When the row has quantity in progress, the target is instead the matched quantity
              // that AverageDistriRemainQty computes over all rows, minus the same sum.
              decimal tmpMatchQty = 0, tmpRealUnAQty = 0, tmpModuloPalCount = 0;
              _siteServices.WavePlanServiceManager.AverageDistriRemainQty(_user, wavePlan.WavePlanDetailList.ToList(), averageWaveQty, ref tmpMatchQty, ref tmpRealUnAQty, ref tmpModuloPalCount);
              newAverageWaveQty = tmpMatchQty - matchQty;
            }

            BWGetInventoryMatch(employeeCode, q, aa, false, newAverageWaveQty);
          }
        }

        // tmpList's criteria are appended to the shared InvCriteria after each row, so the stock
        // query below uses all of them.
        foreach (var cr in tmpList) { iInvAttrQueryDbContext.InvCriteria.Add(cr); }
        AA += xMatchQty;
        #endregion
      });
      #endregion

      // The rows' matched total must equal newNum exactly: 30 + 30 + 25 = 85 against 90 throws
      // ShippingController_Mismatch before any stock is queried.
      if (AA != newNum) throw new BusinessException(Message.WMS.ShippingController_Mismatch);

      // 查询匹配库存数据
      var invStockList = InvStocks.Where(i => i.Item, i => i.Warehouse).FindAll(iInvAttrQueryDbContext.InvCriteria).ToList();
      // Stock found by the accumulated criteria is matched with the final-flag set.
      GetInventoryMatch(employeeCode, invStockList, null, 0m, true, wavePlanId, out string errorMsg);

      // The new inventory-sourced allocations are appended to the same list that already holds the
      // released ones, and all are pushed together.
      wavePlan.WavePlanDetailList.ForEach(q =>
      {
        q.WavePlanAssignList.Where(a => a.AssignId == WaveSourceType.InventoryId.ToInt().ToString()).ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 1, employeeCode));
        });
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, true);

      this.Save();
    }

    /// <summary>
    /// 同单合包
    /// </summary>
    [Transaction]
    public virtual void Save_WavePack_ForSameSo(double wavePlanId)
    {
      var wavePlan = WavePlans.Get(wavePlanId);
      // Only shipping order details with Shipment_num above zero, across all of the wave's orders,
      // go to same-order packing.
      var soDtlIds = wavePlan.ShippingOrderList.SelectMany(a => a.ShippingOrderDetailList.Where(a => a.Shipment_num > 0).Select(a => a.Id)).ToList();

      GetSameSOWavePacking(_user, wavePlan, soDtlIds);
    }

    #region 保存已分配(Ing)
    /// <summary>
    /// 保存已分配
    /// </summary>
    [Transaction]
    public virtual void UpdatePickOrder_Ing(double wavePlanId, string employeeCodeAssigned, WavePlan allocateWavePlan)
    {
      List<InvStock> curInvStock = new List<InvStock>();
      // Shipment and allotted quantities of the orders are adjusted before DoOnBalance, which
      // returns the stock rows updated below.
      _docServiceManager.AdjustAllotQty(_user.CurPlant.SetItem, allocateWavePlan.ShippingOrderList);//调整出库数和分配数

      //保存前操作的准备工作
      _siteServices.WavePlanServiceManager.DoOnBalance(_user, out curInvStock, false, true);
      //更新出库单和波次计划分配数(尽量批量操作)

      string setPlatNumQty = Constant.WMS_SP;
      // Both constants are property names written through SetPropertyValue on the stock rows.
      string setFactoryQty = Constant.INS_SP;

      // 物料id分组调整可用数相关数量
      List<WavePlanDetailDtoNum> remainingIng = _siteServices.WavePlanServiceManager.UpdateRemainingAvailableQuantityBasedOnAssignmentsQty(_user, allocateWavePlan.WavePlanDetailList.ToList());
      // Each returned result overwrites the Ing remaining-available fields of the detail row with
      // the same id; rows without a result keep their values.
      remainingIng.ForEach(rRow =>
      {
        allocateWavePlan.WavePlanDetailList.ForEach(q =>
        {
          if(q.Id == rRow.WavePlanDetailId)
          {
            q.AvaRemAllotIng = rRow.AvaRemAllotIng;
            q.AvaRemShipIng = rRow.AvaRemShipIng;
            q.AvaRemPackIng = rRow.AvaRemPackIng;
          }
        });
      });

      // 剩余对发计划数
      allocateWavePlan.WavePlanDetailList.Where(q => q.RealUnAssignQty > 0).ForEach(q => q.DiffShipmentQty += q.RealUnAssignQty);

      // Rows still short have just had RealUnAssignQty added to DiffShipmentQty: 3 short with a
      // difference of 2 becomes 5. Stock for an item in this wave gets only the property of its
      // virtual warehouse, while stock for any other item gets both.
      foreach (var curInv in curInvStock)
      {
        if (allocateWavePlan.WavePlanDetailList.Any(q => q.ItemId == curInv.ItemId))
        {
          if (curInv.VirWarehouseId == WarehouseCategory.InvVirW002.ToInt())
          {
            curInv.SetPropertyValue(setPlatNumQty, curInv.AvailableQuantity);
          }
          if (curInv.VirWarehouseId == WarehouseCategory.InvVirW003.ToInt())
          {
            curInv.SetPropertyValue(setFactoryQty, curInv.AvailPackingQty);
          }
        }
        else
        {
          curInv.SetPropertyValue(setPlatNumQty, curInv.AvailableQuantity);
          curInv.SetPropertyValue(setFactoryQty, curInv.AvailPackingQty);
        }
      }

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, allocateWavePlan, new List<InvCollectData>(), false, false, false);

      // The push runs with an empty collect list, and only then is the wave saved.
      this.Save(allocateWavePlan);

      // The export runs only when DoOnBalance returned stock.
      if (curInvStock.IsNotEmpty()) _siteServices.WavePlanServiceManager.ExportAllotWavePlanExcel(allocateWavePlan, false);
    }
    #endregion

    #region 保存已分配(NT)
    /// <summary>
    /// 保存已分配(Nt)
    /// </summary>
    [Transaction]
    public virtual void UpdatePickOrder_Nt(double wavePlanId, string employeeCodeAssigned, WavePlan allocateWavePlan)
    {
      // Mirrors UpdatePickOrder_Ing step for step, but fills the NT remaining fields and pushes
      // through ShippingByWaveNo_NT.
      List<InvStock> curInvStock = new List<InvStock>();
      _docServiceManager.AdjustAllotQty(_user.CurPlant.SetItem, allocateWavePlan.ShippingOrderList);//调整出库数和分配数

      //保存前操作的准备工作
      _siteServices.WavePlanServiceManager.DoOnBalance(_user, out curInvStock, false, true);
      //更新出库单和波次计划分配数(尽量批量操作)

      string setPlatNumQty = Constant.WMS_SP;
      string setFactoryQty = Constant.INS_SP;

      // 物料id分组调整可用数相关数量
      List<WavePlanDetailDtoNum> remainingNt = _siteServices.WavePlanServiceManager.UpdateRemainingAvailableQuantityBasedOnAssignmentsQty(_user, allocateWavePlan.WavePlanDetailList.ToList());
      remainingNt.ForEach(rRow =>
      {
        allocateWavePlan.WavePlanDetailList.ForEach(q =>
        {
          if(q.Id == rRow.WavePlanDetailId)
          {
            q.AvaRemAllotNT = rRow.AvaRemAllotNT;
            q.AvaRemShipNT = rRow.AvaRemShipNT;
            q.AvaRemPackNT = rRow.AvaRemPackNT;
          }
        });
      });

      // 剩余对发计划数
      allocateWavePlan.WavePlanDetailList.Where(q => q.RealUnAssignQty > 0).ForEach(q => q.DiffShipmentQty += q.RealUnAssignQty);

      // Same rule as the Ing variant: InvVirW002 stock takes AvailableQuantity, InvVirW003 stock
      // takes AvailPackingQty, and stock for items outside the wave takes both.
      foreach (var curInv in curInvStock)
      {
        if (allocateWavePlan.WavePlanDetailList.Any(q => q.ItemId == curInv.ItemId))
        {
          if (curInv.VirWarehouseId == WarehouseCategory.InvVirW002.ToInt())
          {
            curInv.SetPropertyValue(setPlatNumQty, curInv.AvailableQuantity);
          }
          if (curInv.VirWarehouseId == WarehouseCategory.InvVirW003.ToInt())
          {
            curInv.SetPropertyValue(setFactoryQty, curInv.AvailPackingQty);
          }
        }
        else
        {
          curInv.SetPropertyValue(setPlatNumQty, curInv.AvailableQuantity);
          curInv.SetPropertyValue(setFactoryQty, curInv.AvailPackingQty);
        }
      }

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_NT(_user, allocateWavePlan, new List<InvCollectData>(), false, false, false);

      this.Save(allocateWavePlan);

      if (curInvStock.IsNotEmpty()) _siteServices.WavePlanServiceManager.ExportAllotWavePlanExcel(allocateWavePlan, false);
    }
    #endregion
    #endregion
    /// <summary>
    /// 特定操作供内部调用
    /// </summary>
    /// <param name="wavePlan">自己传wavePlan</param>
    /// <param name="isMandatorySelection">true必选行保存</param>
    [Transaction]
    public virtual void WaveManualInterventionCompleteSpecificOperationForCall(WavePlan wavePlan, bool isMandatorySelection = false)
    {
      var state = WaveState.OutPlaned;
      // Only OutPlaned waves pass, and the error carries that state's label.
      if (state != wavePlan.State) throw new BusinessMessageException(Message.WMS.WavePlanQueryController_Invalid, state.GetLabel());

      var soIdList = iWaveShippingServiceItem.GetShippingOrderIdList(wavePlan.ShippingOrderList);
      var soList = iWaveShippingServiceItem.GetShippingOrderByIdList(soIdList);
      // Returns without change when none of the wave's shipping orders are found.
      if (soList.IsEmpty()) return;

      // 得到待增加的发运单数已发运数明细
      List<double> needToAddDetailIds = iWaveShippingServiceItem.GetAddDetailIds(wavePlan, isMandatorySelection);

      // 返回的结果包含已超发数明细ID,初始值为0，则0将加入到【excess】字段，用于前台显示“超发”标识。
      needToAddDetailIds.Add(0);
      iWaveShippingServiceItem.AddMandatorySelectionRowBySendToShipmentSideEffectsShipping_So_T(_user, wavePlan, needToAddDetailIds, soList);
    }

    #region WaveInventory/WavePlan/AutoAllocationUI.cs 自动配库(废弃)
    /// <summary>
    /// 自动配库
    /// </summary>
    [Transaction]
    public virtual void AutoAlocation(double wavePlanId)
    {
      // 波次计划
      var wavePlan = QueryDbTran(a => a.PickingFromLocation, a => a.WarehouseArea).Get(wavePlanId);
      // OutPlaned is passed to CheckState as the state the wave must be in.
      wavePlan.CheckState(WaveState.OutPlaned);

      var invCollectDataList = new List<InvCollectData>();
      // Non-batch rows are allocated by item for what remains unassigned: AllotShipmentQty 10 and
      // AllotAssignQty 4 give 6. New allocations come back in wavePlanAssignList, tagged WaveRow
      // with the row id.
      wavePlan.WavePlanDetailList.Where(w => w.ItemVM.IsInvBatchManaged == false).ForEach(w =>
      {
        var remQty = (decimal)(w.AllotShipmentQty - w.AllotAssignQty);
        List<WavePlanAssign> wavePlanAssignList = new List<WavePlanAssign>();
        var message = _siteServices.WavePlanServiceManager.AssessingInventoryByItemId(_user, wavePlan, w.ItemId, remQty, WaveSourceType.WaveRow.ToInt().ToString(), w.Id.ToString(), ref wavePlanAssignList);

        wavePlanAssignList.ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, w, a, 1, _user.IdentityCode));
        });
      });
      // Batch-managed rows are allocated one row at a time, and only when the row has no quantity
      // in progress.
      wavePlan.WavePlanDetailList.Where(w => w.ItemVM.IsInvBatchManaged == true && w.InProgressQty == 0).ForEach(w =>
      {
        var remQty = (decimal)(w.AllotShipmentQty - w.AllotAssignQty);
        var message = _siteServices.WavePlanServiceManager.AssessingInventoryByWavePlanDetail(_user, wavePlan, w, remQty).ToString();

        // Only the allocations of this batch-managed row are collected under it.
        wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == w.Id).ForEach(a =>
        {
          invCollectDataList.Add(AddAllotInvCollectData(wavePlan, w, a, 1, _user.IdentityCode));
        });
      });

      // 推送功能「出库_待拣」
      iWaveShippingServiceItem.ShippingByWaveNo_T(_user, wavePlan, invCollectDataList, false, false);
    }
    #endregion
  }
}
