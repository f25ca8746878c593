/*
 * Validates fitting-change rows, builds change details, install records and ledger history
 * entries, and saves them together in one transaction. The rest of the file is read and query
 * helpers for the fitting ledger, install records, ERP stock, consolidated BOM entries and repair
 * bills, plus an API that adds to a fitting's use count. The change helpers do not save anything
 * themselves. DisableChangeDetail, CreateFittingRecord and CreateFittingChangeRecord add entities
 * to EntityLists or build new ones, and SaveFittingChangeRelateInfo persists those lists in one
 * pass. Lookups in the change path go through caller-built dictionaries keyed by account/unit or
 * fitting number/item, so missing keys turn into ValidationExceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Changes.ViewModels;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.EMS.Fittings.Stocks;
using CYVIVO.Resources.Employees;
using CYVIVO.Core;
namespace CYVIVO.EMS.Fittings
{
    /// <summary>
    /// 配件管理
    /// </summary>
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// 验证配件更换信息
        /// </summary>
        /// <param name="changeDetailVMs"></param>
        private void ValidateChangeDetails(List<FittingChangeDetailViewModel> changeDetailVMs)
        {
            // An empty list is rejected before any other check. The checks below run in order, so
            // the first rule that fails decides which message the user sees.
            if (!changeDetailVMs.Any())
                throw new ValidationException("没有更换明细不需要保存！".L10N());
            // Only rows that carry a fitting number are checked for duplicates, so several
            // non-serial rows for the same item pass. Rows are grouped by item and number. For
            // example, two rows with ItemId 5 and FittingNo "A1" give a count of 2 and throw.
            // Numbers are not trimmed here, so "A1" and "A1 " count as different.
            changeDetailVMs.Where(p => !p.FittingNo.IsNullOrEmpty()).GroupBy(q => new { q.ItemId, q.FittingNo }).ToDictionary(p => p.Key, p => p.Count()).ForEach(p =>
            {
                if (p.Value > 1)
                    throw new ValidationException("新物料/序列号不能重复，请重新操作！".L10N());
            });
            if (changeDetailVMs.Any(p => p.Reason.IsNullOrEmpty()))
                throw new ValidationException("更换原因不能为空，请重新操作！".L10N());
            // A use time of zero or a negative use time is rejected.
            if (changeDetailVMs.Any(p => p.UseTime <= 0))
                throw new ValidationException("更换用时必须大于0，请重新操作！".L10N());
            // A row fails if its unit reference is null, even when EquipUnitId holds a value.
            if (changeDetailVMs.Any(p => p.EquipUnit == null))
                throw new ValidationException("[单元]必须选择，请重新操作！".L10N());
        }


        /// <summary>
        /// 禁用源实体安装记录
        /// </summary>
        /// <param name="fittingMangeList"></param>
        /// <param name="fittingRecordList"></param>
        /// <param name="changeRecordList"></param>
        /// <param name="fittingChange"></param>
        /// <param name="changeDetailVM"></param>
        /// <param name="dicOldChangeRecords"></param>
        /// <param name="dicAccountUnits"></param>
        /// <param name="dicOldFittingNoItems"></param>
        private FittingChangeDetail DisableChangeDetail(EntityList<Manages.FittingManage> fittingMangeList,
            EntityList<FittingRecord> fittingRecordList, EntityList<FittingChangeRecord> changeRecordList, FittingChange fittingChange,
            FittingChangeDetailViewModel changeDetailVM, Dictionary<double, FittingChangeRecord> dicOldChangeRecords,
            Dictionary<DicAccountUnitKey, FittingChangeRecord> dicAccountUnits,
            Dictionary<DicFittingNoItemKey, FittingManage> dicOldFittingNoItems)
        {
            // A dismantle always counts as one piece, whatever Qty the view model carries.
            int qty = 1;
            FittingChangeRecord oldChangeRecord = null;
            // The install record to dismantle is found by the pair of equipment account and unit.
            // If no install record exists for that pair, there is nothing to remove and a
            // ValidationException is thrown.
            var keyAccounUnit = new DicAccountUnitKey { EquipAccountId = changeDetailVM.EquipAccountId, EquipUnitId = changeDetailVM.EquipUnitId };
            if (dicAccountUnits.ContainsKey(keyAccounUnit)) oldChangeRecord = dicAccountUnits[keyAccounUnit];
            else throw new ValidationException("没有对应安装记录,不需要拆卸，请重新操作！".L10N());

            Manages.FittingManage fittingManage = null;
            FittingChangeRecord fittingChangeRecord;
            // The boolean result is not checked. If the id is absent, fittingChangeRecord stays
            // null and reading ItemId on the next line throws a NullReferenceException instead of
            // a ValidationException.
            dicOldChangeRecords.TryGetValue(changeDetailVM.FittingChangeRecordId, out fittingChangeRecord);
            // The key pairs the old fitting number, untrimmed, with the item id taken from the
            // looked-up change record, not from the view model's ItemId.
            var keyItem = new DicFittingNoItemKey { FittingNo = changeDetailVM.OldFittingNo, ItemId = fittingChangeRecord.ItemId };
            if (dicOldFittingNoItems.ContainsKey(keyItem)) fittingManage = dicOldFittingNoItems[keyItem];
            else throw new ValidationException("配件清单不存在符合条件的序列号，请重新操作！".L10N());
            // Both record-id fields point to the same install record, the one found by account and
            // unit. This detail is created Enabled, unlike the Disabled rows built by
            // CreateFittingChangeDetail.
            var toAdd = new FittingChangeDetail
            {
                Reason = changeDetailVM.Reason,
                UseTime = changeDetailVM.UseTime,
                Qty = qty,
                State = State.Enable,
                FittingChangeId = fittingChange.Id,
                OldFittingChangeRecordId = oldChangeRecord.Id,
                FittingChangeRecordId = oldChangeRecord.Id,
            }; //拆卸明细
            // Several rows can resolve to the same account and unit. This check adds the shared
            // install record to the save list only once.
            if (!changeRecordList.Contains(oldChangeRecord))
            {
                changeRecordList.Add(oldChangeRecord);
            }
            // The ledger entry is marked Dismantled and queued for saving. There is no duplicate
            // check here, unlike the install record above.
            fittingManage.FittingState = FittingState.Dismantled;
            fittingMangeList.Add(fittingManage);
            //拆卸
            CreateFittingRecord(fittingManage, changeDetailVM, true, fittingRecordList);
            return toAdd;
        }


        /// <summary>
        /// 保存刀具更换关联信息
        /// </summary>
        /// <param name="fittingChange"></param>
        /// <param name="changeDetailList"></param>
        /// <param name="changeRecordList"></param>
        /// <param name="fittingManages"></param>
        /// <param name="fittingRecordList"></param>
        private void SaveFittingChangeRelateInfo(FittingChange fittingChange, EntityList<FittingChangeDetail> changeDetailList,
            EntityList<FittingChangeRecord> changeRecordList, EntityList<Manages.FittingManage> fittingManages,
             EntityList<FittingRecord> fittingRecordList)
        {
            // All five saves share one transaction on the "EMS" database. If any save throws,
            // Complete is never reached and the scope is disposed uncommitted. Install records are
            // saved first, then the bill, its details, the ledger entries and the history entries.
            using (var transaction = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(changeRecordList);
                RepositoryFactory.Save(fittingChange);
                RepositoryFactory.Save(changeDetailList);
                RepositoryFactory.Save(fittingManages);
                RepositoryFactory.Save(fittingRecordList);
                // Complete must stay the last call inside the using block, after every save has
                // succeeded.
                transaction.Complete();
            }
        }


        /// <summary>
        /// 创建配件更换明细
        /// </summary>
        /// <param name="fittingChange"></param>
        /// <param name="changeDetailVM"></param>
        /// <returns></returns>
        private FittingChangeDetail CreateFittingChangeDetail(FittingChange fittingChange, FittingChangeDetailViewModel changeDetailVM)
        {
            //锁定
            return new FittingChangeDetail
            {
                State = State.Disable,
                Reason = changeDetailVM.Reason,
                UseTime = changeDetailVM.UseTime,
                FittingChangeId = fittingChange.Id,
                UnitId = changeDetailVM.EquipUnitId,
                ItemId = changeDetailVM.ItemId,
            };
        }


        /// <summary>
        /// 设置配件更换
        /// </summary>
        /// <param name="fittingChange"></param>
        private void SetFittingChange(FittingChange fittingChange)
        {
            // The database copy decides the persistence status. If no bill with this id exists,
            // the bill is inserted; otherwise it is updated.
            var entityFettingChange = RF.GetById<FittingChange>(fittingChange.Id);
            // If the account id does not resolve, equipAccount is null and the WorkShopId check
            // below throws.
            var equipAccount = RF.GetById<EquipAccount>(fittingChange.EquipAccountId);
            if (entityFettingChange == null)
                fittingChange.PersistenceStatus = PersistenceStatus.New;
            else
                fittingChange.PersistenceStatus = PersistenceStatus.Modified;

            // Each call sets the bill to Submitted with source Check, overwriting whatever the
            // caller had set.
            fittingChange.BillState = FittingChangeBillState.Submitted;
            // The using department and process are copied only when the account has them.
            // Otherwise the bill keeps its existing values.
            if (equipAccount.WorkShopId.HasValue)
                fittingChange.EquipUseDeptId = equipAccount.WorkShopId.Value;
            if (equipAccount.ProcessId.HasValue)
                fittingChange.ProcessId = equipAccount.ProcessId.Value;
            fittingChange.ChangeFrom = ChangeFrom.Check;

        }


        /// <summary>
        /// 创建配件更换记录
        /// </summary>
        /// <param name="changeDetailVM"></param>
        /// <returns></returns>
        private FittingChangeRecord CreateFittingChangeRecord(FittingChangeDetailViewModel changeDetailVM)
        {
            // The new fitting number is trimmed here, but not in the dictionary keys used
            // elsewhere. InstallTime comes from the database clock and RemoveTime is left unset,
            // so GetUnTeardownFittingChangeRecord treats the record as still installed.
            var changeRecord = new FittingChangeRecord
            {
                EquipAccountId = changeDetailVM.EquipAccountId,
                ItemId = changeDetailVM.ItemId,
                FittingNo = changeDetailVM.FittingNo.Trim(),
                UnitId = changeDetailVM.EquipUnitId,
                InstallTime = RepositoryFactory.Find<FittingChangeRecord>().GetDbTime()
            };
            // The id is assigned before saving, so other entities built in the same operation can
            // reference this record.
            changeRecord.GenerateId();
            return changeRecord;
        }

        /// <summary>
        /// 验证更换配件信息【不启用序列号管理】
        /// </summary>
        /// <param name="changeDetailVM"></param>
        private void ValidateChangeDetailOfNoNumber(FittingChangeDetailViewModel changeDetailVM)
        {
            // Rule for items without serial-number management: an item must be chosen, the number
            // must be blank after trimming, and the quantity must be positive. A null FittingNo
            // throws at Trim.
            if (changeDetailVM.ItemId <= 0)
                throw new ValidationException("配件更换[新物料]必须选择，请重新操作！".L10N());
            if (changeDetailVM.FittingNo.Trim().IsNotEmpty())
                throw new ValidationException("配件更换为[不启用序列号管理]时，[序列号]不需要填写，请重新操作！".L10N());
            if (changeDetailVM.Qty <= 0)
                throw new ValidationException("配件更换为[不启用序列号管理]时,数量必须大于0，请重新操作！".L10N());
        }

        /// <summary>
        /// 验证更换配件信息【启用序列号管理】
        /// </summary>
        /// <param name="changeDetailVM"></param>
        /// <param name="dicFittingNoItems"></param>
        /// <returns></returns>
        private Manages.FittingManage ValidateChangeDetailOfNumber(FittingChangeDetailViewModel changeDetailVM, Dictionary<DicFittingNoItemKey, Manages.FittingManage> dicFittingNoItems)
        {
            // Rule for serial-managed items: an item must be chosen and a new number entered, and
            // it must differ from the old number after both are trimmed. A null OldFittingNo
            // throws at Trim.
            if (changeDetailVM.ItemId <= 0)
                throw new ValidationException("配件更换[新物料]必须选择，请重新操作！".L10N());
            if (changeDetailVM.FittingNo.Trim().IsNullOrEmpty())
                throw new ValidationException("配件更换[序列号]必须填写，请重新操作！".L10N());
            if (changeDetailVM.FittingNo.Trim() == changeDetailVM.OldFittingNo.Trim())
                throw new ValidationException("不能更换相同的[序列号]，请重新操作！".L10N());
            Manages.FittingManage fittingManage = null;
            // The lookup key uses the untrimmed new number. "A1 " passes the checks above but is
            // looked up as "A1 ".
            var key = new DicFittingNoItemKey { FittingNo = changeDetailVM.FittingNo, ItemId = changeDetailVM.ItemId, };
            // The method either returns an existing ledger entry or throws, so callers never
            // receive null.
            if (dicFittingNoItems.ContainsKey(key)) fittingManage = dicFittingNoItems[key];
            else throw new ValidationException("请填写正确的[新序列号]！".L10N());
            return fittingManage;
        }

        /// <summary>
        /// 创建配件履历
        /// </summary>
        /// <param name="fittingManage"></param>
        /// <param name="changeDetailVM"></param>
        /// <param name="isOld"></param>
        /// <param name="fittingRecordList"></param>
        private void CreateFittingRecord(Manages.FittingManage fittingManage, FittingChangeDetailViewModel changeDetailVM, bool isOld, EntityList<FittingRecord> fittingRecordList)
        {
            //配件台账履历
            var record = fittingRecordList.FirstOrDefault(w => w.FittingManageId == fittingManage.Id);
            // Only one history entry is kept per fitting in the list. A later call for the same
            // fitting does nothing, even when isOld differs.
            if (record == null)
            {
                record = new FittingRecord
                {
                    UnitId = changeDetailVM.EquipUnitId,
                    EquipAccountId = changeDetailVM.EquipAccountId,
                    FittingManageId = fittingManage.Id,
                };
                if (isOld)
                    record.ActionStep = "拆卸（原刀）"; //更换刀具：台账履历动作步骤填写[拆卸（原刀）]
                else
                    record.ActionStep = "安装（新刀）"; //更换刀具：台账履历动作步骤填写[安装（新刀）]
                // The action time comes from the database clock, not the local machine clock.
                record.ActionTime = RepositoryFactory.Find<FittingRecord>().GetDbTime();
                fittingRecordList.Add(record);
            }
        }

        /// <summary>
        /// 获取刀具台账信息
        /// </summary>
        /// <param name="fittingNo"></param>
        /// <returns></returns>
        public virtual FittingManage GetFittingManage(string fittingNo)
        {
            // Returns the first entry with this number, whatever its item or state, with view
            // properties loaded. Returns null if none matches.
            return Query<FittingManage>().Where(p => p.FittingNo == fittingNo)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据刀具编码，物料id，获取刀具台账信息
        /// </summary>
        /// <param name="fittingNo">刀具编码</param>
        /// <param name="itemId">物料id</param>
        public virtual FittingManage GetFittingManage(string fittingNo, double itemId)
        {
            // Only entries in Normal or Dismantled state match, so fittings in any other state are
            // ignored.
            return Query<FittingManage>().Where(
                p =>
                    p.FittingNo == fittingNo && p.ItemId == itemId &&
                    (p.FittingState == FittingState.Normal || p.FittingState == FittingState.Dismantled)).FirstOrDefault();
        }

        /// <summary>
        /// 根据刀具ids获取刀具台账集合
        /// </summary>
        /// <param name="fittingIds"></param>
        /// <returns></returns>
        public virtual EntityList<FittingManage> GetFittingManages(double[] fittingIds)
        {
            // The id array becomes an IN-style filter, and view properties are eager-loaded.
            return Query<FittingManage>().Where(p => fittingIds.Contains(p.Id))
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据刀具编号集合获取刀具台账集合
        /// </summary>
        /// <param name="fittingNos"></param>
        /// <returns></returns>
        public virtual EntityList<FittingManage> GetFittingManages(List<string> fittingNos)
        {
            return Query<FittingManage>().Where(p => fittingNos.Contains(p.FittingNo)).ToList();
        }


        /// <summary>
        /// 获取报废处理列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<FittingManage> GetWaitScrapOrDismantledList()
        {
            // Scrap handling lists both fittings waiting for scrap and dismantled ones, with the
            // purchase supplier, repair supplier, item and department loaded.
            return Query<FittingManage>().Where(p => p.FittingState == FittingState.WaitScrap || p.FittingState == FittingState.Dismantled)
                .ToList(options: new EagerLoadOptions().LoadWith(FittingManage.BuySupplierProperty)
                    .LoadWith(FittingManage.RepairSupplierProperty).LoadWith(FittingManage.ItemProperty).LoadWith(FittingManage.DepartmentProperty));
        }


        /// <summary>
        /// 判断是否存在刀具
        /// </summary>
        /// <param name="fittingNo"></param>
        /// <returns></returns>
        public virtual bool IsExistFittingManage(string fittingNo)
        {
            // Checks every state, so a fitting that is in any state at all still counts as
            // existing.
            return Query<FittingManage>().Where(p => p.FittingNo == fittingNo).Count() > 0;

        }


        /// <summary>
        /// 获取刀具履历
        /// </summary>
        /// <param name="fittingManageId">刀具台账ID</param>
        /// <param name="orderInfo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<FittingRecord> GetKnifeActionLogByList(double fittingManageId, IList<OrderInfo> orderInfo, PagingInfo pagingInfo)
        {
            var query = Query<FittingRecord>().Where(w => w.FittingManageId == fittingManageId);
            // The caller's sort order is applied before paging, so each page follows that order.
            return query.OrderBy(orderInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取刀具库存
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ErpFittingStock> GetErpFittingStocks(ErpFittingStockCriteria criteria)
        {
            // Each criterion is skipped when unset: an ItemId of 0 or less, an empty ItemName, or
            // a blank SubinventoryDesc. Name and subinventory filters use substring matching.
            var query = Query<ErpFittingStock>();
            if (criteria.ItemId > 0)
                query.Where(w => w.ItemId == criteria.ItemId);
            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (!string.IsNullOrWhiteSpace(criteria.SubinventoryDesc))
                query.Where(w => w.SubinventoryDesc.Contains(criteria.SubinventoryDesc));
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 整合刀具BOM信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual FittingDetail GetFittingDetailByCode(string code)
        {
            // Returns the first consolidated BOM entry with this exact code, or null.
            return Query<FittingDetail>().Where(w => w.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 根据刀具编号获取未拆卸的安装记录
        /// </summary>
        /// <param name="fittingNo"></param>
        /// <returns></returns>
        public virtual FittingChangeRecord GetUnTeardownFittingChangeRecord(string fittingNo)
        {
            // A record is open when it has an install time but no remove time. Only the first open
            // record for the number is returned.
            return Query<FittingChangeRecord>().Where(p => p.FittingNo == fittingNo && p.InstallTime != null && p.RemoveTime == null).FirstOrDefault();
        }

        /// <summary>
        /// 根据id获取刀具安装记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<FittingChangeRecord> GetFittingChangeRecords(List<double> ids)
        {
            return Query<FittingChangeRecord>().Where(p => ids.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 整合刀具BOM数据保存
        /// </summary>
        /// <param name="fittingDetail"></param>
        public virtual void SaveFittingDetail(FittingDetail fittingDetail)
        {
            // Saved on its own, without the EMS transaction scope used for change bills.
            RepositoryFactory.Save(fittingDetail);
        }

        /// <summary>
        /// 累加刀具走刀次数
        /// </summary>
        /// <param name="KnifeNo">刀具编码</param>
        /// <param name="AddTimes">走刀次数</param>
        [ApiService("累计刀具使用次数")]
        public virtual void DoCountFittingUseTimesApi([ApiParameter("刀具编码")] string KnifeNo, [ApiParameter("累加走刀次数")] int AddTimes)
        {
            // Matches by number alone across all states, taking the first match.
            var Knifeobj = Query<Manages.FittingManage>().Where(o => o.FittingNo == KnifeNo).FirstOrDefault();
            if (Knifeobj == null)
                throw new ValidationException("刀具编码[{0}]不存在".L10nFormat(KnifeNo));
            // The absolute value is added, so negative input still increases the count. For
            // example, UseTimes 10 with AddTimes -3 becomes 13. Math.Abs throws OverflowException
            // for int.MinValue.
            Knifeobj.UseTimes += Math.Abs(AddTimes);
            RepositoryFactory.Save(Knifeobj);
        }


        /// <summary>
        /// 查询刀具维修信息
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<FittingRepair> QueryKnifeRepair(FittingRepairCriteria criteria)
        {
            var query = Query<FittingRepair>();
            if (criteria.SupplierId.HasValue)
                query.Where(w => w.SupplierId == criteria.SupplierId);
            if (criteria.DeptId.HasValue)
                query.Where(w => w.ApplyDeptId == criteria.DeptId);
            if (!string.IsNullOrEmpty(criteria.ApplyBy))
                query.Where(w => w.ApplyBy.Name.Contains(criteria.ApplyBy));
            // Both sides are cast to nullable int so the enum values are compared as numbers.
            if (criteria.BillState.HasValue)
                query.Where(w => (int?)w.BillState == (int?)criteria.BillState);
            // The date bounds are inclusive at both ends, and each bound is applied only when it
            // is set.
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);
            return
                query.OrderBy(criteria.OrderInfoList)
                    .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取刀具维修单信息【产品明细】
        /// </summary>
        /// <param name="repairNo"></param>
        /// <returns></returns>
        public virtual FittingRepair GetFittingRepair(string repairNo)
        {
            return Query<FittingRepair>().Where(p => p.No == repairNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取刀具维修信息
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public virtual FittingRepair GetFittingRepair(double employeeId)
        {
            // The number generator and the employee are obtained through the service container.
            // The returned repair bill is new and unsaved, holding only its number and applicant.
            var fittingRepairNo = AppRuntime.Service.Resolve<FittingController>().GetFittingRepairNo();
            var employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(employeeId);
            return new FittingRepair
            {
                No = fittingRepairNo,
                ApplyBy = employee
            };
        }
    }
}
