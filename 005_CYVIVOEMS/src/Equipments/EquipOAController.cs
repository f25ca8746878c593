/*
 * Serves lookup lists (enterprises, equipment types and models, suppliers, equipment accounts) and
 * accepts OA workflow payloads that create or change equipment cards. AddOrUpdateMold is the
 * single write entry: it converts the payload to typed data through JSON, picks OpenMoldBegin,
 * EquipCreate or UpdateMold by OAMoldType, and saves an OAInterfaceLog in its finally block. Each
 * write path validates the whole batch before saving. It fills cards through SetEquipmentCardInfo
 * and then SetEquipmentCardRef, and saves and audits all cards in one transaction. Department
 * lookups share GetDepartments, and UpdateMold checks each bill type through CheckEquipState,
 * whose repair case relies on GetMoldStateConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Equipments.Common;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipAccounts.ApiModels;
using CYVIVO.Equipments.EquipmentCards;
using CYVIVO.Equipments.EquipModels;
using EquipModel = CYVIVO.Equipments.EquipModels.EquipModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Equipments.Enums;
using CYVIVO.Utilities;
using CYVIVO.Equipments.EquipTypes;
using CYVIVO.Core.Enums;
using Newtonsoft.Json;
using CYVIVO.DataAuth;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Common.Catalogs;

using CYVIVO.Resources.Employees;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.EMS.Equipments
{
    /// <summary>
    /// 设备OA控制器
    /// </summary>
    public class EquipOAController : DomainController
    {
        #region 获取基础数据

        /// <summary>
        /// 企业下拉框
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<EnterpriseOutput> QueryEnterprise(EdoQueryInput input)
        {
            // Only enterprises whose InvOrgId equals the current runtime inventory organization
            // are offered; the same organization filter recurs in every enterprise, factory,
            // department, workshop and line lookup below.
            var query = Query<Enterprise>().Where(p => p.InvOrgId == AppRuntime.InvOrg); // 当前组织下的企业

            // A null input or a blank keyword skips the text filter, so every enterprise of the
            // organization is returned; a non-blank keyword is matched against either the code or
            // the name.
            if (input != null && !input.Keyword.IsNullOrWhiteSpace())
            {
                query.Where(p => p.Code.Contains($"%{input.Keyword}%") || p.Name.Contains($"%{input.Keyword}%"));
            }

            // The projection selects only the three columns needed, with LevelName reached through
            // the Level relation, and ToList<EnterpriseOutput>() materializes them as output rows;
            // the trailing ToList() yields the List the signature requires.
            var result = query.Select(p => new { Code = p.Code, Name = p.Name, LevelName = p.Level.Name }).ToList<EnterpriseOutput>().ToList();

            return result;
        }

        /// <summary>
        /// 设备类型下拉框
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<EquipTypeOutput> QueryEquipType(EquipTypeQueryInput input)
        {
            // type is optional, but when present it must be exactly "0" (equipment) or "1" (mold);
            // any other non-blank value, such as "2", is rejected before any query runs.
            if (input != null && !input.type.IsNullOrWhiteSpace())
            {
                if (input.type != "0" && input.type != "1") throw new ValidationException("传人参数【type】只能为0或者1".L10N());
            }

            var query = Query<EquipType>();

            if (input != null && !input.Keyword.IsNullOrWhiteSpace())
            {
                query.Where(p => p.TypeCode.Contains($"%{input.Keyword}%") || p.TypeName.Contains($"%{input.Keyword}%"));
            }

            // With type "0" or "1" the result is limited to equipment types whose TypeCategory is
            // in the configured equipment or mold category list from EquipAccountController; a
            // missing or blank type applies no category limit at all.
            if (input?.type == "0")
            {
                // 设备限制设备类型
                var catalogCodes = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipTypeCategorys();
                // An empty configured category list is treated as a setup error and throws,
                // instead of returning no rows.
                if (!catalogCodes.Any()) throw new ValidationException("请先维护【设备台账配置项】-设备类别分类".L10N());
                query.Where(p => catalogCodes.Contains(p.TypeCategory));
            }
            else if (input?.type == "1")
            {
                // 模具限制设备类型
                var catalogCodes = AppRuntime.Service.Resolve<EquipAccountController>().GetMoldTypeCategorys();
                if (!catalogCodes.Any()) throw new ValidationException("请先维护【设备台账配置项】-模具类别分类".L10N());
                query.Where(p => catalogCodes.Contains(p.TypeCategory));
            }

            // At this point CategoryName still holds the raw TypeCategory code; the loop below
            // replaces it with a display name.
            var result = query.Select(p => new { Code = p.TypeCode, Name = p.TypeName, CategoryName = p.TypeCategory }).ToList<EquipTypeOutput>().ToList();

            //类型转换
            var catalogs = Query<Catalog>().Where(p => p.CatalogType.Code == "EQUIP_TYPE").ToList();

            // Each row's category code is looked up among the catalogs of catalog type EQUIP_TYPE,
            // which are loaded once above. A row whose code equals a catalog's Code takes that
            // catalog's Name, and a code with no matching catalog is left as the raw code.
            foreach (var item in result)
            {
                var catalog = catalogs.FirstOrDefault(p => p.Code == item.CategoryName);
                if (catalog != null)
                {
                    item.CategoryName = catalog.Name;
                }
            }

            return result;
        }

        /// <summary>
        /// 设备型号下拉框
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<EdoQueryOutput> QueryEquipModel(EquipModelQueryInput input)
        {
            // Models are restricted to those whose equipment type code equals input.TypeCode, so
            // this list depends on a type already chosen; the keyword then narrows it by model
            // code or name.
            var query = Query<EquipModel>().Where(p => p.EquipType.TypeCode == input.TypeCode);

            if (input != null && !input.Keyword.IsNullOrWhiteSpace())
            {
                query.Where(p => p.Code.Contains($"%{input.Keyword}%") || p.Name.Contains($"%{input.Keyword}%"));
            }

            // Only code and name are projected into the generic EdoQueryOutput rows, the same
            // shape QuerySupplier returns.
            var result = query.Select(p => new { Code = p.Code, Name = p.Name }).ToList<EdoQueryOutput>().ToList();

            return result;
        }

        /// <summary>
        /// 供应商下拉框
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<EdoQueryOutput> QuerySupplier(EdoQueryInput input)
        {
            // Suppliers have no organization filter, unlike enterprises; only the optional keyword
            // narrows the list.
            var query = Query<Supplier>();

            if (input != null && !input.Keyword.IsNullOrWhiteSpace())
            {
                query.Where(p => p.Code.Contains($"%{input.Keyword}%") || p.Name.Contains($"%{input.Keyword}%"));
            }

            var result = query.Select(p => new { Code = p.Code, Name = p.Name }).ToList<EdoQueryOutput>().ToList();

            return result;
        }

        /// <summary>
        /// 设备台账查询
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<EquipAccountOutput> QueryEquipAccount(EquipAccountQueryInput input)
        {
            // Rows are built inside the DataAuths.LoadAll() scope and returned after that scope is
            // disposed; AddOrUpdateMold runs all of its writes inside the same kind of scope.
            var returnList = new List<EquipAccountOutput>();
            using (DataAuths.LoadAll())
            {
                // Accounts in use state 报废 or 转固 are left out of this lookup.
                var query = Query<EquipAccount>().Where(p => p.UseState != AccountUseState.报废 && p.UseState != AccountUseState.转固);

                if (input != null)
                {
                    if (!input.Keyword.IsNullOrWhiteSpace())
                    {
                        query.Where(p => p.Code.Contains($"%{input.Keyword}%") || p.Name.Contains($"%{input.Keyword}%"));
                    }

                    if (!input.state.IsNullOrWhiteSpace())
                    {
                        // The state text may separate entries with the ASCII ';' or the full-width
                        // '；', so "a;b；c" yields three entries; Split keeps empty pieces, so
                        // "a;;b" also passes an empty entry. GetAccountUseState turns the strings
                        // into AccountUseState values that are compared with each account.
                        var states = input.state.Split(new char[] { ';', '；' });
                        var useStats = AppRuntime.Service.Resolve<EquipAccountController>().GetAccountUseState(states.ToList<string>());
                        query.Where(p => useStats.Contains(p.UseState));
                    }

                    if (!input.Codes.IsNullOrWhiteSpace())
                    {
                        // Codes use the same two separators and must equal an account code
                        // exactly, whereas the keyword matches code or name text.
                        var codes = input.Codes.Split(new char[] { ';', '；' });
                        query.Where(p => codes.Contains(p.Code));
                    }
                }

                // Only four columns are fetched. State and UseState stay enum values here and are
                // turned into labels in the loop.
                var list = query.Select(p => new { Code = p.Code, Name = p.Name, State = p.State, UseState = p.UseState }).ToList<EquipAccountOutputConvert>().ToList();

                foreach (var item in list)
                {
                    var model = new EquipAccountOutput();
                    model.Code = item.Code;
                    model.Name = item.Name;
                    // ToLabel() converts each enum value into its display label, so callers
                    // receive text rather than enum numbers.
                    model.State = item.State.ToLabel();
                    model.UseState = item.UseState.ToLabel();

                    returnList.Add(model);
                }
            }
            return returnList;
        }

        /// <summary>
        /// 设备台账查询
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [ApiService]
        public virtual List<OneEquipOutput> QueryOneEquip(EquipAccountQueryInput input)
        {
            // The filters repeat QueryEquipAccount step for step; only the loading and the output
            // shape differ.
            var returnList = new List<OneEquipOutput>();
            using (DataAuths.LoadAll())
            {
                var query = Query<EquipAccount>().Where(p => p.UseState != AccountUseState.报废 && p.UseState != AccountUseState.转固);

                if (input != null)
                {
                    if (!input.Keyword.IsNullOrWhiteSpace())
                    {
                        query.Where(p => p.Code.Contains($"%{input.Keyword}%") || p.Name.Contains($"%{input.Keyword}%"));
                    }

                    if (!input.state.IsNullOrWhiteSpace())
                    {
                        var states = input.state.Split(new char[] { ';', '；' });
                        var useStats = AppRuntime.Service.Resolve<EquipAccountController>().GetAccountUseState(states.ToList<string>());
                        query.Where(p => useStats.Contains(p.UseState));
                    }

                    if (!input.Codes.IsNullOrWhiteSpace())
                    {
                        var codes = input.Codes.Split(new char[] { ';', '；' });
                        query.Where(p => codes.Contains(p.Code));
                    }
                }

                // Whole EquipAccount entities are loaded with view properties eager-loaded, which
                // supplies the name fields (type, model, departments, user, mold supplier) that
                // the mapping below reads.
                var list = query.ToList<EquipAccount>(null, new EagerLoadOptions().LoadWithViewProperty());

                foreach (var item in list)
                {
                    var model = new OneEquipOutput();
                    model.Code = item.Code;
                    model.Name = item.Name;
                    model.State = item.State.ToLabel();
                    model.UseState = item.UseState.ToLabel();
                    model.TypeName = item.EquipTypeName;
                    model.ModelName = item.ModelName;
                    model.ManageDepartmentName = item.ManageDepartmentName;
                    model.UseDepartmentName = item.UseDepartmentName;
                    model.UserName = item.UserName;
                    model.ProductMoldingCycle = item.ProductMoldingCycle;
                    model.ProductWeight = item.ProductWeight;
                    model.WaterGap = item.WaterGap;
                    model.MoldCavity = item.MoldCavity;
                    // The generic Field1 to Field6 slots carry the mold supplier name,
                    // RdprojectTeam, and the MoldSupplierFEvtatroCgxd and MoldSupplierFEvtatroCgkf
                    // name and phone values as they stand.
                    model.Field1 = item.MoldSupplierName;
                    model.Field2 = item.RdprojectTeam;
                    model.Field3 = item.MoldSupplierFEvtatroCgxdName;
                    model.Field4 = item.MoldSupplierFEvtatroCgxdPhone;
                    model.Field5 = item.MoldSupplierFEvtatroCgkfName;
                    model.Field6 = item.MoldSupplierFEvtatroCgkfPhone;

                    returnList.Add(model);
                }
            }
            return returnList;
        }

        #endregion

        #region 设备台账操作（开模）

        /// <summary>
        /// OA模具/设备台账新增或更新
        /// </summary>
        /// <returns></returns>
        [ApiService]
        public virtual List<MoldApiBack> AddOrUpdateMold(Object input, OAMoldType type)
        {
            // The log is created before the try block so that the finally block can save it
            // whatever happens; the type, timings, request and response text are filled in as the
            // call progresses.
            var log = new OAInterfaceLog();
            var moldBacks = new List<MoldApiBack>();
            var cards = new EntityList<EquipmentCard>();
            try
            {
                log.OAMoldType = type;
                log.BeginDate = System.DateTime.Now;
                // Round-tripping the untyped input through JSON records the raw request text for
                // the log and converts whatever object was bound into a typed MoldInputData; the
                // text is stored before any validation can fail.
                var jsons = JsonConvert.SerializeObject(input);
                log.RequestContent = jsons;

                // A payload that deserializes to null, such as the JSON literal null, fails here,
                // and a missing or empty data array fails on the next line; both reject the call
                // before any database work.
                var data = JsonConvert.DeserializeObject<MoldInputData>(jsons);
                if (data == null) throw new ValidationException("接口参数错误，请确认，格式为{\"data\": [{},{}]}".L10N());
                if (data.data.IsNullOrEmpty()) throw new ValidationException("接口参数data不能为空".L10N());

                // All three write paths run inside a DataAuths.LoadAll() scope, the same scope the
                // account lookups use.
                using (DataAuths.LoadAll())
                {
                    // Dispatch by type. 新品开模申请单 creates mold cards with generated codes, and 设备创建单
                    // creates cards with caller-supplied codes. Every other type, including
                    // 量产开模换模单 and 量产开模调机单, updates existing cards.
                    if (type == OAMoldType.新品开模申请单)//开模立项完成
                    {
                        cards = OpenMoldBegin(data.data, type);
                    }
                    else if (type == OAMoldType.设备创建单) //OA设备创建
                    {
                        cards = EquipCreate(data.data, type);
                    }
                    else
                    {
                        cards = UpdateMold(data.data, type);
                    }

                    // One MoldApiBack per card returns the card code with its OaBillNo and
                    // OaBillLine. These are taken from input (Field2/Field3) only for 新品开模申请单; for
                    // other types they are whatever the card already holds.
                    foreach (var item in cards)
                    {
                        var edr = new MoldApiBack();
                        edr.Code = item.Code;
                        edr.OaBillNo = item.OaBillNo;
                        edr.OaBillLine = item.OaBillLine;

                        moldBacks.Add(edr);
                    }
                }

                // The response text becomes 成功 only after every card has been saved and mapped;
                // any failure above skips this line.
                log.ResponseContent = "成功";
            }
            catch (Exception ex)
            {
                // The log keeps the original message, and the caller receives it as a
                // ValidationException, so database or framework errors reach the caller in the
                // same form as validation errors.
                log.ResponseContent = ex.Message;
                throw new ValidationException(ex.Message);
            }
            finally
            {
                // The log is saved in an autonomous transaction scope on "master", separate from
                // the scopes used for the cards, so a log row is attempted for successful and
                // failed calls alike; the end time is stamped just before saving.
                using (var transaction = DbAccesserFactory.AutonomousTransactionScope("master", IsolationLevel.Unspecified))
                {
                    log.EndDate = System.DateTime.Now;
                    RepositoryFactory.Save(log);
                    transaction.Complete();
                }
            }

            return moldBacks;
        }

        /// <summary>
        /// 开模立项完成
        /// </summary>
        /// <returns></returns>
        private EntityList<EquipmentCard> OpenMoldBegin(List<MoldInput> moldInputs, OAMoldType type)
        {
            // Each required field is checked across all rows before any lookup runs, so a single
            // blank name, type code, model code, factory, manage department or use department
            // rejects the whole batch.
            if (moldInputs.Any(p => p.Name.IsNullOrWhiteSpace())) throw new ValidationException("设备名称不能为空".L10N());
            if (moldInputs.Any(p => p.TypeCode.IsNullOrWhiteSpace())) throw new ValidationException("设备类型编码不能为空".L10N());
            //只能写入模具类型的设备类型
            var catalogCodes = AppRuntime.Service.Resolve<EquipAccountController>().GetMoldTypeCategorys();
            // Mold categories serve two purposes: they confirm that each model is a mold, and they
            // select the number rules. Without configured categories nothing can be created.
            if (!catalogCodes.Any()) throw new ValidationException("请先维护【设备台账配置项】-模具类别分类".L10N());
            if (moldInputs.Any(p => p.ModelCode.IsNullOrWhiteSpace())) throw new ValidationException("设备型号编码不能为空".L10N());
            // Distinct model codes let one query fetch every referenced model, with view
            // properties eager-loaded because TypeCode and TypeCategory are read from each model
            // in the loop.
            var modelCodes = moldInputs.Select(p => p.ModelCode).Distinct().ToList();

            var equipModels = Query<EquipModel>()
                .Where(p => modelCodes.Contains(p.Code))
                .ToList<EquipModel>(null, new EagerLoadOptions().LoadWithViewProperty());
            // Factories are loaded in one query limited to the current organization and the 工厂
            // level. A factory code that exists only in another organization, or only at another
            // level, is therefore reported as not existing.
            if (moldInputs.Any(p => p.FactoryCode.IsNullOrWhiteSpace())) throw new ValidationException("工厂不能为空".L10N());
            var factoryCodes = moldInputs.Select(p => p.FactoryCode).Distinct().ToList();

            //工厂
            var factorys = Query<Enterprise>()
                .Where(p => p.InvOrgId == AppRuntime.InvOrg && factoryCodes.Contains(p.Code) && p.Level.Type == EnterpriseType.工厂)
                .ToList();

            // Manage and use departments are fetched separately through GetDepartments, which
            // accepts 部门, 车间 and 产线 enterprises; both departments are mandatory for new molds.
            if (moldInputs.Any(p => p.ManageDepartmentCode.IsNullOrWhiteSpace())) throw new ValidationException("管理部门不能为空".L10N());
            var managecodes = moldInputs.Select(p => p.ManageDepartmentCode).Distinct().ToList();
            var departs = GetDepartments(managecodes);
            if (moldInputs.Any(p => p.UseDepartmentCode.IsNullOrWhiteSpace())) throw new ValidationException("使用部门不能为空".L10N());
            var usecodes = moldInputs.Select(p => p.UseDepartmentCode).Distinct().ToList();
            var departs2 = GetDepartments(usecodes);

            // Number rules are loaded once for all mold categories and then picked per row by the
            // model's EquipTypeId.
            var numberRules = Query<EquipNumberRule>().Where(p => catalogCodes.Contains(p.TypeCategory)).ToList();

            var cards = new EntityList<EquipmentCard>();
            foreach (var moldInput in moldInputs)
            {
                // Each row must reference an existing model whose type code equals the row's
                // TypeCode and whose category is a mold category. A ModelCode whose model belongs
                // to a different type than the TypeCode sent fails the second check even though
                // both codes exist.
                var equipModel = equipModels.FirstOrDefault(p => p.Code == moldInput.ModelCode);
                if (equipModel == null) throw new ValidationException("设备型号编码[{0}]不存在".L10nFormat(moldInput.ModelCode));
                if (equipModel.TypeCode != moldInput.TypeCode) throw new ValidationException("设备型号[{0}]与设备类型[{1}]不匹配".L10nFormat(moldInput.ModelCode, moldInput.TypeCode));
                if (!(catalogCodes.Contains(equipModel.TypeCategory))) throw new ValidationException("设备型号[{0}]不是模具设备".L10nFormat(moldInput.ModelCode));

                var factory = factorys.FirstOrDefault(p => p.Code == moldInput.FactoryCode);
                if (factory == null) throw new ValidationException("工厂[{0}]不存在".L10nFormat(moldInput.FactoryCode));
                var manageDepart = departs.FirstOrDefault(p => p.Code == moldInput.ManageDepartmentCode);
                if (manageDepart == null) throw new ValidationException("管理部门[{0}]不存在".L10nFormat(moldInput.ManageDepartmentCode));
                var useDepart = departs2.FirstOrDefault(p => p.Code == moldInput.UseDepartmentCode);
                if (useDepart == null) throw new ValidationException("使用部门[{0}]不存在".L10nFormat(moldInput.UseDepartmentCode));

                // A number rule must exist for the model's equipment type, because a mold card
                // code is never taken from input here; it is always generated.
                var numberRule = numberRules.FirstOrDefault(p => p.EquipTypeId == equipModel.EquipTypeId);
                if (numberRule == null) throw new ValidationException("设备类型[{0}]找不到对应的编码规则，请先维护编码规则".L10nFormat(equipModel.TypeCode));

                var equipCard = new EquipmentCard();
                // GenerateSegment is asked for a single number from the rule, and its first value
                // becomes the card code; numbers are generated row by row, before the transaction
                // that saves the cards.
                equipCard.Code = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRule.NumberRuleId, 1).FirstOrDefault();
                equipCard.EquipModelId = equipModel.Id;
                equipCard.FactoryId = factory.Id;
                equipCard.ManagementId = manageDepart.Id;
                equipCard.UseDepartmentId = useDepart.Id;
                // New molds start at use level A, require acceptance, are marked as coming from
                // the web service, and enter 停机/待验收, the state that 新品开模初检单 later requires in
                // CheckEquipState.
                equipCard.UseLevel = "A";
                equipCard.NeedAcceptance = true;
                equipCard.EquipmentCardSource = EquipmentCardSource.WebService;
                equipCard.AccountState = AccountState.停机;
                equipCard.AccountUseState = AccountUseState.待验收;

                // SetEquipmentCardInfo receives the type so that, for 新品开模申请单, it can require and
                // copy Field1 to Field3. SetEquipmentCardRef then resolves dates, ownership,
                // people, places and suppliers, and either call may still throw and reject the
                // batch.
                SetEquipmentCardInfo(moldInput, equipCard, type);

                SetEquipmentCardRef(moldInput, equipCard);

                cards.Add(equipCard);
            }

            // Saving and auditing share one transaction, so if the audit throws, the saved cards
            // are not committed either.
            using (var trans = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(cards);

                // The Ids are collected after Save, once the new cards have been persisted; the
                // audit then records them as approved with the remark OA开模流程确认.
                var cardIds = cards.Select(p => p.Id).ToList();
                AppRuntime.Service.Resolve<EquipmentCardController>().AuditEquipCardInner(cardIds, ApprovalResult.审核通过, "OA开模流程确认", cards);
                trans.Complete();
            }

            return cards;
        }

        /// <summary>
        /// 模具状态变更
        /// </summary>
        /// <param name="moldInputs"></param>
        /// <param name="type">2.开模初检完成 3.开模验收完成 4.维修 5.改模完成 6.复模完成 7.模具报废 9.换模 10.调机 11.设备报废</param>
        /// <returns></returns>
        private EntityList<EquipmentCard> UpdateMold(List<MoldInput> moldInputs, OAMoldType type)
        {
            // Updates address existing equipment by code, so every row must carry one. Codes are
            // not de-duplicated, so two rows with the same code modify the same loaded card, and
            // the later row's non-blank values win.
            if (moldInputs.Any(p => p.Code.IsNullOrWhiteSpace())) throw new ValidationException("设备编码不能为空".L10N());
            var codes = moldInputs.Select(p => p.Code).ToList();

            // Both the account and the card are loaded for each code: the account supplies the
            // states checked by CheckEquipState, while the card is the entity that is changed and
            // saved.
            var equips = codes.SplitContains<EquipAccount, string>(c => Query<EquipAccount>().Where(p => c.Contains(p.Code)).ToList());
            var equipCards = codes.SplitContains<EquipmentCard, string>(c => Query<EquipmentCard>().Where(p => c.Contains(p.Code)).ToList());

            //设备台账状态校验
            CheckEquipState(equips, type);

            //修改部门需要赋值
            var departCodes = moldInputs.Select(p => p.ManageDepartmentCode).Distinct().ToList();
            var departCodes2 = moldInputs.Select(p => p.UseDepartmentCode).Distinct().ToList();
            // Manage and use department codes go into one list so a single GetDepartments call
            // serves both lookups in SetEquipmentDepart, which skips input fields that are blank.
            departCodes.AddRange(departCodes2);
            var departs = GetDepartments(departCodes);

            // A code missing from either the accounts or the cards rejects the batch; the message
            // says whether the device or the card was not found.
            foreach (var moldInput in moldInputs)
            {
                var equip = equips.FirstOrDefault(p => p.Code == moldInput.Code);
                if (equip == null) throw new ValidationException("设备[{0}]不存在，请确认".L10nFormat(moldInput.Code));

                var equipCard = equipCards.FirstOrDefault(p => p.Code == moldInput.Code);
                if (equipCard == null) throw new ValidationException("设备立卡[{0}]不存在，请确认".L10nFormat(moldInput.Code));

                //状态赋值
                if (type == OAMoldType.研发验收申请单)
                {
                    // For 研发验收申请单 the acceptance data must be complete. For an internal mold the
                    // card's mold supplier is cleared, and because CheckOpenMoldEnd forbids a
                    // MoldSupplierCode in that case, SetEquipmentCardRef does not set it again.
                    CheckOpenMoldEnd(moldInput);

                    if (moldInput.MoldPosition == "内部") equipCard.MoldSupplierId = null;

                }
                else if (type == OAMoldType.量产开模换模单 || type == OAMoldType.量产开模调机单)//换模、调机
                {
                    // Mold change and machine adjustment leave the card states untouched but must
                    // name a use department, which SetEquipmentDepart then assigns.
                    if (moldInput.UseDepartmentCode.IsNullOrWhiteSpace()) throw new ValidationException("使用部门不能为空".L10N());
                }

                // New states per type: 新品开模初检单 and 量产开模改模单 go to 运行/验收中, 研发验收申请单 and 量产开模复机单 go to
                // 运行/使用中, 量产开模维修单 goes to 停机/改模中, and the two scrap bills go to 停机/报废. Other types
                // keep both states. Together with CheckEquipState this forms a chain: 初检 moves 待验收
                // to 验收中, and 研发验收 then requires 验收中.
                if (type == OAMoldType.新品开模初检单 || type == OAMoldType.量产开模改模单)
                {
                    equipCard.AccountState = AccountState.运行;
                    equipCard.AccountUseState = AccountUseState.验收中;//变更后状态为验收中
                }
                else if (type == OAMoldType.研发验收申请单 || type == OAMoldType.量产开模复机单)
                {
                    equipCard.AccountState = AccountState.运行;
                    equipCard.AccountUseState = AccountUseState.使用中;//变更后状态为使用中
                }
                else if (type == OAMoldType.量产开模维修单)
                {
                    equipCard.AccountState = AccountState.停机;
                    equipCard.AccountUseState = AccountUseState.改模中;//变更后状态为改模中
                }
                else if (type == OAMoldType.量产开模报废单 || type == OAMoldType.设备报废单)
                {
                    equipCard.AccountState = AccountState.停机;
                    equipCard.AccountUseState = AccountUseState.报废;//变更后状态为报废
                }

                //部门赋值
                SetEquipmentDepart(moldInput, equipCard, departs);

                //其他属性
                SetEquipmentCardInfo(moldInput, equipCard, type);
                // Model, factory and departments are applied before the general fields. Apart from
                // ApprovalStatus, the three setters overwrite only values the input supplies.
                SetEquipmentCardRef(moldInput, equipCard);
            }

            // A second query by Id supplies the stored versions of the cards, which the entity log
            // compares against the modified in-memory cards.
            var itemIds = equipCards.Select(p => p.Id).ToList();
            var allCards = itemIds.SplitContains<EquipmentCard, double>(ids => Query<EquipmentCard>().Where(p => ids.Contains(p.Id)).ToList<EquipmentCard>());

            using (var trans = DbAccesserFactory.TransactionScope())
            {
                foreach (var oldCard in allCards)
                {
                    var itemCard = equipCards.FirstOrDefault(p => p.Id == oldCard.Id);
                    // One entity log entry per card pairs the modified card with its stored
                    // version, written in the same transaction as the save.
                    EntityLogHelper.CreateEntityLog(typeof(EquipmentCard), itemCard, oldCard);
                }

                RepositoryFactory.Save(equipCards);
                // The audit uses the bill type's label as its remark, so the audit trail shows
                // which OA bill type caused the change.
                AppRuntime.Service.Resolve<EquipmentCardController>().AuditEquipCardInner(itemIds, ApprovalResult.审核通过, type.ToLabel(), equipCards);
                trans.Complete();
            }
            return equipCards;
        }

        /// <summary>
        /// 设备创建
        /// </summary>
        /// <param name="equipInputs"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private EntityList<EquipmentCard> EquipCreate(List<MoldInput> equipInputs, OAMoldType type)
        {
            // Unlike OpenMoldBegin, this path takes each card code from the caller, so codes are
            // mandatory and are checked against existing accounts.
            if (equipInputs.Any(p => p.Code.IsNullOrWhiteSpace())) throw new ValidationException("设备编码不能为空".L10N()); //必须编码

            var codes = equipInputs.Select(p => p.Code).ToList();
            // If even one code already exists as an account, the whole batch is refused before any
            // other field is checked.
            int count = Query<EquipAccount>().Where(p => codes.Contains(p.Code)).Count();
            if (count > 0) throw new ValidationException("设备已存在，不能重复创建".L10N()); //检查是否已存在台账

            if (equipInputs.Any(p => p.Name.IsNullOrWhiteSpace())) throw new ValidationException("设备名称不能为空".L10N());
            if (equipInputs.Any(p => p.TypeCode.IsNullOrWhiteSpace())) throw new ValidationException("设备类型编码不能为空".L10N());
            if (equipInputs.Any(p => p.ModelCode.IsNullOrWhiteSpace())) throw new ValidationException("设备型号编码不能为空".L10N());
            var modelCodes = equipInputs.Select(p => p.ModelCode).Distinct().ToList();

            var equipModels = Query<EquipModel>()
                .Where(p => modelCodes.Contains(p.Code))
                .ToList<EquipModel>(null, new EagerLoadOptions().LoadWithViewProperty());
            if (equipInputs.Any(p => p.FactoryCode.IsNullOrWhiteSpace())) throw new ValidationException("工厂不能为空".L10N());
            var factoryCodes = equipInputs.Select(p => p.FactoryCode).Distinct().ToList();

            //工厂
            var factorys = Query<Enterprise>()
                .Where(p => p.InvOrgId == AppRuntime.InvOrg && factoryCodes.Contains(p.Code) && p.Level.Type == EnterpriseType.工厂)
                .ToList();

            // Only the manage department is mandatory here. Use department codes may be blank;
            // they are still collected for the lookup, but a blank one is never assigned.
            if (equipInputs.Any(p => p.ManageDepartmentCode.IsNullOrWhiteSpace())) throw new ValidationException("管理部门不能为空".L10N()); // 管理部门必填
            var managecodes = equipInputs.Select(p => p.ManageDepartmentCode).Distinct().ToList();
            var departs = GetDepartments(managecodes);
            var usecodes = equipInputs.Select(p => p.UseDepartmentCode).Distinct().ToList();
            var departs2 = GetDepartments(usecodes);

            var cards = new EntityList<EquipmentCard>();
            foreach (var equipInput in equipInputs)
            {
                var equipModel = equipModels.FirstOrDefault(p => p.Code == equipInput.ModelCode);
                if (equipModel == null) throw new ValidationException("设备型号编码[{0}]不存在".L10nFormat(equipInput.ModelCode));
                // The model must exist and match TypeCode, but unlike the mold path there is no
                // category restriction, so equipment of any type is accepted.
                if (equipModel.TypeCode != equipInput.TypeCode) throw new ValidationException("设备型号[{0}]与设备类型[{1}]不匹配".L10nFormat(equipInput.ModelCode, equipInput.TypeCode));

                var factory = factorys.FirstOrDefault(p => p.Code == equipInput.FactoryCode);
                if (factory == null) throw new ValidationException("工厂[{0}]不存在".L10nFormat(equipInput.FactoryCode));
                var manageDepart = departs.FirstOrDefault(p => p.Code == equipInput.ManageDepartmentCode);
                if (manageDepart == null) throw new ValidationException("管理部门[{0}]不存在".L10nFormat(equipInput.ManageDepartmentCode));

                //待验收
                var equipCard = new EquipmentCard();
                equipCard.Code = equipInput.Code;
                equipCard.EquipModelId = equipModel.Id;
                equipCard.FactoryId = factory.Id;
                equipCard.ManagementId = manageDepart.Id;
                equipCard.UseLevel = "A";
                equipCard.NeedAcceptance = true;
                equipCard.EquipmentCardSource = EquipmentCardSource.WebService;
                // Created equipment starts as 待机/待验收, whereas new molds start as 停机/待验收; the card
                // code comes straight from input.
                equipCard.AccountState = AccountState.待机;
                equipCard.AccountUseState = AccountUseState.待验收;

                // A use department is assigned only when one is given, and a given code must
                // resolve to a department.
                if (!equipInput.UseDepartmentCode.IsNullOrWhiteSpace())
                {
                    var useDepart = departs2.FirstOrDefault(p => p.Code == equipInput.UseDepartmentCode);
                    if (useDepart == null) throw new ValidationException("使用部门[{0}]不存在".L10nFormat(equipInput.UseDepartmentCode));
                    equipCard.UseDepartmentId = useDepart.Id;
                }

                SetEquipmentCardInfo(equipInput, equipCard, type);

                SetEquipmentCardRef(equipInput, equipCard);

                cards.Add(equipCard);
            }

            using (var trans = DbAccesserFactory.TransactionScope())
            {
                // As with molds, save and audit commit together, and here the audit remark is
                // OA设备创建.
                RepositoryFactory.Save(cards);
                var cardIds = cards.Select(p => p.Id).ToList();
                AppRuntime.Service.Resolve<EquipmentCardController>().AuditEquipCardInner(cardIds, ApprovalResult.审核通过, "OA设备创建", cards);
                trans.Complete();
            }

            return cards;
        }

        /// <summary>
        /// 设置设备立卡属性
        /// </summary>
        /// <param name="moldInput"></param>
        /// <param name="equipCard"></param>
        /// <param name="type"></param>
        private void SetEquipmentCardInfo(MoldInput moldInput, EquipmentCard equipCard, OAMoldType type)
        {
            // Every card that passes through here is marked 审核通过 regardless of bill type, matching
            // the approval result later passed to AuditEquipCardInner.
            equipCard.ApprovalStatus = ApprovalStatus.审核通过;

            // Each field below is copied only when the input value is non-blank, so on updates an
            // omitted or empty field keeps the card's current value, and no field can be emptied
            // through this method.
            if (!moldInput.Name.IsNullOrWhiteSpace())
            {
                equipCard.Name = moldInput.Name;
            }

            if (!moldInput.Alias.IsNullOrWhiteSpace())
            {
                equipCard.Alias = moldInput.Alias;
            }

            if (!moldInput.OriginalSerialNumber.IsNullOrWhiteSpace())
            {
                equipCard.OriginalSerialNumber = moldInput.OriginalSerialNumber;
            }

            if (!moldInput.EquipmentGrading.IsNullOrWhiteSpace())
            {
                equipCard.EquipModelGrade = moldInput.EquipmentGrading;
            }

            if (!moldInput.PurchaseUnit.IsNullOrWhiteSpace())
            {
                equipCard.PurchaseUnit = moldInput.PurchaseUnit;
            }

            if (!moldInput.Manufacturer.IsNullOrWhiteSpace())
            {
                equipCard.Manufacturer = moldInput.Manufacturer;
            }

            if (!moldInput.PurchaseOrderNo.IsNullOrWhiteSpace())
            {
                equipCard.PurchaseOrderNo = moldInput.PurchaseOrderNo;
            }

            if (!moldInput.UsefulLife.IsNullOrWhiteSpace())
            {
                // UsefulLife arrives as text and must parse as a decimal under the current
                // culture: "10" stores 10, while "ten" rejects the batch.
                var isSuccess = decimal.TryParse(moldInput.UsefulLife, out decimal usefulLife);
                if (!isSuccess) throw new ValidationException("使用年限[UsefulLife]必须为数值类型".L10N());
                equipCard.UsefulLife = usefulLife;
            }

            if (!moldInput.InstallationLocation.IsNullOrWhiteSpace())
            {
                equipCard.InstallationLocation = moldInput.InstallationLocation;
            }

            if (!moldInput.MoldRatedLife.IsNullOrWhiteSpace())
            {
                equipCard.MoldRatedLife = moldInput.MoldRatedLife;
            }

            if (!moldInput.MoldCavity.IsNullOrWhiteSpace())
            {
                equipCard.MoldCavity = moldInput.MoldCavity;
            }

            if (!moldInput.MinTonnage.IsNullOrWhiteSpace())
            {
                equipCard.MinTonnage = moldInput.MinTonnage;
            }

            if (!moldInput.ProductMoldingCycle.IsNullOrWhiteSpace())
            {
                equipCard.ProductMoldingCycle = moldInput.ProductMoldingCycle;
            }

            if (!moldInput.ProductWeight.IsNullOrWhiteSpace())
            {
                equipCard.ProductWeight = moldInput.ProductWeight;
            }

            if (!moldInput.WaterGap.IsNullOrWhiteSpace())
            {
                equipCard.WaterGap = moldInput.WaterGap;
            }

            if (!moldInput.Remark.IsNullOrWhiteSpace())
            {
                equipCard.Remark = moldInput.Remark;
            }

            if (!moldInput.MoldAmount.IsNullOrWhiteSpace())
            {
                equipCard.MoldAmount = moldInput.MoldAmount;
            }

            if (!moldInput.MoldModifyAmount.IsNullOrWhiteSpace())
            {
                equipCard.MoldModifyAmount = moldInput.MoldModifyAmount;
            }

            if (!moldInput.MoldRepairAmount.IsNullOrWhiteSpace())
            {
                equipCard.MoldRepairAmount = moldInput.MoldRepairAmount;
            }

            //备用字段
            if (type == OAMoldType.研发验收申请单)    //Field4、Field5
            {
                // The spare fields mean different things for each bill type. For 研发验收申请单, Field4
                // and Field5 are both required, and Field5 must parse as a decimal, so "4" stores
                // CavityQty 4.
                if (moldInput.Field4.IsNullOrWhiteSpace()) // 备用字段4（图号）
                {
                    throw new ValidationException("备用字段4[Field4](图号)不能为空".L10N());
                }
                if (moldInput.Field5.IsNullOrWhiteSpace()) // 备用字段5（型腔数）
                {
                    throw new ValidationException("备用字段5[Field5](型腔数)不能为空".L10N());
                }
                var result = decimal.TryParse(moldInput.Field5, out decimal cavityQty);
                if (!result)
                {
                    throw new ValidationException("型腔数[Field5]必须为数值类型".L10N());
                }

                equipCard.DrawingNumber = moldInput.Field4; // 备用字段4（图号）
                equipCard.CavityQty = cavityQty;    // 备用字段5（型腔数）
            }
            else if (type == OAMoldType.新品开模申请单)//Field1、Field2、Field3
            {
                // For 新品开模申请单, Field1 to Field3 are all required, and Field2 and Field3 become the
                // card's OaBillNo and OaBillLine, which AddOrUpdateMold returns to the caller.
                if (moldInput.Field1.IsNullOrWhiteSpace()) // 备用字段1（研发项目组）
                    throw new ValidationException("备用字段1[Field1](研发项目组)不能为空".L10N());
                if (moldInput.Field2.IsNullOrWhiteSpace()) // 备用字段2（单据号）
                    throw new ValidationException("备用字段2[Field2](单据号)不能为空".L10N());
                if (moldInput.Field3.IsNullOrWhiteSpace()) // 备用字段3（单据行号）
                    throw new ValidationException("备用字段3[Field3](单据行号)不能为空".L10N());

                equipCard.RdprojectTeam = moldInput.Field1; // 备用字段1（研发项目组）
                equipCard.OaBillNo = moldInput.Field2; // 备用字段2（单据号）
                equipCard.OaBillLine = moldInput.Field3; // 备用字段3（单据行号）
            }
            else if (type == OAMoldType.设备创建单)//OA设备创建
            {
                // 备用字段
                if (!moldInput.Field1.IsNullOrWhiteSpace())
                {
                    // Field1 counts as true only for the exact strings 是 or true. Any other
                    // non-blank text, such as 否 or True, sets IssAsset to false, and a blank
                    // Field1 leaves it unchanged.
                    equipCard.IssAsset = (moldInput.Field1 == "是" || moldInput.Field1 == "true") ? true : false;
                }
                if (!moldInput.Field2.IsNullOrWhiteSpace())
                {
                    // Field2 is the asset original value and must parse as a decimal. Bill types
                    // other than the three handled here ignore the spare fields.
                    var isSuccess = decimal.TryParse(moldInput.Field2, out decimal numv);
                    if (!isSuccess) throw new ValidationException("备用字段2[Field2](资产原值)必须为数值类型".L10N());
                    equipCard.OriginalValue = numv;
                }
            }
        }

        /// <summary>
        /// 设置设备立卡关联属性关系
        /// </summary>
        /// <param name="moldInput"></param>
        /// <param name="equipCard"></param>
        private void SetEquipmentCardRef(MoldInput moldInput, EquipmentCard equipCard)
        {
            if (!moldInput.EnterDate.IsNullOrWhiteSpace())
            {
                // Dates are parsed with DateTime.TryParse under the current culture; an unparsable
                // value rejects the batch, and the message quotes the offending text.
                var isSuccess = DateTime.TryParse(moldInput.EnterDate, out DateTime enterDate);
                if (!isSuccess) throw new ValidationException("入厂日期[{0}]格式错误".L10nFormat(moldInput.EnterDate));
                equipCard.EnterDate = enterDate;
            }

            if (!moldInput.WarrantyPeriod.IsNullOrWhiteSpace())
            {
                var isSuccess = DateTime.TryParse(moldInput.WarrantyPeriod, out DateTime warrantyPeriod);
                if (!isSuccess) throw new ValidationException("保修期[{0}]格式错误".L10nFormat(moldInput.WarrantyPeriod));
                equipCard.WarrantyPeriod = warrantyPeriod;
            }

            if (!moldInput.Proprietorship.IsNullOrWhiteSpace())
            {
                // Ownership text maps to the enum by exact match on 外部, 自有, 租赁 or 客供; any other
                // non-blank value is stored as 未知 rather than rejected.
                var propValue = Proprietorship.未知;
                if (moldInput.Proprietorship == "外部") propValue = Proprietorship.外部;
                else if (moldInput.Proprietorship == "自有") propValue = Proprietorship.自有;
                else if (moldInput.Proprietorship == "租赁") propValue = Proprietorship.租赁;
                else if (moldInput.Proprietorship == "客供") propValue = Proprietorship.客供;

                equipCard.Proprietorship = propValue;
            }

            if (!moldInput.MoldPosition.IsNullOrWhiteSpace())
            {
                // Only the exact text 外部 yields MoldPosition.外部; every other non-blank value, not
                // only 内部, is stored as 内部.
                equipCard.MoldPosition = (moldInput.MoldPosition == "外部") ? MoldPosition.外部 : MoldPosition.内部;
            }

            if (!moldInput.UserName.IsNullOrWhiteSpace())
            {
                // The user is found by employee name, and the first match is taken if several
                // employees share that name; a name with no match rejects the batch. This lookup
                // and the ones below each issue one query per input row.
                var user = Query<Employee>().Where(p => p.Name == moldInput.UserName).FirstOrDefault();
                if (user == null) throw new ValidationException("使用人[{0}]不存在，请确认".L10nFormat(moldInput.UserName));
                equipCard.UserId = user.Id;
            }

            if (!moldInput.WorkShopName.IsNullOrWhiteSpace())
            {
                // Workshop and production line are resolved by name within the current
                // organization and restricted to the 车间 or 产线 level respectively, so an enterprise
                // with the same name at another level does not match.
                var workshop = Query<Enterprise>().Where(p => p.Name == moldInput.WorkShopName && p.InvOrgId == AppRuntime.InvOrg && p.Level.Type == EnterpriseType.车间).FirstOrDefault();
                if (workshop == null) throw new ValidationException("车间[{0}]不存在，请确认".L10nFormat(moldInput.WorkShopName));

                equipCard.WorkShopId = workshop.Id;
            }

            if (!moldInput.ResourceName.IsNullOrWhiteSpace())
            {
                var resource = Query<Enterprise>().Where(p => p.Name == moldInput.ResourceName && p.InvOrgId == AppRuntime.InvOrg && p.Level.Type == EnterpriseType.产线).FirstOrDefault();
                if (resource == null) throw new ValidationException("产线[{0}]不存在，请确认".L10nFormat(moldInput.ResourceName));

                equipCard.ResourceId = resource.Id;
            }

            // Supplier and mold supplier are separate references, each resolved by exact code; a
            // code that is not found rejects the batch with a message naming which of the two
            // failed.
            if (!moldInput.SupplierCode.IsNullOrWhiteSpace())
            {
                var supplier = Query<Supplier>().Where(p => p.Code == moldInput.SupplierCode).FirstOrDefault();
                if (supplier == null) throw new ValidationException("供应商编码[{0}]不存在，请确认".L10nFormat(moldInput.SupplierCode));
                equipCard.SupplierId = supplier.Id;
            }

            if (!moldInput.MoldSupplierCode.IsNullOrWhiteSpace())
            {
                var supplier = Query<Supplier>().Where(p => p.Code == moldInput.MoldSupplierCode).FirstOrDefault();
                if (supplier == null) throw new ValidationException("模具所在供应商编码[{0}]不存在，请确认".L10nFormat(moldInput.MoldSupplierCode));
                equipCard.MoldSupplierId = supplier.Id;
            }
        }

        /// <summary>
        /// 设置部门
        /// </summary>
        /// <param name="moldInput"></param>
        /// <param name="equipCard"></param>
        private void SetEquipmentDepart(MoldInput moldInput, EquipmentCard equipCard, EntityList<Enterprise> departs)
        {
            // Only UpdateMold calls this method. Model and factory are re-queried for each row,
            // while departments come from the batch list passed in, and each value is reassigned
            // only when the input supplies it.
            if (!moldInput.ModelCode.IsNullOrWhiteSpace())
            {
                var equipModel = Query<EquipModel>().Where(p => p.Code == moldInput.ModelCode).FirstOrDefault();
                if (equipModel == null) throw new ValidationException("设备型号编码[{0}]不存在".L10nFormat(moldInput.ModelCode));
                equipCard.EquipModelId = equipModel.Id;
            }

            if (!moldInput.FactoryCode.IsNullOrWhiteSpace())
            {
                var factory = Query<Enterprise>().Where(p => p.Code == moldInput.FactoryCode && p.InvOrgId == AppRuntime.InvOrg && p.Level.Type == EnterpriseType.工厂).FirstOrDefault();
                if (factory == null) throw new ValidationException("工厂[{0}]不存在".L10nFormat(moldInput.FactoryCode));
                equipCard.FactoryId = factory.Id;
            }

            if (!moldInput.ManageDepartmentCode.IsNullOrWhiteSpace())
            {
                // The departs list holds both the manage and the use departments of the batch, so
                // either role can be filled by any 部门, 车间 or 产线 enterprise of the organization.
                var manageDepart = departs.FirstOrDefault(p => p.Code == moldInput.ManageDepartmentCode);
                if (manageDepart == null) throw new ValidationException("管理部门[{0}]不存在".L10nFormat(moldInput.ManageDepartmentCode));
                equipCard.ManagementId = manageDepart.Id;
            }

            if (!moldInput.UseDepartmentCode.IsNullOrWhiteSpace())
            {
                var useDepart = departs.FirstOrDefault(p => p.Code == moldInput.UseDepartmentCode);
                if (useDepart == null) throw new ValidationException("使用部门[{0}]不存在".L10nFormat(moldInput.UseDepartmentCode));
                equipCard.UseDepartmentId = useDepart.Id;
            }
        }

        /// <summary>
        /// 检查数据合法性
        /// </summary>
        /// <param name="moldInput"></param>
        private void CheckOpenMoldEnd(MoldInput moldInput)
        {
            //模具额定寿命不能为空
            if (moldInput.MoldRatedLife.IsNullOrWhiteSpace()) throw new ValidationException("模具额定寿命不能为空".L10N());
            // A position must be given: 内部 forbids a mold supplier code, and 外部 requires one. Any
            // other position text passes this check, and SetEquipmentCardRef then stores it as 内部.
            if (moldInput.MoldPosition.IsNullOrWhiteSpace()) throw new ValidationException("模具位置不能为空".L10N());
            else if (moldInput.MoldPosition == "内部")//选内部 所在供应商编码需为空
            {
                if (!moldInput.MoldSupplierCode.IsNullOrWhiteSpace()) throw new ValidationException("模具位置（MoldPosition）为内部时，模具所在供应商（MoldSupplierCode）需为空".L10N());
            }
            else if (moldInput.MoldPosition == "外部")
            {
                if (moldInput.MoldSupplierCode.IsNullOrWhiteSpace()) throw new ValidationException("模具位置（MoldPosition）为外部时，模具所在供应商（MoldSupplierCode）必填".L10N());
            }

            //资产来源不能为空
            if (moldInput.Proprietorship.IsNullOrWhiteSpace()) throw new ValidationException("资产来源不能为空".L10N());
            //入厂日期不能为空
            if (moldInput.EnterDate.IsNullOrWhiteSpace()) throw new ValidationException("入厂日期不能为空".L10N());
            //模具腔数不能为空
            if (moldInput.MoldCavity.IsNullOrWhiteSpace()) throw new ValidationException("模具腔数不能为空".L10N());
            //最小设备吨位不能为空
            if (moldInput.MinTonnage.IsNullOrWhiteSpace()) throw new ValidationException("(最小)设备吨位不能为空".L10N());
            //产品成型周期不能为空
            if (moldInput.ProductMoldingCycle.IsNullOrWhiteSpace()) throw new ValidationException("产品成型周期不能为空".L10N());
        }

        /// <summary>
        /// 获取部门
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        private EntityList<Enterprise> GetDepartments(List<string> codes)
        {
            // The list holds nullable EnterpriseType so it can be compared with Level.Type in the
            // query; enterprises whose level type matches none of the three are not returned.
            var types = new List<EnterpriseType?> { EnterpriseType.部门, EnterpriseType.车间, EnterpriseType.产线 };

            // SplitContains passes the code list to the query delegate and collects the results;
            // only enterprises of the current organization at the three levels are returned, and
            // codes that match nothing simply have no entry.
            var departs = codes.SplitContains<Enterprise, string>(c => Query<Enterprise>()
                .Where(p => p.InvOrgId == AppRuntime.InvOrg && c.Contains(p.Code) && types.Contains(p.Level.Type)).ToList());
            return departs;
        }

        /// <summary>
        /// 检查设备状态
        /// </summary>
        /// <param name="equips"></param>
        /// <param name="type"></param>
        private void CheckEquipState(EntityList<EquipAccount> equips, OAMoldType type)
        {
            // Every account in the batch must be in the state the bill type expects, or the whole
            // batch is rejected. Types without a case here, such as 量产开模换模单 and 量产开模调机单, get no
            // state check.
            switch (type)
            {
                case OAMoldType.新品开模初检单://停机 待验收
                    // 初检 requires both the run state 停机 and the use state 待验收, the same pair
                    // OpenMoldBegin sets on new mold cards.
                    if (equips.Any(p => p.State != AccountState.停机 || p.UseState != AccountUseState.待验收))
                    {
                        throw new ValidationException("只有设备状态为【停机】，管理状态为【待验收】的模具可以执行".L10N());
                    }
                    break;
                case OAMoldType.研发验收申请单:
                case OAMoldType.量产开模复机单:
                    // 研发验收申请单 and 量产开模复机单 both require 验收中, the state set by 新品开模初检单 and 量产开模改模单.
                    if (equips.Any(p => p.UseState != AccountUseState.验收中))
                    {
                        throw new ValidationException("只有管理状态为【验收中】的模具可以执行".L10N());
                    }
                    break;
                case OAMoldType.量产开模维修单://维修
                    // The states allowed for repair come from GetMoldStateConfig, and a null or
                    // empty configuration is a setup error. On rejection, the message lists the
                    // allowed state labels joined by "/", so two configured states with labels A
                    // and B appear as A/B.
                    var states = GetMoldStateConfig(); //获取模具状态
                    if (states.IsNullOrEmpty()) throw new ValidationException("请先配置模具台账【模具管理状态配置】".L10N());

                    if (equips.Any(p => !states.Contains(p.UseState)))
                    {
                        var labels = new List<string>();
                        foreach (var item in states)
                        {
                            labels.Add(item.ToLabel());
                        }

                        throw new ValidationException("只有管理状态为【{0}】的模具可以执行".L10nFormat(string.Join("/", labels)));
                    }
                    break;
                case OAMoldType.量产开模报废单:
                case OAMoldType.设备报废单:
                    // Scrapping accepts only 闲置, 使用中 or 维修. The message says 模具 or 设备 according to
                    // the bill type, and on success UpdateMold sets 停机/报废.
                    if (equips.Any(p => p.UseState != AccountUseState.闲置 && p.UseState != AccountUseState.使用中 && p.UseState != AccountUseState.维修))
                    {
                        var moldName = "模具";
                        if (type == OAMoldType.设备报废单) moldName = "设备";
                        throw new ValidationException("只有管理状态为【闲置/使用中/维修】的{0}可以执行".L10nFormat(moldName));
                    }
                    break;
                case OAMoldType.量产开模改模单:
                    // 改模单 requires 改模中, which is the state 量产开模维修单 sets, so a repair bill has to
                    // come before a modification bill for the same mold.
                    if (equips.Any(p => p.UseState != AccountUseState.改模中))
                    {
                        throw new ValidationException("只有管理状态为【改模中】的模具可以执行".L10N());
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取模具状态配置
        /// </summary>
        /// <returns></returns>
        public virtual List<AccountUseState> GetMoldStateConfig()
        {
            // The body here always throws, so the 量产开模维修单 case in CheckEquipState works only when
            // a subclass overrides this virtual method to return the configured states.
            throw new ValidationException("此为基类，具体逻辑在EquipOAExtController，请确认代码".L10N());
        }
        #endregion
    }
}
