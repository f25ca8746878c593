/*
 * Closes spare-part inspection records and moves their stock out of transit, with a paged query to
 * list them. OneKeyOk, OneKeyFail, SubmitCheck and AddVerification each open one "WMS" transaction
 * scope for the whole batch. For each record they copy its quantities and result onto the linked
 * ASN detail, save it, let AsnService recompute the parent ASN's state, and post inventory
 * movements through SparePartCheckInvTransaction. Where stock is qualified, OneKeyOk, SubmitCheck
 * and AddVerification also create a task and queue its allotment in a closure. Those closures run
 * only after the scope has completed and been disposed, so allotment happens outside the
 * transaction and never runs if any record throws.
 */
using CYVIVO.Common;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources;
using CYVIVO.Threading;
using CYVIVO.WMS.Inspections;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Interfaces;

namespace CYVIVO.WMS.Receipt.SparePartChecks
{
  public class SparePartCheckController : DomainController
  {
    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="criteria"></param>
    /// <returns></returns>
    public virtual EntityList<SparePartCheck> GetArrivalPlan(SparePartCheckCriteria criteria)
    {
      // Each non-empty criterion below adds its own Where call to this query, and eager loading
      // pulls in view properties for the grid.
      var queryer = Query<SparePartCheck>();
      var eagerLoad = new EagerLoadOptions();
      eagerLoad.LoadWithViewProperty();

      // The text criteria match by substring, so No "001" also finds "A0012"; an empty or null
      // string skips the filter.
      if (!string.IsNullOrEmpty(criteria.No)) { queryer.Where(p => p.No.Contains(criteria.No)); }
      if (!string.IsNullOrEmpty(criteria.PoNo)) { queryer.Where(p => p.PurAsn.PoNo.Contains(criteria.PoNo)); }
      if (!string.IsNullOrEmpty(criteria.ItemCode)) { queryer.Where(p => p.PurAsnDetail.Item.Code.Contains(criteria.ItemCode)); }
      if (!string.IsNullOrEmpty(criteria.WarehouseCode)) { queryer.Where(p => p.PurAsn.Warehouse.Code.Contains(criteria.WarehouseCode)); }
      // Enums are compared as ints; a null criterion leaves the field unfiltered.
      if (criteria.InspectionResult != null) { queryer.Where(p => (int)p.InspectionResult == (int)criteria.InspectionResult); }
      if (criteria.SparePartCheckStatus != null) { queryer.Where(p => (int)p.SparePartCheckStatus == (int)criteria.SparePartCheckStatus); }
      if (criteria.InspectorId != null) { queryer.Where(p => p.InspectorId == criteria.InspectorId); }
      if (criteria.Inspector2Id != null) { queryer.Where(p => p.Inspector2Id == criteria.Inspector2Id); }
      if (criteria.Inspector3Id != null) { queryer.Where(p => p.Inspector3Id == criteria.Inspector3Id); }

      // Ordering is applied before paging so that each page is cut from the sorted result.
      queryer.OrderBy(criteria.OrderInfoList);
      return queryer.ToList(criteria.PagingInfo, eagerLoad);
    }

