/*
 * Handles fitting change bills. SubmitChangeByBill marks a bill submitted, sets each fitting on it
 * to Using or Dismantled, logs a FittingRecord for each, adds account unit items that do not exist
 * yet, and saves everything in one "EMS" transaction. GetFittingChangeInfo prefills a new bill
 * from the proposer. SaveFittingChangeInfo validates a bill's rows, loads related data into a
 * FittingChangeSimulation, and routes each row down a deleted, serial or non-serial path. Those
 * paths fill four shared lists before one save. Both of these methods return failures as a message
 * instead of throwing.
 */
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Changes.ViewModels;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;

namespace CYVIVO.EMS.Fittings
{    /// <summary>
	/// 领域控制器
	/// </summary>
	public partial class FittingController : DomainController
    {
        /// <summary>
        /// 根据单据提交换件
        /// </summary>
        /// <param name="fittingChangeId"></param>
        /// <returns></returns>
        public virtual bool SubmitChangeByBill(double fittingChangeId)
        {
            var fittingChange = this.GetById<FittingChange>(fittingChangeId);
            // The new state is only persisted when the bill is saved inside the transaction
            // further down.
            fittingChange.BillState = FittingChangeBillState.Submitted;

            EntityList<FittingChangeDetail> fittingChangeDetails = GetFittingChangeDetails(fittingChangeId, null, null);

            // GroupBy yields each FittingNo once, so ToDictionary cannot hit a duplicate key.
            // Non-serial details are stored with FittingNo "", so they all fall into the single ""
            // group.
            Dictionary<string, List<FittingChangeDetail>> dicChangeDetails = fittingChangeDetails.GroupBy(p => p.FittingNo).ToDictionary(p => p.Key, p => p.ToList());


            // Duplicates are removed so each fitting number is looked up once in
            // GetFittingManages.
            List<string> fittingNos = fittingChangeDetails.Select(p => p.FittingNo).Distinct().ToList();

            IEnumerable<double?> oldRecordIds = fittingChangeDetails.Where(p => p.FittingChangeRecordId != null).Select(p => p.FittingChangeRecordId).Distinct();
            // Nulls are filtered first. Cast<double> then works because a non-null double? boxes
            // as a plain double; for example {3, null, 3} becomes [3].
            List<double> fittingChangeRecordIdList = oldRecordIds.Cast<double>().ToList();

            //新安装的
            EntityList<FittingChangeRecord> changeRecordList = GetFittingChangeRecords(fittingChangeRecordIdList);

            // Records that the details replaced are found through the bill id rather than through
            // the detail rows.
            EntityList<FittingChangeRecord> oldChangeRecordList = GetOldFittingChangeRecords(new List<double> {fittingChangeId});

            List<string> oldFittingNos = oldChangeRecordList.Select(p => p.FittingNo).Distinct().ToList();
            // Keyed by FittingNo so the dismantle loop below can find, for each old fitting, the
            // record holding its account and unit.
            Dictionary<string, List<FittingChangeRecord>> dicChangeRecords = oldChangeRecordList.GroupBy(p => p.FittingNo).ToDictionary(p => p.Key, p => p.ToList());


            // Collects both install and dismantle log entries, so both are written with a single
            // Save call.
            EntityList<FittingRecord> logList = new EntityList<FittingRecord>();

            EntityList<FittingManage> fittingManages = GetFittingManages(fittingNos);
            fittingManages.ForEach(e =>
            {
                // Every fetched fitting becomes Using, even one that gets no log entry below.
                e.FittingState = FittingState.Using;
                List<FittingChangeDetail> changeDetails;
                if (dicChangeDetails.TryGetValue(e.FittingNo, out changeDetails))
                {
                    // Groups from GroupBy are never empty, so FirstOrDefault returns a detail
                    // here. Only the first detail's record is logged, giving one install entry per
                    // fitting number even when several details share it.
                    FittingChangeRecord changeRecord = changeDetails.FirstOrDefault().FittingChangeRecord;
                    if (changeRecord != null)
                    {
                        var act = new FittingRecord {UnitId = changeRecord.UnitId, ActionStep = "配件更换(安装)", ActionTime = DateTime.Now, FittingManageId = e.Id, EquipAccountId = changeRecord.EquipAccountId};
                        logList.Add(act);
                    }
                }
            });


            EntityList<FittingManage> oldFittingMangeList = GetFittingManages(oldFittingNos);
            //拆卸的
            oldFittingMangeList.ForEach(e =>
            {
                // Fittings on the replaced records are marked Dismantled, mirroring the install
                // loop above.
                e.FittingState = FittingState.Dismantled;
                List<FittingChangeRecord> oldChangeRecords;
                if (dicChangeRecords.TryGetValue(e.FittingNo, out oldChangeRecords))
                {
                    // Only the first old record per fitting number supplies the account and unit
                    // for the single dismantle entry.
                    FittingChangeRecord oldChangeRecord = oldChangeRecords.FirstOrDefault();
                    if (oldChangeRecord != null)
                    {
                        var act = new FittingRecord {EquipAccountId = oldChangeRecord.EquipAccountId, UnitId = oldChangeRecord.UnitId, ActionStep = "配件更换（拆卸）", ActionTime = DateTime.Now, FittingManageId = e.Id};
                        logList.Add(act);
                    }
                }
            });

            // 进行配件更换时，需要判断内置配件更换，还是未配置更换，如果更换的是内置配件，需要删除配件计划中内置明细
            #region

            EquipController equipController = AppRuntime.Service.Resolve<EquipController>();
            // The existing unit items and units are loaded only for the account on the bill, and
            // the checks below compare against these lists.
            EntityList<CYVIVO.EMS.Equipments.Accounts.EquipAccountUnitItem> accountUnitItems = equipController.GetUnitItemsOfAccountId(fittingChange.EquipAccountId);
            EntityList<CYVIVO.EMS.Equipments.Accounts.EquipAccountUnit> accountUnits = equipController.GetUnitsOfAccounts(new List<double>() { fittingChange.EquipAccountId });

            EntityList<CYVIVO.EMS.Equipments.Accounts.EquipAccountUnitItem> accountUnitItemList = new EntityList<CYVIVO.EMS.Equipments.Accounts.EquipAccountUnitItem>();

            // 临时记录，计划台账中物料不是唯一记录的
            // 一条物料，在一个站点或计划台账中出现两次记录的情况（带序列号的，要区分序列），需要合计，进行提交操作
            var changeGroup = changeRecordList.GroupBy(p => new {
                ItemId = p.ItemId,   // 出库状态基础物料
                AccountId = p.EquipAccountId,   // 台账ID
                UnitId = p.UnitId              // 站点ID
            });

            changeGroup.ForEach(e =>
            {
                // A unit item is created only when that item is not already listed on that unit of
                // that account.
                if (!accountUnitItems.Any(
                    p =>
                        p.ItemId == e.Key.ItemId &&
                        p.Unit.EquipAccountId == e.Key.AccountId &&
                        p.UnitId == e.Key.UnitId))
                {
                    CYVIVO.EMS.Equipments.Accounts.EquipAccountUnitItem accountUnitItem = new CYVIVO.EMS.Equipments.Accounts.EquipAccountUnitItem
                    {
                        ItemId = e.Key.ItemId,
                        Unit = accountUnits.FirstOrDefault(p => p.EquipAccountId == e.Key.AccountId && p.Id == e.Key.UnitId)
                    };
                    accountUnitItemList.Add(accountUnitItem);
                }
            });

            #endregion

            // All saves share this scope. If any save throws, Complete is never reached.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                try
                {
                    // Saved in this order: bill, installed fittings, dismantled fittings, log
                    // entries, then new unit items.
                    RepositoryFactory.Save(fittingChange);
                    RepositoryFactory.Save(fittingManages);
                    RepositoryFactory.Save(oldFittingMangeList);
                    RepositoryFactory.Save(logList);

                    RepositoryFactory.Save(accountUnitItemList);
                }
                catch (Exception ex)
                {
                    // The original exception is replaced by a ValidationException that carries
                    // only its message.
                    throw new ValidationException(ex.Message);
                }
                tran.Complete();
            }
            // Returns true whenever no exception escaped. Every failure surfaces as a throw, not
            // as false.
            return true;
        }

