/*
 * Imports production-efficiency percentages for combinations of item, process tech and resource.
 * Each row either creates a ProductEfficient record or updates the Efficient value of an existing
 * one. The ValidItem, ValidProcessTech and ValidResource validators registered by
 * CreaetColumnValid look up each code once and cache the full Item, ProcessTech and WipResource
 * objects. ProcessBusinessDataHandle relies on those caches, both in ValidLogical and when turning
 * codes into ids, so validation must already have seen a row's codes. Each row passes ValidLogical
 * and is then saved in its own autonomous transaction, with problems appended to its message
 * column.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

#endregion

namespace CYVIVO.APS.ProcessTechs.ImportProductEff
{
    [Service(FallbackType = typeof(ImportProductEffHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportProductEffHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 物料快码<CODE,VALUE>
        /// </summary>
        private Dictionary<string, Item> itemDic = new Dictionary<string, Item>();

        /// <summary>
        /// 制程编码<CODE,ID>
        /// </summary>
        private Dictionary<string, ProcessTech> processTechDic = new Dictionary<string, ProcessTech>();

        /// <summary>
        /// 资源编码<CODE,ID>
        /// </summary>
        private Dictionary<string, WipResource> resourceDic = new Dictionary<string, WipResource>();

        /// <summary>
        /// Order matters. ColIndex and the validators' fixed ItemArray positions (1 item name, 2
        /// process code, 3 process name, 5 resource name) both assume this exact sequence.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>
            {"物料编码", "物料名称", "制程编码", "制程名称", "资源编号", "资源名称", "效率（%）"};

        /// <summary>
        /// 验证Column
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建时验证才有效
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Process code and efficiency are the required columns. Efficiency text must also pass
            // BaseTypeValid.ValidPositiveFloat.
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                {
                    "物料编码",
                    new ValidColumn(ImportDataType.String, false, ValidItem)
                },
                {"物料名称", new ValidColumn(ImportDataType.String, false, 80)},
                {
                    "制程编码",
                    new ValidColumn(ImportDataType.String, true, ValidProcessTech)
                },
                {"制程名称", new ValidColumn(ImportDataType.String, false, 80)},
                {
                    "资源编号",
                    new ValidColumn(ImportDataType.String, false, ValidResource)
                },
                {"资源名称", new ValidColumn(ImportDataType.String, false, 80)},
                {
                    "效率（%）",
                    new ValidColumn(ImportDataType.String, true, BaseTypeValid.ValidPositiveFloat)
                }
            };
            return this;
        }

        /// <summary>
        /// 销毁时在手动清理
        /// </summary>
        public void Dispose()
        {
            // Clears and drops the caches. The validators recreate a null cache on their next
            // call, but ValidLogical and the Get methods index the caches directly.
            if (itemDic != null) {
                itemDic.Clear();
                itemDic = null;
            }
            if (processTechDic != null) {
                processTechDic.Clear();
                processTechDic = null;
            }
            if (resourceDic != null) {
                resourceDic.Clear();
                resourceDic = null;
            }
        }

        /// <summary>
        /// 处理业务数据
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // ValidLogical runs before and outside the transaction. A row it rejects already
            // carries its messages and is skipped without opening a scope.
            foreach (DataRow dr in drs) {
                if (!ValidLogical(dr)) continue;
                using (var ts = DbAccesserFactory.AutonomousTransactionScope(
                    ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified)) {
                    try {
                        var itemCode = dr.Field<string>(ColIndex("物料编码"));
                        var processTechCode = dr.Field<string>(ColIndex("制程编码"));
                        var resourceCode = dr.Field<string>(ColIndex("资源编号"));
                        var efficient = dr.Field<string>(ColIndex("效率（%）"));

                        // Ids come from the cached objects. An uncached item or resource code
                        // gives null, and an uncached process code gives 0.
                        var itemId = GetItemId(itemCode);
                        var processTechId = GetProcessTechId(processTechCode);
                        var resourceId = GetResourceId(resourceCode);

                        // An existing record is matched on item, process and resource ids
                        // together.
                        var productEfficient = AppRuntime.Service.Resolve<ProductEfficientController>()
                            .GetProductEfficient(itemId, processTechId, resourceId);

                        // The update path changes only Efficient, and an identical value marks the
                        // row as a duplicate. decimal.Parse throws on text it cannot read, and the
                        // catch turns that into a row message.
                        if (productEfficient != null) {//修改
                            if (productEfficient.Efficient == decimal.Parse(efficient)) {
                                dr[ImportDataHandle.MessageColumnName] = "已存在相同的记录！".L10N();
                                continue;
                            }
                            productEfficient.Efficient = Convert.ToDecimal(efficient);
                            RepositoryFactory.Save(productEfficient);
                        } else {
                            var productEfficientNew = new ProductEfficient();
                            // itemId is nullable, and a null id also passes != 0, so it is
                            // assigned as null. Only an id of exactly 0 is skipped. The same holds
                            // for resourceId below.
                            if (itemId != 0) {
                                productEfficientNew.ItemId = itemId;
                            }
                            productEfficientNew.ProcessTechId = processTechId;
                            if (resourceId != 0) {
                                productEfficientNew.WipResourceId = resourceId;
                            }
                            productEfficientNew.Efficient = Convert.ToDecimal(efficient);
                            RepositoryFactory.Save(productEfficientNew);
                        }
                    } catch (Exception exception) {
                        // Over a direct data connection the exception's own message is shown;
                        // otherwise the useful text is taken from the inner exception when there is one.
                        var mes = AppRuntime.Location.ConnectDataDirectly ? exception.Message : exception.InnerException?.Message ?? exception.Message;
                        // Adds the text after any message already in the column instead of
                        // overwriting it.
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, mes);
                        continue;
                    }
                    // Completing only after a successful save keeps each row's write separate from
                    // the others.
                    ts.Complete();
                }
            }
        }

        #region Get

        /// <summary>
        /// items
        /// </summary>
        /// <param name="key">Item编码</param>
        /// <returns></returns>
        private double? GetItemId(string key)
        {
            // Reads Id from the cached Item. A code never cached by ValidItem gives null.
            return itemDic.ContainsKey(key) ? itemDic[key].Id : default(double?);
        }

        /// <summary>
        /// 工艺信息
        /// </summary>
        /// <param name="key">制程编码</param>
        /// <returns></returns>
        private double GetProcessTechId(string key)
        {
            // Returns 0 for an uncached code, because the return type is not nullable.
            return processTechDic.ContainsKey(key) ? processTechDic[key].Id : 0;
        }

        /// <summary>
        /// 资源信息
        /// </summary>
        /// <param name="key">资源编号</param>
        /// <returns></returns>
        private double? GetResourceId(string key)
        {
            return resourceDic.ContainsKey(key) ? resourceDic[key].Id : default(double?);
        }

        #endregion
        #region 验证

        /// <summary>
        /// 验证资源编号
        /// </summary>
        /// <param name="obj">资源编码</param>
        /// <param name="messageTip">返回验证结果:TRUE合格,FALSE不合格返回相关信息</param>
        /// <param name="dr">包含obj数据的行数据</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidResource(object obj, out string messageTip, DataRow dr)
        {
            // Each code is looked up in the system at most once while it stays cached. A found
            // resource is cached by code. A missing one fails with a "not in the system" message
            // and is not cached, so it is queried again on every row that uses it.
            var resourceCode = obj.ToString();
            var validResourceState = true;
            messageTip = string.Empty;

            if (resourceDic == null) {
                resourceDic = new Dictionary<string, WipResource>();
            }

            WipResource res = null;
            if (!resourceDic.ContainsKey(resourceCode)) {
                res = AppRuntime.Service.Resolve<WipResourceController>()
                    .GetScheResourceByResCode(resourceCode);
                if (res != null) {
                    resourceDic.Add(resourceCode, res);
                }
                else {
                    messageTip = "不存在于系统".L10N();
                    validResourceState = false;
                }
            }

            // Whether cached earlier or just found, the resource's name must equal the sheet's
            // resource name unless that cell is blank.
            if (validResourceState) {
                res = resourceDic[resourceCode];
                if (Convert.ToString(dr.ItemArray[5]) != string.Empty) {
                    if (res.Name != Convert.ToString(dr.ItemArray[5])) {
                        messageTip = "和资源名称要对应".L10N();
                        validResourceState = false;
                    }
                }
            }

            return validResourceState;
        }

        /// <summary>
        /// 验证制程编码
        /// </summary>
        /// <param name="obj">制程编码</param>
        /// <param name="messageTip">返回验证结果:TRUE合格,FALSE不合格返回相关信息</param>
        /// <param name="dr">包含obj数据的行数据</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidProcessTech(object obj, out string messageTip, DataRow dr)
        {
            var processTechCode = obj.ToString();
            var validProcessTechState = true;
            messageTip = string.Empty;
            ProcessTech processTech = null;
            if (processTechDic == null) {
                processTechDic = new Dictionary<string, ProcessTech>();
            }
            // Only process techs that exist and are not Injection-type get cached. An
            // Injection-type one returns failure at once, before the cache and the name check.
            if (!processTechDic.ContainsKey(processTechCode)) {
                processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>()
                    .GetProcessTechByproCode(processTechCode);
                if (processTech == null) {
                    messageTip = "系统中没有编码为[{0}]的制程工艺".L10nFormat(processTechCode);
                    validProcessTechState = false;
                }
                else {
                    if (processTech.AlgorithmMarking == AlgorithmMarking.Injection) {
                        messageTip = "[{0}]的算法类型不允许为注塑".L10nFormat(processTechCode);
                        validProcessTechState = false;
                        return validProcessTechState;
                    }
                    processTechDic.Add(processTechCode, processTech);
                }
            }

            // A non-blank process name cell must equal the cached process tech's name.
            if (validProcessTechState) {
                processTech = processTechDic[processTechCode];
                if (Convert.ToString(dr.ItemArray[3]) != string.Empty) {
                    if (processTech.Name != Convert.ToString(dr.ItemArray[3])) {
                        messageTip = ("和制程名称不对应".L10N());
                        validProcessTechState = false;
                    }
                }
            }
            return validProcessTechState;
        }

        /// <summary>
        /// 验证物料编码
        /// </summary>
        /// <param name="obj">物料编码</param>
        /// <param name="messageTip">返回验证结果:TRUE合格,FALSE不合格返回相关信息</param>
        /// <param name="dr">包含obj数据的行数据</param>
        /// <returns>true: 验证合格</returns>
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            var itemCode = obj.ToString();
            var validItemState = true;
            messageTip = string.Empty;
            if (itemDic == null) {
                itemDic = new Dictionary<string, Item>();
            }

            Item item = null;
            // Uses the same cache-once pattern as ValidResource: found items are cached, and
            // unknown codes fail without being cached.
            if (!itemDic.ContainsKey(itemCode)) {
                item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(itemCode);
                if (item != null) {
                    itemDic.Add(itemCode, item);
                }
                else {
                    messageTip = "不存在于系统".L10N();
                    validItemState = false;
                }
            }
            if (validItemState) {
                item = itemDic[itemCode];
                if (Convert.ToString(dr.ItemArray[1]) != string.Empty) {
                    if (item.Name != Convert.ToString(dr.ItemArray[1])) {
                        messageTip = "和物料名称要对应".L10N();
                        validItemState = false;
                    }
                }
            }

            // A code that failed lookup returns here with its failure.
            if (item == null) return validItemState;
            // The item's process techs whose algorithm marking is not Injection limit the row's
            // process code. The process-code cell must contain one of their codes as a substring.
            // An item with none of them is not restricted, and the first match stops the loop with
            // success.
            var processTechs = AppRuntime.Service.Resolve<ProcessTechController>().GetProcessTechLists(item.Id);
            var processTechList = processTechs.Where(p => p.AlgorithmMarking != AlgorithmMarking.Injection).ToList();
            if (processTechList.Count == 0) return validItemState;
            foreach (var processTech in processTechList) {
                if (Convert.ToString(dr.ItemArray[2]).Contains(processTech.Code)) {
                    validItemState = true;
                    break;
                }
                messageTip = "不能绑定无关的制程".L10N();
                validItemState = false;
            }
            return validItemState;
        }

        #endregion

        /// <summary>
        /// Runs cross-field checks on the cached objects. The process tech must be a scheduling
        /// one, and if a resource code is given, that resource must be enabled and share the
        /// process tech's type. Each failing check appends its message, so a row can collect
        /// several. The result is true only if no check set a message. The dictionary indexers need
        /// ValidProcessTech and ValidResource to have cached these codes, or they throw
        /// KeyNotFoundException outside the row's try block.
        /// </summary>
        private bool ValidLogical(DataRow dr)
        {
            var processCode = dr.Field<string>(ColIndex("制程编码"));
            var resourceCode = dr.Field<string>(ColIndex("资源编号"));
            var message = string.Empty;
            var processTech = processTechDic[processCode];
            if (!processTech.IsScheduling) {
                message = "制程类型不正确;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, message);
            }

            // Only an empty string skips the resource checks.
            if (resourceCode != "") {
                var wipResource = resourceDic[resourceCode];
                if (wipResource.ResourceState != ResourceState.Enable) {
                    message = "[{0}]生产资源未启用;".L10nFormat(resourceCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, message);
                }
                if (processTechDic.ContainsKey(processCode) && processTechDic[processCode].ProcessTechTypeId != wipResource.ProcessTechTypeId) {
                    message = "制程与资源不属于同一个制程类型;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, message);
                }
            }
            return message.IsNullOrEmpty();
        }

        #region private

        /// <summary>
        /// 追加错误信息该方法只针对带有此属性的行有效
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // A DBNull cell converts to an empty string, so the first message starts the text and
            // later ones follow it. For example, an existing "A;" plus "B;" gives "A;B;".
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }


        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for a name not in ColumnNameList, and the Field call that uses it
            // then throws.
            return ColumnNameList.IndexOf(columnName);
        }
        #endregion
    }
}
