using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;

using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Checks.Projects;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.ApiModels;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.EMS.Fittings;
using CYVIVO.EMS.Maintains.ApiModels;
using CYVIVO.EMS.Maintains.Configs;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Maintains.Plans.ViewModels;
using CYVIVO.EMS.Maintains.Projects;
using CYVIVO.EMS.Maintains.Records;
using CYVIVO.EMS.Projects;
using CYVIVO.EMS.Repairs;
using CYVIVO.EMS.Repairs.QualityRepairs.Models;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;

namespace CYVIVO.EMS.Maintains
{
    /// <summary>
    /// 设备保养控制器类，负责处理设备保养相关事务逻辑。
    /// </summary>
    public class MaintainController : DomainController
    {
        /// <summary>
        /// Entry point for a scanned device: resolves the account by code through EquipController,
        /// copies its header fields into EquipInfo, then lists the plans returned by
        /// GetMaintainPlans with their project counts.
        /// </summary>
        [ApiService("获取设备保养计划（查询30天的未点检未超期）")]
        [return: ApiReturn("设备保养计划列表")]
        public virtual EquipMaintainPlanInfo GetEquipMaintainPlanInfo([ApiParameter("设备编码")]string equipCode)
        {
            // The code is trimmed before the empty check, so input made only of spaces becomes
            // empty and is rejected with the empty-code message.
            string code = equipCode.Trim();
            if (code.IsNullOrEmpty()) throw new ValidationException("设备编码不能为空".L10N());
            // The account lookup uses the trimmed code, while the not-found message below shows
            // the input exactly as it was passed in.
            EquipAccount equipAccount = ((IServiceResolver)AppRuntime.Service).Resolve<EquipController>().GetEquipAccount(p => p.Code == code);
            if (equipAccount == null) throw new ValidationException("未找到设备[{0}]".L10nFormat(equipCode));
            // The null-conditional operators leave Process, WorkShop and EquipType empty when the
            // account has no process, workshop or model, instead of throwing.
            EquipMaintainPlanInfo equipMaintainPlanInfo = new EquipMaintainPlanInfo
            {
                EquipInfo = new EquipInfo
                {
                    Id = equipAccount.Id,
                    Code = equipAccount.Code,
                    Process = equipAccount.Process?.Name,
                    Name = equipAccount.Name,
                    WorkShop = equipAccount.WorkShop?.Name,
                    EquipType = equipAccount.EquipModel?.EquipType.TypeName
                }
            };
            // GetMaintainPlans keeps plans of this account that are not Performed and whose
            // begin-to-end window contains the time from GetDbTime, ordered by begin date; an
            // equipment with no such plan yields an empty list, not an error.
            EntityList<MaintainPlan> maintainPlans = GetMaintainPlans(equipAccount.Id);
            List<MaintainPlanInfo> maintainPlanList = new List<MaintainPlanInfo>();
            maintainPlans.ForEach(e =>
            {
                // Qty counts every project of the plan regardless of its execution state, and both
                // dates are rendered with the default DateTime.ToString format of the current
                // culture.
                maintainPlanList.Add(new MaintainPlanInfo
                {
                    Id = e.Id,
                    No = e.MaintainNo,
                    PlanBeginDate = e.PlanBeginDate.ToString(),
                    PlanEndDate = e.PlanEndDate.ToString(),
                    Qty = e.ProjectList.Count()
                });
            });
            // The plan summaries are appended after the header is filled, so the response always
            // carries the equipment info even when the plan list is empty.
            equipMaintainPlanInfo.MaintainPlans.AddRange(maintainPlanList);
            return equipMaintainPlanInfo;
        }

        /// <summary>
        /// Opens one plan for execution: stamps its actual start on first open, checks that every
        /// project still has its account and project detail, orders the projects and adds the days
        /// elapsed since this equipment's last performed project.
        /// </summary>
        [ApiService("获取保养项目列表")]
        [return: ApiReturn("设备保养项目列表")]
        public virtual List<MaintainProjectInfo> GetMaintainProjectInfos([ApiParameter("保养计划ID")] double planId)
        {
            // The time is read before the plan is loaded so that the same value is the one stored
            // as ActBeginDate below.
            DateTime serverTime = RF.Find<MaintainPlan>().GetDbTime();
            MaintainPlan maintainPlan = GetById<MaintainPlan>(planId);
            if (maintainPlan == null) throw new ValidationException("保养计划不能为空".L10N());
            //保养计划开始保养日期为空时,保存为服务器的系统时间
            if (!maintainPlan.ActBeginDate.HasValue) maintainPlan.ActBeginDate = serverTime;
            // Eager loading of view properties fills EquipAccount and ProjectDetail, which the two
            // checks below and the mapping rely on.
            EntityList<MaintainProject> detail = GetMaintainProjects(p => p.MaintainPlanId == planId);
            // Both relation checks run before the save, so a broken relation leaves the plan
            // without a stored ActBeginDate.
            if (detail.Any(p => p.EquipAccount == null)) throw new ValidationException("找不到对应的设备台账，请确认后再操作".L10N());
            if (detail.Any(p => p.ProjectDetail == null)) throw new ValidationException("找不到对应的点检保养项目，请确认后再操作".L10N());
            // The plan is saved on every call, but ActBeginDate only changes the first time,
            // because the line above sets it only while it is empty.
            RepositoryFactory.Save(maintainPlan);
            EntityList<MaintainProject> projects = new EntityList<MaintainProject>();
            // Measured projects (those with a MinValue) come first and unmeasured ones after, each
            // group ordered by ProjectCycle; for example measured cycles 3 and 1 and an unmeasured
            // cycle 2 come out as 1, 3, 2.
            projects.AddRange(detail.Where(p => p.ProjectDetail.MinValue.HasValue).OrderBy(p => p.ProjectCycle).ToList());
            projects.AddRange(detail.Where(p => !p.ProjectDetail.MinValue.HasValue).OrderBy(p => p.ProjectCycle).ToList());

            // Finds the most recently updated performed project across all plans of the same
            // equipment; the equipment id is taken from the first project, since all projects of
            // one plan share its account.
            MaintainProject lastMaintain = GetMaintainProject(p => p.MaintainPlan.EquipAccountId == detail[0].MaintainPlan.EquipAccountId &&
                                                                   p.ExeState == ExeState.Performed, p => p.UpdateDate);
            List<MaintainProjectInfo> maintainProjectList = new List<MaintainProjectInfo>();
            projects.ForEach(e =>
            {
                // Cycle joins the number and the cycle-type label, such as 3 followed by the month
                // label. LastTime counts whole days from the last performed project's UpdateDate
                // to local now; 2 days and 23 hours gives 2. Every row gets the same LastTime,
                // because lastMaintain is looked up once per plan.
                MaintainProjectInfo maintainProject = new MaintainProjectInfo
                {
                    Id = e.Id,
                    MaintainPlanId = e.MaintainPlanId,
                    MaintainResult = (int?)e.MaintainResult,
                    IsPhoto = (int)e.ProjectDetail.IsPhoto,
                    MaxValue = e.ProjectDetail
                        ?.MaxValue,
                    MinValue = e.ProjectDetail?.MinValue,
                    Unit = e.ProjectDetail?.Unit,
                    Remark = e.Remark,
                    ProjectName = e.ProjectDetail?.Name,
                    AccountName = e.AccountName,
                    Value = e.ActualValue,
                    Cycle = e.ProjectDetail?.ProjectCycle + e.ProjectDetail?.CycleType.ToLabel(),
                    LastTime = lastMaintain != null ? (int?)(DateTime.Now - lastMaintain.UpdateDate).Days : null
                };
                // Photo bytes are turned back into a string with Encoding.Default, the reverse of
                // the GetBytes call in SaveMaintainProject, so the text comes back unchanged only
                // when the same default encoding is used on both paths.
                if (e.ProjectPhoto?.Photo != null)
                {
                    maintainProject.Photo = System.Text.Encoding.Default.GetString(e.ProjectPhoto.Photo);
                }
                maintainProjectList.Add(maintainProject);
            });
            return maintainProjectList;
        }