        /// <summary>
        /// 查询配件更换记录
        /// </summary>
        /// <param name="exp">
        /// 表达式
        /// </param>
        /// <returns></returns>
        public virtual EntityList<FittingChangeRecord> GetFittingChangeRecordList(Expression<Func<FittingChangeRecord, bool>> exp)
        {
            IEntityQueryer<FittingChangeRecord> queryer = Query<FittingChangeRecord>();
            // A null expression leaves the query unfiltered, so every change record is returned.
            if (exp != null)
                queryer.Where(exp);
            return queryer.ToList(null, null);
        }

        /// <summary>
        /// 获取配件更换单的基础数据
        /// </summary>
        /// <param name="change">
        /// 配件更换单
        /// </param>
        /// <returns></returns>
        public virtual FittingChangeInfo GetFittingChangeInfo(FittingChange change)
        {
            // errMsg stays empty on success. On any failure data stays unset and errMsg holds the
            // message.
            var info = new FittingChangeInfo();
            info.errMsg = string.Empty;
            try
            {
                FittingChange No = new FittingChange();
                // The bill number comes from a FittingController resolved from the service
                // container, not from this instance.
                string FittingChangeNo = AppRuntime.Service.Resolve<FittingController>().GetFittingChangeNo();

                // Proposer and department are read directly below. A null result there ends in the
                // catch and is reported through errMsg.
                Employee proposer = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(change.ProposerId);

                Enterprise department = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(change.ProposerId);

                No.No = FittingChangeNo;
                No.ProposerId = proposer.Id;
                No.Proposer = proposer;
                No.ProposerCode = proposer.Code;
                No.ProposerName = proposer.Name;
                No.Phone = proposer.Phone;
                No.DepartmentId = department.Id;
                No.Department = department;
                No.OrganizationName = department.Name;
                // Work group and employee type are optional on the employee, so they may be left
                // null.
                No.WorkGroupName = proposer.WorkGroup?.Name;
                No.EmployeeType = proposer.EmployeeType?.ToLabel();
                // The apply time comes from the database clock, not the local machine. The bill is
                // only built here, not saved.
                No.ApplyTime = RepositoryFactory.Find<FittingChange>().GetDbTime();
                info.data = No;
            }
            catch (Exception ex)
            {
                info.errMsg = ex.Message.ToString();
            }
            return info;
        }

