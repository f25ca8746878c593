/*
 * Moves fixture accounts through their use states, records each move in FixtureRecord rows, and
 * manages the fixture tasks that drive issuing. SubmitFixtureBill checks the bill and its
 * submitter, then hands it to one handler per SubmitType. The normal cycle is 10
 * (Unused→WaitExtract, fixtures bound to a vehicle), 20 (WaitExtract→Use), 30 (Use→Waiting) and 40
 * (Waiting→Unused). Type 0 goes straight between Unused and Use with IsSpecial records, which the
 * other steps leave out. Each handler validates everything before writing, then writes inside one
 * "EMS" transaction. Task states move New→Unprocessed through CheckFixtureTask, and then to
 * Processed when fixtures are received or to Closed through CloseFixtureTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.WipResources;
using CYVIVO.EMS.Equipments;
using CYVIVO.Services;
using CYVIVO.Api;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.NumberRules;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.Common.Configs;
using CYVIVO.Packages.Boxs;
using CYVIVO.EMS.Fixtures.FixtureRecords;
using CYVIVO.Core.Enums;
using CYVIVO.EMS.Fixtures.Configs;
using CYVIVO.EMS.Fixtures.ApiModels;

namespace CYVIVO.EMS.Fixtures
{    
	/// <summary>
    /// 工装任务
    /// </summary>
    public class FixtureTaskController : DomainController
    { 
        #region Service
        /// <summary>
        /// Looks up one fixture by code and checks that its use state suits the step the client is
        /// about to submit. Type 0 uses actionType: 0 needs Unused and 1 needs Use. Type 30 needs
        /// Use and type 40 needs Waiting. Any other submitType is rejected, including 10 and 20,
        /// which SubmitFixtureBill does accept.
        /// </summary>
        [ApiService("获取工装信息")]
        [return: ApiReturn("工装信息  FixtureInfo")]
        public virtual FixtureInfo GetFixtureInfo([ApiParameter("工装编码")]string fixtureCode, [ApiParameter("提交类型[0-特殊,30-退区,40-归还]")]int submitType, [ApiParameter("操作类型[0-领用,1-归还]")]int? actionType)
        {
            FixtureInfo dto = new FixtureInfo();
            // Fails early when the code matches no account, so the state checks below never read a
            // null account.
            EquipAccount obj = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(fixtureCode);
            if(obj == null)
            {
                throw new ValidationException(string.Format("未找到工装编码为{0}的工装，请检查！".L10N(), fixtureCode));
            }
            if(submitType == 0)
            {
                // actionType only matters for the special type 0; for types 30 and 40 it is
                // ignored, even when it is null.
                if(actionType == null)
                {
                    throw new ValidationException("请选择一种操作类型！".L10N());
                }
                else if(actionType.Value == 0 && obj.UseState != AccountUseState.Unused)
                {
                    throw new ValidationException("非【闲置】状态的工装不允许领用！".L10N());
                }
                else if(actionType.Value == 1 && obj.UseState != AccountUseState.Use)
                {
                    throw new ValidationException("非【使用中】状态的工装不允许归还！".L10N());
                }
            }
            else if(submitType == 30)
            {
                if(obj.UseState != AccountUseState.Use)
                {
                    throw new ValidationException("非【使用中】状态的工装不允许退区！".L10N());
                }
            }
            else if(submitType == 40)
            {
                if(obj.UseState != AccountUseState.Waiting)
                {
                    throw new ValidationException("非【待归还】状态的工装不允许归还！".L10N());
                }
            }
            else
            {
                throw new ValidationException("请选择一种提交类型！".L10N());
            }
            // Runs only after the state checks pass, so a returned DTO means the fixture was valid
            // for the requested step when it was read.
            dto.FixtureId = obj.Id;
            dto.FixtureCode = obj.Code;
            dto.FixtureName = obj.Name;
            dto.FixtureModelId = obj.EquipModelId;
            dto.FixtureModelCode = obj.ModelCode;
            dto.FixtureModelName = obj.ModelName;
            dto.Location = obj.Location;
            return dto;
        }

        /// <summary>
        /// Builds one suggestion row per fixture that the open tasks on this production line call
        /// for. Each row carries the model and a location but no fixture id or code.
        /// </summary>
        [ApiService("获取推荐工装")]
        [return: ApiReturn("推荐工装信息  List<FixtureInfo>")]
        public virtual List<FixtureInfo> GetRecommendFixtureInfo([ApiParameter("产线Id")]double resourceId)
        {
            List<FixtureInfo> dtoList = new List<FixtureInfo>();
            // Passing null for the workshop returns every Unprocessed task of the resource,
            // whatever its workshop.
            EntityList<FixtureTask> entityList = GetFixtureTaskList(resourceId, null);
            foreach(FixtureTask entity in entityList)
            {
                // The model and account lookups run once per task, covering every model in that
                // task, rather than once per detail line.
                List<double> modelIds = entity.DetailList.Select(s => s.FixtureModelId).Distinct().ToList();
                EntityList<EquipModel> modelList = AppRuntime.Service.Resolve<EquipController>().GetEquipModelsOfModels(modelIds);
                EntityList<EquipAccount> accountList = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByModelIds(modelIds);
                foreach(var detail in entity.DetailList)
                {
                    EquipModel modelItem = modelList.FirstOrDefault(w => w.Id == detail.FixtureModelId);
                    // Take(detail.Qty) caps the suggestions at the quantity the detail asks for.
                    // For example, Qty 2 with five accounts of that model gives the first two
                    // accounts in lookup order; with one account it gives a single row.
                    List<EquipAccount> accountItem = accountList.Where(w => w.EquipModelId == detail.FixtureModelId).Take(detail.Qty).ToList();
                    foreach(var item in accountItem)
                    {
                        // modelItem can be null if the model lookup misses, so code and name fall
                        // back to null while the location still comes from the account.
                        dtoList.Add(new FixtureInfo{
                            FixtureModelId = detail.FixtureModelId,
                            FixtureModelCode = modelItem?.Code,
                            FixtureModelName = modelItem?.Name,
                            Location = item.Location
                        });
                    }
                }
            }
            return dtoList;
        }

        /// <summary>
        /// Resolves a scanned code as either a fixture (CodeType 0, with FixtureInfo filled) or a
        /// fixture vehicle (CodeType 1, with FixtureInfo left unset). Fixture accounts are checked
        /// first, so a code matching both resolves as a fixture.
        /// </summary>
        [ApiService("根据工装/工装车获取工装信息")]
        [return: ApiReturn("工装信息  FixtureResult")]
        public virtual FixtureResult GetFixtureInfoByCode([ApiParameter("工装编码/工装车编码")]string code)
        {
            FixtureResult result = new FixtureResult();
            EquipAccount entityFixture = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(code);
            if(entityFixture != null)
            {
                // Only idle fixtures can be scanned here, the same state that ReceiveFixture later
                // requires.
                if(entityFixture.UseState != AccountUseState.Unused)
                {
                    throw new ValidationException("非【闲置】状态的工装不允许领用！".L10N());
                }
                result.CodeType = 0;
                result.FixtureInfo = new FixtureInfo{
                    FixtureId = entityFixture.Id,
                    FixtureCode = entityFixture.Code,
                    FixtureName = entityFixture.Name,
                    FixtureModelId = entityFixture.EquipModelId,
                    FixtureModelCode = entityFixture.ModelCode,
                    FixtureModelName = entityFixture.ModelName,
                    Location = entityFixture.Location
                };
            }
            else
            {
                TurnoverBox entityVehicle = GetTurnoverBox(code);
                if (entityVehicle!=null)
                {
                    // A vehicle must be idle to accept fixtures, the same condition that
                    // ReceiveFixture checks before binding.
                    if (entityVehicle.State != BoxState.Unused)
                    {
                        throw new ValidationException("装车为非【闲置】状态，不允许使用！".L10N());
                    }
                    result.CodeType = 1;
                }
                else
                {
                    throw new ValidationException(code + "不存在工装/工装车！".L10N());
                }

            }
            return result;
        }

        /// <summary>
        /// Lists the fixtures still waiting on a vehicle, ready to feed the extract step (type 20).
        /// </summary>
        [ApiService("根据工装车获取工装信息")]
        [return: ApiReturn("工装信息   List<FixtureInfo>")]
        public virtual List<FixtureInfo> GetFixtureInfosByVehicle([ApiParameter ("工装车编码")]string vehicleCode)
        {
            List<FixtureInfo> fixtureResult = new List<FixtureInfo>();
            TurnoverBox entityVehicle = GetTurnoverBox(vehicleCode);
            if(entityVehicle == null)
            {
                throw new ValidationException(vehicleCode + "不存在工装/工装车！".L10N());
            }
            else if(entityVehicle.State != BoxState.Used)
            {
                throw new ValidationException("装车为非【使用中】状态，请确认！".L10N());
            }
            // Only bindings in state UnUse come back, so fixtures already extracted from this
            // vehicle are not listed.
            EntityList<FixtureInVehicle> entityList = GetFixtureInVehicleList(entityVehicle.Id);
            foreach(FixtureInVehicle item in entityList)
            {
                fixtureResult.Add(new FixtureInfo{
                    FixtureId = item.FixtureId,
                    FixtureCode = item.FixtureCode,
                    FixtureName = item.FixtureName,
                    FixtureModelId = item.FixtureModelId,
                    FixtureModelCode = item.FixtureModelCode,
                    FixtureModelName = item.FixtureModelName,
                    Location = item.Location
                });
            }
            // An empty result is an error instead of an empty list: a vehicle marked Used with no
            // open bindings is reported to the caller.
            if(!fixtureResult.Any())
            {
                throw new ValidationException(vehicleCode + "工装车未与工装绑定，请确认！！".L10N());
            }
            return fixtureResult;
        }

        /// <summary>
        /// Entry point for every fixture movement. The list must be non-empty, and PeopleId must be
        /// an existing employee before the bill reaches a handler.
        /// </summary>
        [ApiService("提交工装单据")]
        public virtual void SubmitFixtureBill([ApiParameter("提交工装单据")]FixtureBill fixtureBill)
        {
            if (fixtureBill==null)
            {
                throw new ValidationException("提交不能为空！".L10N());
            }
            if (fixtureBill.FixtureList == null || !fixtureBill.FixtureList.Any())
            {
                throw new ValidationException("工装列表不能为空！".L10N());
            }
            // Both ids are resolved in one call, and only the ids that exist come back. PeopleId
            // is checked here, while each handler checks OperatorId against the same returned
            // list.
            List<double> allEmployeeIdList = new List<double> { fixtureBill.PeopleId, fixtureBill.OperatorId };
            List<double> employeeIdList = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeList(allEmployeeIdList).Select(s => s.Id).ToList();
            if (!employeeIdList.Contains(fixtureBill.PeopleId))
            {
                throw new ValidationException("当前登录人不存在，请检查！".L10N());
            }
            // Values 0, 10, 20, 30 and 40 each choose one handler; anything else is rejected
            // before any data is read.
            if(fixtureBill.SubmitType == 0)
            {
                SpecialFixture(fixtureBill,employeeIdList);
            }
            else if (fixtureBill.SubmitType == 10)
            {
                ReceiveFixture(fixtureBill, employeeIdList);
            }
            else if (fixtureBill.SubmitType == 20)
            {
                ExtractorFixture(fixtureBill, employeeIdList);
            }
            else if (fixtureBill.SubmitType == 30)
            {
                ReturnFixture(fixtureBill, employeeIdList);
            }
            else if (fixtureBill.SubmitType == 40)
            {
                RestoreFixture(fixtureBill, employeeIdList);
            }
            else
            {
                throw new ValidationException("请选择一种提交类型！".L10N());
            }
        }

        /// <summary>
        /// 除了领用-归还 不用防错 其他都需要防错
        /// </summary>
        private void SpecialFixture(FixtureBill fixtureBill, List<double> employeeIdList)
        {
            // The production line supplies the workshop and resource stamped on the records. It is
            // also the scope used to find the open records on return.
            WipResource resource = RF.GetById<WipResource>(fixtureBill.ResourceId);
            if (resource==null)
            {
                throw new ValidationException("产线不存在，请检查！".L10N());
            }
            if (!employeeIdList.Contains(fixtureBill.OperatorId))
            {
                throw new ValidationException("领用人不存在，请检查！".L10N());
            }
            if (!fixtureBill.ActionType.HasValue)
            {
                throw new ValidationException("请选择一种操作类型【领用或归还】！".L10N());
            }
            // Entries without a positive FixtureId are dropped silently. The distinct check then
            // rejects repeats: ids [5,5,7] give 2 distinct against 3 entries, so the bill fails.
            List<FixtureInfo> fixtureList = fixtureBill.FixtureList.Where(w => w.FixtureId > 0).ToList();
            List<double> fixtureIds = fixtureList.Select(s => s.FixtureId).Distinct().ToList();
            if (fixtureIds.Count != fixtureList.Count)
            {
                throw new ValidationException("一个工装只能绑定一条记录！".L10N());
            }
            EquipController equipApp = AppRuntime.Service.Resolve<EquipController>();
            // Accounts are fetched in one batch and matched in memory. An id with no account fails
            // in the loop below.
            EntityList<EquipAccount> accountEntityList = equipApp.GetEquipAccountsByIds(fixtureIds);
            EntityList<FixtureRecord> recordEntityList = new EntityList<FixtureRecord>();
            foreach (var item in fixtureList)
            {
                EquipAccount accountItem = accountEntityList.FirstOrDefault(w => w.Id == item.FixtureId);
                if (accountItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}的工装，请检查！".L10N(), item.FixtureCode));
                }
                else if(accountItem.EquipModelId != item.FixtureModelId)
                {
                    throw new ValidationException(string.Format("工装{0}不存在工装型号{1}，请检查！".L10N(), item.FixtureCode, item.FixtureModelCode).L10N());
                }
                if (fixtureBill.ActionType.Value == 0 && accountItem.UseState != AccountUseState.Unused)
                {
                    throw new ValidationException(string.Format("工装{0}为非【闲置】状态，不允许领用！".L10N(), item.FixtureCode));
                }
                else if (fixtureBill.ActionType.Value == 1 && accountItem.UseState != AccountUseState.Use)
                {
                    throw new ValidationException(string.Format("工装{0}为非【使用中】状态，不允许归还！".L10N(), item.FixtureCode));
                }
                // Only issuing (ActionType 0) creates records. A return (1) closes existing
                // records instead, so nothing is built for it here.
                if (fixtureBill.ActionType.Value == 0)
                {
                    recordEntityList.Add(new FixtureRecord
                    {
                        FixtureId = item.FixtureId,
                        FixtureModelId = item.FixtureModelId,
                        WorkshopId = resource.WorkShopId,
                        ResourceId = resource.Id,
                        RecevierId = fixtureBill.OperatorId,
                        ReceiveDate = DateTime.Now,
                        IsSpecial = true
                    });
                }
            }
            using (LocalTransactionBlock transaction = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                if (fixtureBill.ActionType.Value == 0)
                {
                    // Sets the accounts straight to Use with a direct update, skipping the
                    // WaitExtract and vehicle steps of the normal cycle. Unlike the other
                    // handlers, this write does not pass PeopleId.
                    RepositoryFactory.Save(recordEntityList);
                    DB.Update<EquipAccount>().Set(f => f.UseState, AccountUseState.Use).Where(w => fixtureIds.Contains(w.Id)).Execute();
                }
                else if (fixtureBill.ActionType.Value == 1)
                {
                    // Counts open records (no RestoreManId) for these fixtures on this line,
                    // whether special or not. The count must equal the number of fixtures: three
                    // fixtures with only two open records means one was never issued here, and the
                    // return is refused.
                    int count = AppRuntime.Service.Resolve<FixtureRecordController>().GetFixtureRecordList(fixtureIds, w => w.ResourceId == resource.Id && w.RestoreManId == null).Count();
                    if(count != fixtureIds.Count)
                    {
                        throw new ValidationException("存在工装没有领用就归还，请检查！".L10N());
                    }
                    // Closes the same set of records the count matched, then frees the accounts.
                    // The count check above ensures there is one open record per fixture.
                    DB.Update<FixtureRecord>().Set(f => f.RestoreManId, fixtureBill.OperatorId).Set(f => f.RestoreDate, DateTime.Now).Where(w => fixtureIds.Contains(w.FixtureId) && w.ResourceId == resource.Id && w.RestoreManId == null).Execute();
                    equipApp.UpdateEquipAccount(AccountUseState.Unused, fixtureBill.PeopleId, fixtureIds);
                }
                // Complete is reached only after every write above succeeds; an exception leaves
                // the block without it.
                transaction.Complete();
            }
        }

        /// <summary>
        /// Normal receive step (type 10). It creates a record per fixture, binds each fixture to an
        /// idle vehicle in state UnUse, sets the accounts to WaitExtract, marks the matching tasks
        /// Processed and marks the vehicle Used.
        /// </summary>
        private void ReceiveFixture(FixtureBill fixtureBill, List<double> employeeIdList)
        {
            WipResource resourceItem = RF.GetById<WipResource>(fixtureBill.ResourceId);
            if (resourceItem == null)
            {
                throw new ValidationException("产线不存在，请检查！".L10N());
            }
            if (!employeeIdList.Contains(fixtureBill.OperatorId))
            {
                throw new ValidationException("领用人不存在，请检查！".L10N());
            }
            List<FixtureInfo> fixtureList = fixtureBill.FixtureList.Where(w => w.FixtureId > 0).ToList();
            List<double> fixtureIds = fixtureList.Select(s => s.FixtureId).Distinct().ToList();
            if (fixtureIds.Count != fixtureList.Count)
            {
                throw new ValidationException("一个工装只能绑定一条记录！".L10N());
            }
            EquipController equipApp = AppRuntime.Service.Resolve<EquipController>();
            EntityList<EquipAccount> accountEntityList = equipApp.GetEquipAccountsByIds(fixtureIds);
            // The vehicle is looked up through GetTurnoverBox, so only boxes of the configured
            // vehicle type match the code.
            TurnoverBox vehicleItem = GetTurnoverBox(fixtureBill.VehicleCode);
            if (vehicleItem == null)
            {
                throw new ValidationException(fixtureBill.VehicleCode + "工装车不存在，请检查！".L10N());
            }
            if (vehicleItem.State != BoxState.Unused)
            {
                throw new ValidationException(fixtureBill.VehicleCode + "工装车为非【闲置】状态，不允许使用！".L10N());
            }
            List<double> modelIds = fixtureList.Select(s => s.FixtureModelId).Distinct().ToList();
            // Looks for details of Unprocessed tasks on this line whose model is among the bill's
            // models. At least one such detail must exist for the receive to go ahead.
            EntityList<FixtureTaskDetail> taskDetailList = GetFixtureTaskDetailList(resourceItem.Id, modelIds);
            if (!taskDetailList.Any())
            {
                throw new ValidationException("不存在符合条件的工装任务，请检查！".L10N());
            }
            EntityList<FixtureRecord> recordEntityList = new EntityList<FixtureRecord>();
            EntityList<FixtureInVehicle> vehicleEntityList = new EntityList<FixtureInVehicle>();
            foreach (var item in fixtureList)
            {
                EquipAccount accountItem = accountEntityList.FirstOrDefault(w => w.Id == item.FixtureId);
                if (accountItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}的工装，请检查！".L10N(), item.FixtureCode));
                }
                else if (accountItem.EquipModelId != item.FixtureModelId)
                {
                    throw new ValidationException(string.Format("工装{0}不存在工装型号{1}，请检查！".L10N(), item.FixtureCode, item.FixtureModelCode));
                }
                else if (accountItem.UseState != AccountUseState.Unused)
                {
                    throw new ValidationException(string.Format("工装{0}为非【闲置】状态，不允许领取！".L10N(), item.FixtureCode));
                }
                recordEntityList.Add(new FixtureRecord
                {
                    FixtureId = item.FixtureId,
                    FixtureModelId = item.FixtureModelId,
                    WorkshopId = resourceItem.WorkShopId,
                    ResourceId = resourceItem.Id,
                    RecevierId = fixtureBill.OperatorId,
                    ReceiveDate = DateTime.Now,
                    IsSpecial = false
                });
                // The UnUse binding is what GetFixtureInVehicleList later returns, and it lets
                // ExtractorFixture find this fixture on the vehicle.
                vehicleEntityList.Add(new FixtureInVehicle
                {
                    FixtureId = item.FixtureId,
                    VehicleId = vehicleItem.Id,
                    State = VehicleState.UnUse
                });
            }
            // Every task that owns a matching detail is marked Processed below, even when the bill
            // covers only some of that task's models.
            List<double> fixtureTaskIds = taskDetailList.Select(s => s.FixtureTaskId).Distinct().ToList();
            using (LocalTransactionBlock transaction = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(recordEntityList);
                RepositoryFactory.Save(vehicleEntityList);
                equipApp.UpdateEquipAccount(AccountUseState.WaitExtract, fixtureBill.PeopleId, fixtureIds);
                DB.Update<FixtureTask>().Set(f => f.State, FixtureTaskState.Processed).Set(f => f.HandlerId, fixtureBill.PeopleId).Set(f => f.DealDate, DateTime.Now).Where(w => fixtureTaskIds.Contains(w.Id)).Execute();
                // Marking the vehicle Used stops another receive from binding to it, because a
                // vehicle must be Unused to receive.
                AppRuntime.Service.Resolve<BoxController>().SaveTurnoverBoxsState(new List<double> { vehicleItem.Id },BoxState.Used);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Extract step (type 20): takes received fixtures off a vehicle and puts them into use.
        /// Each fixture must be WaitExtract, must be bound to the named vehicle, and must have one
        /// open non-special record.
        /// </summary>
        private void ExtractorFixture(FixtureBill fixtureBill, List<double> employeeIdList)
        {
            if (!employeeIdList.Contains(fixtureBill.OperatorId))
            {
                throw new ValidationException("提取人不存在，请检查！".L10N());
            }
            List<FixtureInfo> fixtureList = fixtureBill.FixtureList.Where(w => w.FixtureId > 0).ToList();
            List<double> fixtureIds = fixtureList.Select(s => s.FixtureId).Distinct().ToList();
            if (fixtureIds.Count != fixtureList.Count)
            {
                throw new ValidationException("一个工装只能绑定一条记录！".L10N());
            }
            EquipController equipApp = AppRuntime.Service.Resolve<EquipController>();
            EntityList<EquipAccount> accountEntityList = equipApp.GetEquipAccountsByIds(fixtureIds);
            TurnoverBox vehicleItem = GetTurnoverBox(fixtureBill.VehicleCode);
            if (vehicleItem == null)
            {
                throw new ValidationException(fixtureBill.VehicleCode + "工装车不存在，请检查！".L10N());
            }
            // A vehicle that is not Used has no pending bindings from ReceiveFixture, so nothing
            // could be extracted from it.
            if (vehicleItem.State != BoxState.Used)
            {
                throw new ValidationException(fixtureBill.VehicleCode + "工装车为非【使用中】状态，请确认！".L10N());
            }
            // Only UnUse bindings are loaded. A fixture already extracted from this vehicle fails
            // the binding lookup further down.
            EntityList<FixtureInVehicle> vehicleEntityList = GetFixtureInVehicleList(vehicleItem.Id);
            List<double> fixtureInVehicleIdList = new List<double>();
            foreach (var item in fixtureList)
            {
                EquipAccount accountItem = accountEntityList.FirstOrDefault(w => w.Id == item.FixtureId);
                if (accountItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}的工装，请检查！".L10N(), item.FixtureCode));
                }
                else if (accountItem.EquipModelId != item.FixtureModelId)
                {
                    throw new ValidationException(string.Format("工装{0}不存在工装型号{1}，请检查！".L10N(), item.FixtureCode, item.FixtureModelCode));
                }
                if (accountItem.UseState != AccountUseState.WaitExtract)
                {
                    throw new ValidationException(string.Format("工装{0}为非【待提取】状态，不允许提取！".L10N(), item.FixtureCode));
                }
                FixtureInVehicle vehicleRelationItem = vehicleEntityList.FirstOrDefault(w => w.FixtureId == item.FixtureId);
                if (vehicleRelationItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}工装的工装车与工装关系，请检查！".L10N(), item.FixtureCode));
                }
                // The binding ids are gathered so the update below changes exactly the links for
                // these fixtures and leaves other fixtures on the vehicle pending.
                fixtureInVehicleIdList.Add(vehicleRelationItem.Id);
            }
            // There must be exactly one unextracted, non-special record per fixture. For example,
            // two fixtures with one such record means one was never received, and the bill is
            // refused.
            int recordCount = AppRuntime.Service.Resolve<FixtureRecordController>().GetFixtureRecordList(fixtureIds, w => w.ExtractorId == null && !w.IsSpecial).Count();
            if (recordCount != fixtureIds.Count)
            {
                throw new ValidationException("存在工装没有领取就提取，请检查！".L10N());
            }
            using (LocalTransactionBlock transaction = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<FixtureRecord>().Set(f => f.ExtractorId, fixtureBill.OperatorId).Set(f => f.ExtractDate,DateTime.Now).Where(w => fixtureIds.Contains(w.FixtureId) && w.ExtractorId == null && !w.IsSpecial).Execute();
                DB.Update<FixtureInVehicle>().Set(f => f.State, VehicleState.Used).Set(f => f.UpdateBy, fixtureBill.PeopleId).Set(f => f.UpdateDate, DateTime.Now).Where(w => fixtureInVehicleIdList.Contains(w.Id)).Execute();
                equipApp.UpdateEquipAccount(AccountUseState.Use, fixtureBill.PeopleId, fixtureIds);
                // Frees the vehicle once the bill covers all of its pending bindings. If three
                // fixtures are bound and the bill extracts three, the box returns to Unused;
                // extracting two leaves it Used for the remaining one.
                if (fixtureInVehicleIdList.Count >= vehicleEntityList.Count)
                    AppRuntime.Service.Resolve<BoxController>().SaveTurnoverBoxsState(new List<double> { vehicleItem.Id }, BoxState.Unused);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Return-to-area step (type 30): moves fixtures from Use to Waiting. Each must have a
        /// record that has been extracted but not yet returned.
        /// </summary>
        private void ReturnFixture(FixtureBill fixtureBill, List<double> employeeIdList)
        {
            if (!employeeIdList.Contains(fixtureBill.OperatorId))
            {
                throw new ValidationException("退区人不存在，请检查！".L10N());
            }
            List<FixtureInfo> fixtureList = fixtureBill.FixtureList.Where(w => w.FixtureId > 0).ToList();
            List<double> fixtureIds = fixtureList.Select(s => s.FixtureId).Distinct().ToList();
            if (fixtureIds.Count != fixtureList.Count)
            {
                throw new ValidationException("一个工装只能绑定一条记录！".L10N());
            }
            EquipController equipApp = AppRuntime.Service.Resolve<EquipController>();
            EntityList<EquipAccount> accountEntityList = equipApp.GetEquipAccountsByIds(fixtureIds);
            foreach (var item in fixtureList)
            {
                EquipAccount accountItem = accountEntityList.FirstOrDefault(w => w.Id == item.FixtureId);
                if (accountItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}的工装，请检查！".L10N(), item.FixtureCode));
                }
                else if (accountItem.EquipModelId != item.FixtureModelId)
                {
                    throw new ValidationException(string.Format("工装{0}不存在工装型号{1}，请检查！".L10N(), item.FixtureCode, item.FixtureModelCode));
                }
                // Special issues also reach Use, but the record check below excludes them, so only
                // fixtures from the normal cycle get past this step.
                if (accountItem.UseState != AccountUseState.Use)
                {
                    throw new ValidationException(string.Format("工装{0}为非【使用中】状态，不允许退区！".L10N(), item.FixtureCode));
                }
            }
            // Requiring one extracted, unreturned, non-special record per fixture enforces the
            // order receive→extract→return. The count must equal the number of fixtures exactly.
            int recordCount = AppRuntime.Service.Resolve<FixtureRecordController>().GetFixtureRecordList(fixtureIds, w => w.ExtractorId != null && w.ReturnManId == null && !w.IsSpecial).Count();
            if (recordCount != fixtureIds.Count)
            {
                throw new ValidationException("存在工装没有提取就退区，请检查！".L10N());
            }
            using (LocalTransactionBlock transaction = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                // Uses the same filter as the count, so exactly the records counted above are
                // stamped with the operator and time.
                DB.Update<FixtureRecord>().Set(f => f.ReturnManId, fixtureBill.OperatorId).Set(f => f.ReturnDate, DateTime.Now).Where(w => fixtureIds.Contains(w.FixtureId) && w.ExtractorId != null && w.ReturnManId == null && !w.IsSpecial).Execute();
                equipApp.UpdateEquipAccount(AccountUseState.Waiting, fixtureBill.PeopleId, fixtureIds);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Restore step (type 40): moves fixtures from Waiting back to Unused and closes the record
        /// opened at receive.
        /// </summary>
        private void RestoreFixture(FixtureBill fixtureBill, List<double> employeeIdList)
        {
            if (!employeeIdList.Contains(fixtureBill.OperatorId))
            {
                throw new ValidationException("归还人不存在，请检查！".L10N());
            }
            List<FixtureInfo> fixtureList = fixtureBill.FixtureList.Where(w => w.FixtureId > 0).ToList();
            List<double> fixtureIds = fixtureList.Select(s => s.FixtureId).Distinct().ToList();
            if (fixtureIds.Count != fixtureList.Count)
            {
                throw new ValidationException("一个工装只能绑定一条记录！".L10N());
            }
            EquipController equipApp = AppRuntime.Service.Resolve<EquipController>();
            EntityList<EquipAccount> accountEntityList = equipApp.GetEquipAccountsByIds(fixtureIds);
            foreach (var item in fixtureList)
            {
                EquipAccount accountItem = accountEntityList.FirstOrDefault(w => w.Id == item.FixtureId);
                if (accountItem == null)
                {
                    throw new ValidationException(string.Format("不存在{0}的工装，请检查！".L10N(), item.FixtureCode));
                }
                else if (accountItem.EquipModelId != item.FixtureModelId)
                {
                    throw new ValidationException(string.Format("工装{0}不存在工装型号{1}，请检查！".L10N(), item.FixtureCode, item.FixtureModelCode));
                }
                if (accountItem.UseState != AccountUseState.Waiting)
                {
                    throw new ValidationException(string.Format("工装{0}为非【待归还】状态，不允许归还！".L10N(), item.FixtureCode));
                }
            }
            // Each fixture needs one record that has been returned but not restored. Fixtures that
            // skipped type 30 fail here even if their state was changed some other way.
            int recordCount = AppRuntime.Service.Resolve<FixtureRecordController>().GetFixtureRecordList(fixtureIds, w => w.ReturnManId != null && w.RestoreManId == null && !w.IsSpecial).Count();
            if (recordCount != fixtureIds.Count)
            {
                throw new ValidationException("存在工装没有退区就归还，请检查！".L10N());
            }
            using (LocalTransactionBlock transaction = DbAccesserFactory.TransactionScope("EMS", System.Data.IsolationLevel.Unspecified))
            {
                // After RestoreManId is set, the record no longer matches any open-record filter
                // in this class, so the fixture can start a new cycle.
                DB.Update<FixtureRecord>().Set(f => f.RestoreManId, fixtureBill.OperatorId).Set(f => f.RestoreDate, DateTime.Now).Where(w => fixtureIds.Contains(w.FixtureId) && w.ReturnManId != null && w.RestoreManId == null && !w.IsSpecial).Execute();
                equipApp.UpdateEquipAccount(AccountUseState.Unused, fixtureBill.PeopleId, fixtureIds);
                transaction.Complete();
            }
        }

        /// <summary>
        /// 查询工装任务列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>工装任务集合</returns>
        public virtual EntityList<FixtureTask> QueryFixtureTaskList(FixtureTaskCriteria criteria)
        {
            // Each filter below narrows the same query, so every condition that is set must hold
            // at once.
            var query = this.Query<FixtureTask>();

            // The number is matched as a substring, not as an exact value.
            if (criteria.No.IsNotEmpty())
                query.Where(w => w.No.Contains(criteria.No));
            if (criteria.Workshop != null) //当条件不为Entity时，需要判断指定的关联属性是否为null
                query.Where(w => w.WorkshopId == criteria.WorkshopId);
            if (criteria.Resource != null) //当条件不为Entity时，需要判断指定的关联属性是否为null
                query.Where(w => w.ResourceId == criteria.ResourceId);
            if (criteria.Product != null) //当条件不为Entity时，需要判断指定的关联属性是否为null
                query.Where(w => w.ProductId == criteria.ProductId);
            if (criteria.State.HasValue)
            {
                query.Where(w => w.State == criteria.State);
            }
            if (criteria.CreateById.HasValue)
                query.Where(w => w.CreateBy == criteria.CreateById); //当为值类型时，不管哪个枚举都只判断是否有值
            if (criteria.HandlerId.HasValue)
                query.Where(w => w.HandlerId == criteria.HandlerId); //当为值类型时，不管哪个枚举都只判断是否有值
            // Both date bounds are inclusive; either can be left unset to leave that side of the
            // range open.
            if (criteria.DemandDate.BeginValue.HasValue)
                query.Where(w => w.DemandDate >= criteria.DemandDate.BeginValue);//当为时间类型时，判断查询时传入的时间Begin的Value是否存在
            if (criteria.DemandDate.EndValue.HasValue)
                query.Where(w => w.DemandDate <= criteria.DemandDate.EndValue);//当为时间类型时，判断查询时传入的时间End的Value是否存在
            if (criteria.DealDate.BeginValue.HasValue)
                query.Where(w => w.DealDate >= criteria.DealDate.BeginValue);//当为时间类型时，判断查询时传入的时间Begin的Value是否存在
            if (criteria.DealDate.EndValue.HasValue)
                query.Where(w => w.DealDate <= criteria.DealDate.EndValue);//当为时间类型时，判断查询时传入的时间End的Value是否存在
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(w => w.CreateDate >= criteria.CreateDate.BeginValue);//当为时间类型时，判断查询时传入的时间Begin的Value是否存在
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(w => w.CreateDate <= criteria.CreateDate.EndValue);//当为时间类型时，判断查询时传入的时间End的Value是否存在

            // Sorting and paging come from the criteria. View properties are eager-loaded so list
            // screens avoid a lookup per row.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions()
                //如需再加载其它引用属性，使用query.LoadWith<EntityType>(lambda)
                .LoadWithViewProperty());
        }

        /// <summary>
        /// 获取工装任务单号（使用号码规则）
        /// </summary>
        /// <returns>单据号</returns>
        public virtual string GetFixtureTaskNo()
        {
            // The number rule comes from configuration bound to FixtureTask. With no config or no
            // rule, no number can be produced, so the call fails.
            var taskConfig = ConfigService.GetConfig<FixtureTaskNoConfigValue>(new FixtureTaskNoConfig(), typeof(FixtureTask));
            if (taskConfig == null || taskConfig.NumberRule == null)
                throw new ValidationException("未找到工装任务单据号生成规则,请检查规则配置".L10N());
            // Asks for a single generated segment and returns it, or null if the generator returns
            // none.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(taskConfig.NumberRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 审核工装任务
        /// </summary>
        /// <param name="id">Id标识</param>
        public virtual void CheckFixtureTask(double id)
        {
            // Approval moves a task from New to Unprocessed, the only state that the receive and
            // recommendation queries read.
            FixtureTask entity = RF.GetById<FixtureTask>(id);
            if (entity == null) throw new ValidationException("不存在该工装任务！".L10N());
            if (entity.State != FixtureTaskState.New) throw new ValidationException("该工装任务的【单据状态】不是【新建】状态，不能审核！".L10N());

            // Finds any other Unprocessed task for the same line and workshop. Keeping at most one
            // per pair means ReceiveFixture and GetRecommendFixtureInfo see a single open demand.
            // The Id filter excludes this task itself.
            FixtureTask task = GetFixtureTaskList(entity.ResourceId, entity.WorkshopId).FirstOrDefault<FixtureTask>(w => w.Id != id);
            if (task != null) throw new ValidationException("同个车间同个产线只能存在一条【单据状态】为【未处理】的！".L10N());

            entity.State = FixtureTaskState.Unprocessed;

            RepositoryFactory.Save(entity);
        }

        /// <summary>
        /// Closes a task that is approved but not yet received against. New, Processed and already
        /// closed tasks are rejected.
        /// </summary>
        public virtual void CloseFixtureTask(double id)
        {
            FixtureTask entity = RF.GetById<FixtureTask>(id);
            if (entity == null) throw new ValidationException("不存在该工装任务！".L10N());
            if (entity.State != FixtureTaskState.Unprocessed) throw new ValidationException("该工装任务的【单据状态】不是【未处理】状态，不能关闭！".L10N());

            entity.State = FixtureTaskState.Closed;

            RepositoryFactory.Save(entity);
        }

        /// <summary>
        /// Returns the fixtures bound to a vehicle but not yet extracted (state UnUse).
        /// ExtractorFixture and GetFixtureInfosByVehicle use it to decide what is still on the
        /// vehicle.
        /// </summary>
        public virtual EntityList<FixtureInVehicle> GetFixtureInVehicleList(double vehicleId)
        {
            var query = this.Query<FixtureInVehicle>();
            query.Where(w => w.VehicleId == vehicleId && w.State == VehicleState.UnUse);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Only Unprocessed tasks are returned, with DetailList eager-loaded because the callers go
        /// through the details straight away.
        /// </summary>
        public virtual EntityList<FixtureTask> GetFixtureTaskList(double resourceId, double? workshopId = null)
        {
            var query = this.Query<FixtureTask>();
            query.Where(w => w.State == FixtureTaskState.Unprocessed && w.ResourceId == resourceId);
            if (workshopId.HasValue)
            {
                query.Where(w => w.WorkshopId == workshopId);
            }
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(FixtureTask.DetailListProperty));
        }

        /// <summary>
        /// The box type of fixture vehicles comes from configuration, so a code that belongs to
        /// some other kind of box returns no vehicle.
        /// </summary>
        public virtual TurnoverBox GetTurnoverBox(string vehicleCode)
        {
            var taskConfig = ConfigService.GetConfig<FixtureTaskCarConfigValue>(new FixtureTaskCarConfig(), typeof(FixtureTask));
            TurnoverBox entityVehicle = AppRuntime.Service.Resolve<BoxController>().GetTurnoverBox(vehicleCode, taskConfig.BoxType); //工装车
            return entityVehicle;
        }

        /// <summary>
        /// The join keeps only details whose parent task is Unprocessed and on the given resource,
        /// and the Where clause keeps only the requested models.
        /// </summary>
        public virtual EntityList<FixtureTaskDetail> GetFixtureTaskDetailList(double resourceId, List<double> fixtureModelIds)
        {
            return this.Query<FixtureTaskDetail>().Join<FixtureTask>((x, y) => x.FixtureTaskId == y.Id && y.ResourceId == resourceId && y.State == FixtureTaskState.Unprocessed).Where(w => fixtureModelIds.Contains(w.FixtureModelId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Restricts model search to the equipment type configured for fixtures. The keyword and
        /// paging are passed through unchanged.
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModels(string keyword, PagingInfo pagingInfo)
        {
            var config = ConfigService.GetConfig<FixtureTaskModelConfigValue>(new FixtureTaskModelConfig(), typeof(FixtureTask));
            return AppRuntime.Service.Resolve<EquipController>().GetEquipModelsOfType(config.ModelType, keyword, pagingInfo);
        }

        #region FixtureStoreView查询服务
        /// <summary>
        /// 查询工装库存信息视图列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>工装库存信息视图集合</returns>
        public virtual EntityList<FixtureStoreView> QueryFixtureStoreViewList(FixtureStoreViewCriteria criteria)
        {
            // The same configured model type scopes the stock view, so only fixture models appear
            // in it.
            var config = ConfigService.GetConfig<FixtureTaskModelConfigValue>(new FixtureTaskModelConfig(), typeof(FixtureTask));
            var query = this.Query<FixtureStoreView>().Where(w=>w.TypeCategory==config.ModelType);
            // Like the task number filter, the model name is matched as a substring.
            if (criteria.FixtureModelName.IsNotEmpty())
                query.Where(w => w.FixtureModelName.Contains(criteria.FixtureModelName));
            if (criteria.FixtureModel != null) //当条件不为Entity时，需要判断指定的关联属性是否为null
                query.Where(w => w.FixtureModelId == criteria.FixtureModelId);

            // Sorting and paging from the criteria are applied last, after all filters.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions()
                //如需再加载其它引用属性，使用query.LoadWith<EntityType>(lambda)
                .LoadWithViewProperty());
        }
        #endregion
        #endregion
    }
}
