/*
 * Allocation-bill requirement handling: serial-number checks for allocation details, requirement
 * queries, and the allot, confirm, cancel, execute, close and force-complete operations on
 * requirement rows. The serial checks pick the serial labels for a detail line, require their
 * total quantity to match both the assigned quantity and the on-hand quantity, then move the
 * labels to a state and location that depend on the bill's order type. Each requirement operation
 * runs in one transaction. It first issues an update on the selected requirement rows, then reads
 * the bill, checks that some rows qualify, and passes the full id list to a shared helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;
using CYVIVO.WMS.Labels;
using CYVIVO.Data;

namespace CYVIVO.WMS.INV.Allocate
{
  public partial class InventoryAllocateController : DomainController
  {
    /// <summary>
    /// For serial-managed items, checks and reassigns the serial labels held under one LPN;
    /// non-serial items return without doing anything.
    /// </summary>
    public virtual void ValitationSnByLpn(ItemStockData itemStockData, string lpn, InventoryAllocate bill, InventoryAllocateDetail dtl,LotLpnOnhand onhand)
    {
      PackingLabelSnService pkSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
      PackingLabelExService pkExService = AppRuntime.Service.Resolve<PackingLabelExService>();
      ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
      //判断是否序列号管理
      var isSer = itemExtController.CheckIsSerialNumber(itemStockData);
      if (isSer)
      {
        // The null state argument fetches the LPN's serial records without a state filter; only
        // those at the detail's source storage location are turned into label ids to validate.
        var sns = pkSnService.GetLabelSnLocationDatasByLpn(lpn, null);
        var packingLabelIDs = sns.Where(p => p.StorageLocationId == dtl.SourceStorageLocationId).Select(p => p.PackingLabelId).ToList();
        var pkList = pkExService.GetLabelBaseDatas(packingLabelIDs,false);
        if (!(pkList.Count > 0))
          throw new ValidationException("没有找到库存对应序列号");
        // Any scrapped label rejects the whole LPN, and the message lists every scrapped label
        // number.
        if (pkList.Any(p=>p.IsScrapped))
        {
          var pklist = pkList.Where(p=>p.IsScrapped).Select(p => p.No).ToList();
          throw new ValidationException("【{0}】下存在已报废序列号条码:{1}".L10nFormat(lpn,string.Join(",",pklist)));
        }
        pkSnService.ValidateLabelSnInStorage(sns);
        //指定序列号
        var snList = AppRuntime.Service.Resolve<InventoryAllocateController>().GetSnLabelByInvDtl(sns, dtl);
        // Example: three labels of quantity 1 give 3. The detail's AssignQty and the onhand Qty
        // must both be 3, or nothing is written.
        decimal serialSumQty = snList.Sum(p => p.Qty);
        if(serialSumQty!=dtl.AssignQty)
          throw new ValidationException("序列号汇总数量:{0}不等于库存明细数量:{1}".L10nFormat(serialSumQty,dtl.AssignQty));
        if(serialSumQty!=onhand.Qty)
          throw new ValidationException("序列号汇总数量:{0}不等于库存现有量:{1}".L10nFormat(serialSumQty,onhand.Qty));
        CreateSn(snList.Select(p=>p.Sn).ToList(),bill,dtl,false);
        // A DistributionMove sends the labels to the bill's pick-to location in the source
        // warehouse with state Pick; any other order type puts them at the detail's target
        // location in the target warehouse with state Storage.
        var whId = bill.OrderType == OrderType.DistributionMove ? bill.SourceWHId : bill.TargetWHId;
        var locationId = bill.OrderType == OrderType.DistributionMove ? bill.PickToId : dtl.TargetLocationId;
        var state = bill.OrderType == OrderType.DistributionMove ? SNState.Pick : SNState.Storage;
        //更新序列号状态
        pkSnService.UpdatePackingLabelSns(snList.Select(p => p.PackingLabelId).ToList(), state, null, null, null, false);
        //更新所属库位
        if (itemStockData.SerialModel == SerialModel.TwoLayers)
          pkSnService.UpdatePackingLabelSns(snList.Select(p => p.PackingLabelId).ToList(), null, whId, locationId,dtl.TargetLpn,true);
      }
    }

    /// <summary>
    /// Same flow as the LPN variant, but takes only serial records already in Storage state at a
    /// location. It requires at least one of them at the detail's source storage location, and it
    /// has no scrapped-label check.
    /// </summary>
    public virtual void ValitationLocationSn(ItemStockData itemStockData, double locationId, InventoryAllocate bill, InventoryAllocateDetail dtl,LotLpnOnhand onhand)
    {
      var pkSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
      var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
      //判断是否序列号管理
      var isSer = itemExtController.CheckIsSerialNumber(itemStockData);
      if (isSer)
      {
        var sns = pkSnService.GetLabelSnLocationDatasByLocId(locationId, SNState.Storage);
        if (!sns.Any(p=>p.StorageLocationId==dtl.SourceStorageLocationId))
          throw new ValidationException("没有找到库位库存对应可用的入库状态序列号");
        pkSnService.ValidateLabelSnInStorage(sns);
        //指定序列号
        var snList = AppRuntime.Service.Resolve<InventoryAllocateController>().GetSnLabelByInvDtl(sns, dtl);
        decimal serialSumQty = snList.Sum(p => p.Qty);
        if(serialSumQty!=dtl.AssignQty)
          throw new ValidationException("序列号汇总数量:{0}不等于库存明细数量:{1}".L10nFormat(serialSumQty,dtl.AssignQty));
        if(serialSumQty!=onhand.Qty)
          throw new ValidationException("序列号汇总数量:{0}不等于库存现有量:{1}".L10nFormat(serialSumQty,onhand.Qty));
        CreateSn(snList.Select(p=>p.Sn).ToList(),bill,dtl,false);
        var whId = bill.OrderType == OrderType.DistributionMove ? bill.SourceWHId : bill.TargetWHId;
        var lcId = bill.OrderType == OrderType.DistributionMove ? bill.PickToId : dtl.TargetLocationId;
        var state = bill.OrderType == OrderType.DistributionMove ? SNState.Pick : SNState.Storage;
        //更新序列号状态
        pkSnService.UpdatePackingLabelSns(snList.Select(p => p.PackingLabelId).ToList(), state, null, null, null, false);
        //更新所属库位
        if (itemStockData.SerialModel == SerialModel.TwoLayers)
          pkSnService.UpdatePackingLabelSns(snList.Select(p => p.PackingLabelId).ToList(), null, whId, lcId,dtl.TargetLpn,true);
      }
    }

    #region 对外接口数据获取/分配/确认/执行

    /// <summary>
    /// Requirement rows of one bill that are in exactly the given state.
    /// </summary>
    public virtual EntityList<Requirement> GetRequirementData(double id, AllocateState state)
    {
      var result = Query<Requirement>()
        .Where(p => p.InventoryAllocateId == id && p.AllocateState == state)
        .ToList();

      return result;
    }

    /// <summary>
    /// Requirement rows of the bill with this number whose items are serial-managed with the
    /// TwoLayers serial model; the inner joins drop every other row.
    /// </summary>
    public virtual EntityList<Requirement> GetSerialOrderDetail(string billNo)
    {
      var requireQuery = Query<Requirement>();
      requireQuery.Join<InventoryAllocate>((p, h) => p.InventoryAllocateId == h.Id);
      requireQuery.Join<ItemStockData>((p, d) => d.ItemId == p.ItemId && d.IsSerialNumber == true && d.SerialModel == SerialModel.TwoLayers);
      requireQuery.Where<InventoryAllocate>((p, h) => h.No == billNo);
      var result = requireQuery.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
      return result;
    }

    public virtual EntityList<Requirement> GetRequirementBillIds(List<double> billIds)
    {
      // Duplicate ids are removed before SplitContains runs the Contains query over the ids.
      var result = billIds.Distinct().SplitContains(allocateIds =>
       {
         return Query<Requirement>()
        .Where(p => allocateIds.Contains(p.InventoryAllocateId))
        .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
       });
      return result;
    }

    public virtual AllocateState GetRequirmentState(double requireId)
    {
      var requireData = Query<Requirement>().FirstOrDefault(p => p.Id == requireId);
      // A missing requirement is reported as RequireCreate rather than raising an error.
      if (requireData == null)
      {
        return AllocateState.RequireCreate;
      }
      return requireData.AllocateState;
    }

    /// <summary>
    /// 分配
    /// </summary>
    public virtual void AllotRequirement(double billId, List<double> reqDtlIds, bool isAllowLess = false, bool isAllowMore = false)
    {
      // The update, validation and allocation commit together; an exception before Complete leaves
      // nothing saved.
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        // The selected rows are written inside the transaction before the bill and its
        // requirements are read back.
        DB.Update<Requirement>()
           .Where(l => reqDtlIds.Contains(l.Id)).Execute();

        var invAllocate = RF.GetById<InventoryAllocate>(billId, new EagerLoadOptions().LoadWithViewProperty());
        // Allotment needs a row in RequireAudit, PartAllot or Executing state with quantity still
        // open. Example: RequireQty 10, AllottedQty 4, CancelQty 0 leaves 6, so the row qualifies.
        // The filtered list only feeds the emptiness check; AllotInvDtl gets every requested id.
        var reqDtlList = invAllocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && (p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Executing)).ToList();
        reqDtlList = reqDtlList.Where(t => t.RequireQty - t.AllottedQty - t.CancelQty > 0).ToList();
        ValidateRequireData(invAllocate, reqDtlList);
        AllotInvDtl(new EntityList<InventoryAllocate>() { invAllocate }, reqDtlIds, isAllowLess, isAllowMore);
        transactionScope.Complete();
      }
    }

    /// <summary>
    /// Throws when no requested requirement qualifies, naming the bill number.
    /// </summary>
    private void ValidateRequireData(InventoryAllocate invAllocate, List<Requirement> reqDtlList)
    {
      if (!reqDtlList.Any())
      {
        throw new ValidationException("单据:[{0}]不存在有效的需求明细数据".L10nFormat(invAllocate.No));
      }
    }

    /// <summary>
    /// 确认
    /// </summary>
    public virtual void ConfirmRequirments(double billId, List<double> reqDtlIds)
    {
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        DB.Update<Requirement>()
          .Where(l => reqDtlIds.Contains(l.Id)).Execute();

        var invAllocate = RF.GetById<InventoryAllocate>(billId, new EagerLoadOptions());
        // Same qualification as allotment: an allowed state and RequireQty minus AllottedQty minus
        // CancelQty above zero.
        var reqDtlList = invAllocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && (p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Executing)).ToList();
        reqDtlList = reqDtlList.Where(t => t.RequireQty - t.AllottedQty - t.CancelQty > 0).ToList();
        ValidateRequireData(invAllocate, reqDtlList);

        ConfirmAllocateData(invAllocate, reqDtlIds);

        transactionScope.Complete();
      }

    }

    /// <summary>
    /// 取消
    /// </summary>
    /// <param name="billId"></param>
    /// <param name="reqDtlIds"></param>
    public virtual void CancelRequirments(double billId, List<double> reqDtlIds)
    {
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        DB.Update<Requirement>()
          .Where(l => reqDtlIds.Contains(l.Id)).Execute();

        var invAllocate = RF.GetById<InventoryAllocate>(billId, new EagerLoadOptions());
        // Cancel accepts rows in PartAllot, Confirm or Executing state that are not yet fully
        // finished, meaning RequireQty minus FinishQty is above zero.
        var reqDtlList = invAllocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && (p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Executing)).ToList();
        reqDtlList = reqDtlList.Where(p => p.RequireQty - p.FinishQty > 0).ToList();
        ValidateRequireData(invAllocate, reqDtlList);

        CancelAllocateData(invAllocate, reqDtlIds);

        transactionScope.Complete();
      }
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="billId"></param>
    /// <param name="reqDtlIds"></param>
    public virtual void ExecuteRequirments(double billId, List<double> reqDtlIds)
    {
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        DB.Update<Requirement>()
           .Where(l => reqDtlIds.Contains(l.Id)).Execute();

        var invAllocate = RF.GetById<InventoryAllocate>(billId, new EagerLoadOptions());
        var reqDtlList = invAllocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && (p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Executing)).ToList();
        // Execution needs allotted quantity not yet finished. Example: AllottedQty 5 with
        // FinishQty 5 gives 0, so the row is excluded.
        reqDtlList = reqDtlList.Where(t => t.AllottedQty - t.FinishQty > 0).ToList();
        ValidateRequireData(invAllocate, reqDtlList);

        ExecuteAllocateData(invAllocate, reqDtlIds);
        transactionScope.Complete();
      }
    }

    /// <summary>
    /// 关闭需求明细
    /// </summary>
    public virtual void CloseRequirment(List<double> reqidList, InventoryAllocate invallocate)
    {
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        DB.Update<Requirement>()
         .Where(l => reqidList.Contains(l.Id)).Execute();

        // The requirement rows are fetched by id. If none is found, or any is in PartAllot or
        // Confirm state, the close is refused.
        EntityList<Requirement> reqList = GetRequirementList(reqidList, null);

        if (reqList.Count == 0)
        {
          throw new ValidationException("需求行没有可以关闭的数据,不需要再进行关闭!".L10N());
        }

        if (reqList.Any(p => p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Confirm)) throw new ValidationException("不能存在状态为“部分分配、分配”的需求明细,不能进行关闭!".L10N());

        // The bill is reloaded from storage, replacing the caller's instance, so the checks below
        // see current data.
        invallocate = RF.GetById<InventoryAllocate>(invallocate.Id);
        // Across the whole bill, every active requirement (RequireAudit or Executing) must have
        // all of its non-closed allocation details finished before any requirement of the bill can
        // be closed.
        var tmpReqDtlIds = invallocate.RequirementList.Where(p => p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.Executing).Select(p => p.Id).ToList();
        var invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p=>p.RequirementId.HasValue && tmpReqDtlIds.Contains(p.RequirementId.Value) && p.AllocateState!=AllocateState.Close).ToList();
        if (invAllocateDtls.Any(p => p.AllocateState != AllocateState.Finish))
          throw new ValidationException("单据:[{0}]的需求明细有未执行完工的分配明细,不能进行关闭操作!".L10nFormat(invallocate.No));

        var reqDtlIds = new List<double>();
        if (invallocate.RequirementList.Count > 0)
        {
          invallocate.RequirementList
            .Where(p => reqidList.Contains(p.Id) && (p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.Executing))
            .ForEach(require =>
            {
              // The quantity never allotted is cancelled. Example: RequireQty 10, AllottedQty 4
              // gives CancelQty 6. UpdateRequirementState then derives the row's new state.
              require.CancelQty = require.RequireQty - require.AllottedQty;
              require.CloseById = AppRuntime.IdentityId;
              require.CloseDate = DateTime.Now;
              UpdateRequirementState(require);
              reqDtlIds.Add(require.Id);
            });
        }

        // Detail data, then the bill state, are refreshed from the changed requirements, and the
        // bill is saved with them.
        UpdateAllotReqDtlData(invallocate, reqDtlIds, true);
        invallocate.AllocateState = UpdateInvAllocateState(invallocate);
        RepositoryFactory.Save(invallocate);
        transactionScope.Complete();

      }
    }

    /// <summary>
    /// 强制完工
    /// </summary>
    public virtual void ForceCompleteRequirementCommand(List<double> reqidList, InventoryAllocate invallocate)
    {
      using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
      {
        DB.Update<Requirement>()
          .Where(l => reqidList.Contains(l.Id)).Execute();

        EntityList<Requirement> reqList = GetRequirementList(reqidList, null);

        if (reqList.Count == 0)
        {
          throw new ValidationException("需求行没有可以关闭的数据,不需要再进行关闭!".L10N());
        }

        // Confirmed allocation details on the selected requirements are first cancelled through
        // CancelRequirments, which opens its own transaction scope inside this one.
        if (invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Confirm && p.RequirementId.HasValue && reqidList.Contains(p.RequirementId.Value)))
        {
          CancelRequirments(invallocate.Id, reqidList);
        }
        // Reloaded after the possible cancel so that its changes are seen.
        invallocate = RF.GetById<InventoryAllocate>(invallocate.Id);
        var tmpReqDtlIds = invallocate.RequirementList.Where(p => p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.Executing).Select(p => p.Id).ToList();
        var invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p => p.RequirementId.HasValue && tmpReqDtlIds.Contains(p.RequirementId.Value) && p.AllocateState != AllocateState.Close).ToList();

        var reqDtlIds = new List<double>();
        if (invallocate.RequirementList.Count > 0)
        {
          invallocate.RequirementList
            .Where(p => reqidList.Contains(p.Id) && (p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.Executing))
            .ForEach(require =>
            {
              // Unlike close, the cancelled amount is everything not finished. Example: RequireQty
              // 10, FinishQty 7 gives CancelQty 3. The state is set straight to Finish instead of
              // being derived.
              require.CancelQty = require.RequireQty - require.FinishQty;
              require.CloseById = AppRuntime.IdentityId;
              require.CloseDate = DateTime.Now;
              require.AllocateState = AllocateState.Finish;
              reqDtlIds.Add(require.Id);
            });
        }

        UpdateAllotReqDtlData(invallocate, reqDtlIds, true);
        // After detail data are refreshed, DeleteUpdateAllotDtlData also runs for the
        // force-completed requirements before the bill state is recomputed and saved.
        DeleteUpdateAllotDtlData(invallocate, reqDtlIds);
        invallocate.AllocateState = UpdateInvAllocateState(invallocate);
        RepositoryFactory.Save(invallocate);
        transactionScope.Complete();

      }
    }

    #endregion
  }

}