        /// <summary>
        /// Stores results for a batch of projects without closing the plan. It refuses to run
        /// before the plan's begin date, or while an earlier unfinished plan of the same equipment
        /// still blocks this one.
        /// </summary>
        [ApiService("保存保养项目")]
        public virtual void SaveMaintainProject([ApiParameter("设备保养计划列表")] List<MaintainProjectInfo> datas)
        {
            // A null or empty payload is rejected before any lookup.
            if (datas == null || datas.Count <= 0) throw new ValidationException("保养计划不能为空".L10N());
            var ids = datas.Select(p => p.Id);
            // The projects are loaded by the ids in the payload; the plan and the equipment are
            // then taken from the first loaded project, so one call is expected to carry projects
            // of a single plan.
            EntityList<MaintainProject> projects = GetMaintainProjects(p => ids.Contains(p.Id));
            double equipAccountId = projects[0].MaintainPlan.EquipAccountId;
            MaintainPlan plan = projects[0].MaintainPlan;
            DateTime serverTime = RF.Find<MaintainPlan>().GetDbTime();
            // Compares the full timestamp from GetDbTime with PlanBeginDate, so a plan beginning
            // on the first of a month can be saved from midnight of that day.
            if (plan.PlanBeginDate > serverTime)
            {
                throw new ValidationException("该保养单还没有到开始保养日期".L10N());
            }
            // IsExistMaintainPlan enforces chronological execution: another not-performed plan of
            // this equipment that begins earlier and has not yet ended blocks saving this one.
            bool exsitMaintainPlan = IsExistMaintainPlan(equipAccountId, plan);
            if (exsitMaintainPlan)
            {
                throw new ValidationException("有多条保养记录时,请按时间顺序来执行保养".L10N());
            }
            EntityList<MaintainProject> modifyProjects = new EntityList<MaintainProject>();
            datas.ForEach(e =>
            {
                // Each payload row overwrites the stored result, measured value and remark of the
                // project with the same id.
                MaintainProject project = projects.FirstOrDefault(p => p.Id == e.Id);
                project.MaintainResult = (CheckMaintainResult?)e.MaintainResult;
                project.ActualValue = e.Value;
                project.Remark = e.Remark;
                // Every saved row is marked Performed even though the plan is not submitted;
                // SubmitMaintain depends on this when it checks that all projects are Performed.
                project.ExeState = ExeState.Performed;
                //保养项目的照片已经保存在了照片表了，此时要更新项目的照片属性为null
                project.ProjectPhoto = null;
                // Only a non-empty photo string creates a new ProjectPhoto; without one the
                // project ends up with no photo link, because of the reset just above.
                if (e.Photo.IsNotEmpty())
                {
                    try
                    {  //把照片字符串转换为byte[]的photo字段
                        // The photo string is stored as its Encoding.Default bytes, which
                        // GetMaintainProjectInfos decodes the same way when it reads them back.
                        Byte[] bytes = System.Text.Encoding.Default.GetBytes(e.Photo);
                        ProjectPhoto photo = new ProjectPhoto { Photo = bytes };
                        // The photo row is saved on its own before it is linked, so it exists when
                        // the project is saved with the reference later.
                        RepositoryFactory.Save(photo);
                        project.ProjectPhoto = photo;
                        project.IsPhoto = YesNo.Yes;
                    }
                    catch
                    {
                        // Any exception from the conversion or the photo save is replaced by a
                        // ValidationException with a generic message, and the original exception
                        // is not passed on.
                        throw new ValidationException("图片字节转换失败".L10N());
                    }
                }
                modifyProjects.Add(project);
            });
            // All changed projects are written in one save after every payload row has been
            // applied.
            RepositoryFactory.Save(modifyProjects);
        }

        /// <summary>
        /// Saves the payload through SaveMaintainProject, then closes the plan: it records who
        /// executed it and when, sets the NG flag from the submitted results, completes a linked
        /// fitting change bill, and on NG marks the account unusable and raises a repair.
        /// </summary>
        [ApiService("提交保养")]
        public virtual void SubmitMaintain([ApiParameter("设备保养计划列表")]List<MaintainProjectInfo> datas)
        {
            SaveMaintainProject(datas);
            // The plan is reloaded after the save, so its ProjectList reflects the states just
            // written; the id comes from the first row's MaintainPlanId.
            MaintainPlan maintainPlan = GetMaintainPlan(p => p.Id == datas[0].MaintainPlanId);
            if (maintainPlan == null) throw new ValidationException("未找到保养计划，请检查".L10N());
            // Submission requires every project of the plan to be Performed; since saving marks
            // only the rows sent, the payload, together with earlier saves, must cover all
            // projects of the plan.
            if (maintainPlan.ProjectList.Any(p => p.ExeState != ExeState.Performed))
            {
                throw new ValidationException("请保养完所有项目再提交！".L10N());
            }
            // The executor is the current identity, and the end time comes from GetDbTime, the
            // same time source used for ActBeginDate.
            maintainPlan.ExecuteById = AppRuntime.IdentityId;
            maintainPlan.ExeState = ExeState.Performed;
            maintainPlan.ActEndDate = RF.Find<MaintainPlan>().GetDbTime();
            // The NG flag depends only on the rows in this submission: a row with MaintainResult 0
            // counts, while a project saved as 0 in an earlier call and not sent again does not.
            bool isExsitNgProject = datas.Any(p => p.MaintainResult == 0);
            maintainPlan.IsExsitNgProject = isExsitNgProject ? YesNo.Yes : YesNo.No;

            // 保养完成后自动完成备件更换单
            if (maintainPlan.FittingChangeId != null)
            {
                ((IServiceResolver)AppRuntime.Service).Resolve<FittingController>().SubmitChangeByBill((double)maintainPlan.FittingChangeId);
            }
            // The plan is saved after the fitting change bill is submitted and before the account
            // state and repair record are touched.
            RepositoryFactory.Save(maintainPlan);
            // Only an NG plan changes the account and may create a repair; a fully passing plan
            // leaves the account as it was.
            if (maintainPlan.IsExsitNgProject == YesNo.Yes)
            {
                UpdateAccountState(maintainPlan.EquipAccount);
                CreateRepairRecord(maintainPlan, datas);
            }
        }

        /// <summary>
        /// Moves the account to not qualified, abnormal and unavailable, and saves it at once on
        /// its own.
        /// </summary>
        private void UpdateAccountState(EquipAccount equipAccount)
        {
            equipAccount.QualityState = Core.Enums.QualityState.NotQualified;
            equipAccount.State = Core.Enums.AccountState.Abnormity;
            equipAccount.UseState = Core.Enums.AccountUseState.UnAvailable;
            RepositoryFactory.Save(equipAccount);
        }

        /// <summary>
        /// Builds a quality repair from the NG rows, but only when the equipment type has IsCheck
        /// set and the plan is flagged NG.
        /// </summary>
        private void CreateRepairRecord(MaintainPlan maintainPlan, List<MaintainProjectInfo> datas)
        {
            if (maintainPlan.EquipAccount.EquipModel.EquipType.IsCheck && maintainPlan.IsExsitNgProject == YesNo.Yes)
            {

                // Each NG row becomes "ProjectName:Remark"; rows A with remark "leak" and B with
                // an empty remark give "A:leak" and "B:", joined below into "A:leak;B:".
                List<string> failureModeList = datas.Where(p => p.MaintainResult == 0).Select(p =>
                    p.ProjectName + ":" + p.Remark).ToList();
                string failureModes = string.Join(";", failureModeList);
                // The repair's happen time is the plan's ActEndDate, set during submission just
                // before this call.
                GenerateRepairModel generateRepairModel = new GenerateRepairModel
                {
                    Description = failureModes,
                    HappenTime = maintainPlan.ActEndDate,
                    EquipAccountId = maintainPlan.EquipAccountId
                };
                ((IServiceResolver)AppRuntime.Service).Resolve<RepairController>().GenerateRepairQuality(generateRepairModel);
            }
        }

