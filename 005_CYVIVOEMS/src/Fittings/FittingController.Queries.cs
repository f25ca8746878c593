/*
 * Read-only lookups over fitting change bills, the fitting list, scrap bills, repair sequences and
 * install records. The three criteria methods start a query, add a filter only for each criteria
 * field that is set, then order by the criteria's order list and page with its paging info while
 * loading view properties. Filters are added by calling Where without using its return value, so
 * they rely on the query applying them in place. GetOldFittingChangeRecords chains
 * GetFittingChangeDetailList into GetFittingChangeRecords to reach the install records that a
 * bill's details replaced.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.EMS.Fittings.Scraps;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.EMS.Fittings
{
    /// <summary>
    /// 配件的查询：更换单、配件清单、报废单、返修次数
    /// </summary>
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// 按查询条件取配件更换单
        /// </summary>
        public virtual EntityList<FittingChange> GetFittingChanges(FittingChangeCriteria criteria)
        {
            var query = Query<FittingChange>();
            // A null, zero or negative id adds no filter, so 0 works as "all".
            if (criteria.EquipUseDeptId != null && criteria.EquipUseDeptId > 0)
                query.Where(w => w.EquipUseDeptId == criteria.EquipUseDeptId);
            if (criteria.ProcessId != null && criteria.ProcessId > 0)
                query.Where(w => w.ProcessId == criteria.ProcessId);
            // EquipCode is a substring match against either the equipment account's code or its
            // name.
            if (!criteria.EquipCode.IsNullOrEmpty())
                query.Where(w => w.EquipAccount.Code.Contains(criteria.EquipCode) || w.EquipAccount.Name.Contains(criteria.EquipCode));
            // The begin and end bounds are added separately and are both inclusive, so a range
            // open on either side still filters.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);
            // Done in two steps: change details whose FittingNo exactly equals the given number
            // are loaded and reduced to distinct bill ids in memory, then bills are kept only if
            // their id is in that list. When no detail matches, the list is empty and no bill
            // matches.
            if (!criteria.NewFittingNo.IsNullOrEmpty())
            {
                // 明细中装上了该序列号配件的更换单
                var changeIds = Query<FittingChangeDetail>().Where(p => p.FittingNo == criteria.NewFittingNo).ToList()
                    .Select(p => p.FittingChangeId).Distinct().ToList();
                query.Where(w => changeIds.Contains(w.Id));
            }
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件取配件清单
        /// </summary>
        public virtual EntityList<FittingManage> QueryFittingList(FittingManageCriteria criteria)
        {
            var query = Query<FittingManage>();
            // Description and serial number are substring matches. State, item, department and
            // suppliers are exact matches.
            if (!criteria.ItemDescription.IsNullOrEmpty())
                query.Where(w => w.Item.Description.Contains(criteria.ItemDescription));
            if (!criteria.FittingNo.IsNullOrEmpty())
                query.Where(w => w.FittingNo.Contains(criteria.FittingNo));
            if (criteria.FittingState.HasValue)
                query.Where(w => w.FittingState == criteria.FittingState);
            if (criteria.ItemId.HasValue)
                query.Where(w => w.ItemId == criteria.ItemId);
            // OrganizationId is compared with the fitting's DepartmentId.
            if (criteria.OrganizationId.HasValue)
                query.Where(w => w.DepartmentId == criteria.OrganizationId);
            if (criteria.BuySupplierId.HasValue)
                query.Where(w => w.BuySupplierId == criteria.BuySupplierId);
            if (criteria.RepairSupplierId.HasValue)
                query.Where(w => w.RepairSupplierId == criteria.RepairSupplierId);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件取配件报废单
        /// </summary>
        public virtual EntityList<FittingScrap> QueryFittingScrapData(FittingScrapCriteria criteria)
        {
            var query = Query<FittingScrap>();
            if (criteria.FittingScrapType.HasValue)
                query.Where(w => w.FittingScrapType == criteria.FittingScrapType);
            if (criteria.DepartmentId.HasValue)
                query.Where(w => w.DepartmentId == criteria.DepartmentId);
            // Both sides are cast to nullable int, so the enum values are compared by their
            // numbers.
            if (criteria.BillState.HasValue)
                query.Where(w => (int?)w.BillState == (int?)criteria.BillState);
            if (!criteria.EmployeeName.IsNullOrEmpty())
                query.Where(w => w.Employee.Name.Contains(criteria.EmployeeName));
            if (!criteria.OAFlowNO.IsNullOrEmpty())
                query.Where(w => w.OAFlowNo.Contains(criteria.OAFlowNO));
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);
            // Unlike the other filters, this one is always applied, so results are split by the
            // caller's IsStartFlow value even when it is left at its default.
            query.Where(w => w.IsStartFlow == criteria.IsStartFlow);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 更换单明细所替换掉的（旧配件的）安装记录
        /// </summary>
        public virtual EntityList<FittingChangeRecord> GetOldFittingChangeRecords(List<double> changeIds)
        {
            // Details with no OldFittingChangeRecordId are skipped, and Distinct makes a record
            // shared by several details load once.
            var oldRecordIds = GetFittingChangeDetailList(changeIds)
                .Where(p => p.OldFittingChangeRecordId != null)
                .Select(p => p.OldFittingChangeRecordId.Value).Distinct().ToList();
            return GetFittingChangeRecords(oldRecordIds);
        }

        /// <summary>
        /// 按配件序列号取返修记录
        /// </summary>
        public virtual EntityList<FittingRepairSeq> GetRepairSeqList(List<string> fittingNos)
        {
            // Matches through the related fitting's serial number; the null paging argument asks
            // for the list without paging.
            return Query<FittingRepairSeq>().Where(p => fittingNos.Contains(p.FittingManage.FittingNo))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 配件的返修（刃磨）次数
        /// </summary>
        public virtual int GetGrindingCount(string fittingNo)
        {
            // Counts repair sequence rows for the serial number, whatever the fitting's item:
            // three rows give 3.
            return Query<FittingRepairSeq>().Where(p => p.FittingManage.FittingNo == fittingNo).Count();
        }

        /// <summary>
        /// 设备部位上装着的（未拆除的）指定配件的安装记录，最新的在前
        /// </summary>
        public virtual EntityList<FittingChangeRecord> GetFittingChangeRecord(string fittingNo, string itemCode, double unitId, double accountId, PagingInfo pagingInfo)
        {
            // Only open installs, where RemoveTime is null, on the given equipment account and
            // unit are considered.
            var query = Query<FittingChangeRecord>().Where(p => p.EquipAccountId == accountId && p.UnitId == unitId && p.RemoveTime == null);
            if (!fittingNo.IsNullOrEmpty())
            {
                // The serial number is trimmed before the exact match, so " A1" finds "A1".
                // itemCode is matched exactly without trimming.
                var no = fittingNo.Trim();
                query.Where(p => p.FittingNo == no);
            }
            if (!itemCode.IsNullOrEmpty())
                query.Where(p => p.Item.Code == itemCode);
            // The newest by UpdateDate comes first, and only Item is eagerly loaded.
            return query.OrderByDescending(p => p.UpdateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWith(FittingChangeRecord.ItemProperty));
        }
    }
}