        /// <summary>
        /// 保存配件更换单操作
        /// </summary>
        /// <param name="addChangeInfo">
        /// </param>
        /// <returns></returns>
        public virtual string SaveFittingChangeInfo(AddFittingChangeInfo addChangeInfo)
        {
            // An empty return string means the bill was saved. Any exception in the steps below is
            // turned into its message.
            string errMsg = string.Empty;
            // These four lists are passed by reference into the helpers, which append to them.
            // They are then saved together by SaveFittingChangeInfo.
            var fittingMangeList = new EntityList<FittingManage>();
            var fittingRecordList = new EntityList<FittingRecord>();
            var changeRecordList = new EntityList<FittingChangeRecord>();
            var changeDetalList = new EntityList<FittingChangeDetail>();
            try
            {
                FittingChange fittingChange = addChangeInfo.FittingChange;
                List<FittingChangeDetailViewModel> changeDetailVMs = addChangeInfo.FittingChangeDetailVMList;

                SetFittingChange(fittingChange);
                // Validation runs before the simulation loads, so invalid rows stop the save
                // before related data is queried.
                ValidateChangeDetails(changeDetailVMs);

                var simulation = new FittingChangeSimulation();
                // The simulation's dictionaries are built once here and shared by every row. The
                // helpers look rows up in them instead of querying per row.
                simulation.LoadRelateInfo(fittingChange, changeDetailVMs);

                changeDetalList.AddRange(GenerateChangeDetails(fittingMangeList, fittingRecordList, changeRecordList, fittingChange, changeDetailVMs, simulation));

                SaveFittingChangeRelateInfo(fittingChange, changeDetalList, changeRecordList, fittingMangeList, fittingRecordList);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message.ToString();
            }
            return errMsg;
        }