    /// <summary>
    /// 一键合格
    /// </summary>
    /// <param name="bills"></param>
    public virtual void OneKeyOk(EntityList<SparePartCheck> bills)
    {
      // allots holds the deferred task-allotment calls, which are run once the transaction block
      // below has finished.
      var asnService = this.Resolve<AsnService>();
      var allots = new List<Action>();
      using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
      {
        // Every record is forced to a full pass. Its whole actual quantity becomes qualified, the
        // unqualified quantity becomes zero, and the current user is recorded as inspector.
        bills.ForEach(p =>
        {
          p.InspectionResult = InspectionResult.Pass;
          p.QualifiedQty = p.PurAsnDetail.ActualQty;
          p.UnQualifiedQty = 0;
          p.InspectorId = AppRuntime.IdentityId;
          p.SparePartCheckStatus = SparePartCheckStatus.Closed;
          // Each record reloads its ASN detail by id, so changes from an earlier record in the
          // same batch are visible here.
          var asnDtl = Query<AsnDetail>().Where(a => a.Id == p.PurAsnDetailId).FirstOrDefault(new EagerLoadOptions());
          asnDtl.UnQualifiedQty = 0;
          asnDtl.QualifiedQty = p.PurAsnDetail.ActualQty;
          // UnGroundingQty starts at the full qualified quantity, so the detail enters the
          // QuaInspection state with everything left to ground.
          asnDtl.UnGroundingQty = p.PurAsnDetail.ActualQty.Value;
          asnDtl.InspectionResult = InspectionResult.Pass;
          asnDtl.QuaInspectionState = QuaInspectionState.Yes;
          asnDtl.AsnState = AsnState.QuaInspection;
          RepositoryFactory.Save(asnDtl);
          // The ASN is reloaded and saved only after its detail has been saved, so UpdateAsnState
          // works from the updated detail.
          var Asn = Query<Asn>().Where(a => a.Id == p.PurAsnId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
          asnService.UpdateAsnState(Asn.ToList());
          RepositoryFactory.Save(Asn);

          // Because the unqualified quantity was just set to zero, only this branch posts stock.
          // With ActualQty 10, one PendingGrounding movement of 10 is posted and the quarantine
          // branch is skipped.
          if (asnDtl.QualifiedQty != null && asnDtl.QualifiedQty > 0)
          {
            SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.PendingGrounding, asnDtl.QualifiedQty.Value);
            var lot = Query<Lot>().Where(l => l.Code == asnDtl.Lot).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var collectDatas = new List<TaskCollectData>();
            var data = asnService.CreateAsnDetailTask(asnDtl.Asn, asnDtl, lot, asnDtl.QualifiedQty);
            collectDatas.Add(data);
            // The tasks are created inside the transaction. Allotment is handed to
            // AsyncHelper.InvokeSafe once the transaction has been committed.
            var tasks = this.Resolve<TaskController>().CreateTask(collectDatas);
            allots.Add(() => AsyncHelper.InvokeSafe(() =>
            {
              this.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
            }, null));
          }
          if (asnDtl.UnQualifiedQty != null && asnDtl.UnQualifiedQty > 0)
          {
            SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.Quarantine, asnDtl.UnQualifiedQty.Value);
          }
        });
        // The records are saved together after the loop. An exception on any record skips Complete
        // and rolls back the whole batch, including the ASN details and inventory movements.
        RepositoryFactory.Save(bills);
        scope.Complete();
      }
      // The allotments run after the scope is disposed, each through AsyncHelper.InvokeSafe.
      allots.ForEach(a => a());
    }

