/*
 * Runs the workflow of tasks created from OA flow rows. Each task is issued, grabbed by one
 * employee, filled in with members, equipment and raw materials, then submitted, confirmed,
 * audited, evaluated and settled, and CreateHistory records each status change. The usual status
 * path is Created, Issued, Executing, Confirm, then Auditing when costs differ, then Evaluating,
 * Completed and Settlement; the reject methods step a task back, and ReEvaluate sets ReEvaluated.
 * Raw-material rows keep a copy of the material's dimensions, and CaculateProofItemNumberPerKg
 * turns that copy into a pieces-per-kilogram figure, so callers copy material fields onto items
 * before calling it. When a task reaches evaluation, CallOA pushes the filled form and an approval
 * to the OA system in the background and logs each push.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.EventMessages.ErpUpdaLoad;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.UploadLog;
using CYVIVO.MES.TaskManagement.Models;
using CYVIVO.MES.TaskManagement.Proofs.Configs;
using CYVIVO.MES.TaskManagement.Proofs.Models;
using CYVIVO.Rbac.Roles;
using CYVIVO.Threading;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Principal;
using System.Threading.Tasks;

namespace CYVIVO.MES.TaskManagement.Proofs.Controllers
{
    /// <summary>
    /// Holds no fields. All state is in the database, and AppRuntime.IdentityId identifies the
    /// caller for grabbing, history rows, auditing and settlement.
    /// </summary>
    public class ProofController : DomainController
    {
        /// <summary>
        /// 获取抢单分页信息
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService("获取抢单分页信息")]
        public virtual IList<ProofTaskModel> GetProofTaskList([ApiParameter]ProofTaskQueryModel input)
        {
            // With no page size given, PageSize becomes int.MaxValue, so page 1 returns every
            // matching row.
            PagingInfo pagingInfo = new PagingInfo { PageNumber = input.PageNumber.GetValueOrDefault(1), PageSize = input.PageSize.GetValueOrDefault(int.MaxValue) };
            // Lists only issued tasks that nobody has grabbed yet, oldest issue time first. The
            // keyword is wrapped in % wildcards and matched against item code, item name or task
            // number.
            return this.Query<ProofTask>().Where(t => t.Status == ProofTaskStatus.Issued && t.SnatchOrderEmpId == null).WhereIf(input.KeyWord.IsNotEmpty(), t => t.ItemCode.Contains($"%{input.KeyWord}%") || t.ItemName.Contains($"%{input.KeyWord}%") || t.No.Contains($"%{input.KeyWord}%"))
                .OrderBy(t => t.IssueTime).ToList(pagingInfo).Select(t => new ProofTaskModel
                {
                    Id = t.Id,
                    Applicant = t.Applicant,
                    IssueTime = t.IssueTime,
                    ItemCode = t.ItemCode,
                    ItemName = t.ItemName,
                    No = t.No,
                    PlanProofCost = t.PlanProofCost,
                    DiffLevel = t.DiffLevel
                }).ToList();
        }

        /// <summary>
        /// 任务派发
        /// </summary>
        /// <param name="input"></param>
        [ApiService("任务派发")]
        public virtual void AssignTask([ApiParameter]List<ProofTaskInputModel> input)
        {
            // Checks the whole batch before the transaction opens, so one bad row rejects every
            // row and nothing is saved.
            Validation(input);
            // If any task in the loop throws, scope.Complete is never reached and the tasks and
            // history rows already saved in this call are not committed.
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                Generation(input);
                scope.Complete();
            }
        }

        private void Generation(List<ProofTaskInputModel> input)
        {
            // Reads the number rule configured for ProofTask. Without it no task number can be
            // generated, so the batch stops before the loop.
            ProofCodeGenConfigValue proofCodeGenConfigValue = new ProofCodeGenConfig().GetConfig(typeof(ProofTask));
            if (proofCodeGenConfigValue?.NumberRuleId == null) { throw new ValidationException("请配置打样任务编码规则"); }
            foreach (var item in input)
            {
                // Yes/no text fields become booleans: HasModify and IsSupplyMat are true only when
                // the trimmed text equals 是, and null or any other text gives false. Each task
                // asks the number rule for a segment of one number and takes its first entry as
                // No.
                var proofTask = new ProofTask
                {
                    OaMainTaskId = item.OaMainTaskId,
                    OaChildTaskId = item.OaChildTaskId,
                    OaChildTaskDocName = item.OaChildTaskDocName,
                    PlanProofCost = item.Amount,
                    DiffLevel = item.DiffLevel,
                    Applicant = item.Applicant,
                    ProductLength = item.ProductLength,
                    ApplicantQty = item.Qty,
                    Remark = item.Remark,
                    HasModify = item.HasModify?.Trim() == "是",
                    ModifyReason = item.ModifyReason,
                    IsSupplyMat = item.IsSupplyMat?.Trim() == "是",
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    Version = item.Version,
                    No = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(proofCodeGenConfigValue.NumberRuleId.Value, 1).FirstOrDefault(),
                };
                // decimal.Parse cannot fail on format here, because Validation already ran
                // TryParse on every non-empty value.
                if (item.PerpieceProcessingTime.IsNotEmpty()) proofTask.PerpieceProcessingTime = decimal.Parse(item.PerpieceProcessingTime);
                // The Id is generated before the save because CreateHistory on the next lines
                // needs it.
                proofTask.GenerateId();
                RepositoryFactory.Save(proofTask);
                // Each new task starts with a CreateTask history row written in the same
                // transaction.
                CreateHistory(proofTask.Id, OperationType.CreateTask);
            }
        }

        //数据校验
        private void Validation(List<ProofTaskInputModel> input)
        {
            // Checks run row by row, and the first failing field of the first bad row throws.
            input.ForEach(t =>
            {
                if (t.OaMainTaskId.IsNullOrEmpty())
                {
                    throw new ValidationException("OA流程主ID不能为空。");
                }

                if (t.OaChildTaskId.IsNullOrEmpty())
                {
                    throw new ValidationException("OA流程子ID不能为空。");
                }
                if (t.OaChildTaskDocName.IsNullOrEmpty())
                {
                    throw new ValidationException("OA子流程标题不能为空。");
                }

                if (t.ItemName.IsNullOrEmpty())
                {
                    throw new ValidationException("物料名称不能为空。");
                }

                if (t.Applicant.IsNullOrEmpty())
                {
                    throw new ValidationException("申请人不能为空。");
                }

                // Quantity must be strictly positive: 0 or -1 is rejected, while 0.5 passes.
                if (t.Qty <= 0M)
                {
                    throw new ValidationException("申请数量必须大于零。");
                }

                // Per-piece processing time is optional. When it is present it must parse as a
                // decimal, because Generation parses it without a fallback.
                if (t.PerpieceProcessingTime.IsNotEmpty())
                {
                    if (!decimal.TryParse(t.PerpieceProcessingTime, out decimal _))
                    {
                        throw new ValidationException("单件工时格式不正确，必须为number类型。");
                    }
                }
            });
        }

        /// <summary>
        /// 添加打样人员
        /// </summary>
        /// <param name="taskId">任务单Id</param>
        /// <param name="empId">人员Id</param>
        /// <param name="isGraber">是否抢单人</param>
        [ApiService("添加打样人员")]
        public virtual void CreateGraber([ApiParameter("任务单Id")] double taskId, [ApiParameter("人员Id")] double empId, [ApiParameter("是否抢单人")] bool isGraber = false)
        {
            // New members start with a contribution rate of 0. TaskSubmitValidation later requires
            // each task's rates to add up to 100, so the rates must be edited through SaveOrder
            // before submitting.
            ProofEmployee proofEmployee = new ProofEmployee { ProofTaskId = taskId, EmployeeId = empId, IsGraber = isGraber, ContributeRate = 0M };
            proofEmployee.GenerateId();
            RepositoryFactory.Save(proofEmployee);
        }

        /// <summary>
        /// 抢单
        /// </summary>
        /// <param name="id">单据Id</param>
        [ApiService("抢单")]
        public virtual void GrabOrder([ApiParameter("单据Id")]double id)
        {
            // A quick check outside the lock. A task that is not Issued is rejected without taking
            // the Redis lock.
            var count = this.Query<ProofTask>().Where(t => t.Status == ProofTaskStatus.Issued).Where(t => t.Id == id).Count();
            if (count == 0) { throw new ValidationException("单据状态不为下达，请重新抢单"); }

            // The lock key is the task id, so only grabs of the same task wait on each other. The
            // lock times out after 30 seconds, and autoDelay is passed for long-running holders.
            using (var redisLock = RedisHelper.Lock(id.ToString(), timeoutSeconds: 30, autoDelay: true))
            {
                try
                {
                    using (var scope = DbAccesserFactory.TransactionScope())
                    {
                        // This check repeats inside the lock and the transaction. A second caller
                        // that passed the first check waits for the lock and then sees the first
                        // caller's SnatchOrderEmpId, so only one grab succeeds.
                        var exists = this.Query<ProofTask>().Where(t => t.Id == id).Where(t => t.SnatchOrderEmpId == null).Count() > 0;//是否未被抢
                        if (!exists) throw new ValidationException("单据被抢了~");

                        var dbTime = RepositoryFactory.Find<ProofTask>().GetDbTime();
                        // The update sets the grabber, the grab time from the database clock and
                        // the Executing status in one statement.
                        DB.Update<ProofTask>().Set(t => t.SnatchOrderEmpId, AppRuntime.IdentityId).Set(t => t.SnatchTime, dbTime).Set(t => t.Status, ProofTaskStatus.Executing).Where(t => t.Id == id).Execute();//更新单据状态
                        CreateHistory(id, OperationType.GrabOrder);
                        // The grabber also becomes a member row with IsGraber set. TransferTask
                        // later finds this row through IsGraber.
                        CreateGraber(id, AppRuntime.IdentityId, true);//创建抢单人员
                        scope.Complete();
                    }
                }
                finally
                {
                    // Releases the lock as soon as the work ends, even after a validation
                    // exception, so other grabbers do not wait for the 30-second timeout.
                    redisLock.Unlock();//解除分布式锁
                }
            }
        }

        /// <summary>
        /// 打样任务提交
        /// </summary>
        /// <param name="tasks">任务列表</param>
        [ApiService("打样任务提交")]
        public virtual void Submit([ApiParameter("任务列表")]ProofTask[] tasks)
        {
            var ids = tasks.Select(t => t.Id).ToArray();
            // Only the ids from the input are used. The tasks are reloaded from the database, so
            // status and field values sent by the client are ignored. When SaveOrder calls this
            // method, the reload sees the values SaveEmployee has just saved inside the same
            // transaction.
            tasks = Query<ProofTask>().Where(t => ids.Contains(t.Id)).ToList().ToArray();
            // All tasks must be Executing. One task in another status rejects the whole batch.
            if (tasks.Any(t => t.Status != ProofTaskStatus.Executing)) throw new ValidationException($"存在打样任务状态不是【{ProofTaskStatus.Executing.ToLabel()}】单据,不能提交".L10N());
            // Only the employee who currently holds a task, after grabbing or receiving it by
            // transfer, may submit it.
            if (tasks.Any(t => t.SnatchOrderEmpId != AppRuntime.IdentityId)) throw new ValidationException($"存在打样任务抢单人不是您,不能提交".L10N());
            // Runs before the transaction opens, so a task missing data stops the batch before
            // anything changes.
            TaskSubmitValidation(tasks);
            // One database time stamps every task in the batch, so they share the same SubmitTime.
            var now = RepositoryFactory.Find<ProofTask>().GetDbTime();
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                //更新状态
                tasks.ForEach(t =>
                {
                    // Confirm means waiting for ConfirmTask. TaskConfirmReject can move a task
                    // back to Executing.
                    t.Status = ProofTaskStatus.Confirm;
                    t.SubmitTime = now;
                    CreateHistory(t.Id, OperationType.SubmitTaskInfo);
                });
                RepositoryFactory.Save(tasks.AsEntityList());
                scope.Complete();
            }
        }

        /// <summary>
        /// A task must have a job time, an actual quantity, member rows with valid rates and
        /// adjustment times, at least one equipment row and at least one raw-material row before it
        /// can be submitted.
        /// </summary>
        private void TaskSubmitValidation(ProofTask[] tasks)
        {
            tasks.ForEach(task =>
            {
                if (!task.JobTime.HasValue) throw new ValidationException("请填写打样时间");
                if (!task.Qty.HasValue) throw new ValidationException("请填写实际打样数量");
            });
            var taskIds = tasks.Select(t => t.Id).ToList();
            // Loads member rows for all tasks in one query and groups them by task in memory. A
            // task with no member rows forms no group and skips the rate and time checks.
            var employees = this.Query<ProofEmployee>().Where(t => taskIds.Contains(t.ProofTaskId)).ToList();
            foreach (var p in employees.GroupBy(t => t.ProofTaskId))
            {
                // The sum is cast to int before the comparison, which drops the fraction: 60 +
                // 40.5 = 100.5 becomes 100 and passes, while 60 + 39.9 = 99.9 becomes 99 and
                // fails.
                if ((int)p.ToList().Sum(t => t.ContributeRate) != 100) { throw new ValidationException($"成员贡献总和不等于100，请修改后再次提交".L10N()); }
                // Every member needs an adjustment time above zero. A single 0 rejects the
                // submission.
                if (p.Any(t => t.MapTime <= 0M)) { throw new ValidationException($"请填写人员调机时间".L10N()); }

            }
            var equipments = this.Query<ProofEquipment>().Where(t => taskIds.Contains(t.ProofTaskId)).ToList();
            var taskIdsFromProofEqment = equipments.Select(t => t.ProofTaskId).Distinct();
            // The number of distinct task ids that have equipment must equal the number of
            // submitted tasks, so each task needs at least one equipment row.
            if (taskIdsFromProofEqment.Count() != taskIds.Count()) { throw new ValidationException($"打样设备尚未录入，请录入后重新提交".L10N()); }
            var items = this.Query<ProofItem>().Where(t => taskIds.Contains(t.ProofTaskId)).ToList();
            // Raw-material rows are counted the same way: each submitted task needs at least one.
            var taskIdsFromProofItem = items.Select(t => t.ProofTaskId).Distinct();
            if (taskIdsFromProofItem.Count() != taskIds.Count()) { throw new ValidationException($"打样原材料尚未录入，请录入后重新提交".L10N()); }
        }

        /// <summary>
        /// 转交单据
        /// </summary>
        /// <param name="taskIds">需要转交的单据Id</param>
        /// <param name="toEmpId">转交到的用户Id</param>
        [ApiService("转交单据")]
        public virtual void TransferTask([ApiParameter("需要转交的单据Id")] double[] taskIds, [ApiParameter("转交到的用户Id")] double toEmpId)
        {
            // Only tasks that are Executing can be handed over. A task in any other status rejects
            // the whole transfer.
            var tasks = Query<ProofTask>().Where(t => taskIds.Contains(t.Id)).ToList();
            if (tasks.Any(task => task.Status != ProofTaskStatus.Executing)) throw new ValidationException($"单据状态必须为{ProofTaskStatus.Executing.ToLabel()}才能转单".L10N());
            // The new holder replaces SnatchOrderEmpId, so from now on only that employee passes
            // the holder check in Submit.
            tasks.ForEach(task => task.SnatchOrderEmpId = toEmpId);
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(tasks);
                // Moves the member row flagged IsGraber to the new employee, so the member list
                // shows the new holder. Other members stay as they are.
                DB.Update<ProofEmployee>().Set(t => t.EmployeeId, toEmpId).Where(t => taskIds.Contains(t.ProofTaskId)).Where(t => t.IsGraber).Execute();
                // Writes one TransferTask history row for each id passed in.
                taskIds.ForEach(t => CreateHistory(t, OperationType.TransferTask));
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取登录用户抢到得单据列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService("获取登录用户抢到得单据列表")]
        public virtual IList<ProofTaskModel> GetMyOrderList(ProofTaskQueryModel input)
        {
            // As in GetProofTaskList, a missing page size returns every row on the first page.
            PagingInfo pagingInfo = new PagingInfo { PageNumber = input.PageNumber.GetValueOrDefault(1), PageSize = input.PageSize.GetValueOrDefault(int.MaxValue) };
            var query = this.Query<ProofTask>();
            // Narrows the query by the Executing and Completed filter flags. WhereByStatus gives
            // an empty result when neither flag is set.
            query = WhereByStatus(query, input.FilterArr);
            // Only tasks currently held by the caller are listed.
            return query.WhereIf(input.KeyWord.IsNotEmpty(), t => t.ItemCode.Contains($"%{input.KeyWord}%") || t.ItemName.Contains($"%{input.KeyWord}%") || t.No.Contains($"%{input.KeyWord}%"))
                .Where(t => t.SnatchOrderEmpId == AppRuntime.IdentityId).ToList(pagingInfo).Select(t => new ProofTaskModel
                {
                    Status = t.Status,
                    Id = t.Id,
                    Applicant = t.Applicant,
                    IssueTime = t.IssueTime,
                    ItemCode = t.ItemCode,
                    ItemName = t.ItemName,
                    No = t.No,
                    PlanProofCost = t.PlanProofCost
                }).ToList();
        }

        /// <summary>
        /// 获取选择的原材料列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [ApiService("获取选择的原材料列表")]
        public virtual IList<ProofItemModel> GetProofItemList(double taskId, ProofItemQueryModel model)
        {
            // Paging works as in the task lists: no page size means every row.
            PagingInfo pagingInfo = new PagingInfo { PageNumber = model.PageNumber.GetValueOrDefault(1), PageSize = model.PageSize.GetValueOrDefault(int.MaxValue) };
            var query = this.Query<ProofItem>();
            // Filters by owning task and by material item code or name. The view properties are
            // eager-loaded because the projection reads Material.Item.
            return query.WhereIf(model.KeyWord.IsNotEmpty(), t => t.Material.Item.Code.Contains($"%{model.KeyWord}%") || t.Material.Item.Name.Contains($"%{model.KeyWord}%")).Where(t => t.ProofTaskId == taskId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()).Select(t => new ProofItemModel
            {
                Id = t.Id,
                ItemCode = t.Material?.Item?.Code,
                ItemName = t.Material?.Item?.Name,
                ItemSpecificationModel = t.Material?.Item?.SpecificationModel,
                ProductLength = t.ProductLength,
            }).ToList();
        }

        /// <summary>
        /// 根据编码获取原材料
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        public virtual EntityList<ProofMaterial> GetProofMaterialListByCodes(List<string> codes)
        {
            // The lambda receives a collection of codes and loads the materials whose item code is
            // in it, with view properties, so Item is available to callers.
            return codes.SplitContains(temp => this.Query<ProofMaterial>().Where(t => temp.Contains(t.Item.Code)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
        }
        /// <summary>
        /// 获取所有原材料
        /// </summary>
        [ApiService("获取所有原材料")]
        public virtual IList<ProofMaterialModel> GetProofMaterialList()
        {
            return GetProofMaterials();
        }

        /// <summary>
        /// The shared mapping behind GetProofMaterialList and GetProofMaterialByItemId. An optional
        /// expression narrows which materials are loaded.
        /// </summary>
        private IList<ProofMaterialModel> GetProofMaterials(Expression<Func<ProofMaterial, bool>> expression = null)
        {
            var query = this.Query<ProofMaterial>();
            if (expression != null) query.Where(expression);
            var materials = query.ToList(new EagerLoadOptions().LoadWithViewProperty());
            // One enabled parameter row supplies the default tail, head, rate and datum values for
            // every material in the result. When no enabled row exists, these values are null.
            var param = GetFirstMaterialParam();
            return materials.Select(t => new ProofMaterialModel
            {
                Id = t.Id,
                ItemCode = t.Item.Code,
                ItemName = t.Item.Name,
                ItemSpecificationModel = t.Item.SpecificationModel,
                ItemLength = t.Length,//长度
                ItemDensity = t.Density,//密度
                ItemDiameter = t.Diameter,//直径
                CoverItemTail = param?.CoverItemTail,//覆盖料尾
                NonCoverItemTail = param?.NonCoverItemTail,//不覆盖料尾
                DefaultAllowRate = param?.DefaultAllowRate,//默认系数
                ItemHead = param?.ItemHead,//料头
                DatumSize = param?.DatumSize,//基准尺寸
                MaterialId = t.Id,//原材料Id
            }).ToList();
        }

        /// <summary>
        /// 根据选择的原材料信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [ApiService("根据选择的原材料信息")]
        public virtual ProofMaterialModel GetProofMaterialByItemId(double id)
        {
            // The id is a raw-material row id, not a material id. The method maps the material
            // that row points to.
            var item = RF.GetById<ProofItem>(id) ?? throw new ValidationException("找不到原材料信息");
            // Returns null when the referenced material no longer exists, and the caller receives
            // that null.
            var model = GetProofMaterials(t => t.Id == item.MaterialId).FirstOrDefault();
            if (model != null)
            {
                // Overlays the values saved on the row, so an edit form shows the row's craft
                // head, guide flag and knife thickness next to the default parameters.
                model.CraftHead = item.CraftHead;
                model.HaveGuide = item.HaveGuide;
                model.KnifeThick = item.KnifeThick;
            }
            return model;
        }
        /// <summary>
        /// 新增/编辑打样原材料
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="itemId"></param>
        /// <param name="model"></param>
        [ApiService("新增/编辑打样原材料")]
        public virtual void AddProofTaskItem(double taskId, double? itemId, ProofItemModel model)
        {
            // The task is needed for ProductLength, which every raw-material row copies from its
            // task.
            var task = RF.GetById<ProofTask>(taskId) ?? throw new ValidationException("找不到打样单据信息");
            // The material is checked first for both add and edit, and its dimensions are copied
            // onto the row below.
            var material = RF.GetById<ProofMaterial>(model.MaterialId) ?? throw new ValidationException("找不到原材料信息");
            ProofItem proofItem = null;
            // A supplied itemId means edit: the existing row is overwritten. Without it, a new row
            // is built.
            if (itemId.HasValue)//编辑
            {
                var item = RF.GetById<ProofItem>(itemId) ?? throw new ValidationException("找不到原材料信息");
                item.ProofTaskId = taskId;
                item.MaterialId = model.MaterialId;
                // KnifeThick and CraftHead must be present in the model, because .Value on a null
                // nullable throws.
                item.KnifeThick = model.KnifeThick.Value;
                item.CraftHead = model.CraftHead.Value;
                item.HaveGuide = model.HaveGuide;
                item.ItemHead = model.ItemHead;
                item.ItemTail = model.ItemTail;
                item.DatumSize = model.DatumSize;
                item.DefaultAllowRate = model.DefaultAllowRate;
                item.ProductLength = task.ProductLength;
                // Copies the material's current dimensions onto the row. The per-kilogram
                // calculation reads only these copies, so later changes to the material take
                // effect only after CaculatePerKg or ProofMaterialUpdate copies them again.
                item.MaterailInsideDiameter = material.InsideDiameter;
                item.MaterialOuterDiameter = material.OutsideDiameter;
                item.MaterialDensity = material.Density;
                item.MaterialLength = material.Length;
                item.MaterialType = material.MaterialType;
                item.MaterialDiameter = material.Diameter;
                proofItem = item;
            }
            else
            {
                // A new row takes the same values as an edited row, including the copied material
                // dimensions and the task's ProductLength.
                var item = new ProofItem
                {
                    ProofTaskId = taskId,
                    MaterialId = model.MaterialId,
                    KnifeThick = model.KnifeThick.Value,
                    CraftHead = model.CraftHead.Value,
                    HaveGuide = model.HaveGuide,
                    ItemHead = model.ItemHead,
                    ItemTail = model.ItemTail,
                    DatumSize = model.DatumSize,
                    DefaultAllowRate = model.DefaultAllowRate,
                    ProductLength = task.ProductLength,
                    MaterailInsideDiameter = material.InsideDiameter,
                    MaterialOuterDiameter = material.OutsideDiameter,
                    MaterialDensity = material.Density,
                    MaterialLength = material.Length,
                    MaterialType = material.MaterialType,
                    MaterialDiameter = material.Diameter,
                };
                proofItem = item;
            }
            // Computes NumberPerKg before the save. With no material list passed, the calculation
            // loads the material by MaterialId.
            proofItem = CaculateProofItemNumberPerKg(new EntityList<ProofItem> { proofItem }).First();//计算每公斤支数
            RepositoryFactory.Save(proofItem);
        }
        /// <summary>
        /// 删除打样原材料
        /// </summary>
        /// <param name="id"></param>
        [ApiService("删除打样原材料")]
        public virtual void DeleteProofTaskItem(double id)
        {
            // Deletes by id in one statement. An id that matches nothing deletes no rows and
            // raises no error.
            DB.Delete<ProofItem>().Where(t => t.Id == id).Execute();
        }

        /// <summary>
        /// Turns the two filter flags into a status condition: both flags give Executing or
        /// Completed, one flag gives that status alone.
        /// </summary>
        private IEntityQueryer<ProofTask> WhereByStatus(IEntityQueryer<ProofTask> query, FilterArr filter)
        {
            if (filter.Executing && filter.Completed)
            {
                return query.Where(t => t.Status == ProofTaskStatus.Executing || t.Status == ProofTaskStatus.Completed);
            }
            else if (filter.Executing)
            {
                return query.Where(t => t.Status == ProofTaskStatus.Executing);
            }
            else if (filter.Completed)
            {
                return query.Where(t => t.Status == ProofTaskStatus.Completed);
            }
            // When neither flag is set, an always-false condition makes the list empty.
            return query.Where(t => false);
        }

        /// <summary>
        /// 根据ID获取单据详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [ApiService("根据ID获取单据详情")]
        public virtual ProofTaskModel GetOrderDetailById(double id)
        {
            // Builds the detail view from the task plus three queries: members with their
            // employees, equipment with its account, and a count of raw-material rows.
            var task = RF.GetById<ProofTask>(id) ?? throw new ValidationException("找不到单据相关信息。");

            // The Employee navigation is eager-loaded because the projection below reads its Code
            // and Name.
            var ent = this.Query<ProofEmployee>().Where(t => t.ProofTaskId == id).ToList(new EagerLoadOptions().LoadWith(ProofEmployee.EmployeeProperty));
            var pef = this.Query<ProofEquipment>().Where(t => t.ProofTaskId == id).ToList(new EagerLoadOptions().LoadWith(ProofEquipment.EquipAccountProperty));
            var itemCount = this.Query<ProofItem>().Where(t => t.ProofTaskId == id).Count();

            return new ProofTaskModel
            {
                Id = task.Id,
                Applicant = task.Applicant,
                IssueTime = task.IssueTime,
                ItemCode = task.ItemCode,
                ItemName = task.ItemName,
                No = task.No,
                PlanProofCost = task.PlanProofCost,
                JobTime = task.JobTime,
                HasModify = task.HasModify,
                ModifyReason = task.ModifyReason,
                PerpieceProcessingTime = task.PerpieceProcessingTime,
                Qty = task.Qty,
                Status = task.Status,
                MaterialNameModel = task.MaterialNameModel,
                Remark = task.Remark,
                Overtime = task.Overtime,
                ProductLength = task.ProductLength,
                ItemCount = itemCount,
                EmployeeList = ent.Select(t => new ProofEmployeeModel
                {
                    Id = t.Id,
                    Code = t.Employee.Code,
                    Name = t.Employee.Name,
                    IsGraber = t.IsGraber,
                    MapTime = t.MapTime,
                    ContributeRate = t.ContributeRate
                }).ToList(),
                EquipmentList = pef.Select(t => new ProofEquipmentModel
                {
                    Id = t.Id,
                    Code = t.EquipAccount.Code,
                    Name = t.EquipAccount.Name
                }).ToList()
            };
        }

        /// <summary>
        /// 获取可选择的打样人员
        /// </summary>
        /// <param name="id">单据Id</param>
        /// <returns></returns>
        [ApiService("获取可选择的打样人员")]
        public virtual EntityList<Employee> GetSelectionEmployeeList([ApiParameter("单据Id")]double id)
        {
            // Loads the task with its member list so that employees already on the task can be
            // excluded.
            var task = RF.GetById<ProofTask>(id, new EagerLoadOptions().LoadWith(ProofTask.ProofEmployeeListProperty)) ?? throw new ValidationException("找不到打样单据信息");
            var empIds = task.ProofEmployeeList.Select(t => t.EmployeeId);
            // Returns only Id, Code and Name of employees not yet members of this task.
            return Query<Employee>().Where(t => !empIds.Contains(t.Id)).Select(t => new { t.Id, t.Code, t.Name }).ToList();
        }

        /// <summary>
        /// 获取可选择的打样设备
        /// </summary>
        /// <param name="id">单据Id</param>
        /// <returns>EquipAccount</returns>
        [ApiService("获取可选择的打样设备")]
        public virtual EntityList<EquipAccount> GetSelectionEquipmentList([ApiParameter("单据Id")]double id)
        {
            // Delegates with no paging and no keyword, so the whole list of configured equipment
            // types is returned.
            return GetSelectionEquipList();
        }

        /// <summary>
        /// 暂存/提交
        /// </summary>
        /// <param name="input"></param>
        /// <param name="isSubmit"></param>
        [ApiService("暂存/提交")]
        public virtual void SaveOrder([ApiParameter("暂存数据")]ProofTaskModel input, [ApiParameter("是否为提交")]bool isSubmit = false)
        {
            // Loads the member and equipment lists with the task, because SaveEmployee and
            // SaveEquipment compare them against the input to decide what to delete.
            var entity = RF.GetById<ProofTask>(input.Id, new EagerLoadOptions().LoadWith(ProofTask.ProofEmployeeListProperty).LoadWith(ProofTask.ProofEquipmentListProperty)) ?? throw new ValidationException("找不到单据信息");
            if (entity.Status != ProofTaskStatus.Executing)
            {
                throw new ValidationException($"单据状态不是{ProofTaskStatus.Executing.ToLabel()}".L10N());
            }
            // Only these five header fields are taken from the input. They reach the database when
            // SaveEmployee saves the entity.
            entity.JobTime = input.JobTime;
            entity.Qty = input.Qty;
            entity.MaterialNameModel = input.MaterialNameModel;
            entity.Remark = input.Remark;
            entity.Overtime = input.Overtime;
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                // The order matters when isSubmit is set: members (and the task header) and
                // equipment must be written first, because Submit reloads the task and checks the
                // member and equipment rows from the database.
                SaveEmployee(input, entity);
                SaveEquipment(input, entity);
                // Submit opens its own scope inside this one, so a failed submit check also rolls
                // back the member and equipment changes saved above.
                if (isSubmit) Submit(new[] { entity });
                scope.Complete();
            }
        }

        /// <summary>
        /// Syncs equipment rows with the input list. The meaning of an input Id depends on IsNew:
        /// for rows that are not new it is the equipment row id, and for new rows it is the
        /// equipment account id.
        /// </summary>
        private static void SaveEquipment(ProofTaskModel input, ProofTask entity)
        {
            var update = input.EquipmentList.Where(t => !t.IsNew);
            var exists = update.Select(t => t.Id);
            // Existing rows whose ids are missing from the rows kept in the input are deleted. An
            // empty input list therefore deletes all equipment rows of the task.
            var toRemoves = entity.ProofEquipmentList.Where(t => !exists.Contains(t.Id)).Select(t => t.Id);
            DB.Delete<ProofEquipment>().Where(t => toRemoves.Contains(t.Id)).Execute();
            var add = input.EquipmentList.Where(t => t.IsNew);
            // Each new input row becomes one equipment row for this task, pointing to the chosen
            // equipment account.
            var pes = add.Select(t => new ProofEquipment { ProofTaskId = input.Id, EquipAccountId = t.Id }).AsEntityList();
            RepositoryFactory.BatchInsert(pes);
        }

        /// <summary>
        /// Syncs member rows in the same way: rows that are not new carry a member row id and are
        /// updated, new rows carry an employee id and are inserted, and existing rows absent from
        /// the input are deleted.
        /// </summary>
        private static void SaveEmployee(ProofTaskModel input, ProofTask entity)
        {
            // update is a deferred query, so it is enumerated again for the update loop and for
            // the MapTime sum below.
            var update = input.EmployeeList.Where(t => !t.IsNew);
            var exists = update.Select(t => t.Id);
            var toRemoves = entity.ProofEmployeeList.Where(t => !exists.Contains(t.Id)).Select(t => t.Id);
            DB.Delete<ProofEmployee>().Where(t => toRemoves.Contains(t.Id)).Execute();
            var add = input.EmployeeList.Where(t => t.IsNew);
            var pes = add.Select(t => new ProofEmployee { ProofTaskId = input.Id, ContributeRate = t.ContributeRate, MapTime = t.MapTime, EmployeeId = t.Id }).AsEntityList();

            // Rows that are not new are updated only in rate and adjustment time. Their employee
            // never changes here.
            foreach (var item in update)
            {
                DB.Update<ProofEmployee>().Set(t => t.ContributeRate, item.ContributeRate).Set(t => t.MapTime, item.MapTime).Where(t => t.Id == item.Id).Execute();
            }
            RepositoryFactory.BatchInsert(pes);
            // The task's MapTime is the sum of all members' adjustment times. For example, a kept
            // member with 1.5 and a new one with 2 give 3.5. Members deleted above are not
            // counted.
            entity.MapTime = pes.Sum(t => t.MapTime) + update.Sum(t => t.MapTime);
            RepositoryFactory.Save(entity);
        }

        /// <summary>
        /// Checks a save request against the input: rates must add up to exactly 100 with no
        /// truncation, member and equipment ids must not repeat, at least one equipment row is
        /// needed, and per-piece time and quantity must be filled in.
        /// </summary>
        private static void ValidationCommitData(ProofTaskModel input)
        {
            if (input.EmployeeList.Sum(t => t.ContributeRate) != 100)
            {
                throw new ValidationException("贡献率之和必须为100");
            }
            // Grouping by Id and comparing the group count with the row count detects repeats. For
            // example, three rows with ids 5, 5, 7 form two groups and fail.
            if (input.EmployeeList.GroupBy(t => t.Id).Count() != input.EmployeeList.Count)
            {
                throw new ValidationException("请不要重复选择人员");
            }
            if (input.EquipmentList.Count == 0)
            {
                throw new ValidationException("请选择设备");
            }
            if (input.EquipmentList.GroupBy(t => t.Id).Count() != input.EquipmentList.Count)
            {
                throw new ValidationException("请不要重复选择设备");
            }
            if (!input.PerpieceProcessingTime.HasValue) { throw new ValidationException("请填写单件加工时长"); }
            if (!input.Qty.HasValue) { throw new ValidationException("请填写实际打样数量"); }
        }

        /// <summary>
        /// 重新评分
        /// </summary>
        /// <param name="model"></param>
        public virtual void ReEvaluate(ProofReEvaluateViewModel model)
        {
            // Rescoring applies to a task in any status and always sets ReEvaluated.
            var task = RF.GetById<ProofTask>(model.TaskId) ?? throw new ValidationException("找不到单据信息");
            task.ReEvalScore = model.Score;
            task.ReEvalReason = model.Reason;
            // Uses the application server's clock, while the other timestamps in this controller
            // come from the database.
            task.ReEvalTime = DateTime.Now;
            task.Status = ProofTaskStatus.ReEvaluated;

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(task);
                CreateHistory(task.Id, OperationType.ReEvaluate);
                scope.Complete();
            }
        }

        /// <summary>
        /// Returns the first enabled material parameter row, or null when none is enabled.
        /// GetProofMaterials uses it for its default values.
        /// </summary>
        public virtual ProofMaterialParam GetFirstMaterialParam()
        {
            var query = this.Query<ProofMaterialParam>().Where(t => t.State == CYVIVO.Domain.State.Enabled);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// Returns whatever RF.GetById returns for the id. Unlike the other lookups here, it raises
        /// no validation error of its own.
        /// </summary>
        public virtual ProofTask GetTaskById(double taskId)
        {
            return RF.GetById<ProofTask>(taskId);
        }

        /// <summary>
        /// 计算每公斤个数
        /// </summary>
        public virtual EntityList<ProofItem> CaculateProofItemNumberPerKg(EntityList<ProofItem> proofItems, EntityList<ProofMaterial> materials = null)
        {
            // The material list is used only to check that each row's material exists and to name
            // it in error messages. The calculation itself reads the dimensions copied onto each
            // row.
            var ids = proofItems.Select(t => t.MaterialId).Distinct();
            //如果传进来的列表为空，则查询，否则用传进来的
            if (materials == null) materials = this.Query<ProofMaterial>().Where(t => ids.Contains(t.Id)).ToList(new EagerLoadOptions().LoadWith(ProofMaterial.ItemProperty));

            // Changes NumberPerKg on the passed rows in place and returns the same list. Saving is
            // left to the caller.
            foreach (var item in proofItems)
            {
                //检查用于进行算法的参数
                var material = materials.FirstOrDefault(t => t.Id == item.MaterialId) ?? throw new ValidationException($"找不到物料{item.MaterialId}");//出现这个异常说明原材料不存在了
                // Item may be null, and the code is used only in the error messages below.
                var materialCode = material.Item?.Code;
                //套管：π*（（套管外径/2）平方-（套管内径/2）平方）*长度
                double materialUnitVolume = 0;
                // Tube material uses an annular section and every other type uses a solid rod. The
                // cut length is ProductLength + KnifeThick + CraftHead + DatumSize for both.
                if (item.MaterialType == ProofMaterialType.Tube)
                {
                    // The outer and inner diameters must be set for tube material, because .Value
                    // is read without a fallback.
                    materialUnitVolume = Math.PI * (Math.Pow((double)item.MaterialOuterDiameter.Value / 2, 2) - Math.Pow((double)item.MaterailInsideDiameter.Value / 2, 2)) * (double)(item.ProductLength + item.KnifeThick + item.CraftHead + item.DatumSize);
                }
                //棒料：π*（（材料直径/2）平方*长度
                else
                {
                    // Example for a rod: diameter 10 and cut length 20 + 2 + 3 + 0 = 25 give π ×
                    // 5² × 25 ≈ 1963.5.
                    materialUnitVolume = Math.PI * Math.Pow((double)item.MaterialDiameter / 2, 2) * (double)(item.ProductLength + item.KnifeThick + item.CraftHead + item.DatumSize);
                }
                //材料密度，公斤/每升
                if (item.MaterialDensity == 0) throw new ValidationException($"请维护原材料【{materialCode}】材料密度");
                // Continuing the example: a density of 7.85 gives 1963.5 × 7.85 / 1000 ≈ 15.41.
                var perKgVolume = materialUnitVolume * (double)item.MaterialDensity / 1000;
                //材料长度，毫米
                if (item.MaterialLength == 0) throw new ValidationException($"请维护原材料【{materialCode}】材料长度");
                // The usable share of one bar after head and tail are removed. For example, bar
                // 3000, head 50 and tail 250 give 2700 / 3000 = 0.9.
                var itemLength = (item.MaterialLength - item.ItemHead - item.ItemTail) / item.MaterialLength;
                // Finishing the example with rate 1: 1000 × 0.9 / 15.41 ≈ 58.39, which rounds to
                // one decimal as 58.4. The rate scales the result linearly.
                item.NumberPerKg = Math.Round((1000 * itemLength / (decimal)perKgVolume) * item.DefaultAllowRate, 1);
            }
            return proofItems;
        }

        /// <summary>
        /// 原材料点击计算事件
        /// </summary>
        /// <param name="ids"></param>
        public virtual bool CaculatePerKg(double[] ids)
        {
            // Loads the raw-material rows for the given ids and the materials they reference, so
            // the copied dimensions can be refreshed before the calculation.
            var proofItems = this.Query<ProofItem>().Where(t => ids.Contains(t.Id)).ToList();
            var materialIds = proofItems.Select(t => t.MaterialId);
            var materials = this.Query<ProofMaterial>().Where(t => materialIds.Contains(t.Id)).ToList(new EagerLoadOptions().LoadWith(ProofMaterial.ItemProperty));
            foreach (var item in proofItems)
            {
                var material = materials.FirstOrDefault(t => t.Id == item.MaterialId) ?? throw new ValidationException($"找不到原材料相关信息：{item.MaterialId}");
                // Copies the material's current density, length, diameters and type onto the row.
                // Without this step the calculation would use the values copied when the row was
                // created.
                item.MaterialDensity = material.Density;
                item.MaterialLength = material.Length;
                item.MaterialDiameter = material.Diameter;
                item.MaterialOuterDiameter = material.OutsideDiameter;
                item.MaterailInsideDiameter = material.InsideDiameter;
                item.MaterialType = material.MaterialType;
            }
            // Passes in the materials already loaded so the calculation does not query them again.
            // The method returns true unless an exception was thrown.
            RepositoryFactory.Save(CaculateProofItemNumberPerKg(proofItems, materials));
            return true;
        }

        /// <summary>
        /// 下达
        /// </summary>
        /// <param name="ids">打样单据Id集合</param>
        public virtual void IssueTask(double[] ids)
        {
            // If any given task is not Created, the whole issue is rejected. Ids that match no
            // task are not counted in this check.
            if (this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).Where(t => t.Status != ProofTaskStatus.Created).Count() > 0) throw new ValidationException("任务状态不是创建的单据无法下达");
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var dbTime = RepositoryFactory.Find<ProofTask>().GetDbTime();//调用服务器方法获取服务器时间，这样相对于Sql Server时间不会出错
                // History rows are written inside the same transaction as the status update, so
                // they roll back together.
                ids.ForEach(id => CreateHistory(id, OperationType.IssueTask));
                // Records who issued the task, by identity name, and when. GetProofTaskList orders
                // by this IssueTime.
                DB.Update<ProofTask>().Set(t => t.Status, ProofTaskStatus.Issued).Set(t => t.IssueUsername, AppRuntime.Identity.Name).Set(t => t.IssueTime, dbTime).Where(t => ids.Contains(t.Id)).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// Adds one history row stamped with the caller's identity and the database time. When the
        /// caller has an open transaction scope, the row is part of it.
        /// </summary>
        public virtual void CreateHistory(double taskId, OperationType operationType)
        {
            // The time comes from the database, as the comments on IssueTask explain, so history
            // and task timestamps use one clock.
            var dbTime = RepositoryFactory.Find<ProofTaskHis>().GetDbTime();
            var his = new ProofTaskHis
            {
                ProofTaskId = taskId,
                OperationerId = AppRuntime.IdentityId,
                OperationTime = dbTime,
                OperationType = operationType
            };
            his.GenerateId();
            RepositoryFactory.Save(his);
        }

        /// <summary>
        /// 反下达
        /// </summary>
        /// <param name="ids">打样单据Id集合</param>
        public virtual void UnIssueTask(double[] ids)
        {
            // Only Issued tasks can be taken back. Grabbed tasks are Executing, so they cannot be
            // un-issued.
            if (this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).Where(t => t.Status != ProofTaskStatus.Issued).Count() > 0) throw new ValidationException("任务状态不是下达的单据无法反下达");
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var dbTime = RepositoryFactory.Find<ProofTask>().GetDbTime();//调用服务器方法获取服务器时间，这样相对于Sql Server时间不会出错
                ids.ForEach(id => CreateHistory(id, OperationType.CancelAssignment));
                // Returns the task to Created and clears the issuer and issue time that IssueTask
                // set.
                DB.Update<ProofTask>().Set(t => t.Status, ProofTaskStatus.Created).Set(t => t.IssueUsername, x => null).Set(t => t.IssueTime, x => null).Where(t => ids.Contains(t.Id)).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// 确认完成
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="actualProofCost"></param>
        public virtual void ConfirmTask(double taskId, decimal actualProofCost)
        {
            // The role check applies only when a confirm role is configured. Without that
            // configuration any caller may confirm.
            var config = new ProofRoleChooiseConfig().GetConfig(typeof(ProofTask));
            if (config?.ConfirmRoleId != null)
            {
                // The caller passes only if one of the caller's role rows matches the configured
                // role id.
                var hasRole = Query<UserInRole>().Where(t => t.UserId == AppRuntime.Identity.UserId).Select(t => new { ROLE_ID = t.RoleId }).ToList().Select(t => t.RoleId).Contains(config.ConfirmRoleId.Value);
                if (!hasRole)
                {
                    throw new ValidationException("当前用户没有权限进行此操作");
                }
            }
            var task = RF.GetById<ProofTask>(taskId) ?? throw new ValidationException("单据不存在");
            // Only tasks waiting for confirmation, that is submitted tasks in Confirm status, can
            // be confirmed.
            if (task.Status != ProofTaskStatus.Confirm) throw new ValidationException("存在状态不是待确认的单据，请检查");
            task.ActualProofCost = actualProofCost;//设置实际费用
            var flag = false;
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                //实际费用与预计费用不一致需要审核
                if (task.PlanProofCost != task.ActualProofCost)
                {
                    // A differing cost needs an audit first. For example, plan 500 and actual 480
                    // send the task to Auditing, where ApproveTask or TaskApproveReject decides.
                    task.Status = ProofTaskStatus.Auditing;
                    CreateHistory(task.Id, OperationType.ConfirmCompletion);
                }
                else//实际费用与预计费用一致，不需要审核
                {
                    // Equal costs skip the audit. The flag lets the OA push run only after the
                    // transaction has been completed and closed.
                    flag = true;
                    task.Status = ProofTaskStatus.Evaluating;
                    CreateHistory(task.Id, OperationType.Evaluate);
                }
                RepositoryFactory.Save(task);
                scope.Complete();
            }
            // The push runs outside the transaction scope, so OA is contacted only after the
            // status change has been saved.
            if (flag) CallOA(new double[] { taskId });
        }

        /// <summary>
        /// 审核通过
        /// </summary>
        /// <param name="ids"></param>
        public virtual void ApproveTask(double[] ids)
        {
            // Uses the same role gate as ConfirmTask, but with the configured audit role.
            var config = new ProofRoleChooiseConfig().GetConfig(typeof(ProofTask));
            if (config?.AuditRoleId != null)
            {
                var hasRole = Query<UserInRole>().Where(t => t.UserId == AppRuntime.Identity.UserId).Select(t => new { ROLE_ID = t.RoleId }).ToList().Select(t => t.RoleId).Contains(config.AuditRoleId.Value);
                if (!hasRole)
                {
                    throw new ValidationException("当前用户没有权限进行此操作");
                }
            }
            // If any loaded task is not Auditing, the whole batch is rejected.
            var tasks = this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).ToList();
            if (tasks.Any(t => t.Status != ProofTaskStatus.Auditing)) throw new ValidationException("存在状态不是审核中的单据，请检查");
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var dbTime = RepositoryFactory.Find<ProofTask>().GetDbTime();
                tasks.ForEach(t =>
                {
                    t.Status = ProofTaskStatus.Evaluating;
                    CreateHistory(t.Id, OperationType.Approve);
                });
                // The database update sets status, audit time and auditor for every id passed in,
                // in one statement. The in-memory status change above only marks the loaded
                // copies.
                DB.Update<ProofTask>()
                                  .Set(t => t.Status, ProofTaskStatus.Evaluating)
                                  .Set(t => t.AuditTime, dbTime)
                                  .Set(t => t.AuditEmpId, AppRuntime.IdentityId)
                                  .Where(t => ids.Contains(t.Id)).Execute();
                scope.Complete();
            }

            // After the commit, all approved tasks are pushed to OA in one background call.
            CallOA(tasks.Select(t => t.Id).ToArray());
        }

        /// <summary>
        /// 打样评价
        /// </summary>
        /// <param name="key">流程Id或Id</param>
        /// <param name="evaluateScore">评价分数</param>
        /// <param name="deductReason">评价原因</param>
        /// <param name="defaultAllowRate">默认系数</param>
        /// <param name="evaluater">评价人（OA流程名）</param>
        /// <param name="fromOA">是否来源于OA添加</param>
        [ApiService("打样评价")]
        public virtual void EvaluateTask(string key, decimal evaluateScore, string deductReason, decimal? defaultAllowRate, string evaluater, bool fromOA = false)
        {
            // The key means two things: with fromOA it is the OA child task id, otherwise it is
            // the task's own id, parsed as a double.
            ProofTask task;
            if (fromOA)
                task = Query<ProofTask>().Where(t => t.OaChildTaskId == key).FirstOrDefault() ?? throw new ValidationException("单据不存在");
            else task = RF.GetById<ProofTask>(double.Parse(key)) ?? throw new ValidationException("单据不存在");
            // Only tasks in Evaluating, reached through ConfirmTask or ApproveTask, can be scored.
            if (task.Status != ProofTaskStatus.Evaluating)
            {
                throw new ValidationException("存在状态不是待评价的单据，请检查");
            }
            var config = new ProofRoleChooiseConfig().GetConfig(typeof(ProofTask));
            if (config?.EvaluateRoleId != null)
            {
                // For an OA request, the roles checked belong to users whose employee name equals
                // the evaluater text. For a local request, they belong to the current user.
                var hasRole = Query<UserInRole>().WhereIf(fromOA, t => evaluater == t.User.Employee.Name).WhereIf(!fromOA, t => t.UserId == AppRuntime.Identity.UserId).Select(t => new { ROLE_ID = t.RoleId }).ToList().Select(t => t.RoleId).Contains(config.EvaluateRoleId.Value);
                if (!hasRole)
                {
                    throw new ValidationException("当前用户没有权限进行此操作");
                }
            }
            task.EvaluateScore = evaluateScore;
            task.Evaluater = evaluater;
            // The evaluation time comes from the database clock, like the other workflow
            // timestamps.
            task.EvaluateTime = RepositoryFactory.Find<ProofTask>().GetDbTime();
            task.DeductReason = deductReason;

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                task.Status = ProofTaskStatus.Completed;
                CreateHistory(task.Id, OperationType.Evaluate);
                RepositoryFactory.Save(task);
                // When a rate is given, it overwrites DefaultAllowRate on every raw-material row
                // of the task. NumberPerKg is not recomputed here.
                if (defaultAllowRate.HasValue)
                {
                    DB.Update<ProofItem>().Where(t => t.ProofTaskId == task.Id).Set(t => t.DefaultAllowRate, defaultAllowRate).Execute();//将默认系数更新到原材料上
                }
                scope.Complete();
            }
            // Only evaluations made in this system are pushed back to OA. Evaluations that came
            // from OA are not sent back to it.
            if (!fromOA) CallOA(new[] { task.Id });
        }

        /// <summary>
        /// Exposes a single-task push as an API service by wrapping the id in an array.
        /// </summary>
        [ApiService]
        public virtual void CallOA(double taskId)
        {
            CallOA(new[] { taskId });
        }

        /// <summary>
        /// Runs in the background through AsyncHelper.InvokeSafe, so the caller returns before the
        /// OA requests finish.
        /// </summary>
        public virtual void CallOA(double[] ids)
        {
            AsyncHelper.InvokeSafe(() =>
            {
                //审核完成的单据会批量调用
                var tasks = this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).ToList();

                // Loads equipment, members and raw materials for all ids with three queries, then
                // splits them per task in memory.
                var equipments = this.Query<ProofEquipment>().Where(t => ids.Contains(t.ProofTaskId)).ToList(new EagerLoadOptions().LoadWith(ProofEquipment.EquipAccountProperty));
                var employees = this.Query<ProofEmployee>().Where(t => ids.Contains(t.ProofTaskId)).ToList(new EagerLoadOptions().LoadWith(ProofEmployee.EmployeeProperty));
                var items = this.Query<ProofItem>().Where(t => ids.Contains(t.ProofTaskId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                foreach (var item in tasks)
                {
                    var equipNames = equipments.Where(t => t.ProofTaskId == item.Id).Select(t => t.EquipAccount.Name);
                    var employeeNames = employees.Where(t => t.ProofTaskId == item.Id).Select(t => t.Employee.Name);
                    // Each raw material is written as item name followed by its specification
                    // model in square brackets, and the entries are joined with commas.
                    var itemNames = items.Where(t => t.ProofTaskId == item.Id).Select(t => $"{t.Material.Item.Name}[{t.Material.Item.SpecificationModel}]");
                    // Pushes the edited form first. PushOaAsync returns an empty string when the
                    // request fails, so a failed edit skips the approval.
                    var ret = EditForm(item, string.Join(",", equipNames), string.Join(",", employeeNames), string.Join(",", itemNames));
                    if (!ret.IsNullOrEmpty())
                    {
                        ApproveForm(item);
                    }
                }
            });
        }

        private string EditForm(ProofTask task, string equips, string employees, string nameModels)
        {
            // Task fields are copied into the OA form. Qty, JobTime and ActualProofCost are read
            // with .Value, so they must be set. Submit requires the first two and ConfirmTask sets
            // the cost before any push.
            var f = new FormValues
            {
                ProcessEngineBed = equips,
                AdjustablePerson = employees,
                AdjustableTime = task.MapTime.HasValue ? task.MapTime.Value.ToString() : null,
                SingleProcessTime = task.PerpieceProcessingTime.ToString(),
                DrawingQuantityAdd = task.HasModify ? "是" : "否",
                ActualProcessQuantity = task.Qty.Value,
                TotalProcessTime = (task.JobTime.Value * (decimal)task.Qty.Value).ToString(),
                FinalGrantMoney = (double)task.ActualProofCost.Value,
                AssessmentReason = task.DeductReason,
                MaterialNameModel = nameModels,
                Remark = task.Remark,
            };
            // The score field is filled only after an evaluation. Pushes from ConfirmTask or
            // ApproveTask leave it unset.
            if (task.EvaluateScore.HasValue) f.AssessmentScore = (double)task.EvaluateScore.Value;
            var formModel = new OaEditFormBuilder
            {
                DocSubject = task.OaChildTaskDocName,
                FdId = task.OaChildTaskId,
                FdTemplateId = "1960d9f596425d56eb5339944d183e2e",
                FormValues = f
            };
            // The route is read from configuration and appended to OA:BaseUrl in PushOaAsync.
            var route = AppRuntime.Config.Get("OA:Route:EditForm");
            // Blocks on the async call. This runs on the background path that CallOA starts.
            return PushOaAsync(formModel, route, task).Result;
        }

        /// <summary>
        /// Sends the approval step for the same OA child document that EditForm edited.
        /// </summary>
        private string ApproveForm(ProofTask task)
        {
            var f = new OaApproveBuider
            {
                DocSubject = task.OaChildTaskDocName,
                FdId = task.OaChildTaskId,
                FdTemplateId = "1960d9f596425d56eb5339944d183e2e",
            };
            var route = AppRuntime.Config.Get("OA:Route:ApproveForm");
            return PushOaAsync(f, route, task).Result;
        }

        /// <summary>
        /// Posts to OA and returns the response body, or an empty string on any failure. Every
        /// outcome is logged, and network or HTTP errors are not passed to the caller.
        /// </summary>
        private static async Task<string> PushOaAsync(RequestOaBuilder builder, string route, ProofTask task)
        {
            // result stays empty unless the response succeeds and its body is read, which gives
            // callers their failure signal.
            var result = string.Empty;
            var message = string.Empty;
            var url = string.Empty;
            var begin = RepositoryFactory.Find<ProofTask>().GetDbTime();
            try
            {
                using (var client = HttpClientFactory.Create())
                {
                    // The builder turns the base URL plus route into the full request URL. The
                    // request below carries no body.
                    url = builder.BuildUrl(AppRuntime.Config.Get("OA:BaseUrl") + route);
                    var request = new HttpRequestMessage(HttpMethod.Post, url);
                    var response = await client.SendAsync(request);
                    // A non-success HTTP status throws here and is caught below, so the response
                    // body is not returned.
                    response.EnsureSuccessStatusCode();
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept. It marks the log entry as failed and goes into the log
                // remark.
                message = ex.Message;
            }
            finally
            {
                // The start and end times both come from the database clock, so the log shows how
                // long the OA request took.
                var end = RepositoryFactory.Find<ProofTask>().GetDbTime();
                // One log entry is written per push. It records whether this was an edit or an
                // approval, success or the failure reason, the OA child task id, the URL and the
                // response body.
                AppRuntime.Service.Resolve<IErpUpload>().SaveLog(new ErpInterfaceLogModel
                {
                    Remark = "研发打样" + (builder is OaEditFormBuilder ? "修改" : "审批") + "接口上传OA" + (message.IsNullOrEmpty() ? "成功" : "失败，失败原因:" + message),
                    BeginDate = begin,
                    EndDate = end,
                    Desc = "研发打样接口上传OA，OA子流程单据号" + task.OaChildTaskId,
                    JobDirection = 1,
                    ProgramPath = typeof(ProofController).FullName + ".PushOaAsync",
                    RequestContent = url,
                    ResponseContent = result
                });
            }

            // Returns the body on success, or the empty string on failure.
            return result;
        }

        /// <summary>
        /// 获取可用的打样设备选择列表
        /// </summary>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">查询关键字</param>
        /// <returns></returns>
        public virtual EntityList<EquipAccount> GetSelectionEquipList(PagingInfo pagingInfo = null, string keyword = null)
        {
            // An equipment-type configuration is required. Without it, or with an empty type list,
            // the selection fails instead of returning everything.
            var config = new ProofEquipChooiseConfig().GetConfig(typeof(ProofTask));
            if (config == null || string.IsNullOrEmpty(config?.EquipTypes)) throw new ValidationException("未配置设备台账选择配置");
            // The configured type names are comma-separated. For example, "A,B" allows equipment
            // whose type name is A or B.
            var typeNames = config.EquipTypes.Split(',');
            // Filters by the configured type names and an optional keyword on name or code. A null
            // pagingInfo is passed straight to ToList.
            return Query<EquipAccount>().WhereIf(keyword.IsNotEmpty(), t => t.Name.Contains($"%{keyword}%") || t.Code.Contains($"%{keyword}%")).Where(t => typeNames.Contains(t.EquipModel.EquipType.TypeName)).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 转入待结算
        /// </summary>
        /// <param name="ids"></param>
        public virtual void ToSettlement(double[] ids)
        {
            // Sets the Settlement status, the settler and the settlement time on every given id in
            // one statement.
            DB.Update<ProofTask>()
                              .Set(t => t.Status, ProofTaskStatus.Settlement)
                              .Set(t => t.SettlementerId, AppRuntime.IdentityId)
                              .Set(t => t.SettlementTime, RepositoryFactory.Find<ProofTask>().GetDbTime())
                              .Where(t => ids.Contains(t.Id)).Execute();
            // Writes one Settle history row for each id passed in.
            ids.ForEach(t =>
            {
                CreateHistory(t, OperationType.Settle);
            });
        }
        /// <summary>
        /// 确认反馈
        /// </summary>
        /// <param name="ids"></param>
        public virtual void TaskConfirmReject(double[] ids)
        {
            // Sends confirmed tasks back to Executing so the holder can correct and submit them
            // again. If any task is not in Confirm, nothing changes.
            var tasks = this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).ToList();
            if (tasks.Any(t => t.Status != ProofTaskStatus.Confirm))
            {
                throw new ValidationException("存在状态不是待确认的单据，请检查");
            }
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                // Only the status changes. Submit later sets a new SubmitTime.
                DB.Update<ProofTask>().Set(t => t.Status, ProofTaskStatus.Executing).Where(t => ids.Contains(t.Id)).Execute();
                foreach (var item in tasks)
                {
                    CreateHistory(item.Id, OperationType.ConfirmRejection);
                }
                scope.Complete();
            }
        }
        /// <summary>
        /// 审核反馈
        /// </summary>
        /// <param name="ids"></param>
        public virtual void TaskApproveReject(double[] ids)
        {
            // Sends audited tasks back to Confirm so the cost can be confirmed again. If any task
            // is not in Auditing, nothing changes.
            var tasks = this.Query<ProofTask>().Where(t => ids.Contains(t.Id)).ToList();
            if (tasks.Any(t => t.Status != ProofTaskStatus.Auditing))
            {
                throw new ValidationException("存在状态不是审核中的单据，请检查");
            }
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ProofTask>().Set(t => t.Status, ProofTaskStatus.Confirm).Where(t => ids.Contains(t.Id)).Execute();
                foreach (var item in tasks)
                {
                    CreateHistory(item.Id, OperationType.ApproveRejection);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Collects the data shown when a task is evaluated: the first raw-material row's rate, or
        /// null when the task has no rows, and one line per row with its pieces per kilogram.
        /// </summary>
        public virtual EvaluateMateModel GetEvaluateMate(double taskId)
        {
            var proofItems = this.Query<ProofItem>().Where(t => t.ProofTaskId == taskId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            var returnObj = new EvaluateMateModel
            {
                DefaultAllowRate = proofItems.FirstOrDefault()?.DefaultAllowRate,
                PerRateList = new List<string>(),
            };

            foreach (var item in proofItems)
            {
                // Every row must still resolve to a material and item. One missing item stops the
                // whole result.
                var it = item?.Material?.Item;
                if (it == null) { throw new ValidationException("原材料不存在"); }
                // Each line holds name, code, specification model and NumberPerKg rounded to one
                // decimal. For example, 58.39 is shown as 58.4.
                returnObj.PerRateList.Add($"{it.Name}[{it.Code}]，{it.SpecificationModel}：{Math.Round(item.NumberPerKg, 1)}");
            }
            return returnObj;
        }

        /// <summary>
        /// The id is an employee id. The method returns the ids of all raw-material rows on tasks
        /// where that employee is a member.
        /// </summary>
        public virtual double[] GetProoItemWhenUserParticipation(double id)
        {
            // Selects only the task id of each membership, then passes the task ids through
            // SplitContains to look up the raw-material row ids.
            var ent = this.Query<ProofEmployee>().Where(t => t.EmployeeId == id).Select(t => new { Proof_Task_Id = t.ProofTaskId }).ToList();
            var proofItemIds = ent.Select(t => t.ProofTaskId).SplitContains(ids => this.Query<ProofItem>().Where(t => ids.Contains(t.ProofTaskId)).Select(t => new { Id = t.Id }).ToList()).Select(t => t.Id).ToArray();
            return proofItemIds;
        }
        /// <summary>
        /// 更新打样汇报信息
        /// </summary>
        /// <param name="models"></param>
        public virtual void UpdateProofReport(ProofReportViewModel[] models)
        {
            // Every model must refer to an existing raw-material row. The owning task is
            // eager-loaded because its fields are updated as well.
            var ids = models.Select(t => t.Id);
            var PIs = this.Query<ProofItem>().Where(t => ids.Contains(t.Id)).ToList(new EagerLoadOptions().LoadWith(ProofItem.ProofTaskProperty));
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                foreach (var model in models)
                {
                    var proofItem = PIs.FirstOrDefault(t => t.Id == model.Id) ?? throw new ValidationException("打样信息不存在");
                    // Missing nullable values become 0. The material type falls back to Stick, so
                    // the calculation then uses the rod formula.
                    proofItem.MaterialDensity = model.MaterialDensity.GetValueOrDefault();
                    proofItem.MaterialDiameter = model.MaterialDiameter.GetValueOrDefault();
                    proofItem.MaterialOuterDiameter = model.MaterialOutsideDiameter.GetValueOrDefault();
                    proofItem.MaterialLength = model.MaterialLength;
                    proofItem.MaterialType = model.MaterialType.GetValueOrDefault(ProofMaterialType.Stick);
                    proofItem.MaterailInsideDiameter = model.MaterialInsideDiameter.GetValueOrDefault();
                    proofItem.DefaultAllowRate = model.DefaultAllowRate;
                    proofItem.DatumSize = model.DatumSize;
                    proofItem.CraftHead = model.CraftHead;
                    proofItem.ItemHead = model.ItemHead;
                    proofItem.ItemTail = model.ItemTail;
                    proofItem.KnifeThick = model.KnifeThick;
                    proofItem.HaveGuide = model.HaveGuide;
                    proofItem.ProductLength = model.ProductLength;
                    // A new material id is applied only when one is given. The copied dimensions
                    // still come from the model, not from the new material.
                    if (model.ProofMaterialId.HasValue) proofItem.MaterialId = model.ProofMaterialId.Value;//某些系列的人员调机、原材料从其他台账获取，该接口值可以为空,重新更新原材料，允许修改最新原材料
                    RepositoryFactory.Save(proofItem);
                    // The task's quantities, product length and times are updated from the same
                    // model as its raw-material row.
                    var proofTask = proofItem.ProofTask;
                    proofTask.ApplicantQty = model.ApplicantQty;
                    proofTask.ProductLength = model.ProductLength;
                    proofTask.Qty = model.Qty;
                    proofTask.PerpieceProcessingTime = model.PerpieceProcessingTime;
                    proofTask.JobTime = model.JobTime;
                    RepositoryFactory.Save(proofTask);
                }
                scope.Complete();
            }

            // Runs after the transaction, on the rows just saved. Every row's MaterialId must
            // still match an existing material, or the calculation throws.
            RepositoryFactory.Save(CaculateProofItemNumberPerKg(PIs));//除非抛异常，这个方法都会成功
        }
        /// <summary>
        /// 原材料更新允许修改最新原材料
        /// </summary>
        /// <param name="ids"></param>
        public virtual void ProofMaterialUpdate(double[] ids)
        {
            // The ids are material ids. They are used both to load the materials and to find every
            // raw-material row that references them.
            var pms = ids.SplitContains(temp => this.Query<ProofMaterial>().Where(t => temp.Contains(t.Id)).ToList());
            var PIs = ids.SplitContains(temp => this.Query<ProofItem>().Where(t => temp.Contains(t.MaterialId)).ToList());
            foreach (var item in PIs)
            {
                // Copies the material's current length, density and diameters onto each row that
                // uses it. The material type is not copied here.
                var material = pms.FirstOrDefault(t => t.Id == item.MaterialId) ?? throw new ValidationException($"材料不存在");
                item.MaterialLength = material.Length;
                item.MaterialDensity = material.Density;
                item.MaterialDiameter = material.Diameter;
                item.MaterailInsideDiameter = material.InsideDiameter;
                item.MaterialOuterDiameter = material.OutsideDiameter;
                RepositoryFactory.Save(item);
            }
            // Recomputes pieces per kilogram with the refreshed dimensions, using the materials
            // already loaded, and saves the rows again.
            RepositoryFactory.Save(CaculateProofItemNumberPerKg(PIs, pms));
        }
    }
}
