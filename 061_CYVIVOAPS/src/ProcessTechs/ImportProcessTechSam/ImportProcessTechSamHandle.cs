/*
 * Imports per-process time quotas in seconds (SAM) from a sheet. Each row either creates a
 * ProcessTechSam record or updates the priority and SAM of an existing one. CreaetColumnValid must
 * run first to register the per-column validators. Those validators pass the code dictionaries by
 * reference to ValidProcessTechSamDataHelper, and ProcessBusinessDataHandle later reads the same
 * dictionaries to turn a row's codes into ids. Each row is written in its own autonomous
 * transaction, and a rejection or exception goes into the row's message column rather than
 * stopping the batch. As a singleton, the dictionaries carry over between calls until Dispose
 * clears them.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Log;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

#endregion

namespace CYVIVO.APS.ProcessTechs.ImportProcessTechSam
{
    [Service(FallbackType = typeof(ImportProcessTechSamHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportProcessTechSamHandle : IDisposable, IBusinessImport
    {
        #region Members

        /// <summary>
        /// 物料快码<CODE,ID>
        /// </summary>
        private Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// 制程编码<CODE,ID>
        /// </summary>
        private Dictionary<string, double> processTechCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// 资源编码<CODE,ID>
        /// </summary>
        private Dictionary<string, double> resourceCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// 资源类型编码名称Dictionary
        /// </summary>
        private Dictionary<string, string> resourceTypeCodeNameDic;

        /// <summary>
        /// 工艺参数分类编码名称Dictionary
        /// </summary>
        private Dictionary<string, string> techParamCategoryCodeNameDic;

        #endregion

        #region Properties

        /// <summary>
        /// 导入的Column的名称集合
        /// </summary>
        /// <value>The column name list.</value>
        public List<string> ColumnNameList { get; set; } = new List<string>
        {
            "物料编码", "物料名称", "工艺参数分类", "制程编码", "制程名称", "资源编码", "资源名称", "资源类型编码", "优先级", "固定时长", "工艺定额（秒）"
        };

        /// <summary>
        /// 验证Column
        /// </summary>
        /// <value>The column valid list.</value>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        #endregion

        /// <summary>
        /// 创建时验证才有效
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // The name columns are read at fixed ItemArray positions: 1 for item, 4 for process
            // and 6 for resource, so reordering ColumnNameList breaks those checks. Priority and
            // SAM are required.
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                {
                    "物料编码",
                    new ValidColumn(ImportDataType.String, false, ValidItem)
                },
                {
                    "物料名称",
                    new ValidColumn(ImportDataType.String, false, 80)
                },
                {
                    "工艺参数分类",
                    new ValidColumn(ImportDataType.String, false, ValidTechParamCategory)
                },
                {
                    "制程编码",
                    new ValidColumn(ImportDataType.String, true, ValidProcessTech)
                },
                {
                    "制程名称",
                    new ValidColumn(ImportDataType.String, false, 80)
                },
                {
                    "资源编码",
                    new ValidColumn(ImportDataType.String, false, ValidResource)
                },
                {
                    "资源名称",
                    new ValidColumn(ImportDataType.String, false, 80)
                },
                {
                    "资源类型编码",
                    new ValidColumn(ImportDataType.String, false, ValidResourceType)
                },
                {
                    "优先级",
                    new ValidColumn(ImportDataType.Number, true, ValidPriority)
                },
                {
                    "固定时长",
                    new ValidColumn(ImportDataType.String, false, true)
                },
                {
                    "工艺定额（秒）",
                    new ValidColumn(ImportDataType.Decimal, true, ValidSam)
                }
            };
            // Returns the handler itself so that setting up validators can be chained with the
            // next call on it.
            return this;
        }

        /// <summary>
        /// 销毁时在手动清理
        /// </summary>
        public void Dispose()
        {
            // Each dictionary is emptied and then dropped. The Get methods read these fields
            // without a null check, so they expect the dictionaries to still be present.
            if (itemCodeDic != null) {
                itemCodeDic.Clear();
                itemCodeDic = null;
            }
            if (processTechCodeDic != null) {
                processTechCodeDic.Clear();
                processTechCodeDic = null;
            }
            if (resourceCodeDic != null) {
                resourceCodeDic.Clear();
                resourceCodeDic = null;
            }
        }

        /// <summary>
        /// 处理业务数据
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows are handled one at a time, each in its own autonomous transaction scope, so a
            // failing row does not undo rows already saved. Every rejection uses continue inside
            // the using block, which leaves the scope without Complete being called.
            foreach (var dr in drs) {
                using (var ts = DbAccesserFactory.AutonomousTransactionScope(
                    ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified)) {
                    try {
                        #region 准备数据

                        // Values are read by position through ColIndex, so the DataRow's column
                        // order must match ColumnNameList exactly.
                        var itemCode = dr.Field<string>(ColIndex("物料编码"));
                        var itemName = dr.Field<string>(ColIndex("物料名称"));
                        var techParamCategory = dr.Field<string>(ColIndex("工艺参数分类"));
                        var processTechCode = dr.Field<string>(ColIndex("制程编码"));
                        var processTechName = dr.Field<string>(ColIndex("制程名称"));
                        var resourceCode = dr.Field<string>(ColIndex("资源编码"));
                        var resourceName = dr.Field<string>(ColIndex("资源名称"));
                        var resourceType = dr.Field<string>(ColIndex("资源类型编码"));

                        //给SAM设置优先级
                        var priority = dr.Field<string>(ColIndex("优先级"));
                        //固定时长是否按SAM执行
                        var excuteWithSam = dr.Field<string>(ColIndex("固定时长"));
                        var sam = dr.Field<string>(ColIndex("工艺定额（秒）"));

                        // Codes become ids through the dictionaries built during validation. An
                        // unknown item or resource code gives null, while an unknown process code
                        // gives 0.
                        var itemId = GetItemCode(itemCode);
                        var processTechId = GetProcessTechCode(processTechCode);
                        var resourceId = GetResourceCode(resourceCode);

                        #endregion

                        // A row may name a specific resource or a resource type, but not both.
                        // With both cells filled, the row is rejected with a message and nothing
                        // is saved.
                        if (!resourceCode.IsNullOrEmpty() && !resourceType.IsNullOrEmpty()) {
                            dr[ImportDataHandle.MessageColumnName] = "资源编码和资源类型编码至少有一项为空！".L10N();
                            continue;
                        }

                        // Looks for an existing record by the full key of item, process, resource,
                        // resource type and parameter category. A null result means the row is
                        // new.
                        var processTechSam = AppRuntime.Service.Resolve<ProcessTechSamController>()
                            .GetUniqueProcessTechSam(itemId, processTechId, resourceId, resourceType, techParamCategory);

                        // On the update path only Priority and Sam change; item, resource,
                        // category and the fixed-duration flag of the existing record are left as
                        // they are. If both values already match, the row is marked as a
                        // duplicate. int.Parse and decimal.Parse throw on an empty or malformed
                        // cell, and the catch below handles that.
                        if (processTechSam != null) {//修改

                            //如果修改数据和当前数据库数据无差异则不进行操作
                            if (processTechSam.Priority == int.Parse(priority) &&
                                processTechSam.Sam == decimal.Parse(sam)) {
                                dr[ImportDataHandle.MessageColumnName] = "已存在相同的记录！".L10N();
                                continue;
                            }

                            InitPriority(processTechSam, priority);
                            InitSam(processTechSam, sam);
                            RepositoryFactory.Save(processTechSam);
                        }
                        else {
                            // On the create path, item and resource are set only when their codes
                            // resolved to an id.
                            var processTechSamNew = new ProcessTechSam();
                            if (itemId != null) {
                                processTechSamNew.ItemId = itemId;
                                processTechSamNew.Item.Name = itemName;
                            }

                            // The check that process and resource types match runs only when a
                            // resource id is present. A row keyed by resource type alone skips it.
                            if (resourceId != null) {
                                processTechSamNew.WipResourceId = resourceId;
                                processTechSamNew.WipResource.Name = resourceName;

                                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>()
                                    .GetProcessTechByproCode(processTechCode);
                                var wipResource = AppRuntime.Service.Resolve<WipResourceController>()
                                    .GetScheResourceByResCode(resourceCode);
                                // Both objects are fetched by code. If the process tech's type id
                                // differs from the resource's type id, the row is rejected before
                                // anything is saved.
                                if (processTech.ProcessTechTypeId != wipResource.ProcessTechTypeId) {
                                    dr[ImportDataHandle.MessageColumnName] = "制程类型和资源类型不一致！".L10N();
                                    continue;
                                }
                            }

                            processTechSamNew.ProcessTechId = processTechId;
                            processTechSamNew.ProcessTech.Name = processTechName;
                            // FixDuration is true only when the cell holds exactly 是 (yes). Any
                            // other text, blank included, gives false.
                            processTechSamNew.FixDuration = excuteWithSam == "是";
                            processTechSamNew.TechParamCategory = techParamCategory;
                            processTechSamNew.ResourceType = resourceType;
                            InitPriority(processTechSamNew, priority);
                            InitSam(processTechSamNew, sam);
                            RepositoryFactory.Save(processTechSamNew);
                        }
                    } catch (Exception exception) {
                        // On a direct data connection the exception's own message is used;
                        // otherwise the inner exception's message is preferred when there is one.
                        var mes = AppRuntime.Location.ConnectDataDirectly
                            ? exception.Message
                            : (exception.InnerException?.Message ?? exception.Message);
                        // += appends to whatever text is already in the message column instead of
                        // replacing it. The continue skips Complete for this row.
                        dr[ImportDataHandle.MessageColumnName] += mes;
                        continue;
                    }
                    // Reached only after a save without an exception. Completing here commits this
                    // row's work on its own.
                    ts.Complete();
                }
            }
        }

        #region Private Methods

        /// <summary>
        ///     设置SAM
        /// </summary>
        /// <param name="proTechSam">The pro tech sam.</param>
        /// <param name="sam">SAM</param>
        private void InitSam(ProcessTechSam proTechSam, string sam)
        {
            // A blank SAM leaves the current value unchanged: on an existing record its stored
            // SAM, on a new one whatever ProcessTechSam starts with.
            if (!sam.IsNullOrEmpty())
                proTechSam.Sam = decimal.Parse(sam);
        }

        /// <summary>
        ///     初始化优先级
        /// </summary>
        /// <param name="proTechSam">The pro tech sam.</param>
        /// <param name="priority">The priority.</param>
        private void InitPriority(ProcessTechSam proTechSam, string priority)
        {
            // A blank priority defaults to 100, the top of the range ValidPriority accepts. For
            // example, "" gives 100 and "7" gives 7.
            if (priority.IsNullOrEmpty())
                proTechSam.Priority = 100;
            else
                proTechSam.Priority = int.Parse(priority);
        }
        #region Get

        /// <summary>
        ///     物料信息
        /// </summary>
        private double? GetItemCode(string key)
        {
            // Returns null for a code not in the dictionary, and the create path then leaves
            // ItemId unset.
            return itemCodeDic.ContainsKey(key) ? itemCodeDic[key] : default(double?);
        }

        /// <summary>
        ///     工艺信息
        /// </summary>
        private double GetProcessTechCode(string key)
        {
            // Returns 0 rather than null for an unknown code, because the return type here is not
            // nullable.
            return processTechCodeDic.ContainsKey(key) ? processTechCodeDic[key] : 0;
        }

        /// <summary>
        ///     资源信息
        /// </summary>
        private double? GetResourceCode(string key)
        {
            // Returns null for an unknown code, and the create path then leaves the resource and
            // the type-match check out.
            return resourceCodeDic.ContainsKey(key) ? resourceCodeDic[key] : default(double?);
        }

        #endregion
        #region 验证

        /// <summary>
        ///     验证工艺定额
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidSam(object obj, out string messageTip, DataRow dr)
        {
            // Fails when the text does not parse as a decimal or is below zero. For example, "-1"
            // and "abc" fail, while "0" and "12.5" pass.
            var sam = obj.ToString();
            var validSamState = true;
            messageTip = string.Empty;
            if (!decimal.TryParse(sam, out decimal s) || s < 0) {
                messageTip = "必须为正数".L10N();
                validSamState = false;
            }

            return validSamState;
        }

        /// <summary>
        ///     验证优先级
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidPriority(object obj, out string messageTip, DataRow dr)
        {
            var priority = obj.ToString();
            var validPriorityState = true;
            messageTip = string.Empty;
            if (!string.IsNullOrEmpty(priority)) {
                // Accepts 1 to 100 with no leading zero: the middle branch covers 1–99 and the
                // last branch covers 100. So "100" passes, but "0", "05" and "101" fail. An empty
                // value skips the check and passes.
                var reg = new Regex(@"^(1|([1-9]\d{0,1})|100)$");
                //判断是否整数且从1到100
                var reuslt = reg.IsMatch(priority);
                if (!reuslt) {
                    messageTip = ("只能为1-100的正整数".L10N());
                    validPriorityState = false;
                }
            }
            return validPriorityState;
        }

        /// <summary>
        ///     验证资源编号
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidResource(object obj, out string messageTip, DataRow dr)
        {
            // The helper checks the code first and gets resourceCodeDic by reference. Only if it
            // passes is the resource fetched again by code, so its name can be compared with the
            // sheet's resource name. A blank name cell skips the comparison.
            var resourceCode = obj.ToString();
            //验证资源本身
            var validResource = ValidProcessTechSamDataHelper.ValidResource(ref resourceCodeDic, resourceCode,
                out messageTip);

            if (validResource) {
                var res = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(resourceCode);
                if (Convert.ToString(dr.ItemArray[6]) != string.Empty) {
                    if (res.Name != Convert.ToString(dr.ItemArray[6])) {
                        messageTip = ("和资源名称要对应".L10N());
                        validResource = false;
                    }
                }
            }
            return validResource;
        }

        /// <summary>
        ///     验证制程编码
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidProcessTech(object obj, out string messageTip, DataRow dr)
        {
            // Same pattern as ValidResource: the helper validates the code and updates
            // processTechCodeDic by reference. A non-blank process name cell must then equal the
            // fetched process tech's name.
            var processTechCode = obj.ToString();
            //验证工艺本身
            var validProcessTechSuccess =
                ValidProcessTechSamDataHelper.ValidProcessTech(ref processTechCodeDic, processTechCode, out messageTip);

            if (validProcessTechSuccess) {
                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>()
                    .GetProcessTechByproCode(processTechCode);
                if (Convert.ToString(dr.ItemArray[4]) != string.Empty) {
                    if (processTech.Name != Convert.ToString(dr.ItemArray[4])) {
                        messageTip = ("和制程名称要对应".L10N());
                        validProcessTechSuccess = false;
                    }
                }
            }
            return validProcessTechSuccess;
        }

        /// <summary>
        ///     验证物料编码
        /// </summary>
        /// <param name="obj">物料编码</param>
        /// <param name="messageTip">返回验证结果:TRUE合格,FALSE不合格返回相关信息</param>
        /// <param name="dr">包含obj数据的行数据</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            // After the helper accepts the code, the item's name must match a non-blank name cell.
            // Then the row's process code is checked against the item's own process techs.
            var itemCode = obj.ToString();
            var validItemSuccess = ValidProcessTechSamDataHelper.ValidItem(ref itemCodeDic, itemCode, out messageTip);

            if (validItemSuccess) {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(itemCode);
                if (Convert.ToString(dr.ItemArray[1]) != string.Empty) {
                    if (item.Name != Convert.ToString(dr.ItemArray[1])) {
                        messageTip = ("和物料名称要对应".L10N());
                        validItemSuccess = false;
                    }
                }
                if (item == null) return validItemSuccess;
                // Only process techs whose algorithm marking is not Injection count. If the item
                // has none, the process code is not restricted.
                var processTechs = AppRuntime.Service.Resolve<ProcessTechController>().GetProcessTechLists(item.Id);
                var processTechList = processTechs.Where(p => p.AlgorithmMarking != AlgorithmMarking.Injection).ToList();
                if (processTechList.Count == 0) return validItemSuccess;
                // The loop sets failure for each entry that does not match and stops with success
                // at the first match. The row passes if any listed code matches.
                foreach (var processTech in processTechList) {
                    // Contains is a substring test on the cell text, not an equality test.
                    if (Convert.ToString(dr.ItemArray[3]).Contains(processTech.Code)) {
                        validItemSuccess = true;
                        break;
                    }
                    messageTip = "不能绑定无关的制程".L10N();
                    validItemSuccess = false;
                }
            }
            return validItemSuccess;
        }


        /// <summary>
        ///     验证工艺类型
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidResourceType(object obj, out string messageTip, DataRow dr)
        {
            // resourceTypeCodeNameDic starts null and is passed by reference, so any dictionary
            // the helper assigns is kept for later rows. On failure, the helper's message is
            // replaced by a fixed one.
            var resourceTypeCode = obj.ToString();
            var validResourceType = ValidProcessTechSamDataHelper.ValidResourceType(ref resourceTypeCodeNameDic,
                resourceTypeCode, out messageTip);
            if (!validResourceType) {
                messageTip = "输入的资源类型编码在资源类型快码中不存在".L10N();
            }
            return validResourceType;
        }

        /// <summary>
        ///     验证工艺参数分类
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="messageTip">The message tip.</param>
        /// <param name="dr">The dr.</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidTechParamCategory(object obj, out string messageTip, DataRow dr)
        {
            // Works like ValidResourceType: the category dictionary persists by reference, and a
            // failure gets a fixed message about the parameter category.
            var techParamCategory = obj.ToString();
            var validTechParamCategory = ValidProcessTechSamDataHelper.ValidTechParamCategory(
                ref techParamCategoryCodeNameDic, techParamCategory, out messageTip);
            if (!validTechParamCategory) {
                messageTip = "输入的工艺参数分类编码在工艺参数快码中不存在".L10N();
            }
            return validTechParamCategory;
        }

        #endregion
        /// <summary>
        ///     更具名称返回相应列的索引
        /// </summary>
        /// <param name="columnName">The column name.</param>
        /// <returns>列的索引</returns>
        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for a name not in ColumnNameList, and the Field call that uses it
            // then throws.
            return ColumnNameList.IndexOf(columnName);
        }

        #endregion
    }
}