        private EntityList<FittingChangeDetail> GenerateChangeDetails(EntityList<FittingManage> fittingMangeList, EntityList<FittingRecord> fittingRecordList, EntityList<FittingChangeRecord> changeRecordList, FittingChange fittingChange, List<FittingChangeDetailViewModel> changeDetailVMs, FittingChangeSimulation simulation)
        {
            var changeDetailList = new EntityList<FittingChangeDetail>();
            // Rows are handled in list order. Because the shared lists grow as rows are handled, a
            // later row can clash with an earlier one in the duplicate check of
            // EnableChangeDetailOfNumber.
            foreach (FittingChangeDetailViewModel changeDetailVM in changeDetailVMs)
            {
                // Deleted rows go to DisableChangeDetail. All other rows are treated as enabled,
                // whatever their state.
                if (changeDetailVM.State == State.Deleted)
                {
                    FittingChangeDetail changeDetail = DisableChangeDetail(fittingMangeList, fittingRecordList, changeRecordList, fittingChange, changeDetailVM, simulation.DicOldChangeRecords, simulation.DicAccountUnits, simulation.DicOldFittingNoItems);
                    changeDetailList.Add(changeDetail);
                }
                else
                {
                    changeDetailList.AddRange(DealEnableChangeDetail(fittingMangeList, fittingRecordList, changeRecordList, fittingChange, simulation, changeDetailVM));
                }
            }
            return changeDetailList;
        }

        private EntityList<FittingChangeDetail> DealEnableChangeDetail(EntityList<FittingManage> fittingMangeList, EntityList<FittingRecord> fittingRecordList, EntityList<FittingChangeRecord> changeRecordList, FittingChange fittingChange, FittingChangeSimulation simulation, FittingChangeDetailViewModel changeDetailVM)
        {
            var changeDetailList = new EntityList<FittingChangeDetail>();
            // A null IsSerialNumber counts as false and takes the non-serial path. Either branch
            // adds exactly one detail.
            if (changeDetailVM.IsSerialNumber.GetValueOrDefault())
            {
                FittingChangeDetail changeDetail = EnableChangeDetailOfNumber(fittingMangeList, fittingRecordList, changeRecordList, fittingChange, changeDetailVM, simulation.DicOldChangeRecords, simulation.DicAccountUnits, simulation.DicFittingNoItems, simulation.DicOldFittingNoItems);
                changeDetailList.Add(changeDetail);
            }
            else
            {
                FittingChangeDetail changeDetail = EnableChangeDetail(changeRecordList, fittingChange, changeDetailVM);
                changeDetailList.Add(changeDetail);
            }
            return changeDetailList;
        }

        /// <summary>
        /// 记录非序列化配件更换记录
        /// </summary>
        /// <param name="changeRecordList"></param>
        /// <param name="fittingChange"></param>
        /// <param name="changeDetailVM"></param>
        private FittingChangeDetail EnableChangeDetail(EntityList<FittingChangeRecord> changeRecordList, FittingChange fittingChange, FittingChangeDetailViewModel changeDetailVM)
        {
            // Non-serial rows touch no FittingManage and write no FittingRecord. They only produce
            // a detail and a change record.
            ValidateChangeDetailOfNoNumber(changeDetailVM);

            FittingChangeDetail changeDetail = CreateFittingChangeDetail(fittingChange, changeDetailVM);

            changeDetail.Qty = changeDetailVM.Qty;
            // The empty number is what groups all non-serial details under "" in
            // SubmitChangeByBill.
            changeDetail.FittingNo = "";

            FittingChangeRecord changeRecord = CreateFittingChangeRecord(changeDetailVM);

            changeRecordList.Add(changeRecord);
            // The link uses the Id the record holds straight after CreateFittingChangeRecord,
            // before anything is saved.
            changeDetail.FittingChangeRecordId = changeRecord.Id;
            return changeDetail;
        }

