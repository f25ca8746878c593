/*
 * Item packing rules are downloaded in two stages. In the first stage, DownloadToInf logs in and
 * DownloadItemPackRuleInfo posts a query to the remote ItemQueryController, passing the last
 * stored timestamp. SaveItemPackRuleInfo then writes each returned rule and its details into
 * interface entities, one transaction per rule, and moves the timestamp forward only when no rule
 * failed. In the second stage, DownloadItemPackRuleInfToBusiness reads interface rows in state
 * Free or Reprocess, preloads lookup dictionaries and applies each row to business ItemPackageRule
 * and ItemPackageRuleDetail records in its own transaction, then marks the row Success or Error.
 * The lookup dictionaries are shared and changed across rows, so rules and units created for
 * earlier rows are reused by later rows in the same batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sort;
using CYVIVO.Items;
using CYVIVO.Common;


namespace CYVIVO.ZalreFen.Potral.Download.Items
{
    /// <summary>
    /// 门户外部物料包装规则
    /// 外部包装规则表 PORTAL_ITEM_PACK_RULE_INF
    /// 接口表 PLA_ITEM_PACK_RULE_INF
    /// </summary>
    public class PortalItemPackRuleController : DomainController
    {
        /// <summary>
        /// 同步门户外部包装规则虚拟方法-从接口表获取包装规则
        /// </summary>
        /// <returns></returns>
        public virtual ApiResult DownloadToInf()
        {
            RequestParameter requestParameter = ParamHelper.GetRequestParameter();
            // The login context returned here is stored on the request data and sent with the
            // remote query as its Context.
            HybridDictionary context = GetService<ApiRequestController>().Login(requestParameter.Uri, requestParameter.UserName, requestParameter.Password);
            ItemPackRuleRequestData requestData = new ItemPackRuleRequestData
            {
                Code = "PORTAL_ITEM_PACK_RULE",
                Name = "门户物料包装规则",
                URL = requestParameter.Uri,
                InvOrg = 1,
                Context = context
            };
            // The request code set above is the timestamp key: DownloadItemPackRuleInfo reads the
            // last update date under it, and SaveItemPackRuleInfo writes the new one under the
            // same literal code.
            return DownloadItemPackRuleInfo(requestData);
        }

        public virtual ApiResult DownloadItemPackRuleInfo(ItemPackRuleRequestData requestData)
        {
            ApiResult result = new ApiResult();
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;
            // The query starts from the date stored by the last fully successful save, so only
            // rules changed since then are requested.
            DateTime minValue = GetService<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");
            // These local values are sent as the remote call's second and third parameters;
            // requestData.InvOrg is not read here.
            int? InvOrg = 1;
            int? num = 5000;
            var request = new WebApiRequest
            {
                ApiType = "ItemQueryController",
                Parameters = new object[]
                {
                    minValue,
                    InvOrg,
                    num
                },
                Method = "PortalGetItemPackeRules",
                Context = requestData.Context
            };
            List<ItemPackRuleInfo> list = apiHelper.Post<List<ItemPackRuleInfo>>(request);
            // An empty or null reply returns a result that has only BeginTime set, so DataCount
            // stays at zero and the stored timestamp is not touched.
            if (list == null || list.Count() == 0)
            {
                result.BeginTime = System.DateTime.Now;
                return result;
            }
            result = SaveItemPackRuleInfo(list);
            return result;
        }

        public virtual ApiResult SaveItemPackRuleInfo(List<ItemPackRuleInfo> infos)
        {
            List<ItemPackRuleInfo> lines = infos;
            ApiResult result = new ApiResult();
            result.DataCount = lines.Count;
            result.ErpErrorDatas = new List<ErpErrorData>();
            result.BeginTime = System.DateTime.Now;
            // The rule with the latest UpdateDate becomes the result's EndTime and the candidate
            // new timestamp. This is non-null only for a non-empty list, which
            // DownloadItemPackRuleInfo checks before calling.
            ItemPackRuleInfo maxInfo = lines.OrderByDescending((ItemPackRuleInfo p) => p.UpdateDate).FirstOrDefault();
            string Code = "PORTAL_ITEM_PACK_RULE";
            string TableName = "门户物料包装规则";
            foreach (ItemPackRuleInfo line in lines)
            {
                try
                {
                    // Each rule and its details share one transaction. Complete is reached only
                    // after the header and every detail have been saved, so an exception in any
                    // detail skips it for that rule alone, and earlier rules stay saved.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                    PotralItemPackRuleInf potralItemPackRuleInf = new PotralItemPackRuleInf();
                    // The Id is generated before saving so the detail rows below can point at the
                    // header through PotralItemPackRuleInfId.
                    potralItemPackRuleInf.GenerateId();
                    // The remote Id is kept as a string key. Detail keys set the same way are
                    // later parsed back to a number when applied to business records.
                    potralItemPackRuleInf.ErpKey = line.Id.ToString();
                    potralItemPackRuleInf.PackageRuleId = line.PackageRuleId;
                    potralItemPackRuleInf.PackageRuleCode = line.PackageRuleCode;
                    potralItemPackRuleInf.ItemId = line.ItemId;
                    potralItemPackRuleInf.ItemCode = line.ItemCode;
                    potralItemPackRuleInf.Code = line.Code;
                    potralItemPackRuleInf.Name = line.Name;
                    potralItemPackRuleInf.Description = line.Description;
                    potralItemPackRuleInf.IsDefault = line.IsDefault;
                    potralItemPackRuleInf.IsDelete = line.IsDelete;
                    potralItemPackRuleInf.LastUpdateDate = line.UpdateDate;
                    RepositoryFactory.Save(potralItemPackRuleInf);
                    if (line.DetailInfos != null && line.DetailInfos.Count > 0)
                    {
                        foreach (ItemPackageRuleDetailInfo dtl in line.DetailInfos)
                        {
                            PotralItemPackRuleDtlInf potralItemPackRuleDtlInf = new PotralItemPackRuleDtlInf();
                            potralItemPackRuleDtlInf.ErpKey = dtl.Id.ToString();
                            potralItemPackRuleDtlInf.PotralItemPackRuleInfId = potralItemPackRuleInf.Id;
                            potralItemPackRuleDtlInf.Index = dtl.Index;
                            potralItemPackRuleDtlInf.Qty = dtl.Qty;
                            potralItemPackRuleDtlInf.LevelQty = dtl.LevelQty;
                            potralItemPackRuleDtlInf.Description = dtl.Description;
                            potralItemPackRuleDtlInf.IsPackage = dtl.IsPackage;
                            potralItemPackRuleDtlInf.IsOutStockLabel = dtl.IsOutStockLabel;
                            potralItemPackRuleDtlInf.IsInStockLabel = dtl.IsInStockLabel;
                            potralItemPackRuleDtlInf.Length = dtl.Length;
                            potralItemPackRuleDtlInf.Width = dtl.Width;
                            potralItemPackRuleDtlInf.Height = dtl.Height;
                            potralItemPackRuleDtlInf.Volume = dtl.Volume;
                            potralItemPackRuleDtlInf.Weight = dtl.Weight;
                            potralItemPackRuleDtlInf.IsPrint = dtl.IsPrint;
                            potralItemPackRuleDtlInf.IsMinPacking = dtl.IsMinPacking;
                            potralItemPackRuleDtlInf.IsSequence = dtl.IsSequence;
                            potralItemPackRuleDtlInf.NumberRuleId = dtl.NumberRuleId;
                            potralItemPackRuleDtlInf.NumberRuleCode = dtl.NumberRuleCode;
                            potralItemPackRuleDtlInf.PrintTemplateId = dtl.PrintTemplateId;
                            potralItemPackRuleDtlInf.PrintTemplateName = dtl.PrintTemplateName;
                            potralItemPackRuleDtlInf.PackageUnitId = dtl.PackageUnitId;
                            potralItemPackRuleDtlInf.PackageUnitCode = dtl.PackageUnitCode;
                            potralItemPackRuleDtlInf.PackageUnitName = dtl.PackageUnitName;
                            potralItemPackRuleDtlInf.IsMasterUnit = dtl.IsMasterUnit;

                            RepositoryFactory.Save(potralItemPackRuleDtlInf);
                        }
                    }
                    scope.Complete();
                    }
                    // This is counted only when the using block exits without an exception, so
                    // FailCount below is the number of rules that threw.
                    result.SuccessCount++;
                }
                catch (Exception ex)
                {
                    // Only the exception message is recorded, with no identifying key, so a failed
                    // rule can be found only from the message text.
                    ErpErrorData item = new ErpErrorData
                    {
                        ErrMsg = ex.Message
                    };
                    result.ErpErrorDatas.Add(item);
                }
            }
            // For example, 10 rules with 8 saved give a FailCount of 2.
            result.FailCount = result.DataCount - result.SuccessCount;
            result.EndTime = maxInfo.UpdateDate;
            // The timestamp advances only when every rule saved. If one of three rules fails, the
            // next call queries from the old date and receives all three again.
            if (result.ErpErrorDatas.Count <= 0)
            {
                GetService<InterfaceTimestampController>().UpdateInterfaceTimestamp(Code, TableName, result.EndTime);
            }
            return result;
        }

        #region 下载包装规则信息到业务表
        /// <summary>
        /// 门户物料包装规则业务主方法
        /// </summary> 
        public virtual string DownloadItemPackRuleInfToBusiness(bool isManual = false)
        {
            var downloadBusBaseController = GetService<DownloadBusBaseController>();

            //获取门户包装规则数据
            var eagerLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            // The detail list is loaded with each row so the code-collection loop and
            // SaveItemPackRule can read DetailList without loading it again per row.
            eagerLoadOptions.LoadWith(PotralItemPackRuleInf.DetailListProperty);//1、包装规则明细二

            // Only Free and Reprocess rows are picked, so rows already marked Success or Error are
            // skipped. Ordering by LastUpdateDate applies older changes before newer ones. Only
            // the page given by PagingInfo(1, 1000) is read on each call.
            var datas = this.Query<PotralItemPackRuleInf>().Where(p => p.State == ProcessState.Free || p.State == ProcessState.Reprocess)
                .OrderBy(p => p.LastUpdateDate).ToList(new PagingInfo(1, 1000), eagerLoadOptions);

            return SaveItemPackeRuleAndUpdateStates(datas.ToList());
        }

        private string SaveItemPackeRuleAndUpdateStates(List<PotralItemPackRuleInf> datas)
        {
            DownloadBusBaseController downloadBusBaseController = GetService<DownloadBusBaseController>();
            var startTime = DateTime.Now;
            int successCount = 0;
            int failCount = 0;

            PackageController packageController = GetService<PackageController>();
            var itemController = GetService<ItemController>();

            #region 1、包装规则
            // Existing business rules are fetched by rule code and keyed by item code plus rule
            // code, which is the same key SaveItemPackRule builds. A duplicate key makes
            // ToDictionary throw before any row is processed.
            var portalItemPackRules = packageController.GetItemPackageRules(datas.Select(p => p.Code).Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());
            var itemPackageRuleDic = portalItemPackRules.ToDictionary(p => p.ItemCode + p.Code);
            var eagerLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            eagerLoadOptions.LoadWith(ItemPackageRuleDetail.ItemPackageRuleProperty);
            eagerLoadOptions.LoadWith(ItemPackageRule.ItemProperty);
            // The rule and its item are eager-loaded because the key is built from Item.Code, rule
            // Code and PackageUnitCode, which matches KeyStr in SaveItemPackRule.
            var ruleDtlDic = packageController.GetItemPackageRuleDetailById(portalItemPackRules.Select(p => p.Id).ToList(), eagerLoadOptions).ToDictionary(p => p.ItemPackageRule.Item.Code + p.ItemPackageRule.Code + p.PackageUnitCode);
            #endregion

            #region 1、其他
            // Rows with an empty item code are left out of the lookup; SaveItemPackRule rejects
            // such rows anyway.
            var itemsDic = itemController.GetItems(datas.Where(p => p.ItemCode.IsNotEmpty()).Select(p => p.ItemCode).Distinct().ToList(), null).ToDictionary(p => p.Code);
            var packageRuleDic = packageController.GetPackageRules(datas.Select(p => p.PackageRuleCode).Distinct().ToList(), null).ToDictionary(p => p.Code);

            List<string> packUnitNames = new List<string>();
            List<string> printTemplateNames = new List<string>();
            List<string> numberRuleCodes = new List<string>();
            // Unit codes, template names and number-rule codes from all details are gathered so
            // each lookup below runs as one query instead of one per detail.
            foreach (PotralItemPackRuleInf data in datas)
            {
                packUnitNames.AddRange(data.DetailList.Where(d => d.PackageUnitCode.IsNotEmpty()).Select(d => d.PackageUnitCode).ToList());
                printTemplateNames.AddRange(data.DetailList.Where(d => d.PrintTemplateName.IsNotEmpty()).Select(d => d.PrintTemplateName).ToList());
                numberRuleCodes.AddRange(data.DetailList.Where(d => d.NumberRuleCode.IsNotEmpty()).Select(d => d.NumberRuleCode).ToList());
            }
            // 2、获取单位
            List<string> packUnitCodes = packUnitNames.Distinct().ToList();
            var packUnitDic = this.Query<PackingUnit>().Where(p => packUnitCodes.Contains(p.Code)).ToList().ToDictionary(p => p.Code);
            // 3、获取标签模版
            List<string> printTemplateNameList = printTemplateNames.Distinct().ToList();
            // Print templates are matched on FileName against the detail's PrintTemplateName.
            var printTemplateDic = this.Query<PrintTemplate>().Where(p => printTemplateNameList.Contains(p.FileName)).ToList().ToDictionary(p => p.FileName);
            //  获取编码规则
            List<string> numberRuleCodeList = numberRuleCodes.Distinct().ToList();
            var numberRuleDic = this.Query<NumberRule>().Where(p => numberRuleCodeList.Contains(p.Code)).ToList().ToDictionary(p => p.Code);
            #endregion

            //逐条保存数据
            foreach (var data in datas)
            {
                // The unit codes known before this row are recorded because SaveItemPackRule may
                // create and add new PackingUnit entries inside this row's transaction.
                var unitCodesBefore = new HashSet<string>(packUnitDic.Keys);
                try
                {
                    // One transaction covers the business save and the Success state update, so
                    // the state is committed only together with the data.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                        SaveItemPackRule(
                            data,
                            itemPackageRuleDic,
                            ruleDtlDic,
                            itemsDic,
                            packageRuleDic,
                            packUnitDic,
                            printTemplateDic,
                            numberRuleDic);
                        downloadBusBaseController.UpdateCuxDataState(data, ProcessState.Success);
                        scope.Complete();
                    }
                    successCount++;
                }
                catch (Exception ex)
                {
                    // On failure, units added for this row are removed from the dictionary because
                    // their save was not completed. For example, if a row creates unit BOX and
                    // then throws, BOX is removed, and a later row needing BOX creates it again
                    // instead of using an Id that was never committed.
                    foreach (var unitCode in packUnitDic.Keys.Where(k => !unitCodesBefore.Contains(k)).ToList())
                    {
                        packUnitDic.Remove(unitCode);
                    }
                    // The Error state is written outside the failed transaction. Because only Free
                    // and Reprocess rows are queried, this row is not picked up again unless its
                    // state is changed back.
                    downloadBusBaseController.UpdateCuxDataState(data, ProcessState.Error);
                    failCount++;
                    var endTime = DateTime.Now;
                    // A separate error log entry is written per failed row, with counts of one
                    // total, zero success and one failure, and the row Id as reference.
                    downloadBusBaseController.SaveDownloadERPLog(JobType.ITEM_PACK_RULE_PORTAL, 1, 0, 1, JobDirection.DownloadFromERP,
                        JobMode.Schedule, ProcessState.Error, startTime, endTime, OperationType.Create, ex.Message, data.Id.ToString(), null, null);
                }
            }
            var endTime1 = DateTime.Now;
            // The summary log uses state Success even when some rows failed; the failures show
            // only in the counts and in the per-row error entries.
            downloadBusBaseController.SaveDownloadERPLog(JobType.ITEM_PACK_RULE_PORTAL, datas.Count(), successCount, failCount, JobDirection.DownloadFromERP,
                     JobMode.Schedule, ProcessState.Success, startTime, endTime1, OperationType.Create, null, null, null, null);

            return "业务表更新完成，成功[{0}]条，失败[{1}]条。".L10nFormat(successCount, failCount);
        }

        /// <summary>
        /// 保存包装规则数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="itemPackageRuleDic"></param>
        /// <param name="ruleDtlDic"></param>
        /// <param name="itemsDic"></param>
        /// <param name="packageRuleDic"></param>
        /// <param name="packUnitDic"></param>
        /// <param name="printTemplateDic"></param>
        /// <param name="numberRuleDic"></param>
        /// <exception cref="ValidationException"></exception>
        private void SaveItemPackRule(
            PotralItemPackRuleInf data,
            Dictionary<string, ItemPackageRule> itemPackageRuleDic,
            Dictionary<string, ItemPackageRuleDetail> ruleDtlDic,
            Dictionary<string, Item> itemsDic,
            Dictionary<string, PackageRule> packageRuleDic,
            Dictionary<string, PackingUnit> packUnitDic,
            Dictionary<string, PrintTemplate> printTemplateDic,
            Dictionary<string, NumberRule> numberRuleDic)
        {
            // A missing rule code or item code throws, which rolls back the row and marks it
            // Error.
            if (data.Code.IsNullOrEmpty())
            {
                throw new ValidationException("物料包装规则编码为空".L10nFormat());
            }
            if (data.ItemCode.IsNullOrEmpty())
            {
                throw new ValidationException("物料编码为空".L10nFormat());
            }

            string itemRuleKey = data.ItemCode + data.Code;
            var controller = GetService<DownloadBusBaseController>();
            // Deletion is handled before the item and package-rule checks, so a delete succeeds
            // even when the item or package rule no longer exists. A delete for a rule that is not
            // found returns without change, and the caller counts it as a success.
            if (itemPackageRuleDic.ContainsKey(itemRuleKey))
            {
                if (data.IsDelete)
                {
                    //删除包装规则
                    controller.DeleteEntity(itemPackageRuleDic, itemRuleKey, itemPackageRuleDic[itemRuleKey]);
                    return;
                }
            }else
            {
                if (data.IsDelete)
                {
                    return;
                }
            }

            //数据校验
            if (itemsDic.ContainsKey(data.ItemCode) == false)
            {
                throw new ValidationException("物料编码【{0}】不存在".L10nFormat(data.ItemCode));
            }
            if (packageRuleDic.ContainsKey(data.PackageRuleCode) == false)
            {
                throw new ValidationException("包装规则【{0}】不存在".L10nFormat(data.PackageRuleCode));
            }

            // A new rule is added to the shared dictionary right away, so a later row in the same
            // batch with the same item and code updates this entity instead of creating a second
            // one. Code is set only on creation, because the key already fixes it.
            if (!itemPackageRuleDic.TryGetValue(itemRuleKey, out ItemPackageRule packRule))
            {
                packRule = new ItemPackageRule();
                packRule.GenerateId();
                itemPackageRuleDic.Add(itemRuleKey, packRule);
                packRule.Code = data.Code;
            }
            packRule.Name = data.Name;
            packRule.Description = data.Description;
            packRule.IsDefault = data.IsDefault;
            packRule.PackageRuleId = packageRuleDic[data.PackageRuleCode].Id;
            packRule.ItemId = itemsDic[data.ItemCode].Id;

            if (data.DetailList != null && data.DetailList.Count > 0)
            {
                // Details are applied in Index order.
                foreach (var detail in data.DetailList.OrderBy(f => f.Index))
                {
                    // Every detail needs a unit code, because the unit is part of the detail key
                    // and its Id is required further down.
                    if (detail.PackageUnitCode.IsNullOrEmpty())
                    {
                        throw new ValidationException("门户物料包装规则明细中间表【{0}】物料【{1}】包装规则【{2}】单位不能为空".L10nFormat(detail.Id, data.ItemCode, data.Code));
                    }
                    NumberRule numberRule = null;
                    // Number rule and print template are optional. A code or name not found in the
                    // lookups is not an error; it simply leaves NumberRuleId or PrintTemplateId
                    // null.
                    if (detail.NumberRuleCode.IsNotEmpty())
                    {
                        numberRuleDic.TryGetValue(detail.NumberRuleCode, out numberRule);
                    }
                    PrintTemplate printTemplate = null;
                    if (detail.PrintTemplateName.IsNotEmpty())
                    {
                        printTemplateDic.TryGetValue(detail.PrintTemplateName, out printTemplate);
                    }
                    // A detail is matched by item, rule and unit code. If two interface details in
                    // one rule share a unit, both map to the same entity, and the one with the
                    // higher Index wins because details are applied in Index order.
                    string KeyStr = data.ItemCode + data.Code + detail.PackageUnitCode;
                    if (!ruleDtlDic.TryGetValue(KeyStr, out ItemPackageRuleDetail packageRuleDet))
                    {
                        packageRuleDet = new ItemPackageRuleDetail();
                        ruleDtlDic.Add(KeyStr, packageRuleDet);
                    }
                    // ErpKey was stored from the remote detail Id. A key that does not parse as a
                    // number throws here, and the row is marked Error.
                    packageRuleDet.SourceId = double.Parse(detail.ErpKey);
                    packageRuleDet.SetIndex(detail.Index);
                    packageRuleDet.Qty = detail.Qty;
                    packageRuleDet.LevelQty = detail.LevelQty;
                    packageRuleDet.Description = detail.Description;
                    packageRuleDet.IsPackage = detail.IsPackage;
                    packageRuleDet.IsOutStockLabel = detail.IsOutStockLabel;
                    packageRuleDet.IsInStockLabel = detail.IsInStockLabel;
                    packageRuleDet.Length = detail.Length;
                    packageRuleDet.Width = detail.Width;
                    packageRuleDet.Height = detail.Height;
                    packageRuleDet.Volume = detail.Volume;
                    packageRuleDet.Weight = detail.Weight;
                    packageRuleDet.IsPrint = detail.IsPrint;
                    packageRuleDet.IsMinPacking = detail.IsMinPacking;
                    packageRuleDet.IsSequence = detail.IsSequence;
                    packageRuleDet.NumberRuleId = numberRule?.Id;
                    packageRuleDet.PrintTemplateId = printTemplate?.Id;
                    packageRuleDet.IsMasterUnit = detail.IsMasterUnit;

                    //保存新包装单位
                    if (!packUnitDic.ContainsKey(detail.PackageUnitCode) && detail.PackageUnitCode.IsNotEmpty())
                    {
                        var unit = new PackingUnit
                        {
                            Code = detail.PackageUnitCode,
                            Name = detail.PackageUnitName
                        };
                        unit.GenerateId();
                        RepositoryFactory.Save(unit);
                        packUnitDic.Add(unit.Code, unit);
                    }
                    // The lookup always succeeds here, because the unit either existed or was
                    // added just above.
                    packageRuleDet.PackageUnitId = packUnitDic[detail.PackageUnitCode].Id;
                    //更新或新增门户物料包装规则明细
                    packRule.ItemPackageRuleDetailList.Add(packageRuleDet);
                }
            }

            RepositoryFactory.Save(packRule);
        }
        #endregion
    }
}
