/*
 * Handles the IQC inspection bills that are merged under a master bill through MasterBillId. It
 * validates a merge, undoes one, works out a bill's inspection characteristic, rejects a bill
 * together with its children in one step, feeds the waiting-inspection dashboard, and looks bills
 * up. Each cancel-merge call and the rejection run inside one transaction scope on the IQC
 * connection, and that scope is completed only after every save has succeeded. The dashboard
 * queries take today's uninspected bills, join each bill's self-created item category, and match
 * those categories to IQC inspection groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.Common;
using CYVIVO.IQC.IqcBills.WaitingInspDashBoards;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.QMS;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionFreeLists;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System.Data;

namespace CYVIVO.IQC.IqcBills {
  public partial class IqcBillController : BillController, IInspBillInterface {

    /// <summary>
    /// 合并校验
    /// </summary>
    /// <param name="dataList"></param>
    public virtual void MergeValidate(List<IqcBill> dataList) {
      // The allowed span in days comes from the merge setting that BillBaseController keeps for
      // IqcBill.
      int days = ((IServiceResolver)AppRuntime.Service).Resolve<BillBaseController>().GetMergeBillsDays(typeof(IqcBill));
      // The list is taken to be in creation order, so the last bill counts as the newest and the
      // first as the oldest, and only their calendar dates are compared. Bills on day 1 and day 4
      // give a span of 3 days, which fails a 2-day limit and passes a 3-day one because only a
      // strictly larger span throws. An empty list gives null dates and a null span, and that
      // comparison is false, so the list passes.
      var maxBill = dataList.LastOrDefault();
      DateTime? maxDate = maxBill?.CreateDate.Date;
      var minBill = dataList.FirstOrDefault();
      DateTime? minDate = minBill?.CreateDate.Date;
      TimeSpan? spanTime = maxDate - minDate;
      TimeSpan num = new TimeSpan(days, 0, 0, 0);
      if (spanTime > num) {
        throw new ValidationException("合并的单据跨越天数不能大于{0}天".L10nFormat(days));
      }
      // Distinct compares the anonymous objects by value over all four properties, so any
      // difference in lot, item, supplier or inspection mode gives more than one entry and blocks
      // the merge.
      var list = (from p in dataList select new { p.Lot, p.ItemId, p.SupplierId, p.InspectionModeId }).Distinct().ToList();
      if (list.Count > 1) {
        throw new ValidationException("同供应商同物料的在不同检验方式或者不同批次时，不可合并检验单进行检验".L10N());
      }
    }

    /// <summary>
    /// 集合进行取消合并
    /// </summary>
    /// <param name="data"></param>
    public virtual void CancelMergeMethod(List<IqcBill> data) {
      using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified)) {
        // Work is done only when every bill in the list is a master (it has no MasterBillId). If
        // any bill is a child, nothing changes, but the transaction still completes.
        if (data.All(p => !p.MasterBillId.HasValue)) {
          foreach (var item in data) {
            // Each child of this master is detached and reset to unmerged and not inspected.
            var childBills = GetChildBills(item.Id);
            childBills.ForEach(p => {
              p.MasterBillId = null;
              p.MergeState = MergeState.NotMerge;
              p.IsMerge = false;
              p.InspectionStatus = InspectionStatus.NotInspection;
            });
            // The master is marked Modified so that the save writes it, even though this method
            // changes none of its fields.
            item.PersistenceStatus = PersistenceStatus.Modified;
            RepositoryFactory.Save(item);
            RepositoryFactory.Save(childBills);
          }
        }
        transaction.Complete();
      }
    }
    /// <summary>
    /// 取消合并
    /// </summary>
    /// <param name="bill"></param>
    public virtual void CancelMergeMethod(IqcBill bill) {
      using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified)) {
        var masterBillId = bill.MasterBillId;
        // The master is loaded through the id captured before the bill's MasterBillId is cleared
        // below.
        var masterBill = RF.GetById<IqcBill>(masterBillId);
        bill.MergeState = MergeState.NotMerge;//合并状态-未合并
        bill.IsMerge = false;
        bill.MasterBillId = null;
        RepositoryFactory.Save(bill);
        var childBills = GetChildBills(masterBill.Id);
        // In this branch the master's own merge fields are left as they are here; it is only
        // marked Modified so that the save after the branch writes it.
        if (childBills.Count <= 1) {
          //这里为什么是<=1,这里删除本单据我用save更新状态存在master中，而下面的childBills还能查询出本单据，
          //但是这个集合中本单据的状态是度在保存前的状态（我已可以确定的是我save后childBills集合中除了本单据的所有单据全都更新了）
          //清除子单据合并信息
          childBills.ForEach(p => {
            p.MasterBillId = null;
            p.MergeState = MergeState.NotMerge;
            p.IsMerge = false;
            p.InspectionStatus = InspectionStatus.NotInspection;
          });
          masterBill.PersistenceStatus = PersistenceStatus.Modified;
          RepositoryFactory.Save(childBills);
        }
        else {
          // The master's quantity drops by this bill's quantity, so a master of 500 minus a bill
          // of 200 leaves 300. The three reference fields are rebuilt from the fetched children as
          // comma-joined, distinct, non-empty values: AsnNo values "A", "A", "" and "B" give
          // "A,B".
          masterBill.Qty = masterBill.Qty - bill.Qty;
          masterBill.AsnNo = String.Join(",", childBills.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
          masterBill.BatchNo = String.Join(",", childBills.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
          masterBill.PoNo = String.Join(",", childBills.Where(p => p.PoNo.IsNotEmpty()).Select(p => p.PoNo).Distinct());
        }
        RepositoryFactory.Save(masterBill);
        transaction.Complete();
      }
    }

    /// <summary>
    /// Returns the bills whose MasterBillId equals the given id, that is, the children merged under
    /// that master.
    /// </summary>
    private EntityList<IqcBill> GetChildBills(double? billId) {
      return Query<IqcBill>().Where(p => p.MasterBillId == billId).ToList();
    }

    /// <summary>
    /// 获取检验特性值
    /// </summary>
    /// <param name="bill"></param>
    /// <returns></returns>
    public virtual InspectionCharacteristics? GetInspCharacteristicsValue(IqcBill bill) {
      // A bill with no item gets nothing set and returns null.
      if (bill.Item == null) {
        return null;
      }
      // Any inspection-free entry for this supplier and item takes precedence over every other
      // characteristic.
      int index = ((IServiceResolver)AppRuntime.Service).Resolve<InspectionFreeListController>().CountInspectionFreeItems(bill.SupplierId, bill.ItemId);
      if (index > 0) {
        bill.InspectionCharacteristics = InspectionCharacteristics.InspectionFree;
        return bill.InspectionCharacteristics;
      }
      var itemInspCharacteristicses = ((IServiceResolver)AppRuntime.Service).Resolve<ItemInspCharacteristicsController>().GetInspCharacteristics(bill.SupplierId, bill.ItemId);
      // With no characteristics record, or with all three flags false, the bill gets normal
      // inspection. Otherwise recurring beats factory, which beats confirm, so recurring plus
      // factory gives ItemRecurringInspection. The result is written onto the bill as well as
      // returned.
      if (itemInspCharacteristicses == null) {
        bill.InspectionCharacteristics = InspectionCharacteristics.NormalInspection;
      }
      else if ((!itemInspCharacteristicses.RecurringInspection) && (!itemInspCharacteristicses.FactoryInspection) && (!itemInspCharacteristicses.ConfirmInspection)) {
        bill.InspectionCharacteristics = InspectionCharacteristics.NormalInspection;
      }
      else if (itemInspCharacteristicses.RecurringInspection) {
        bill.InspectionCharacteristics = InspectionCharacteristics.ItemRecurringInspection;
      }
      else if (itemInspCharacteristicses.FactoryInspection) {
        bill.InspectionCharacteristics = InspectionCharacteristics.FactoryInspection;
      }
      else if (itemInspCharacteristicses.ConfirmInspection) {
        bill.InspectionCharacteristics = InspectionCharacteristics.ConfirmInspection;
      }
      return bill.InspectionCharacteristics;
    }

    /// <summary>
    /// 单个判退
    /// </summary>
    /// <param name="current"></param>
    public virtual void UpdateIqcBillInfo(IqcBill current) {
      using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified)) {
        try {
          // A bill already confirmed as passed cannot be rejected.
          if (current != null && current.IsConfirmPass) {
            throw new ValidationException("单据[{0}]已经确认合格，不允许执行一键判退。".L10nFormat(current.No));
          }

          if (string.IsNullOrEmpty(current.RejectedReason)) {
            throw new ValidationException("判退原因不能为空。".L10N());
          }
          // A Done status means another user has already submitted this bill.
          if (current?.InspectionStatus == InspectionStatus.Done) {
            throw new ValidationException("此单据已由其他人员提交，请退出当前界面重新操作".L10N());
          }
          var repository = current.GetRepository() as EntityRepository;

          #region 修改主单信息
          // Both timestamps come from the database server clock rather than the local machine,
          // through two separate calls.
          current.InspectDateBegin = repository.GetDbTime();//检验开始时间-服务器时间
          current.InspectionStatus = InspectionStatus.Done;//检验状态-已完成
          current.InspectionResult = InspectionResult.Reject;//检验结果-判退          
          current.InspectorId = AppRuntime.IdentityId;//检验员id
          current.InspectDateEnd = repository.GetDbTime();//检验结束时间
          // On rejection the whole quantity counts as failed.
          current.FailQty = current.Qty;//不良量           
          current.PersistenceStatus = PersistenceStatus.Modified;
          // Each child receives the same rejection, with the master's reason and memo copied onto
          // it.
          if (current.IqcChildBillList.Count > 0) {
            current.IqcChildBillList.ForEach(a => {
              a.InspectDateBegin = repository.GetDbTime();//检验开始时间-服务器时间
              a.InspectionStatus = InspectionStatus.Done;//检验状态-已完成
              a.InspectionResult = InspectionResult.Reject;//检验结果-判退          
              a.InspectorId = AppRuntime.IdentityId;//检验员id
              a.InspectDateEnd = repository.GetDbTime();//检验结束时间
              a.FailQty = a.Qty;//不良量  
              a.RejectedReason = current.RejectedReason;//判退原因
              a.Memo = current.Memo;//备注
              a.PersistenceStatus = PersistenceStatus.Modified;
            });
          }


          #endregion

          // After the save, the return event runs only if the master or at least one child carries
          // a ReceiveRecordId.
          RepositoryFactory.Save(current);


          //判退主单、合并行直接执行回传事件接口
          if (current.ReceiveRecordId.HasValue || (current.IqcChildBillList.Count > 0 && current.IqcChildBillList.Any(p => p.ReceiveRecordId.HasValue))) {
            //执行单据回传的事件方法
            ((IServiceResolver)AppRuntime.Service).Resolve<IqcEvents.IqcBillEventsController>().SubmitMethod(current);
          }

          // The audit record is added after the save and any return event, inside the same
          // transaction.
          AddRejectFailedListAuditRecord(current);

          //为确保打印数据和SMT修改数据的一致性  有些数据需要重新获取
          PrepareDataForReport(current);

          // Completing only here means a failure in the save, the event, the audit or the report
          // preparation leaves nothing committed.
          transaction.Complete();
        }
        catch (Exception ex) {
          // A validation failure from the later steps resets the in-memory status that was set to
          // Done above, so the caller's object is not left looking submitted. The exception is
          // still rethrown.
          if (ex.GetBaseException() is ValidationException) {
            current.InspectionStatus = InspectionStatus.NotInspection;
          }
          throw;
        }
      }
    }

    /// <summary>
    /// 获取待检数据ViewModel集合用于仪表展示
    /// </summary>
    /// <returns></returns>
    public virtual List<InspDataViewModel> GetInspDataViewModels(List<double> groupIdList) {
      // Selects bills with status value 0, created since local midnight today, that are not
      // children of a master. An item linked to several self-created categories yields one row per
      // category.
      var entityQuery = Query<IqcBill>().Where(p => p.InspectionStatus == 0 && p.CreateDate >= DateTime.Now.Date && p.MasterBillId==null)
          .Join<ItemCategoryRelation>((x, y) => x.ItemId == y.ItemId && y.Type == ItemCategoryRelationType.SelfCreated)
          .OrderBy(p => p.CreateDate);

      //查询IQC待检数据
      var modelPageData = entityQuery.Select<ItemCategoryRelation>((x, y) => new {
        CategoryId = y.ItemCategoryId,
        CategoryName = y.ItemCategory.Name,
        BillId = x.Id,
        AsnNo = x.AsnNo,
        ItemCode = x.Item.Code,
        ItemName = x.Item.Name,
        Qty = x.Qty,
        CreateDate = x.CreateDate
      }).ToList<InspDataViewModel>();
      var categoryIdList = modelPageData.Select(q => q.CategoryId).ToList<double>();

      //查询检验分组下所有物料品类
      var query1 = Query<InspectGroupItemCategory>();
      var query2 = query1.Join<InspectionGroup>((r, g) => r.InspectionGroupId == g.Id && g.InspectionType == InspectionType.IQC);
      // Each filter is added only when its list is non-empty. With no waiting bills there is no
      // category filter, so every IQC group link is loaded.
      if (categoryIdList.Count > 0) {
        query2.Where(ExpressionEx.CreateContainsExpression<InspectGroupItemCategory>(categoryIdList, "x", "ItemCategoryId"));
      }
      if (groupIdList != null && groupIdList.Count > 0) {
        query2.Where(ExpressionEx.CreateContainsExpression<InspectGroupItemCategory>(groupIdList, "x", "InspectionGroupId"));
      }
      // The links are grouped by item category. If no category maps to a group, an empty list is
      // returned.
      var inspectGroupItemCategories = query2.ToList().GroupBy(p => p.ItemCategoryId);
      if (inspectGroupItemCategories == null || inspectGroupItemCategories.Count() <= 0) {
        return new List<InspDataViewModel>();
      }
      foreach (var model in modelPageData) {
        var modelItem = inspectGroupItemCategories.FirstOrDefault(p => p.Key == model.CategoryId);
        if (modelItem == null) {
          continue;
        }
        // A category's group names are joined with ";". Rows whose category has no group keep an
        // empty InspGroup and are dropped on return.
        var inspGroup = string.Join(";",modelItem.Select(p => p.InspectionGroup.Name));
        model.InspGroup = inspGroup;
      }
      return modelPageData.Where(p => p.InspGroup.IsNotEmpty()).ToList();
    }

    /// <summary>
    /// 查询IQC待检数据中物料品类关联的检验分组
    /// </summary>
    /// <returns></returns>
    public virtual List<InspectionGroup> GetInspGroups() {
      // Unlike the dashboard query, this one does not exclude child bills of a merge.
      var entityQuery = Query<IqcBill>().Where(p => p.InspectionStatus == 0 && p.CreateDate >= DateTime.Now.Date)
          .Join<ItemCategoryRelation>((x, y) => x.ItemId == y.ItemId && y.Type == ItemCategoryRelationType.SelfCreated)
          .OrderBy(p => p.CreateDate);

      //查询IQC待检数据中的物料品类
      var categoryIdList = entityQuery.Select<ItemCategoryRelation>((x, y) => y.ItemCategoryId).ToList<double>();

      //循环查询每1000个物料品类对应的检验分组
      var joinGroupItemCategoryLs = new List<InspectGroupItemCategory>();
      // Category ids are queried in batches of 1000, so 2500 ids give Ceiling(2.5) = 3 batches of
      // 1000, 1000 and 500. With no ids, no query runs and an empty list is returned.
      var length = Math.Ceiling(categoryIdList.Count / 1000.0M);
      for (int i = 0; i < length; i++) {
        var query1 = Query<InspectGroupItemCategory>();
        var query2 = query1.Join<InspectionGroup>((r, g) => r.InspectionGroupId == g.Id && g.InspectionType == InspectionType.IQC);
        var ls = categoryIdList.Skip(i * 1000).Take(1000).ToList();
        if (ls.Count > 0) {
          query2.Where(ExpressionEx.CreateContainsExpression<InspectGroupItemCategory>(ls, "x", "ItemCategoryId"));
        }
        var ls2 = query2.ToList();
        joinGroupItemCategoryLs.AddRange(ls2);
      }

      //同一个检验分组下的物料品类合并，最终返回的结果集中一个检验分组集合中只有一个品类
      var lstGroup = new List<InspectionGroup>();
      // One entry is added per InspectionGroupId, taken from the navigation property of that
      // group's first link.
      foreach (var item in joinGroupItemCategoryLs.GroupBy(p => p.InspectionGroupId)) {
        lstGroup.Add(item.FirstOrDefault()?.InspectionGroup);
      }
      return lstGroup;
    }

    /// <summary>
    /// 根据ID获取IQCBill
    /// </summary>
    /// <param name="billId"></param>
    public virtual IqcBill GetIqcBillById(double billId) {
      // View properties are loaded eagerly with the bill.
      var result = RF.GetById<IqcBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
      // A bill with an item or category standard is returned unchanged once inspected; while it is
      // still not inspected, ClearValue runs on it first.
      if (result.ItemStandardId.HasValue || result.CategoryStandardId.HasValue) {
        if (result.InspectionStatus != InspectionStatus.NotInspection) {
          return result;
        }
        ClearValue(result);
      }
      return result;
    }

    /// <summary>
    /// 根据编码获取
    /// </summary>
    /// <param name="billNo"></param>
    public virtual IqcBill GetIqcBillByNo(string billNo) {
      // Returns the first bill with this number, or null if none matches.
      var result = Query<IqcBill>().Where(p => p.No == billNo).FirstOrDefault();
      return result;
    }


    /// <summary>
    /// 根据ID检验单检验明细
    /// </summary>
    /// <param name="detailId"></param>
    /// <returns></returns>
    public virtual IqcBillDetail GetIqcBillDtlById(double detailId) {
      // Returns null when no detail has this id.
      return Query<IqcBillDetail>().Where(p => p.Id == detailId).FirstOrDefault();
    }
  }
}