        /// <summary>
        /// 通过条件查询保养计划
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMaintainPlansByExpression(Expression<Func<MaintainPlan, bool>> exp)
        {
            // A null expression applies no filter, so every plan is returned.
            IEntityQueryer<MaintainPlan> query = this.Query<MaintainPlan>();
            if (exp != null)
                query.Where(exp);

            // No paging is passed, so all matching plans are loaded, with view properties eagerly
            // fetched.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据条件获取保养计划
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual MaintainPlan GetMaintainPlan(Expression<Func<MaintainPlan, bool>> exp)
        {
            IEntityQueryer<MaintainPlan> query = this.Query<MaintainPlan>();
            if (exp != null)
                query.Where(exp);

            // Returns the first matching plan with view properties, or null when none matches;
            // SubmitMaintain checks for that null.
            return query.FirstOrDefault( new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取保养单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetMaintainPlanNo()
        {
            // The numbering configuration is looked up by the MaintainPlanNoConfig key and the
            // MaintainPlanViewModel type; without a rule, no plan number can be produced.
            var config =
                ConfigService.GetConfig<MaintainPlanNoConfigValue>(new MaintainPlanNoConfig(),
                    typeof(MaintainPlanViewModel));
            if (config == null || config.NumberRule == null) throw new ValidationException("未找到保养单号生成规则,请检查规则配置".L10N());
             // Asks NumberRuleController for exactly one segment and takes the first;
             // GenerateMaintainProject calls this once for every plan it keeps.
             return ((IServiceResolver)AppRuntime.Service).Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1, null).FirstOrDefault();
        }
      
        /// <summary>
        /// 通过条件查询保养计划
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="accountIds"></param>
        /// <returns></returns>
        public virtual  EntityList<MaintainPlan> GetMaintainPlanList(MaintainPlanCriteria criteria,List<double> accountIds)
        {
            // The account ids are handed to SplitContains, and each callback filters by the subset
            // it receives; the plans returned by the callbacks form the result.
            return accountIds.SplitContains(tempAccountIds =>
            {
                var query = Query<MaintainPlan>().Where(p => tempAccountIds.Contains(p.EquipAccountId));
                if (criteria.Year.HasValue)
                {
                    // Keeps plans lying wholly inside the calendar year of criteria.Year: for year
                    // Y, begin on or after Y/1/1 and end before (Y+1)/1/1; only the year part of
                    // the criteria date is used.
                    query.Where(w => w.PlanBeginDate >= DateTime.Parse(criteria.Year.Value.Year + "/1/1") 
                                     && w.PlanEndDate < DateTime.Parse((criteria.Year.Value.AddYears(1).Year) + "/1/1"));
                }
                // Unlike most queries here, no eager loading is requested, so related entities are
                // not fetched with the plans.
                return query.ToList();
            });
        }

        /// <summary>
        /// 通过条件查询保养计划
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> QueryMaintainPlan(MaintainPlanCriteria criteria)
        {
            IEntityQueryer<MaintainPlan> query = this.Query<MaintainPlan>();

            // The criteria argument is not applied: every plan is loaded, with one page of size
            // 999999999 and view properties.
            return query.ToList(new PagingInfo { PageSize = 999999999 }, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 保养积分校验（100分）
        /// </summary>
        /// <param name="newData"></param>
        /// <param name="updatedData"></param>
        /// <param name="removedData"></param>
        /// <returns></returns>
        public virtual bool Validation100(EntityList<MaintainScoreItem> newData,
            EntityList<MaintainScoreItem> updatedData, EntityList<MaintainScoreItem> removedData)
        {
            // Starts from every stored score item, then applies the pending additions, edits and
            // removals in memory to see the totals as they would be after saving.
            var all = Query<MaintainScoreItem>().ToList();
            if (newData.Count > 0)
                all.AddRange(newData);
            if (updatedData.Count > 0)
            {
                foreach (var item in updatedData)
                {
                    // An edited item only passes its Rate onto the stored item with the same Id;
                    // no other field is taken over.
                    all.FirstOrDefault(p => p.Id == item.Id).Rate = item.Rate;
                }
            }
            if (removedData.Count > 0)
            {
                foreach (var item in removedData)
                {
                    // A removed item is matched by Id in the combined list before it is taken out.
                    all.Remove(all.FirstOrDefault(p => p.Id == item.Id));
                }
            }
            // Valid when no items remain or the rates add up to exactly 100; rates 40, 35 and 25
            // pass, while 40 and 35 fail.
            return all.Count == 0 || all.Sum(p => p.Rate) == 100;
        }         

        /// <summary>
        /// 获取保养计划列表
        /// </summary>
        /// <returns></returns>
        public virtual MaintainPlanResultInfo GetMaintainPlanVMs(MaintainPlanCriteria criteria)
        {
            // Builds the yearly maintenance grid. Any exception is caught and its message put into
            // ErrMsg, and Data is then left unset, so callers check ErrMsg rather than catching.
            MaintainPlanResultInfo result = new MaintainPlanResultInfo();
            result.ErrMsg = string.Empty;
            EntityList<MaintainPlanViewModel> maintainPlanVms = new EntityList<MaintainPlanViewModel>();
            try
            {
                List<MaintainPlanMainInfo> maintainPlanMainInfos = new List<MaintainPlanMainInfo>();

                //获取设备账户
                EquipController equipController = ((IServiceResolver)AppRuntime.Service).Resolve<EquipController>();
                // The accounts are chosen by EquipController from the criteria, and every later
                // query is restricted to their ids.
                EntityList<EquipAccount> accounts = equipController.GetEquipAccountsByMaintainPlanCriteria(criteria);

                List<double> accountIds = accounts.Select(p => p.Id).Distinct().ToList();

                // 获取设备账户的保养计划
                EntityList<MaintainPlan> maintainPlans = GetMaintainPlanList(criteria,accountIds);
                // Plans are grouped by account id, so each account's plans can be found in one
                // dictionary lookup while the rows are built.
                Dictionary<double, List<MaintainPlan>> keyMaintainPlans =
                    maintainPlans.GroupBy(p => p.EquipAccountId).ToDictionary(p => p.Key, p => p.ToList());

                // 获取设备账户的保养项目
                EntityList<MaintainProjectView> maintainProjects = GetMaintainPlanProjectByCriteria(criteria, accountIds);
                // Project views are grouped the same way; CreateCheckPlanDetailInfos later splits
                // each account's group by plan id.
                Dictionary<double, List<MaintainProjectView>> keyMaintainProject =
                 maintainProjects.GroupBy(p => p.EquipAccountId).ToDictionary(p => p.Key, p => p.ToList());
                //设备模型
                List<double> equipModelIds = accounts.Select(p => p.EquipModelId).Distinct().ToList();
                // Models are loaded once for the distinct model ids and indexed by Id, so each
                // row's model name needs no further query.
                EntityList<EquipModel> models = equipController.GetEquipModels(equipModelIds);
                Dictionary<double, EquipModel> dicModels = models.ToDictionary(p => p.Id);
                // CreateMainInfos produces one entry per account, in the order of the accounts,
                // whether or not the account has plans.
                maintainPlanMainInfos.AddRange(CreateMainInfos(accounts, keyMaintainPlans, keyMaintainProject));

                // Each entry becomes one or more grid rows; rows are added in the same account
                // order.
                maintainPlanVms.AddRange(CreateMaintainPlanViewModels(maintainPlanMainInfos, dicModels));
                result.Data = maintainPlanVms;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the stack trace and inner exceptions are dropped.
                result.ErrMsg = ex.Message.ToString();
            }
            return result;

        }

        /// <summary>
        /// Turns each account entry into grid rows: an account without plan details gets one blank
        /// row, and otherwise there is one row per distinct project cycle.
        /// </summary>
        private EntityList<MaintainPlanViewModel> CreateMaintainPlanViewModels(
            List<MaintainPlanMainInfo> mainInfos, Dictionary<double, EquipModel> dicModels)
        {
            EntityList<MaintainPlanViewModel> maintainPlanVMs = new EntityList<MaintainPlanViewModel>();
            foreach (var mainInfo in mainInfos)
            {
                // The model name stays empty when the account's model id was not among the loaded
                // models.
                string modelName = "";
                EquipModel model = null;
                if (dicModels.TryGetValue(mainInfo.EquipAccount.EquipModelId, out model))
                    modelName = model.Name;
                // An entry built without plans, or whose plans have no matching project views, has
                // no details and gets a single row holding only account data.
                if (mainInfo.MaintainPlanDetailInfos.Count == 0)
                {
                    //没有保养计划的记录
                    var vm = CreateMaintainPlanViewModel(mainInfo, modelName);
                    maintainPlanVMs.Add(vm);
                    continue;
                }
                // The helper adds every row except the last to the list itself and returns the
                // last one, which is added here, so the rows stay in ascending cycle order.
                var maintainPlanVm = GetMaintainPlanViewModel(maintainPlanVMs, mainInfo, modelName);
                maintainPlanVMs.Add(maintainPlanVm);
            }

            return maintainPlanVMs;
        }

        /// <summary>
        /// Builds one row per distinct ProjectCycle and fills each row's month columns from the
        /// plans that carry that cycle. Details (cycle 1, plan in one month), (cycle 1, plan in the
        /// next month), (cycle 3, plan in the first month) give a cycle-1 row with two months
        /// filled and a cycle-3 row with one.
        /// </summary>
        private MaintainPlanViewModel GetMaintainPlanViewModel(EntityList<MaintainPlanViewModel> maintainPlanVMs, MaintainPlanMainInfo mainInfo, string modelName)
        {
            // Ordering by cycle and then plan id keeps each cycle's entries together, so a change
            // of cycle while looping marks the start of a new row.
            List<MaintainPlanDetailInfo> maintainPlanDetailList = mainInfo.MaintainPlanDetailInfos.OrderBy(o => o.ProjectCycle).ThenBy(o => o.MaintainPlan.Id).ToList();
            MaintainPlanViewModel maintainPlanVM = null;
            decimal? projectCycle = null;
            MaintainPlan maintainPlan = null;
            foreach (var detail in maintainPlanDetailList)
            {
                //加载单元格实体数据,设置新单元格的值
                if (projectCycle != detail.ProjectCycle)
                {
                    // The finished row of the previous cycle is stored before a new row is
                    // started; the very last row is left for the caller.
                    if (maintainPlanVM != null) maintainPlanVMs.Add(maintainPlanVM);
                    //设置单元格的计划状态
                    projectCycle = detail.ProjectCycle;
                    // Each row repeats the account's header fields and shows its own cycle.
                    maintainPlanVM = CreateMaintainPlanViewModel(mainInfo, modelName);
                    maintainPlanVM.ProjectCycle = projectCycle;
                    //设置计划开始结束日期
                    maintainPlan = detail.MaintainPlan;
                    // ActionDay shows the open day range of a not-yet-performed plan, such as "5 ~
                    // 20" for BeginDay 5 and EndDay 20.
                    if (maintainPlan.ExeState == ExeState.NotPerformed && maintainPlanVM.ActionDay.IsNullOrEmpty())
                        maintainPlanVM.ActionDay = maintainPlan.BeginDay + " ~ " + maintainPlan.EndDay;
                    SetExeState(maintainPlanVM, maintainPlan);
                }
                else
                {
                    //否则单元格加载另外的实体信息
                    if (maintainPlan != detail.MaintainPlan)
                    {
                        maintainPlan = detail.MaintainPlan;
                        //设置计划开始结束日期
                        if (maintainPlan.ExeState == ExeState.NotPerformed && maintainPlanVM != null && maintainPlanVM.ActionDay.IsNullOrEmpty())
                            maintainPlanVM.ActionDay = maintainPlan.BeginDay + " ~ " + maintainPlan.EndDay;
                        // Within one cycle, a plan that repeats the previous entry is skipped; a
                        // different plan fills its own month column, and a later plan with the
                        // same begin month overwrites that column.
                        SetExeState(maintainPlanVM, maintainPlan);
                    }
                }
            }
            // Returns the row of the last cycle for the caller to add; all earlier rows are
            // already in the list.
            return maintainPlanVM;
        }
     
        /// <summary>
        /// Accounts with plans go through GetMainInfo; the others get an entry holding only the
        /// account, which later becomes a blank grid row.
        /// </summary>
        private List<MaintainPlanMainInfo> CreateMainInfos(EntityList<EquipAccount> accounts, 
            Dictionary<double, List<MaintainPlan>> dicMaintainPlans, Dictionary<double, List<MaintainProjectView>> dicProject)
        {
            List<MaintainPlanMainInfo> maintainPlanMainInfos = new List<MaintainPlanMainInfo>();
            foreach (var account in accounts)
            {
                List<MaintainPlan> plans = null;
                if (dicMaintainPlans.TryGetValue(account.Id, out plans))
                {
                    MaintainPlanMainInfo maintain = this.GetMainInfo(dicProject, account, plans);
                    maintainPlanMainInfos.Add(maintain);
                    continue;
                }
                MaintainPlanMainInfo mainInfo = new MaintainPlanMainInfo();
                mainInfo.EquipAccount = account;
                maintainPlanMainInfos.Add(mainInfo);
            }
            return maintainPlanMainInfos;
        }
        /// <summary>
        /// For each plan of the account, refreshes the plan's state for display and appends one
        /// detail per distinct project cycle of that plan.
        /// </summary>
        private MaintainPlanMainInfo GetMainInfo(Dictionary<double, List<MaintainProjectView>> dicProject,
            EquipAccount account, List<MaintainPlan> plans)
        {
            MaintainPlanMainInfo maintainPlanMainInfo = new MaintainPlanMainInfo();
            maintainPlanMainInfo.EquipAccount = account;
            foreach (var plan in plans)
            {
                // The state change is made in memory only and is not saved here; it only affects
                // what the grid shows.
                this.SetPlanExeState(plan);
                List<MaintainProjectView> projects = null;
                if (dicProject.TryGetValue(account.Id, out projects))
                    this.CreateCheckPlanDetailInfos(maintainPlanMainInfo, plan, projects);
            }
            return maintainPlanMainInfo;
        }

        /// <summary>
        /// Regroups the account's project views by plan id on every call, picks this plan's views,
        /// and adds one detail per distinct cycle; views with cycles 1, 1 and 3 give two details,
        /// for cycles 1 and 3.
        /// </summary>
        private void CreateCheckPlanDetailInfos(MaintainPlanMainInfo mainInfo, MaintainPlan plan, List<MaintainProjectView> projects)
        {
            Dictionary<double, List<MaintainProjectView>> keyProjects = projects.GroupBy(p => p.PlanId)
                .ToDictionary(p => p.Key, p => p.ToList());
            List<MaintainProjectView> detailProjects = null;
            if (keyProjects.TryGetValue(plan.Id, out detailProjects))
            {
                decimal? lastProjectCycle = null;
                // Sorting by cycle places equal cycles next to each other, so comparing with the
                // previous value is enough to drop repeats.
                foreach (var projectInfo in detailProjects.OrderBy(o => o.ProjectCycle))
                {
                    //去掉周期一样的重复信息
                    if (lastProjectCycle != projectInfo.ProjectCycle)
                    {
                        lastProjectCycle = projectInfo.ProjectCycle;
                        mainInfo.MaintainPlanDetailInfos.Add(new MaintainPlanDetailInfo
                        {
                            MaintainPlan = plan,
                            ProjectCycle = lastProjectCycle,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Derives a display state from today's local date and the plan's due day, which is EndDay
        /// in PlanEndDate's month. With EndDay 20, from the 21st any state other than Overdue or
        /// Performed becomes Overdue; on or before the 20th an Overdue plan goes back to
        /// NotPerformed.
        /// </summary>
        private void SetPlanExeState(MaintainPlan plan)
        {
            DateTime now = DateTime.Now;
            // The due-day date is built with EndDay, so EndDay must be a valid day of
            // PlanEndDate's month; CreateMaintainPlan clamps it to the month's length.
            if (new DateTime(now.Year, now.Month, now.Day) >
                new DateTime(plan.PlanEndDate.Year, plan.PlanEndDate.Month, plan.EndDay))
            {
                //当前时间大于此保养计划时的结束时间
                if (plan.ExeState != ExeState.Overdue && plan.ExeState != ExeState.Performed)
                {
                    plan.ExeState = ExeState.Overdue;
                }
            }else
            {
                //超过计划结束时间后被保养人保养,计划状态都为已保养 ；但此时如果当前时间早于计划结束时间则设置为未保养
                if (plan.ExeState == ExeState.Overdue)
                {
                    plan.ExeState = ExeState.NotPerformed;
                }
            }
        }     

        /// <summary>
        /// Creates a row holding only account data; MachineNo is filled from the account's Name,
        /// and workshop and process names stay empty when those relations are missing.
        /// </summary>
        private MaintainPlanViewModel CreateMaintainPlanViewModel(MaintainPlanMainInfo mainInfo, string modelName)
        {
            MaintainPlanViewModel maintainPlanViewModel = new MaintainPlanViewModel();
            maintainPlanViewModel.EquipAccount = mainInfo.EquipAccount;
            maintainPlanViewModel.MachineNo = mainInfo.EquipAccount.Name;
            maintainPlanViewModel.ModelName = modelName;
            maintainPlanViewModel.WorkShopName = mainInfo.EquipAccount.WorkShop?.Name;
            maintainPlanViewModel.ProcessName = mainInfo.EquipAccount.Process?.Name;
            return maintainPlanViewModel;
        }

        /// <summary>
        /// Picks the month column from PlanBeginDate's month and copies the plan's state into it; a
        /// plan beginning in March fills March.
        /// </summary>
        private void SetExeState(MaintainPlanViewModel maintainPlanVM, MaintainPlan plan)
        {
            switch (plan.PlanBeginDate.Month)
            {
                case 1:
                    maintainPlanVM.January = plan.ExeState;
                    break;
                case 2:
                    maintainPlanVM.February = plan.ExeState;
                    break;
                case 3:
                    maintainPlanVM.March = plan.ExeState;

                    break;
                case 4:
                    maintainPlanVM.April = plan.ExeState;
                    break;
                case 5:
                    maintainPlanVM.May = plan.ExeState;

                    break;
                case 6:
                    maintainPlanVM.June = plan.ExeState;

                    break;
                case 7:
                    maintainPlanVM.July = plan.ExeState;

                    break;
                case 8:
                    maintainPlanVM.August = plan.ExeState;

                    break;
                case 9:
                    maintainPlanVM.September = plan.ExeState;

                    break;
                case 10:
                    maintainPlanVM.October = plan.ExeState;

                    break;
                case 11:
                    maintainPlanVM.November = plan.ExeState;

                    break;
                case 12:
                    maintainPlanVM.December = plan.ExeState;

                    break;
                default: break;
            }

        }
        /// <summary>
        /// 添加保养计划
        /// </summary>
        /// <param name="maintainPlanList">保养计划列表 </param>
        /// <param name="projectDetailList">保养计划的项目明细 </param>
        public virtual void AddMaintainPlanCommand(EntityList<MaintainPlan> maintainPlanList, List<EquipAccountMaintainProject> projectDetailList)
        {
            // Adds plans from a prepared list: validates them, attaches the projects that fall due
            // in each plan, keeps only plans that received at least one project, then saves them
            // with the updated last-maintenance dates.
            ValidationAddMaintainPlan(maintainPlanList, projectDetailList);
            #region 生成月份保养计划的项目
            EntityList<MaintainPlan> planList = new EntityList<MaintainPlan>();
            foreach (MaintainPlan plan in maintainPlanList)
            {
                // LastMaintainDate carries over from one plan to the next, so each plan sees the
                // dates already moved forward by the plans before it in the list.
                GenerateMaintainProject(projectDetailList, plan, planList);
            }
            // Fails when every plan ended up without projects, so nothing is saved in that case.
            if (planList.Count <= 0) throw new ValidationException( "保养任务没有符合条件的项目!".L10N());
            #region 在账户上记录最后保养日期
            // Only account projects with a non-zero Id are written back with their moved
            // LastMaintainDate; those with Id 0 are left out of the save.
            var accountMaintainProject = projectDetailList.Where(p =>
                p.Id
                != 0).ToList();
            #endregion
            #endregion
            #region 保存数据
            // Plans and account projects are saved in one transaction through SaveMaintainPlan.
            SaveMaintainPlan(planList, accountMaintainProject);
            #endregion
        }

        /// <summary>
        /// An empty plan list returns at once, skipping all checks. Otherwise the stored plans of
        /// the first plan's equipment that overlap the new begin-date range are loaded, any new
        /// plan whose begin date falls inside a stored plan's span is rejected, and then every
        /// account project must have a cycle.
        /// </summary>
        private void ValidationAddMaintainPlan(EntityList<MaintainPlan> maintainPlanList, List<EquipAccountMaintainProject> projectDetailList)
        {
            if (maintainPlanList.Count == 0) return;
            DateTime maxDate = maintainPlanList.Max(p => p.PlanBeginDate);
            DateTime minDate = maintainPlanList.Min(p => p.PlanBeginDate);
            // Only the first plan's EquipAccountId is used, so the list is expected to belong to
            // one equipment.
            EntityList<MaintainPlan> maintainPlans = GetMaintainPlanByPlanBeginDate(maintainPlanList.First().EquipAccountId, maxDate, minDate);
            foreach (MaintainPlan plan in maintainPlanList)
            {
                // A new plan beginning on the first of a month collides with a stored plan that
                // runs from the first to the last day of that same month.
                if (maintainPlans.Any(w => w.PlanBeginDate <= plan.PlanBeginDate && w.PlanEndDate >= plan.PlanBeginDate))
                    throw new ValidationException("同一设备月保养不能重复!".L10N());
            }
            // A null cycle is rejected here because GenerateMaintainProject reads
            // ProjectCycle.Value when a project has a last-maintenance date.
            EquipAccountMaintainProject errProject =
                projectDetailList.FirstOrDefault(p => p.ProjectCycle == null);
            if (errProject != null)
                throw new ValidationException("({0})保养项目的项目周期不能为空!".L10nFormat( errProject.ProjectName));
        }

        /// <summary>
        /// 批量添加月保养计划（自动生成假如是重复数据则跳过）
        /// </summary>
        /// <returns></returns>
        public virtual void BatchAddMaintainPlan(MaintainPlan addMaintainPlan, List<double> equipAccountIds)
        {
            // Creates monthly plans over the template's date range for several devices, using only
            // their month-cycle projects. It throws on the first device that fails validation,
            // already has a plan for a month, or gets nothing, so nothing is saved unless every
            // device passes.
            EntityList<MaintainPlan> planList = new EntityList<MaintainPlan>();
            List<EquipAccountMaintainProject> accountMaintainProject = new List<EquipAccountMaintainProject>();

            EquipController equipController = ((IServiceResolver)AppRuntime.Service).Resolve<EquipController>();
            EntityList<EquipAccount> equips = equipController.GetEquipAccountsByIds(equipAccountIds);
            // The account projects of all devices are loaded in one query and filtered per device
            // inside the loop.
            EntityList<EquipAccountMaintainProject> allEquipAccountMaintainProjects =
                equipController.GetMaintainProjectsOfAccounts(equipAccountIds);
            //保养计划是按设备账户来查的，这里的保养记录可能会有多个
            var maintainPlans = GetMaintainPlanByEquipAccountIdAndDate(equipAccountIds, addMaintainPlan.PlanEndDate, addMaintainPlan.PlanBeginDate);
            // maintainPlans holds the stored plans of all these devices with begin dates inside
            // the template range, loaded once and checked for each generated month.
            foreach (var equip in equips)
            {
                // Only projects with the Month cycle type take part in batch generation; other
                // cycle types are ignored.
                List<EquipAccountMaintainProject> accountMaintainProjects =
                    allEquipAccountMaintainProjects
                        .Where(p => p.EquipAccountId == equip.Id && p.CycleType == CycleType.Month).ToList();

                ValidationBatchAddMaintainPlan(accountMaintainProjects, equip.Code);
                GenerateMaintainPlan(addMaintainPlan, equip, maintainPlans, planList, accountMaintainProjects);
                // planList gathers plans from all devices, so its count includes those produced
                // for devices already handled.
                if (planList.Count == 0)
                    throw new ValidationException( "设备({0})生成保养任务失败：项目不符合最后保养时间的限制!".L10nFormat(equip.Code));
                // The device's account projects, now carrying moved LastMaintainDate values, are
                // gathered to be saved together with the plans.
                accountMaintainProject = accountMaintainProject.Union(accountMaintainProjects).ToList();
            }
            // Everything generated for all devices is saved in one transaction at the end.
            SaveMaintainPlan(planList, accountMaintainProject);
        }

        private void GenerateMaintainPlan(MaintainPlan addMaintainPlan, EquipAccount equip, EntityList<MaintainPlan> plans,
            EntityList<MaintainPlan> planList, List<EquipAccountMaintainProject> accountMaintainProject)
        {
            DateTime begin = addMaintainPlan.PlanBeginDate;
            DateTime end = addMaintainPlan.PlanEndDate;
            // Steps month by month from the template's begin date while it is not after the end
            // date. AddMonths keeps the day, so a begin on day 15 and an end on day 10 two months
            // later yields two months: the third step lands on day 15, past the end.
            for (; begin <= end; begin = begin.AddMonths(1))
            {
                // The generated plan is aligned to the first day of the month, and that aligned
                // date is what the duplicate check compares with stored begin dates.
                MaintainPlan plan = CreateMaintainPlan(begin, addMaintainPlan, equip);
                //计划存在
                if (plans.Any(p => p.EquipAccountId == equip.Id && p.PlanBeginDate == plan.PlanBeginDate))
                    throw new ValidationException("已存在设备({0})、月份({1})的保养计划!".L10nFormat(equip.Code,  plan.PlanBeginDate.ToString("yyyy/MM")));
                // The plan is added to planList only if at least one project falls due in that
                // month.
                GenerateMaintainProject(accountMaintainProject, plan, planList);
            }
        }

        private MaintainPlan CreateMaintainPlan(DateTime maintainDate, MaintainPlan addMaintainPlan, EquipAccount equip)
        {
            // The number of days in the month sets both the plan's last day and the limit for the
            // day range.
            int days = DateTime.DaysInMonth(maintainDate.Year, maintainDate.Month);
            MaintainPlan plan = new MaintainPlan();
            plan.EquipAccount = equip;
            plan.ExeState = ExeState.NotPerformed;
            // The plan spans the whole month, from day 1 to the last day, each at midnight.
            plan.PlanBeginDate = new DateTime(maintainDate.Year, maintainDate.Month, 1);
            plan.PlanEndDate = new DateTime(maintainDate.Year, maintainDate.Month, days);
            // BeginDay and EndDay are clamped to the month's length; an EndDay of 31 becomes 30 in
            // a 30-day month and 28 in a non-leap February.
            plan.BeginDay = addMaintainPlan.BeginDay > days ? days : addMaintainPlan.BeginDay;
            plan.EndDay = addMaintainPlan.EndDay > days ? days : addMaintainPlan.EndDay;
            return plan;
        }

        private void ValidationBatchAddMaintainPlan(List<EquipAccountMaintainProject> accountMaintainProject, string equipCode)
        {
            // A device without month-cycle projects fails the whole batch, as do a project without
            // its detail and a project without a cycle, in that order.
            if (accountMaintainProject.Count == 0)
                throw new ValidationException("设备({0})没有周期类型为({1})的保养项目!".L10nFormat(equipCode, CycleType.Month.ToLabel()));
            var errProject = accountMaintainProject.FirstOrDefault(p => p.ProjectDetail == null);
            if (errProject != null)
                throw new ValidationException( "{0}保养项目不存在!".L10nFormat(errProject.ProjectName));
            EquipAccountMaintainProject projectError = accountMaintainProject.FirstOrDefault(p => p.ProjectCycle == null);
            if (projectError != null)
                throw new ValidationException("{0}月保养项目的保存周期不能为空!".L10nFormat(projectError.ProjectName));
        }

        private void GenerateMaintainProject(List<EquipAccountMaintainProject> projectDetailList, MaintainPlan plan, EntityList<MaintainPlan> planList)
        {
            // Decides for each account project whether it falls due in this plan's month, and
            // moves its LastMaintainDate forward when it does.
            foreach (EquipAccountMaintainProject project in projectDetailList)
            {
                // A project never maintained before is due in the first plan it meets, and its
                // LastMaintainDate becomes that plan's begin date.
                if (!project.LastMaintainDate.HasValue)
                {
                    project.LastMaintainDate = plan.PlanBeginDate;
                    plan.ProjectList.Add(new MaintainProject
                    {
                        MaintainPlan = plan,
                        EquipAccountId = project.EquipAccountId,
                        ProjectDetailId = project.ProjectDetailId,
                        ProjectCycle = project.ProjectCycle,
                        MaintainResult = null
                    });
                    continue;
                }
                // With a LastMaintainDate on the 1st of month M and a cycle of 3, the next date is
                // the 1st of M+3: the plans for M+1 and M+2 skip the project and the plan for M+3
                // includes it.
                DateTime nextDate = project.LastMaintainDate.Value.AddMonths(project.ProjectCycle.Value);
                // The next date moves forward by exactly one cycle each time it is due, so a date
                // far in the past makes the project due in every plan until it catches up.
                if (nextDate <= plan.PlanEndDate) //本月需要保养
                {
                    project.LastMaintainDate = nextDate;
                    plan.ProjectList.Add(new MaintainProject
                    {
                        MaintainPlan = plan,
                        EquipAccountId = project.EquipAccountId,
                        ProjectDetailId = project.ProjectDetailId,
                        ProjectCycle = project.ProjectCycle,
                        MaintainResult = null
                    });
                }
            }
            //至少拥有一个保养项目时,才生成保养计划;因为策略保养的项目可能会为null
            if (plan.ProjectList.Count > 0)
            {
                // Id and number are assigned only to plans that will be kept; the number is taken
                // through the resolved MaintainController service, not through this instance.
                plan.GenerateId();
                plan.MaintainNo = ((IServiceResolver)AppRuntime.Service).Resolve<MaintainController>().GetMaintainPlanNo();
                planList.Add(plan);
            }
        }

        /// <summary>
        /// 保存设备保养计划及最后保养时间
        /// </summary>
        /// <param name="plans"></param>
        /// <param name="projects"></param>
        public virtual void SaveMaintainPlan(EntityList<MaintainPlan> plans, List<EquipAccountMaintainProject> projects)
        {
            // Nothing is committed unless every save finishes; an exception before Complete leaves
            // all plans and account projects unsaved.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(plans);
                // Account projects are saved one by one, inside the same transaction as the plans.
                foreach (var project in projects)
                {
                    RepositoryFactory.Save(project);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 通过条件查询保养项目
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainProject> GetMaintainProjects(Expression<Func<MaintainProject, bool>> exp)
        {
            IEntityQueryer<MaintainProject> query = this.Query<MaintainProject>();
            if (exp != null)
                query.Where(exp);

            // A null expression loads every project; view properties are fetched eagerly for the
            // ProjectDetail and EquipAccount checks.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过条件查询保养项目
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public virtual MaintainProject GetMaintainProject(Expression<Func<MaintainProject, bool>> exp, Expression<Func<MaintainProject, object>> orderby)
        {
            IEntityQueryer<MaintainProject> query = this.Query<MaintainProject>();
            if (exp != null)
                query.Where(exp);
            // Sorts descending by the given key and takes the first match, that is the latest one,
            // or null when nothing matches.
            return query.OrderByDescending(orderby).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过条件查询保养项目 包括设备账户、项目明细的数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="accountIds"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainProjectView> GetMaintainPlanProjectByCriteria(MaintainPlanCriteria criteria,
            List<double> accountIds)
        {
            // Account ids are passed to SplitContains the same way as in GetMaintainPlanList, and
            // each callback's query filters by its subset.
            return accountIds.SplitContains(tempAccountIds =>
            {
                var query = Query<MaintainProjectView>().Where(w => tempAccountIds.Contains(w.EquipAccountId));
                if (criteria.Year.HasValue)
                {
                    // Here only BeginDate must fall within the criteria's calendar year, while
                    // GetMaintainPlanList also requires the plan's end to lie inside that year.
                    query.Where(w => w.BeginDate >= DateTime.Parse(criteria.Year.Value.Year + "/1/1") 
                                     && w.BeginDate < DateTime.Parse((criteria.Year.Value.AddYears(1).Year) + "/1/1"));
                }
                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

     

        /// <summary>
        /// 通过设备账户和开始时间 result [开始时间小于maxDate ，开始时间大于minDate]result
        /// </summary>
        /// <param name="maxDate"></param>
        /// <param name="minDate"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMaintainPlanByEquipAccountIdAndDate(List<double> equipAccountIds, DateTime maxDate, DateTime minDate)
        {
            // Keeps plans of the given accounts whose begin date lies in [minDate, maxDate], both
            // ends included; BatchAddMaintainPlan passes the template's end as maxDate and its
            // begin as minDate.
            return Query<MaintainPlan>().Where(w => equipAccountIds.Contains(w.EquipAccountId) && w.PlanBeginDate >= minDate && w.PlanBeginDate <= maxDate).ToList();
        }

        /// <summary>
        /// 按执行状态和单号获取未保养的保养计划
        /// </summary>
        /// <param name="state"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMaintainPlansByExeState(ExeState? state, PagingInfo pagingInfo, string keyword)
        {
            // Performed plans are always excluded, so asking for the Performed state returns an
            // empty list.
            var query = this.Query<MaintainPlan>().Where(p => p.ExeState != ExeState.Performed);
            if (state.HasValue)
            {
                // Only plans in the given state are kept.
                query.Where(p => p.ExeState == state);
            }
            // The keyword matches any part of the maintenance number; an empty keyword adds no
            // filter.
            if (keyword.IsNotEmpty()) query.Where(p => p.MaintainNo.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据设备账户ID，获取未保养的计划（首页使用）
        /// </summary>
        /// <param name="equipAccountId"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMtPlanByAccount(double equipAccountId)
        {
            // Keeps plans of the account beginning on or after the 1st of the current local month
            // that are neither Performed nor Scored, earliest first; plans of earlier months are
            // not returned even if still open.
            DateTime dateTime = DateTime.Now;
            EntityList<MaintainPlan> plans = Query<MaintainPlan>().Where(w => w.EquipAccountId == equipAccountId &&
                                                                              w.PlanBeginDate>= new DateTime(dateTime.Year, dateTime.Month, 1) &&
                                                                              w.ExeState != ExeState.Performed &&
                                                                              w.ExeState != ExeState.Scored)
                .OrderBy(o => o.PlanBeginDate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            return plans;
        }

        /// <summary>
        /// 根据企业、工序查询当前保养计划日期内的保养计划
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetTimeOnMaintainPlanList(double enterpriseId, double processId)
        {
            // enterpriseId is compared with the account's WorkShopId. Only NotPerformed plans
            // whose window contains today's local date are kept, so Overdue plans are not
            // included, and at most 99999 are returned.
            var query = Query<MaintainPlan>().Where(
                p => p.EquipAccount.WorkShopId == enterpriseId && p.EquipAccount.ProcessId == processId &&
                     p.PlanBeginDate <= DateTime.Now.Date && p.PlanEndDate >= DateTime.Now.Date &&
                     p.ExeState == ExeState.NotPerformed);
            return query.ToList(new PagingInfo { PageSize = 99999 }, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 设备首页-查询快到期数据。
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="processId"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetTimeOutMaintainPlanList(double enterpriseId, double processId, int timeOut)
        {
            // Adds a limit on top of the current-window filter: the plan must end no later than
            // today plus timeOut days. With timeOut 3, a plan ending in 2 days is returned and one
            // ending in 5 days is not.
            var query = Query<MaintainPlan>().Where(
                p => p.EquipAccount.WorkShopId == enterpriseId && p.EquipAccount.ProcessId == processId &&
                     p.PlanBeginDate <= DateTime.Now.Date && p.PlanEndDate >= DateTime.Now.Date &&
                     p.ExeState == ExeState.NotPerformed &&
                     p.PlanEndDate <= DateTime.Now.AddDays(timeOut).Date);
            return query.ToList(new PagingInfo { PageSize = 99999 }, new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// 删除保养计划
        /// </summary>
        /// <param name="delPlans"></param>
        public virtual void DeleteMaintainPlan(EntityList<MaintainPlan> delPlans)
        {
            // Inside one transaction, sets each affected account project's LastMaintainDate back
            // to the begin date of the latest earlier plan still holding that project, then
            // removes the plans.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                List<EquipAccountMaintainProject> projectList = new List<EquipAccountMaintainProject>();
                List<double> planIds = delPlans.Select(p => p.Id).ToList();
                // These project lists feed the id filters below; repeated ids only repeat entries
                // in the Contains lists.
                EntityList<MaintainProject> planProjects = GetMaintainProjectsByPlanIds(planIds);
                List<double> equipAccountIds = planProjects.Select(p => p.EquipAccountId).ToList();
                List<double> projectDetailIds = planProjects.Select(p => p.ProjectDetailId).ToList();
                // Projects in plans beginning before the latest deleted plan are loaded once,
                // together with their plans, so the search for an earlier plan can run in memory.
                DateTime maxDate = delPlans.Max(p => p.PlanBeginDate);
                //获取每个设备对应的项目
                EntityList<MaintainProject> accountProjects =
                   GetLastMaintainProjects(equipAccountIds, projectDetailIds, maxDate);
                EntityList<EquipAccountMaintainProject> accountDetails =
                    ((IServiceResolver)AppRuntime.Service).Resolve<EquipController>().GetProjectByAccountAndDetailId(equipAccountIds, projectDetailIds);
                // Deleted plans are handled earliest first, and each (account, project detail)
                // pair is handled only once, so the earlier date is looked up before the earliest
                // deleted plan. If the project sits in deleted plans of months M and M+1 and in a
                // kept plan of M-3, the date becomes the begin of M-3; with no earlier plan it
                // becomes null.
                foreach (MaintainPlan delPlan in delPlans.OrderBy(o => o.PlanBeginDate))
                {
                    List<MaintainProject> projects = planProjects.Where(p => p.MaintainPlanId == delPlan.Id).ToList();
                    foreach (MaintainProject project in projects)
                    {
                        //设备账户的上次保养还未被更新
                        if (projectList.All(o => o.EquipAccountId != project.EquipAccountId ||
                                            o.ProjectDetailId != project.ProjectDetailId))
                        {
                            DateTime? lastDate = delPlan.PlanBeginDate;
                            MaintainProject lastProject = accountProjects.Where(o => o.EquipAccountId == project.EquipAccountId && o.ProjectDetailId == project.ProjectDetailId && o.MaintainPlan.PlanBeginDate < lastDate).OrderByDescending(o => o.MaintainPlan.PlanBeginDate).FirstOrDefault();
                            lastDate = lastProject?.MaintainPlan.PlanBeginDate;
                            // A pair with no matching account project is skipped and nothing is
                            // updated for it.
                            EquipAccountMaintainProject detail = accountDetails.FirstOrDefault(p => p.EquipAccountId == project.EquipAccountId && p.ProjectDetailId == project.ProjectDetailId);
                            if (detail != null)
                            {
                                detail.LastMaintainDate = lastDate;
                                projectList.Add(detail);
                            }
                        }
                    }
                }
                // Each collected row gets only its LastMaintainDate written, matched by Id, inside
                // the same transaction.
                foreach (var updateProject in projectList)
                {
                    DB.Update<EquipAccountMaintainProject>()
                        .Set(o => o.LastMaintainDate, updateProject.LastMaintainDate)
                        .Where(o => o.Id == updateProject.Id).Execute();
                }
                // Marking every plan ToRemove makes the save below delete them; Complete comes
                // last, so a failure leaves both the date updates and the deletions undone.
                foreach (var delPlan in delPlans)
                {
                    delPlan.PersistenceStatus = PersistenceStatus.ToRemove;
                }
                RepositoryFactory.Save(delPlans);
                scope.Complete();
            }
        }

        /// <summary>
        /// 通过计划ID列表获取保养项目
        /// </summary>
        /// <param name="maintainPlanIds">计划ID列表</param>
        /// <returns></returns>
        public virtual EntityList<MaintainProject> GetMaintainProjectsByPlanIds(List<double> maintainPlanIds)
        {
            // No eager loading is used, so only the ids on each project are filled, which is all
            // DeleteMaintainPlan reads from this list.
            return Query<MaintainProject>().Where(p => maintainPlanIds.Contains(p.MaintainPlanId)).ToList();
        }

        /// <summary>
        /// 根据设备ID列表、项目明细ID 查找设备账户的最近保养计划
        /// </summary>
        /// <param name="equipAccountIds">设备账户</param>
        /// <param name="projectDetailIds">保养项目明细ID</param>
        /// <param name="maxDate"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainProject> GetLastMaintainProjects(List<double> equipAccountIds,
            List<double> projectDetailIds, DateTime? maxDate)
        {
            // The begin-date limit is strict, so projects in a plan beginning exactly at maxDate
            // are left out; MaintainPlan is loaded eagerly because callers read its PlanBeginDate.
            EntityList<MaintainProject> projects = Query<MaintainProject>().Where(o =>
                equipAccountIds.Contains(o.EquipAccountId) &&
                projectDetailIds.Contains(o.ProjectDetailId) &&
                o.MaintainPlan.PlanBeginDate < maxDate).ToList(null, new EagerLoadOptions().LoadWith(MaintainProject.MaintainPlanProperty));
            return projects;
        }


        /// <summary>
        /// 获取设备当前日期内未保养的保养计划
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMaintainPlans(double equipId)
        {
            // Uses the full timestamp from GetDbTime against the plan window and leaves out
            // Performed plans, earliest begin first.
            DateTime now = RF.Find<MaintainPlan>().GetDbTime();
            return Query<MaintainPlan>().Where(w => w.EquipAccountId == equipId && w.ExeState != ExeState.Performed
                                                    && w.PlanBeginDate <= now
                                                    && w.PlanEndDate >= now).OrderBy(o => o.PlanBeginDate).ToList();
        }
        /// <summary>
        /// 当前时间是否已存大于当前保养计划的保养项目(是否要按顺序保养)
        /// </summary>
        /// <param name="equipId">设备ID</param>
        /// <param name="plan"></param>
        /// <returns></returns>
        public virtual bool IsExistMaintainPlan(double equipId, MaintainPlan plan)
        {
            // True when the equipment has another plan that is not Performed, begins earlier than
            // this plan, and ends on or after today's date; an earlier plan whose end has already
            // passed no longer blocks.
            DateTime now = RF.Find<MaintainPlan>().GetDbTime();
            return Query<MaintainPlan>().Where(p => p.EquipAccountId == equipId &&
                                                    p.Id != plan.Id &&
                                                    p.ExeState != ExeState.Performed &&
                                                    p.PlanEndDate >= now.Date &&
                                                    p.PlanBeginDate < plan.PlanBeginDate).Count() > 0;
        }

        /// <summary>
        /// 根据条件查询保养记录
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainRecord> QueryMaintainPlanLog(MaintainRecordCriteria criteria)
        {
            // Each filter is added only when its criterion is set, and all added filters must hold
            // together.
            var query = Query<MaintainRecord>();
            if (criteria.EquipAccountId.HasValue)
                query.Where(w => w.EquipAccountId == criteria.EquipAccountId.Value);

            if (criteria.WorkshopId.HasValue)
                query.Where(w => w.EquipAccount.WorkShopId == criteria.WorkshopId);

            if (criteria.ProcessId.HasValue)
                query.Where(w => w.EquipAccount.ProcessId == criteria.ProcessId);

            if (criteria.MachineNo.IsNotEmpty())
                query.Where(w => w.EquipAccount.Name.Contains(criteria.MachineNo));

            //保养计划的执行状态查询条件
            if (criteria.ExeState.HasValue)
                query.Where(w => w.ExeState == criteria.ExeState);

            // With both bounds set, a record matches if it begins inside the range, ends inside
            // it, or spans all of it; a plan from day 1 to day 31 matches a range from day 10 to
            // day 20 through the third case.
            if (criteria.CheckDate.BeginValue.HasValue && criteria.CheckDate.EndValue.HasValue)
            {
                query.Where(p => (p.PlanBeginDate >= criteria.CheckDate.BeginValue &&
                                  p.PlanBeginDate <= criteria.CheckDate.EndValue)
                                 || (p.PlanEndDate >= criteria.CheckDate.BeginValue &&
                                     p.PlanEndDate <= criteria.CheckDate.EndValue) ||
                                 (p.PlanBeginDate <= criteria.CheckDate.BeginValue &&
                                  p.PlanEndDate >= criteria.CheckDate.EndValue));
            }
            // With only a start bound, any record ending on or after it matches.
            if (criteria.CheckDate.BeginValue.HasValue && !criteria.CheckDate.EndValue.HasValue)
            {
                query.Where(p => p.PlanEndDate >= criteria.CheckDate.BeginValue);
            }
            // With only an end bound, any record beginning on or before it matches.
            if (!criteria.CheckDate.BeginValue.HasValue && criteria.CheckDate.EndValue.HasValue)
            {
                query.Where(p => p.PlanBeginDate <= criteria.CheckDate.EndValue);
            }
            // Ordering and paging come from the criteria; a null page setting behaves as in the
            // other ToList calls here.
            return query.OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过ID查询设备保养表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual MaintainRecord QueryMaintainPlanLogById(double id)
        {
            // Fetches the account with its workshop and process, and the project list with each
            // project's detail, in one load; returns null when the id is not found.
            EagerLoadOptions options = new EagerLoadOptions().LoadWithViewProperty();
            options.LoadWith(MaintainPlan.EquipAccountProperty);
            options.LoadWith(Equipments.Accounts.EquipAccount.WorkShopProperty);
            options.LoadWith(Equipments.Accounts.EquipAccount.ProcessProperty);
            options.LoadWith(MaintainPlan.ProjectListProperty);
            options.LoadWith(MaintainProject.ProjectDetailProperty);
            return Query<MaintainRecord>().Where(p => p.Id == id).FirstOrDefault(options);
        }

        /// <summary>
        /// 通过设备和开始时间获取保养计划，交集实现的效果
        /// </summary>
        /// <param name="equipAccountId"></param>
        /// <param name="maxDate"></param>
        /// <param name="minDate"></param>
        /// <returns></returns>
        public virtual EntityList<MaintainPlan> GetMaintainPlanByPlanBeginDate(double equipAccountId, DateTime maxDate, DateTime minDate)
        {
            // Keeps plans of the equipment whose span overlaps [minDate, maxDate]: the plan begins
            // no later than maxDate and ends no earlier than minDate.
            return Query<MaintainPlan>().Where(w => w.EquipAccountId == equipAccountId && w.PlanBeginDate <= maxDate && w.PlanEndDate >= minDate).ToList();
        }
        /// <summary>
        /// 保养执行计划评分
        /// </summary>
        /// <param name="maintainScores"></param>
        public virtual void MaintainPlanScore(EntityList<MaintainScore> maintainScores)
        {
            // The plan is taken from the first score's MaintainPlanId, so all scores are expected
            // to belong to one plan; its state becomes Scored and its score is rebuilt from 0.
            MaintainPlan plan = RF.GetById<MaintainPlan>(maintainScores[0].MaintainPlanId);
            plan.ExeState = ExeState.Scored;
            plan.Score = 0;
            foreach (var score in maintainScores)
            {
                score.PersistenceStatus = PersistenceStatus.Modified;
                // The total is the rate-weighted sum: scores 90 at rate 60 and 80 at rate 40 give
                // 54 + 32 = 86; the rate is turned into a double by parsing its string form.
                plan.Score += score.Score * double.Parse(score.Rate.ToString()) / 100;
            }
            plan.ScoreById = AppRuntime.IdentityId;
            // The scoring time is local DateTime.Now, unlike execution times, which come from
            // GetDbTime.
            plan.ScoreDate = DateTime.Now;
            // The plan and its score rows are saved in one transaction, and the scores are written
            // as updates because they are marked Modified above.
            using (var scope = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(plan);
                RepositoryFactory.Save(maintainScores);
                scope.Complete();
            }
        }
    }
}
