/*
 * Fitting controller operations for parts. They receive parts back from outside repair, exchange
 * or scrap parts, build and find change bills, query change details and install records, and save
 * a change bill. The write methods first load the affected parts or bills and set their states,
 * and they build history rows in memory. They then save everything inside one EMS transaction
 * scope, so state changes and history rows are stored together. The lookups build a query and
 * return either its first match, which is null when nothing matches, or a list. Bill numbers come
 * from the number rule configured for FittingChange.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Fittings.ApiModels;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Configs;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.Services;

namespace CYVIVO.EMS.Fittings
{
    /// <summary>
    /// 配件 API 控制器
    /// </summary>
    public partial class FittingController : DomainController
    {
        #region 配件维修

        /// <summary>
        /// Receives parts back from outside repair. An item State of 0 returns the part to Normal
        /// and its repair sequence to Normal. Any other value sends the part to WaitScrap and the
        /// sequence to Scrap. Parts, sequences and history rows are then saved in one transaction.
        /// </summary>
        [ApiService("配件外修接收提交")]
        public virtual void SubmitRepairReceive(
            [ApiParameter("配件维修信息列表")]List<FittingRepairInfo> repairDatas)
        {
            // An empty list is refused before any query runs.
            if(repairDatas.Count <= 0)
                throw new ValidationException("待接收配件不能为空".L10N());

            // Repair sequences are matched by the item Id, while parts below are matched by the
            // serial No, so each item drives both lookups.
            var ids = repairDatas.Select(p => p.Id);
            var seqs = this.Query<FittingRepairSeq>().Where(p => ids .Contains(p.Id)).ToList();
            var normalseqs = new EntityList<FittingRepairSeq>();
            var nos = repairDatas.Select(p=>p.No).ToList();

            var fittingManages = this.Query<FittingManage>().Where(p => nos.Contains(p.FittingNo)).ToList();
            var fittingActionLogList = new EntityList<FittingRecord>();
            fittingManages.ForEach(e =>
            {
                //调整配件状态
                if (repairDatas.FirstOrDefault(p => p.No == e.FittingNo).State == 0)
                {
                    e.FittingState = FittingState.Normal;
                }
                else
                {
                    e.FittingState = FittingState.WaitScrap;
                }
                // Marked Modified explicitly before the list is saved below.
                e.PersistenceStatus = PersistenceStatus.Modified;

                // History time is DateTime.Now, the server clock, whereas SwopFitting stamps its
                // rows with database time.
                var fittingActionLog = new FittingRecord
                {
                    FittingManageId = e.Id,
                    ActionStep = "返修收货",
                    ActionTime = DateTime.Now

                };
                fittingActionLog.PersistenceStatus = PersistenceStatus.New;
                fittingActionLogList.Add(fittingActionLog);
            });

            // Every sequence found gets the current delivery time, whatever its outcome.
            seqs.ForEach(e =>
            {
                //调整配件外修单
                e.DeliveryTime = DateTime.Now;
                e.PersistenceStatus = PersistenceStatus.Modified;
                // The outcome is taken from the first item with the same Id as the sequence.
                if(repairDatas.FirstOrDefault(p=>p.Id == e.Id).State == 0)
                {
                    e.DeliveryState = DeliveryState.Normal;
                    normalseqs.Add(e);
                }
                else
                {
                    e.DeliveryState = DeliveryState.Scrap;
                }
            });

            // If any of the three saves throws, Complete is never reached and none of them are
            // kept.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(fittingManages);
                RepositoryFactory.Save(seqs);
                RepositoryFactory.Save(fittingActionLogList);

                scope.Complete();
            }
        }


        #endregion

        #region 配件交换

        /// <summary>
        /// 根据条码获取配件信息
        /// </summary>
        /// <param name="fittingNo"></param>
        /// <param name="type">0 可用 1 报废</param>
        /// <returns></returns>
        [ApiService("获取待交换配件信息")]
        [return: ApiReturn("配件信息")]
        public virtual FittingInfo GetSwopFittingInfo(
            [ApiParameter("配件序列号")]string fittingNo, 
            [ApiParameter("配件状态 0可用 1报废")]int type)
        {
            // Trimmed first, so a serial number of only spaces counts as empty.
            var no = fittingNo.Trim();
            if(no.IsNullOrEmpty())
                throw new ValidationException("配件序列号不能为空".L10N());
            var fittingManage = AppRuntime.Service.Resolve<FittingController>().GetFittingManage(no);
            if(fittingManage == null)
                throw new ValidationException("配件台账管理中不存在列号为[{0}]的配件".L10nFormat(no));
            // A part still out for repair must be received back first, through
            // SubmitRepairReceive, before it can be exchanged.
            if(fittingManage.FittingState == FittingState.Repairing)
                throw new ValidationException("配件[{0}]的状态为[{1}]，请先进行返修收货操作".L10nFormat(no, fittingManage.FittingState.ToLabel()));

            // When the part has no item, the item fields fall back to a null code, id 0 and an
            // empty name. State echoes the requested type (0 usable, 1 scrap), which SwopFitting
            // reads back later.
            var fitting = new FittingInfo()
            {
                Id = fittingManage.Id,
                ItemCode = fittingManage.Item?.Code,
                ItemId = fittingManage.Item == null ? 0 : fittingManage.Item.Id,
                ItemName = fittingManage.Item == null ? "" : fittingManage.Item.Name,
                No = fittingManage.FittingNo,
                Qty = 1,
                Supplier = fittingManage.BuySupplier?.Name,
                State = type,
            };
            return fitting;
        }

        /// <summary>
        /// 交换提交
        /// </summary>
        /// <param name="fittingInfos"></param>
        [ApiService("配件交换提交")]
        public virtual void SwopFitting(
            [ApiParameter("配件信息列表")]List<FittingInfo> fittingInfos,
            [ApiParameter("操作员工ID")]double operatorId)
        {
            // An empty list is refused before any lookup.
            if(fittingInfos.Count <= 0 )
                throw new ValidationException("配件信息不能为空".L10N());

            // Every part listed is moved to the operator's department in the loop below.
            var department = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(operatorId);
            var fittingManageList = AppRuntime.Service.Resolve<FittingController>().GetFittingManages(fittingInfos.Select(p=>p.Id).ToArray());
            var records = new EntityList<FittingRecord>();
            // Database time is read once, so every history row from this call carries the same
            // timestamp.
            var now = RepositoryFactory.Find<FittingRecord>().GetDbTime();

            fittingManageList.ForEach(e =>
            {
                e.DepartmentId = department.Id;
                e.PersistenceStatus = PersistenceStatus.Modified;
                var fittingInfo = fittingInfos.FirstOrDefault(p => p.Id == e.Id);
                // State 1 scraps the part and logs "配件报废". Any other state, or a part with no
                // matching info, goes back to Normal and logs "返修接收". For example, an info item
                // with State 0 makes the part Normal.
                if (fittingInfo != null && fittingInfo.State == 1)
                {
                    e.FittingState = FittingState.Scrapped;
                    var record = new FittingRecord
                    {
                        FittingManageId = e.Id,
                        ActionStep = "配件报废",
                        ActionTime = now,
                    };

                    records.Add(record);
                }
                else
                {
                    e.FittingState = FittingState.Normal;
                    var record = new FittingRecord
                    {
                        FittingManageId = e.Id,
                        ActionStep = "返修接收",
                        ActionTime = now,
                    };

                    records.Add(record);
                }
            });

            // Part states and history rows are saved together in one transaction.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(fittingManageList);
                RepositoryFactory.Save(records);
                scope.Complete();
            }
        }

        #endregion

        #region 配件更换


        #region 配芯更换-查询配件更换
        /// <summary>
        /// Returns null when no bill has that id.
        /// </summary>
        public virtual FittingChange GetFittingChange(double Id)
        {
            return this.Query<FittingChange>().Where(p => p.Id == Id).FirstOrDefault();
        }
        #endregion

        #region 配件更换-获取更换单
        /// <summary>
        /// 生成配件更换单头
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public virtual FittingChange GetFittingChangeByUserId(double employeeId)
        {
            // Builds an unsaved bill header. It draws a new number from the configured rule and
            // copies proposer and department details from the given employee. Nothing is saved
            // here. GetFittingChangeNo throws when no number rule is configured.
            var no = AppRuntime.Service.Resolve<FittingController>().GetFittingChangeNo();
            //得到登录用户是谁
            var employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(employeeId);

            //获取登录用户部门
            var department = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeDepartment(employeeId);

            // Display text such as codes, names, phone, work group and employee type label is
            // copied onto the header. The equipment is left empty (id 0) for the caller to choose.
            var fittingChangeHeader = new FittingChange
            {
                No = no,
                ProposerId = employee.Id,
                Proposer = employee,
                ProposerCode = employee?.Code,
                ProposerName = employee?.Name,
                Phone = employee?.Phone,
                DepartmentId = department.Id,
                Department = department,
                OrganizationName = department?.Name,
                WorkGroupName = employee?.WorkGroup?.Name,
                EmployeeType = employee?.EmployeeType?.ToLabel(),
                ApplyTime = RepositoryFactory.Find<FittingChange>().GetDbTime(),
                EquipAccount = null,
                EquipAccountId = 0,
            };
            return fittingChangeHeader;
        }

        /// <summary>
        /// 根据设备台账获取未提交的配件更换单
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual FittingChange GetFittingChangeByAccountId(double accountId, ChangeFrom type)
        {
            // Any state other than Submitted counts as open here, and only bills from the given
            // source are matched. The first one found is returned, or null if there is none.
            return this.Query<FittingChange>()
                .Where(p => p.EquipAccountId == accountId && p.BillState != FittingChangeBillState.Submitted && p.ChangeFrom == type)
                .FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// 根据条件查询配件更换记录
        /// </summary>
        public virtual EntityList<FittingChangeDetail> QueryFittingChangeDetail(FittingChangeCriteria criteria)
        {
            var query = this.Query<FittingChangeDetail>();
            query.Where(w => w.FittingChange.ChangeFrom == ChangeFrom.Check
            || w.FittingChange.ChangeFrom == ChangeFrom.Change
            || w.FittingChange.ChangeFrom == ChangeFrom.Disassemble);
            //A部门查询
            if (criteria.EquipUseDeptId != null && criteria.EquipUseDeptId > 0)
                query.Where(w => w.FittingChange.EquipUseDept.Id == criteria.EquipUseDeptId);

            if (criteria.ProcessId != null && criteria.ProcessId > 0)
                query.Where(w => w.FittingChange.Process.Id == criteria.ProcessId);

            if (!criteria.EquipCode.IsNullOrEmpty())
            {
                query.Where(w => w.FittingChange.EquipAccount.Code.Contains(criteria.EquipCode) || w.FittingChange.EquipAccount.Name.Contains(criteria.EquipCode));

            }
            //开始-结束时间
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.FittingChange.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.FittingChange.CreateDate <= criteria.CreateDate.EndValue);

            // Order and paging come from the criteria, and view properties are loaded eagerly so
            // display columns arrive with the details.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

        }
        #region 获取配件更换记录明细
        public virtual EntityList<FittingChangeDetail> GetFittingChangeDetails(double changeId, IList<OrderInfo> orderInfo = null, PagingInfo pagingInfo = null)
        {
            // All details of one bill, with view properties loaded. Order and paging are optional.
            return this.Query<FittingChangeDetail>().Where(w => w.FittingChangeId == changeId)
                .OrderBy(orderInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion
        #region 获取设备配件更换详细记录集合
        /// <summary>
        /// 获取设备配件更换详细记录集合
        /// </summary>
        /// <param name="changeIds"></param>
        /// <returns></returns>
        public virtual EntityList<FittingChangeDetail> GetFittingChangeDetailList(List<double> changeIds)
        {
            // Details of several bills in one query. Each detail's old change record, which
            // describes the part taken off, is loaded eagerly with it.
            return this.Query<FittingChangeDetail>().Where(p => changeIds.Contains(p.FittingChangeId))
                .ToList(pagingInfo: null, new EagerLoadOptions().LoadWith(
                    FittingChangeDetail.OldFittingChangeRecordProperty));
        }
        #endregion

        #region 获取配芯更换记录
        public virtual EntityList<FittingChangeRecord> GetFittingChangeRecords(string fittingNo)
        {
            // Every change record for a serial number, both open and closed, in no set order.
            return this.Query<FittingChangeRecord>().Where(p => p.FittingNo == fittingNo).ToList();
        }
        #endregion

        #region 验证更换明细是否存在
        /// <summary>
        /// 验证更换明细是否存在
        /// </summary>
        /// <returns></returns>
        public virtual bool IsExistFittingChangeDetail(string fittingNo,FittingChangeBillState? state)
        {
            var query = this.Query<FittingChangeDetail>().Where(p => p.FittingNo == fittingNo);

            if (state.HasValue)
                query.Where(p => p.FittingChange.BillState == state);
            // True when at least one matching detail is found.
            return query.Count() > 0;

        }
        #endregion

        #region 生成配件更换单号

        /// <summary>
        /// 获得配件更换单号
        /// </summary>
        public virtual string GetFittingChangeNo()
        {
            // The number rule is read from the change-number config keyed by the FittingChange
            // type. A missing config or a missing rule is a validation error.
            var configValue = ConfigService.GetConfig<FittingChangeNoConfigValue>(new FittingChangeNoConfig(),
                typeof(FittingChange));
            if (configValue == null || configValue.NumberRule == null)
                throw new ValidationException("未找到配件更换单号生成规则,请检查规则配置".L10N());

            // Asks for one generated number from that rule and returns it.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.NumberRule.Id, 1).FirstOrDefault();
        }

        #endregion

        #region 获取记录根据单位id或者库房配件表id
        /// <summary>
        /// 获取记录根据单位id或者库房配件表id
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public virtual FittingChangeRecord GetRecordsByUnitIdOrAccountId(double unitId, double accountId)
        {
            // The open record (no remove time) for one unit of one account. If there are several,
            // the first is returned.
            return this.Query<FittingChangeRecord>()
                .Where(p => p.EquipAccountId == accountId && p.UnitId == unitId && p.RemoveTime == null).FirstOrDefault();
        }

        /// <summary>
        /// 获取记录
        /// </summary>
        /// <param name="unitIds"></param>
        /// <param name="accountIds"></param>
        /// <returns></returns>
        public virtual  EntityList<FittingChangeRecord> GetRecordsByUnitIdOrAccountId(List<double?> unitIds, List<double> accountIds)
        {
            // Unit and account are checked independently, not as pairs. With units [5, 6] and
            // accounts [1, 2], a record for unit 6 on account 1 passes. Records without a unit are
            // left out.
            return this.Query<FittingChangeRecord>()
                .Where(p =>p.UnitId != null && unitIds.Contains(p.UnitId) && accountIds.Contains(p.EquipAccountId) && p.RemoveTime == null).ToList();
        }
        #endregion

        #region 获取记录根据账本Id和单位Id
        /// <summary>
        /// 获取记录
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="equipUnitId"></param>
        /// <returns></returns>
        public virtual FittingChangeRecord GetFittingChangeRecord(double accountId, double equipUnitId)
        {
            // The most recently updated open record for that account and unit, with its item
            // loaded eagerly.
            return this.Query<FittingChangeRecord>().Where(p => p.EquipAccountId == accountId && p.UnitId == equipUnitId && p.RemoveTime == null).OrderByDescending(p => p.UpdateDate)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(FittingChangeRecord.ItemProperty));
        }
        #endregion
        #region 获取配件信息根据类型单号和物料Id
        public virtual FittingManage GetFittingManages(string fittingNo, double itemId, bool old = false)
        {
            // Matches on both the serial number and the item id, and returns the first part found
            // or null.
            var query = this.Query<FittingManage>().Where(p => p.FittingNo == fittingNo && p.ItemId == itemId);

            if (!old)
                query.Where(p => p.FittingState == FittingState.Normal || p.FittingState == FittingState.Dismantled);

            return query.FirstOrDefault();
        }

        /// <summary>
        /// 获取配件信息
        /// </summary>
        /// <param name="fittingNos"></param>
        /// <param name="itemIds"></param>
        /// <param name="old"></param>
        /// <returns></returns>
        public virtual EntityList<FittingManage> GetFittingManages(List<string> fittingNos, List<double> itemIds,
            bool old = false)
        {
            // Batch form: serial number and item id are checked independently, not as pairs.
            var query = this.Query<FittingManage>().Where(p => fittingNos.Contains(p.FittingNo) && itemIds.Contains(p.ItemId));

            if (!old)
                query.Where(p => p.FittingState == FittingState.Normal || p.FittingState == FittingState.Dismantled);

            return query.ToList();
        }


        #endregion

        #region 保存配件信息更改
        /// <summary>
        /// Replaces the bill's details with the given list and copies workshop and process from the
        /// bill's equipment account. It sets the source type, then saves records, the bill, parts
        /// and history in one transaction and returns the bill id.
        /// </summary>
        public virtual double SaveFittingChange(FittingChange fittingChange
            , EntityList<FittingChangeDetail> fittingChangeDetails
            , EntityList<FittingChangeRecord> records, EntityList<FittingManage> fittingManages, EntityList<FittingRecord> fittingRecordList,ChangeFrom changeType)
        {
            // Clearing first means the given details replace any already on the bill instead of
            // being added to them.
            fittingChange.DetailList.Clear();
            foreach (var item in fittingChangeDetails)
            {
                fittingChange.DetailList.Add(item);
            }
            // The bill's EquipAccount must be set, because its workshop becomes the using
            // department and its process the bill's process.
            fittingChange.EquipUseDept = fittingChange.EquipAccount.WorkShop;
            fittingChange.Process = fittingChange.EquipAccount.Process;
            fittingChange.ChangeFrom = changeType;
            // The four saves share one scope, so a failure in any of them keeps none of them.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(records);
                RepositoryFactory.Save(fittingChange);
                RepositoryFactory.Save(fittingManages);
                RepositoryFactory.Save(fittingRecordList);
                scope.Complete();
            }

            return fittingChange.Id;
        }

        #endregion




        #endregion
    }
}