    /// <summary>
    /// 一键不合格
    /// </summary>
    /// <param name="bills"></param>
    public virtual void OneKeyFail(EntityList<SparePartCheck> bills)
    {
      var asnService = this.Resolve<AsnService>();
      using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
      {
        bills.ForEach(p =>
        {
          // This is the mirror of OneKeyOk: all of the actual quantity becomes unqualified. The
          // detail moves to AsnState.Grounding rather than QuaInspection, and no tasks or
          // allotments are produced.
          p.InspectionResult = InspectionResult.Unpass;
          p.QualifiedQty = 0;
          p.UnQualifiedQty = p.PurAsnDetail.ActualQty;
          p.InspectorId = AppRuntime.IdentityId;
          p.SparePartCheckStatus = SparePartCheckStatus.Closed;
          var asnDtl = Query<AsnDetail>().Where(a => a.Id == p.PurAsnDetailId).FirstOrDefault();
          asnDtl.UnQualifiedQty = p.PurAsnDetail.ActualQty;
          asnDtl.QualifiedQty = 0;
          asnDtl.UnGroundingQty = 0;
          asnDtl.InspectionResult = InspectionResult.Unpass;
          asnDtl.QuaInspectionState = QuaInspectionState.Yes;
          asnDtl.AsnState = AsnState.Grounding;
          RepositoryFactory.Save(asnDtl);
          var Asn = Query<Asn>().Where(a => a.Id == p.PurAsnId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
          asnService.UpdateAsnState(Asn.ToList());
          RepositoryFactory.Save(Asn);

          // With QualifiedQty fixed at 0 this branch is skipped. ActualQty 10 yields a single
          // Quarantine movement of 10.
          if (asnDtl.QualifiedQty != null && asnDtl.QualifiedQty > 0)
          {
			SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.PendingGrounding, asnDtl.QualifiedQty.Value);
		  }
          if (asnDtl.UnQualifiedQty != null && asnDtl.UnQualifiedQty > 0)
          {
			SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.Quarantine, asnDtl.UnQualifiedQty.Value);
		  }
        });
        RepositoryFactory.Save(bills);
        scope.Complete();
      }
    }

    /// <summary>
    /// 提交检验
    /// </summary>
    /// <param name="bills"></param>
    public virtual void SubmitCheck(EntityList<SparePartCheck> bills)
    {
      var asnService = this.Resolve<AsnService>();
      var allots = new List<Action>();
      using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
      {
        bills.ForEach(p =>
        {
          // The qualified and unqualified quantities must add up to the actual quantity. For
          // example, 10 = 7 + 3 passes, while 7 + 2 throws and aborts the whole batch. With
          // nullable arithmetic, a null term makes the sum null, which then differs from any
          // non-null ActualQty.
          if (p.PurAsnDetail.ActualQty != p.QualifiedQty + p.UnQualifiedQty)
          {
            throw new ValidationException("实到数量{0}，不等于合格数{1}+不合格数{2}".L10nFormat(p.PurAsnDetail.ActualQty, p.QualifiedQty, p.UnQualifiedQty));
          }
          p.InspectorId = AppRuntime.IdentityId;

          // Without a second inspector the record closes here. Otherwise it only moves to
          // AddedVerification, and the ASN detail, stock and tasks are left for AddVerification.
          if (p.Inspector2Id == null)
          {
            p.SparePartCheckStatus = SparePartCheckStatus.Closed;
            var asnDtl = Query<AsnDetail>().Where(a => a.Id == p.PurAsnDetailId).FirstOrDefault();
            asnDtl.UnQualifiedQty = p.UnQualifiedQty;
            asnDtl.QualifiedQty = p.QualifiedQty;
            asnDtl.UnGroundingQty = p.QualifiedQty.Value;
            // The result is Pass whenever any quantity qualified. A 7/3 split is recorded as Pass,
            // yet it still posts both a PendingGrounding movement of 7 and a Quarantine movement
            // of 3.
            if (p.QualifiedQty > 0)
            {
              p.InspectionResult = InspectionResult.Pass;
            }
            else
            {
              p.InspectionResult = InspectionResult.Unpass;
            }
            asnDtl.InspectionResult = p.InspectionResult;
            asnDtl.QuaInspectionState = QuaInspectionState.Yes;
            asnDtl.AsnState = AsnState.QuaInspection;
            RepositoryFactory.Save(asnDtl);
            var Asn = Query<Asn>().Where(a => a.Id == p.PurAsnId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            asnService.UpdateAsnState(Asn.ToList());
            RepositoryFactory.Save(Asn);

            // A null quantity compares as not greater than zero, so it skips the branch.
            if (asnDtl.QualifiedQty > 0)
            {
              SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.PendingGrounding, asnDtl.QualifiedQty.Value);
              var lot = Query<Lot>().Where(l => l.Code == asnDtl.Lot).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
              var collectDatas = new List<TaskCollectData>();
              var data = asnService.CreateAsnDetailTask(asnDtl.Asn, asnDtl, lot, asnDtl.QualifiedQty);
              collectDatas.Add(data);
              var tasks = this.Resolve<TaskController>().CreateTask(collectDatas);
              allots.Add(() => AsyncHelper.InvokeSafe(() =>
              {
                this.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
              }, null));
            }
            if (asnDtl.UnQualifiedQty > 0)
            {
              SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.Quarantine, asnDtl.UnQualifiedQty.Value);
            }
          }
          else
          {
            // Nothing else is saved for this record apart from its status and inspector, which are
            // stored with the batch.
            p.SparePartCheckStatus = SparePartCheckStatus.AddedVerification;
          }
        });
          RepositoryFactory.Save(bills);
          scope.Complete();
      }
      allots.ForEach(a => a());
    }


    /// <summary>
    /// 提交加验
    /// </summary>
    /// <param name="bills"></param>
    public virtual void AddVerification(EntityList<SparePartCheck> bills)
    {
      var asnService = this.Resolve<AsnService>();
      var allots = new List<Action>();
      using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
      {
        bills.ForEach(p =>
        {
          // The same quantity balance as in SubmitCheck is required again, because the added
          // verification may have changed the quantities.
          if (p.PurAsnDetail.ActualQty != p.QualifiedQty + p.UnQualifiedQty)
          {
            throw new ValidationException("实到数量{0}，不等于合格数{1}+不合格数{2}".L10nFormat(p.PurAsnDetail.ActualQty, p.QualifiedQty, p.UnQualifiedQty));
          }
          // A second-round result must be present, but the final InspectionResult is still derived
          // from QualifiedQty below rather than from InspectionResult2.
          if (p.InspectionResult2 == null)
          {
            throw new ValidationException("加验结果不能为空".L10N());
          }
          // The record is closed unconditionally here; unlike SubmitCheck, InspectorId is not
          // overwritten.
          p.SparePartCheckStatus = SparePartCheckStatus.Closed;
          var asnDtl = Query<AsnDetail>().Where(a => a.Id == p.PurAsnDetailId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
          asnDtl.UnQualifiedQty = p.UnQualifiedQty;
          asnDtl.QualifiedQty = p.QualifiedQty;
          asnDtl.UnGroundingQty = p.QualifiedQty.Value;
          if (p.QualifiedQty > 0)
          {
            p.InspectionResult = InspectionResult.Pass;
          }
          else
          {
            p.InspectionResult = InspectionResult.Unpass;
          }
          asnDtl.InspectionResult = p.InspectionResult;
          asnDtl.QuaInspectionState = QuaInspectionState.Yes;
          asnDtl.AsnState = AsnState.QuaInspection;
          RepositoryFactory.Save(asnDtl);
          var Asn = Query<Asn>().Where(a => a.Id == p.PurAsnId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
          asnService.UpdateAsnState(Asn.ToList());
          RepositoryFactory.Save(Asn);

          if (asnDtl.QualifiedQty > 0)
          {
            SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.PendingGrounding, asnDtl.QualifiedQty.Value);
            var lot = Query<Lot>().Where(l => l.Code == asnDtl.Lot).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var collectDatas = new List<TaskCollectData>();
            var data = asnService.CreateAsnDetailTask(asnDtl.Asn, asnDtl, lot, asnDtl.QualifiedQty);
            collectDatas.Add(data);
            var tasks = this.Resolve<TaskController>().CreateTask(collectDatas);
            allots.Add(() => AsyncHelper.InvokeSafe(() =>
            {
              this.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
            }, null));
          }
          if (asnDtl.UnQualifiedQty > 0)
          {
            SparePartCheckInvTransaction(asnDtl.Asn, asnDtl, OnhandState.Quarantine, asnDtl.UnQualifiedQty.Value);
          }
        });
        RepositoryFactory.Save(bills);
        scope.Complete();
      }
      allots.ForEach(a => a());
    }

    /// <summary>
    /// 库存事务
    /// </summary>
    /// <param name="bill"></param>
    /// <param name="dtl"></param>
    /// <param name="onhandState"></param>
    /// <param name="qty"></param>
    public virtual void SparePartCheckInvTransaction(Asn bill, AsnDetail dtl, OnhandState onhandState, decimal qty)
    {
      // The lot entity is looked up by the detail's lot code and attached to both legs of the
      // movement.
      var lot = this.Resolve<LotController>().GetLot(dtl.Lot);
      var collectDatas = new List<InvCollectData>();
      var transData = new InvTransactionData();

      transData.OrderType = bill.OrderType;
      transData.TransactionId = bill.TransactionId;
      transData.StorerCode = bill.ShipperCode;
      transData.ProjectNo = dtl.ProjectNo;
      transData.BillId = bill.Id;
      transData.BillNo = bill.No;
      transData.BillDetailId = dtl.Id;
      transData.BillDetailNo = dtl.LineNo;
      transData.Remark = dtl.Remark;
      transData.TaskNo = dtl.TaskNo;
      // The state that the stock is moved into selects the transaction type. PendingGrounding is
      // posted as Inspection, and any other state as InspectionFail.
      transData.TransactionType = onhandState == OnhandState.PendingGrounding ?
                (TransactionType)TransactionTypes.Inspection : (TransactionType)TransactionTypes.InspectionFail;

      // The first leg takes stock out of InTransit at the detail's receive location and LPN.
      var data1 = new InvCollectData();
      var trans1 = new StockTrans()
      {
        FromLocationId = dtl.ReceiveStorageLocationId,
        FromLpn = dtl.Lpn,
        FromOnhandState = OnhandState.InTransit,
        Qty = onhandState == OnhandState.PendingGrounding ? (decimal)dtl.QualifiedQty : (decimal)dtl.UnQualifiedQty
      };
      data1.baseTransactionData = transData;
      data1.baseTransactionData.StorerCode = bill.ShipperCode;
      data1.baseTransactionData.ProjectNo = dtl.ProjectNo;
      data1.baseTransactionData.TaskNo = dtl.TaskNo;
      data1.item = dtl.Item;
      data1.lot = lot;
      data1.stockTrans = trans1;
      // State validation is switched off on both legs; isNotCheckNone is set only on this source
      // leg.
      data1.isValidateState = false;
      data1.ItemExtProp = dtl.ItemExtProp;
      data1.ItemExtPropName = dtl.ItemExtPropName;
      data1.isNotCheckNone = true;
      collectDatas.Add(data1);

      var data2 = new InvCollectData();
      // The second leg puts the same stock back at the same location and LPN in the requested
      // state. The net effect is a change of state, for example 7 units going from InTransit to
      // PendingGrounding.
      var trans2 = new StockTrans()
      {
        ToLocationId = dtl.ReceiveStorageLocationId,
        ToLpn = dtl.Lpn,
        ToOnhandState = onhandState,
        Qty = qty,
      };

      data2.baseTransactionData = transData;
      data2.baseTransactionData.StorerCode = bill.ShipperCode;
      data2.baseTransactionData.ProjectNo = dtl.ProjectNo;
      data2.baseTransactionData.TaskNo = dtl.TaskNo;
      data2.item = dtl.Item;
      data2.lot = lot;
      data2.stockTrans = trans2;
      data2.isValidateState = false;
      data2.ItemExtProp = dtl.ItemExtProp;
      data2.ItemExtPropName = dtl.ItemExtPropName;
      collectDatas.Add(data2);

      // Both legs are posted in a single call and run inside whatever transaction scope the caller
      // has open.
      this.Resolve<InvTransactionController>().InvTransaction(collectDatas);
    }
  }
}
