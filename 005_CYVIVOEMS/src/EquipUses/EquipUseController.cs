/*
 * Lists, creates, saves and moves equipment-use bills through their states (New, then ToConfirm,
 * then Finish), and sends each confirmed line that has an asset code to an ERP asset-change
 * interface. CriteriaEquipUse pages bills and fills in shop names from Enterprise rows, and
 * GetEquipAccounts pages accounts for a bill. SaveEquipUse and SubmitEquipUse accept only New
 * bills and ConfirmEquipUse accepts only ToConfirm, so calls go AddEquipUse, SaveEquipUse,
 * SubmitEquipUse, then ConfirmEquipUse, which SubmitEquipUse calls itself when the config turns
 * confirmation off. Confirmation updates cards and accounts by equipment code in one EMS
 * transaction and then starts one background upload per line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.Common;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipmentCards;
using CYVIVO.Equipments.Enums;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.EMS.EquipAccount;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Threading;
using Newtonsoft.Json;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// The class declares no fields; each call gets its collaborators through Resolve,
    /// RepositoryFactory and DB at the time it runs.
    /// </summary>
    public class EquipUseController : DomainController
    {
        #region 列表

        /// <summary>查询</summary>
        public virtual EntityList<EquipUse> CriteriaEquipUse(EquipUseCriteria criteria)
        {
            // Each criterion is applied only when it is set; No matches by substring, both time
            // ranges include their ends, and either end may be left open.
            var query = this.Query<EquipUse>();
            if (!criteria.No.IsNullOrWhiteSpace()) query = query.Where(p => p.No.Contains(criteria.No));
            if (criteria.Type != null) query = query.Where(p => p.Type == criteria.Type);
            if (criteria.State != null) query = query.Where(p => p.State == criteria.State);
            if (criteria.ManageDepartmentId != null) query = query.Where(p => p.ManageDepartmentId == criteria.ManageDepartmentId);
            if (criteria.UseDepartmentId != null) query = query.Where(p => p.UseDepartmentId == criteria.UseDepartmentId);
            if (criteria.CreatorId != null) query = query.Where(p => p.CreatorId == criteria.CreatorId);
            if (criteria.CreatorTime.BeginValue != null) query = query.Where(p => p.CreatorTime >= criteria.CreatorTime.BeginValue);
            if (criteria.CreatorTime.EndValue != null) query = query.Where(p => p.CreatorTime <= criteria.CreatorTime.EndValue);
            if (criteria.ToDepartmentId != null) query = query.Where(p => p.ToDepartmentId == criteria.ToDepartmentId);
            if (criteria.ConfirmById != null) query = query.Where(p => p.ConfirmById == criteria.ConfirmById);
            if (criteria.ConfirmTime.BeginValue != null) query = query.Where(p => p.ConfirmTime >= criteria.ConfirmTime.BeginValue);
            if (criteria.ConfirmTime.EndValue != null) query = query.Where(p => p.ConfirmTime <= criteria.ConfirmTime.EndValue);
            // Ordering and paging happen in the query, so the shop-name lookup below covers only
            // the bills on the current page.
            var list = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var ids = list.Select(p => p.UseDepartmentTreePId).Distinct().ToList();
            var ids1 = list.Select(p => p.ToDepartmentTreePId).Distinct().ToList();
            // Both parent-id lists go into one lookup list, which may hold the same id twice;
            // duplicates do not change which Enterprise rows match.
            ids.AddRange(ids1);

            var ents = ids.SplitContains(dst =>
            {
                // Enterprise rows are kept only when they belong to the current inventory
                // organisation and their level type equals 5; a bill whose parent id points to any
                // other row gets a null shop name.
                return Query<Enterprise>().Where(p => dst.Contains(p.Id) && p.InvOrgId == AppRuntime.InvOrg && (int?)p.Level.Type == 5).ToList();
            });
            // Shop names are filled in memory and exist only on the returned list; for example, a
            // bill with UseDepartmentTreePId 12 and no matching row keeps UseShopName null.
            foreach (var item in list)
            {
                var ent = ents.FirstOrDefault(p => p.Id == item.UseDepartmentTreePId);
                item.UseShopName = ent?.Name;
                var ent1 = ents.FirstOrDefault(p => p.Id == item.ToDepartmentTreePId);
                item.ToShopName = ent1?.Name;
            }
            return list;
        }

        /// <summary>获取台账列表</summary>
        public virtual EntityList<EquipAccount> GetEquipAccounts(EquipUseType type, double? manageId, double? useId, double billId, PagingInfo page, string keyword)
        {
            var query = this.Query<EquipAccount>();
            if (!keyword.IsNullOrWhiteSpace())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword)); ;
            }
            if (manageId != null)
            {
                query.Where(p => p.ManageDepartmentId == manageId);
            }
            if (useId != null)
            {
                query.Where(p => p.UseDepartmentId == useId);
            }
            if (type == EquipUseType.Use)//使用
            {
                query.Where(p => p.ManageDepartmentId == p.UseDepartmentId && p.UseState == AccountUseState.Idle);//在管理部门 + 闲置
            }
            else if (type == EquipUseType.Reuse || type == EquipUseType.Idle)//归还|闲置
            {
                query.Where(p => p.UseState == AccountUseState.Using || p.UseState == AccountUseState.Applying);//使用中+申请中
            }
            var haveEquipIds = Resolve<IEquipAccount>().GetUseEquipIds(billId);
            query.Where(p => !haveEquipIds.Contains(p.Id));
            return query.ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion 列表

        #region 单据

        /// <summary>新增单据</summary>
        public virtual EquipUse AddEquipUse()
        {
            var use = new EquipUse();
            // The number comes from the shared numbering rule named by the string key; the bill
            // exists only in memory until SaveEquipUse stores it.
            use.No = Resolve<CommonController>().GetNo<EquipUse>("设备使用管理单号");
            use.State = EquipUseState.New;
            return use;
        }

        /// <summary>保存单据</summary>
        public virtual void SaveEquipUse(EquipUse equipUse)
        {
            // The stored bill is looked up by No, not Id, so a bill whose number is not yet stored
            // passes straight through, while a stored bill that has left New is refused.
            var old = this.Query<EquipUse>().Where(p => p.No == equipUse.No).FirstOrDefault();
            if (old != null)
            {
                if (old.State != EquipUseState.New)
                {
                    throw new ValidationException("[{0}]单据已不是创建状态，不能再修改，请关闭并刷新界面".L10nFormat(old.No));
                }
            }
            // An empty detail list is rejected before any equipment check runs.
            if (!equipUse.DetailList.Any()) throw new ValidationException("设备台账明细不能为空".L10N());

            // The ids are fetched once for this bill's Id and checked for each line; one line
            // whose account id is in that set stops the whole save before anything is written.
            var haveEquipIds = Resolve<IEquipAccount>().GetUseEquipIds(equipUse.Id);

            foreach (var detail in equipUse.DetailList)
            {
                if (haveEquipIds.Contains(detail.EquipAccountId))
                    throw new ValidationException("设备【{0}】已存在于其他未完成设备使用单据，不能再添加".L10nFormat(detail.EquipAccount?.Code));
                // Use and Idle bills overwrite every line's target department with the header's;
                // Reuse keeps a line's own target and falls back to the account's managing
                // department when it is empty; other types leave lines as they are.
                if (equipUse.Type == EquipUseType.Use || equipUse.Type == EquipUseType.Idle)
                {
                    detail.ToDepartmentId = equipUse.ToDepartmentId;
                }
                else if (equipUse.Type == EquipUseType.Reuse)
                {
                    if (detail.ToDepartmentId == null)
                    {
                        detail.ToDepartmentId = detail.EquipAccount?.ManageDepartmentId;
                    }
                }
            }

            // The save runs only after every line has passed, so a failing check leaves the stored
            // bill unchanged.
            RepositoryFactory.Save(equipUse);
        }

        /// <summary>单据提交</summary>
        public virtual void SubmitEquipUse(double useId)
        {
            var use = this.GetById<EquipUse>(useId);
            if (use == null) throw new ValidationException("数据已不存在，请刷新界面".L10N());
            if (use.State != EquipUseState.New)
            {
                throw new ValidationException("[{0}]单据已不是【创建】状态，请刷新界面".L10nFormat(use.No));
            }

            // The config is read before any write, so a missing config fails without touching the
            // bill.
            var config = ConfigService.GetConfig(new EquipUseConfirmConfig(), typeof(EquipUse));
            if (config == null) throw new ValidationException("未找到设备使用管理配置,请检查配置项".L10N());

            // The timestamp comes from the database clock, not the local machine, and is written
            // as CreatorTime.
            var now = RepositoryFactory.Find<EquipUse>().GetDbTime();
            using (var ts = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                // The state must be ToConfirm before ConfirmEquipUse runs, because that method
                // re-reads the bill and refuses any other state; an exception from it skips
                // ts.Complete below, so this update is not completed either.
                DB.Update<EquipUse>().Set(p => p.CreatorId, AppRuntime.IdentityId).Set(p => p.CreatorTime, now).Set(p => p.State, EquipUseState.ToConfirm).Where(p => p.Id == use.Id).Execute();
                if (!config.IsConfirm)
                {
                    ConfirmEquipUse(useId);
                }

                ts.Complete();
            }
        }

        /// <summary>单据确认</summary>
        public virtual void ConfirmEquipUse(double useId)
        {
            var use = this.GetById<EquipUse>(useId);
            if (use == null) throw new ValidationException("数据已不存在，请刷新界面".L10N());
            if (use.State != EquipUseState.ToConfirm)
            {
                throw new ValidationException("[{0}]单据已不是【待确认】状态，请刷新界面".L10nFormat(use.No));
            }
            // Lines are read from the database with view properties loaded, because the codes,
            // names and asset codes used below come from them.
            var details = this.Query<EquipUseDetail>().Where(p => p.EquipUseId == useId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (!details.Any()) throw new ValidationException("设备台账明细不能为空".L10N());

            var now = RepositoryFactory.Find<EquipUse>().GetDbTime();
            var resumes = new EntityList<EquipAccountResume>();
            using (var ts = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                DB.Update<EquipUse>().Set(p => p.ConfirmById, AppRuntime.IdentityId).Set(p => p.ConfirmTime, now).Set(p => p.State, EquipUseState.Finish).Where(p => p.Id == use.Id).Execute();
                // Card and account rows are matched by equipment code, not by id.
                var eqCodes = details.Select(p => p.EquipCode).ToList();
                // otp starts with the type's label and gains a state sentence only for Use and
                // Reuse; for an Idle bill it stays the bare label and no use state is changed.
                var otp = use.Type.ToLabel() + ":";
                if (use.Type == EquipUseType.Use)//领用
                {
                    otp += "管理状态更新为使用中，";
                    DB.Update<EquipmentCard>().Set(p => p.AccountUseState, AccountUseState.Using).Where(p => eqCodes.Contains(p.Code)).Execute();
                    DB.Update<EquipAccount>().Set(p => p.UseState, AccountUseState.Using).Where(p => eqCodes.Contains(p.Code)).Execute();
                }
                if (use.Type == EquipUseType.Reuse)//归还
                {
                    otp += "管理状态更新为闲置，";
                    DB.Update<EquipmentCard>().Set(p => p.AccountUseState, AccountUseState.Idle).Where(p => eqCodes.Contains(p.Code)).Execute();
                    DB.Update<EquipAccount>().Set(p => p.UseState, AccountUseState.Idle).Where(p => eqCodes.Contains(p.Code)).Execute();
                }

                // Each line moves its card and account to the line's target department and user; a
                // null ToUserId is written as null.
                foreach (var detail in details)
                {
                    DB.Update<EquipmentCard>().Set(p => p.UseDepartmentId, detail.ToDepartmentId).Set(p => p.UserId, detail.ToUserId).Where(p => p.Code == detail.EquipCode).Execute();
                    DB.Update<EquipAccount>().Set(p => p.UseDepartmentId, detail.ToDepartmentId).Set(p => p.UserId, detail.ToUserId).Where(p => p.Code == detail.EquipCode).Execute();

                    var reusme = new EquipAccountResume();//设备台账履历 写入
                    reusme.State = detail.EquipState;
                    // A Use bill gives ManageUse, a Reuse bill gives UseReturn, and any other type
                    // keeps ResumeType.Use.
                    var rt = ResumeType.Use;
                    if (use.Type == EquipUseType.Use)//领用
                    {
                        rt = ResumeType.ManageUse;
                    }
                    else if (use.Type == EquipUseType.Reuse)//归还
                    {
                        rt = ResumeType.UseReturn;
                    }
                    reusme.ResumeType = rt;
                    reusme.No = use.No;
                    // For example, a Reuse line to department D and user U gives the Reuse label,
                    // the idle sentence, then the department D and user U sentence.
                    var remark = "{0}使用部门更新为[{1}]，使用人更新为[{2}]".L10nFormat(otp, detail.ToDepartmentName, detail.ToUserName);
                    reusme.Remark = remark;
                    reusme.EquipAccountId = detail.EquipAccountId;
                    resumes.Add(reusme);
                }
                // All resumes are saved in one call inside the transaction, so they commit
                // together with the state updates.
                RepositoryFactory.Save(resumes);
                ts.Complete();
            }

            // Uploads start only after the transaction block, and lines without an asset code are
            // skipped. Each upload runs on its own task with the caller's thread context and is
            // not awaited, so an exception from UploadEquipUse does not reach the caller and the
            // confirmation stays committed.
            foreach (var detail in details)
            {
                if (detail.AssetCode.IsNullOrWhiteSpace())
                    continue;
                Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
                {
                    UploadEquipUse(use, detail, now);
                }));
            }
        }

        private void UploadEquipUse(EquipUse use, EquipUseDetail detail, DateTime now)
        {
            // One interface log row records the request, the response and the timing of this call.
            OAInterfaceLog log = new OAInterfaceLog();
            log.OAMoldType = OAMoldType.EquipUse;
            log.BeginDate = DateTime.Now;
            string apiName = "FA_CHANGE";
            var uploadLog = new UploadLog("设备使用-资产变更接口", apiName, use.No, use.Id, detail.Id.ToString());
            var upParam = CreateEquipUseParam(use, detail, now);
            var param = JsonConvert.SerializeObject(upParam);
            log.RequestContent = param;
            ErpUpLoadResult result;
            // If the call fails, the exception message is stored as the response and a validation
            // error is thrown, so the code after finally runs only when a result exists.
            try
            {
                result = Resolve<IErpUpload>().ErpUpload(apiName, 0, uploadLog, upParam);
                log.ResponseContent = result.ResponseStr;
            }
            catch (Exception ex)
            {
                log.ResponseContent = ex.Message;
                throw new ValidationException("调用资产变更接口报错：{0}".L10nFormat(ex.Message));
            }
            finally
            {
                // The log is saved in an autonomous transaction inside finally, so it is written
                // whether the call succeeded or threw.
                using (var ts = DbAccesserFactory.AutonomousTransactionScope("EMS", IsolationLevel.Unspecified))
                {
                    log.EndDate = DateTime.Now;
                    RepositoryFactory.Save(log);
                    ts.Complete();
                }
            }
            var respones = JsonConvert.DeserializeObject<EquipUseResponseStr>(result.ResponseStr);
            var re = respones?.Result;
            // A missing Result or ResponseStatus counts as failure, and the raw response is put in
            // the message.
            if (re == null || re.ResponseStatus == null)
            {
                throw new ValidationException("调用资产变更接口失败：{0}".L10nFormat(result.ResponseStr));
            }
            // A non-success status raises an error here only when it carries errors; a non-success
            // status with no errors falls through to the Id and Number check below.
            if (!re.ResponseStatus.IsSuccess && re.ResponseStatus.Errors.IsNotEmpty())
            {
                var msg = re.ResponseStatus.Errors.Select(p => p.Message).ToList();
                throw new ValidationException("调用资产变更接口失败：{0};<br/>请求参数为：{1}".L10nFormat(string.Join(",", msg), param));
            }
            if (re.Id.IsNullOrWhiteSpace() || re.Number.IsNullOrWhiteSpace())
                throw new ValidationException("调用资产变更接口失败,无返回单号{0}".L10nFormat(result.ResponseStr));
            // On success, the ERP id and number are stored on the line, which is matched by its
            // id.
            DB.Update<EquipUseDetail>().Set(p => p.ErpKey, re.Id).Set(p => p.ErpNo, re.Number).Where(p => p.Id == detail.Id).Execute();
        }

        private UpLoadParam<EquipUseParam> CreateEquipUseParam(EquipUse use, EquipUseDetail detail, DateTime now)
        {
            // Fixed organisation codes are sent, and a null asset or supplier code becomes an
            // empty string; the change date is the database time passed in, not the local clock.
            var para = new EquipUseParam();
            //资产财务组织
            para.FAssetOrgID = new Number { FNumber = "EVTATRO" };
            //资产归属组织
            para.FOwnerOrgID = new Number { FNumber = "EVTATRO" };
            //资产编码
            para.FAlterId = new Number { FNumber = detail.AssetCode ?? "" };
            //变更日期 本地时间
            para.FPeriodEnddate = now.ToString("yyyy-MM-dd HH:mm:ss");
            //变更原因
            para.FAlterReason = use.Remark;
            //供应商代码
            para.F_evtatro_Base_qtr = new Number { FNumber = detail.EquipSupplierCode ?? "" };

            // One allocation entry gives the full ratio of 100 to the line's target department,
            // from the confirm time to a fixed end date and under a fixed cost item; a null
            // department code becomes an empty string.
            var dpara = new EquipUseDetailParam();
            //资产编码
            dpara.FAllocAssetNO = detail.AssetCode ?? "";
            //使用部门
            dpara.FAllocUseDeptID = new Number { FNumber = detail.ToDepartmentCode ?? "" };
            //分摊比例
            dpara.FAllocRatio = 100;
            //分摊起始日期  本地时间
            dpara.FAllocBeginDate = now.ToString("yyyy-MM-dd HH:mm:ss");
            //分摊结束日期
            dpara.FAllocEndDate = "2100-01-01 00:00:00";
            //成本项目
            dpara.FAllocCostItemID = new Number { FNumber = "FYXM08_SYS" };
            // Only this one entry is added, so each upload covers exactly one line.
            para.FAllocateEntity.Add(dpara);
            var upload = new UpLoadParam<EquipUseParam>(para);
            upload.IsDeleteEntry = "true";
            return upload;
        }

        #endregion 单据

    }
}