        /// <summary>
        /// 记录序列化配件更换记录
        /// </summary>
        /// <param name="changeRecordList"></param>
        /// <param name="fittingChange"></param>
        /// <param name="changeDetailVM"></param>
        private FittingChangeDetail EnableChangeDetailOfNumber(EntityList<FittingManage> fittingMangeList, EntityList<FittingRecord> fittingRecordList, EntityList<FittingChangeRecord> changeRecordList, FittingChange fittingChange, FittingChangeDetailViewModel changeDetailVM, Dictionary<double, FittingChangeRecord> dicOldChangeRecords, Dictionary<DicAccountUnitKey, FittingChangeRecord> dicAccountUnits, Dictionary<DicFittingNoItemKey, FittingManage> dicFittingNoItems, Dictionary<DicFittingNoItemKey, FittingManage> dicOldFittingNoItems)
        {
            // A serial number identifies one physical piece, so each serial row counts as quantity
            // 1.
            int qty = 1;
            // Validation also returns the managed fitting for the new number, looked up in
            // dicFittingNoItems.
            FittingManage fittingManage = ValidateChangeDetailOfNumber(changeDetailVM, dicFittingNoItems);

            // An old fitting is dismantled only when the row names an old number.
            if (changeDetailVM.OldFittingNo.Trim().IsNotEmpty())
            {
                // 之前已经查询出所需数据，此处只需从集合中获取即可
                FittingChangeRecord oldRecord = null;
                dicOldChangeRecords.TryGetValue(changeDetailVM.FittingChangeRecordId, out oldRecord);
                // The key pairs the old number with the item of the old change record, so the same
                // number under another item does not match.
                var lastDicFittingNoItemKey = new DicFittingNoItemKey
                {
                    FittingNo = changeDetailVM.OldFittingNo,
                    ItemId = oldRecord.ItemId
                };

                if (dicOldFittingNoItems.ContainsKey(lastDicFittingNoItemKey))
                {
                    FittingManage lastFittingManage = dicOldFittingNoItems[lastDicFittingNoItemKey];
                    lastFittingManage.FittingState = FittingState.Dismantled;

                    fittingMangeList.Add(lastFittingManage);

                    // Called with true on this dismantle path and with false on the install path
                    // below.
                    CreateFittingRecord(lastFittingManage, changeDetailVM, true, fittingRecordList);
                }
            }

            fittingManage.FittingState = FittingState.Using;

            CreateFittingRecord(fittingManage, changeDetailVM, false, fittingRecordList);

            // This runs after the old fitting has been added, so it throws in several cases. One
            // is when the new number was already used or dismantled by an earlier row. Another is
            // when it equals this row's own old fitting. Two rows with the same serial make the
            // second throw.
            if (fittingMangeList.Contains(fittingManage))
                throw new ValidationException("序列号{0}存在重复拆卸或者重复使用！".FormatArgs(changeDetailVM.FittingNo).L10N());

            fittingMangeList.Add(fittingManage);

            FittingChangeDetail changeDetail = CreateFittingChangeDetail(fittingChange, changeDetailVM);

            changeDetail.Qty = qty;
            // The detail stores the trimmed number, so padded input is saved without its spaces.
            changeDetail.FittingNo = changeDetailVM.FittingNo.Trim();

            var accountKey = new DicAccountUnitKey
            {
                EquipAccountId = changeDetailVM.EquipAccountId,
                EquipUnitId = changeDetailVM.EquipUnitId
            };

            // When the account and unit already hold a record, that record is closed and the new
            // one replaces it.
            if (dicAccountUnits.ContainsKey(accountKey))
            {
                FittingChangeRecord accountUnitRecord = dicAccountUnits[accountKey];

                // The removal time comes from the database clock, matching the apply time in
                // GetFittingChangeInfo.
                accountUnitRecord.RemoveTime = RepositoryFactory.Find<FittingChangeRecord>().GetDbTime();

                changeDetail.OldFittingChangeRecordId = accountUnitRecord.Id;

                // The Contains check keeps the record from being added twice when several rows hit
                // the same unit.
                if (!changeRecordList.Contains(accountUnitRecord))
                    changeRecordList.Add(accountUnitRecord);
            }
            // Every serial row gets its own new record, whether or not an old one was closed
            // above.
            FittingChangeRecord changeRecord = CreateFittingChangeRecord(changeDetailVM);

            changeRecordList.Add(changeRecord);
            changeDetail.FittingChangeRecordId = changeRecord.Id;

            return changeDetail;
        }
    }
}
