/*
 * Imports capacity utilization rates from table rows. `CreaetColumnValid` registers per-column
 * validators. The factory, resource group and process tech type validators look each name up
 * through `ValidCapacityUtilizationRateDataHelper` and cache the result in dictionaries keyed by
 * the cell text. `InitCapacityUtilizationRate` later reads only those caches, so validation must
 * run over the rows before `ProcessBusinessDataHandle`. Each row is saved in its own autonomous
 * transaction, and a failure is appended to that row's message column. `Dispose` clears the
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using CYVIVO.APS.AdvancePlan.CapacityUtilizationRates;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using CYVIVO.Data;

namespace CYVIVO.APS.AdvancePlan.CapacityUtilizationRates.ImportCapacityUtilizationRate
{
    /// <summary>
    /// 产能计算规则导入类
    /// </summary>
    [Service(FallbackType = typeof(ImportCapacityUtilizationRateHandle), ServiceLifeStyle = ServiceLifeStyle.OneTime)]
    public class ImportCapacityUtilizationRateHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Order matters: `ColIndex` turns a name into its position in this list, and rows are read
        /// by that index, so the list must follow the column order of the incoming rows.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            "工厂", "资源组", "制程类型", "利用率(%)", "良品率(%)", "稼动率(%)", "开始时间", "结束时间"
        };

        /// <summary>
        /// Each cache starts null and is created by the helper on the first validator call; the
        /// `Get` methods read these dictionaries without creating them.
        /// </summary>
        private Dictionary<string, double> factoryDic;
        private Dictionary<string, ResourceGroup> resourceGroupDic;
        private Dictionary<string, double> processTechTypeDic;

        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        public IBusinessImport CreaetColumnValid()
        {
            // The start and end time columns get no custom validator; their text is parsed only in
            // `InitCapacityUtilizationRate`.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                { "工厂", new ValidColumn(ImportDataType.String, false, ValidFactory, true) },
                { "资源组", new ValidColumn(ImportDataType.String, false, ValidResourceGroup, true) },
                { "制程类型", new ValidColumn(ImportDataType.ExistString, true, ValidProcessTechType, true) },
                { "利用率(%)", new ValidColumn(ImportDataType.Double, true, ValidUtilizationRate, true) },
                { "良品率(%)", new ValidColumn(ImportDataType.Double, true, ValidYieldRate, true) },
                { "稼动率(%)", new ValidColumn(ImportDataType.Double, true, ValidOperationRate, true) },
                { "开始时间", new ValidColumn(ImportDataType.String, true, true) },
                { "结束时间", new ValidColumn(ImportDataType.String, true, true) }
            };
            // Returns the same instance, so a caller can chain this call after creating the
            // handler.
            return this;
        }

        private bool ValidFactory(object obj, out string MessageTip, DataRow dr)
        {
            // The field is passed by `ref` so the dictionary the helper creates stays on this
            // instance for later lookups.
            return ValidCapacityUtilizationRateDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
        }

        private bool ValidResourceGroup(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityUtilizationRateDataHelper.ValidResourceGroup(ref resourceGroupDic, obj.ToString(), out MessageTip);
        }

        private bool ValidProcessTechType(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityUtilizationRateDataHelper.ValidProcessTechType(ref processTechTypeDic, obj.ToString(), out MessageTip);
        }

        private bool ValidUtilizationRate(object obj, out string MessageTip, DataRow dr)
        {
            string columnCheckRes = obj.ToString();
            bool result = true;
            MessageTip = string.Empty;

            // Non-numeric text and values at or below zero both fail, so "abc" and "0" are
            // rejected. There is no upper bound, so "120" passes, matching
            // `CapacityUtilizationRateRule`.
            if (false == decimal.TryParse(columnCheckRes, out decimal utilizationRate) || utilizationRate <= 0)
            {
                MessageTip = "必须大于0".L10N();
                result = false;
            }

            return result;
        }

        private bool ValidYieldRate(object obj, out string MessageTip, DataRow dr)
        {
            string columnCheckRes = obj.ToString();
            bool result = true;
            MessageTip = string.Empty;

            // Accepts (0, 100]: "100" passes and "100.01" fails.
            if (false == decimal.TryParse(columnCheckRes, out decimal yieldRate) || yieldRate <= 0 || yieldRate > 100)
            {
                MessageTip = "必须大于0，小于100".L10N();
                result = false;
            }

            return result;
        }

        private bool ValidOperationRate(object obj, out string MessageTip, DataRow dr)
        {
            string columnCheckRes = obj.ToString();
            bool result = true;
            MessageTip = string.Empty;

            // Uses the same range test as the yield rate.
            if (false == decimal.TryParse(columnCheckRes, out decimal yieldRate) || yieldRate <= 0 || yieldRate > 100)
            {
                MessageTip = "必须大于0，小于100".L10N();
                result = false;
            }

            return result;
        }

        public void Dispose()
        {
            // Each cache is emptied and set to null; a later validation run would rebuild it
            // through the helper.
            if (factoryDic != null)
            {
                factoryDic.Clear();
                factoryDic = null;
            }

            if (resourceGroupDic != null)
            {
                resourceGroupDic.Clear();
                resourceGroupDic = null;
            }
            if (processTechTypeDic != null)
            {
                processTechTypeDic.Clear();
                processTechTypeDic = null;
            }
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            foreach (DataRow dr in drs)
            {
                // Each row gets a separate transaction, so a failing row does not undo rows
                // already saved. `tran.Complete` is reached only when the save succeeds;
                // `continue` leaves the scope without it.
                using (var tran = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    try
                    {
                        CapacityUtilizationRate calendar = InitCapacityUtilizationRate(dr);
                        RepositoryFactory.Save(calendar);
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the exception's own message is used.
                        // Otherwise the inner exception's message is used when there is one.
                        string mgs = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        // Appends to any text already in the row's message column; a null cell
                        // contributes nothing, leaving just this message.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + mgs;
                        continue;
                    }
                    tran.Complete();
                }
            }
        }

        private CapacityUtilizationRate InitCapacityUtilizationRate(DataRow dataItem)
        {
            string factory = dataItem.Field<string>(ColIndex("工厂"));
            string resourceGroup = dataItem.Field<string>(ColIndex("资源组"));
            string processTechType = dataItem.Field<string>(ColIndex("制程类型"));
            string utilizationRate = dataItem.Field<string>(ColIndex("利用率(%)"));
            string yieldRate = dataItem.Field<string>(ColIndex("良品率(%)"));
            string operationRate = dataItem.Field<string>(ColIndex("稼动率(%)"));
            string startTime = dataItem.Field<string>(ColIndex("开始时间"));
            string endTime = dataItem.Field<string>(ColIndex("结束时间"));

            double? resFactoryID = null;
            // A blank factory stays null; a non-blank name missing from the cache also yields null
            // through `GetFactory`.
            if (factory.IsNotEmpty())
            {
                resFactoryID = GetFactory(factory);
            }
            ResourceGroup resResourceGroup = GetResourceGroup(resourceGroup);
            // A process tech type name that is not cached resolves to 0.
            double resProcessTechType = GetProcessTechType(processTechType);
            // The consistency checks run only when the resource group was found, and the factory
            // check only when a factory id resolved. For example, a group with `ProcessTechTypeId`
            // 5 and a row type resolving to 7 throws. The exception is caught in
            // `ProcessBusinessDataHandle` and recorded on the row.
            if (null != resResourceGroup)
            {
                if (resProcessTechType != resResourceGroup.ProcessTechTypeId)
                    throw new ValidationException("资源组和制程工艺类型数据不匹配".L10N());

                if (resFactoryID != null && resFactoryID != resResourceGroup.EnterpriseId)
                    throw new ValidationException("工厂和资源组数据不匹配".L10N());
            }

            // Empty rate cells default to 100; other text goes through `decimal.Parse` with the
            // current culture.
            var res = new CapacityUtilizationRate
            {
                FactoryId = resFactoryID,
                ResourceGroupId = resResourceGroup?.Id,
                ProcessTechTypeId = resProcessTechType,
                UtilizationRate = utilizationRate.IsNullOrEmpty() ? 100 : decimal.Parse(utilizationRate),
                YieldRate = yieldRate.IsNullOrEmpty() ? 100 : decimal.Parse(yieldRate),
                OperationRate = operationRate.IsNullOrEmpty() ? 100 : decimal.Parse(operationRate),
            };
            // `ValidColumn.TransferDate` is tried first, then the local fallback format. If both
            // fail, `StartTime` keeps the new entity's initial value.
            if (ValidColumn.TransferDate(startTime, out DateTime resDate))
            {
                res.StartTime = resDate;
            }
            else
            {
                if (TransferDate(startTime, out DateTime resDt))
                {
                    res.StartTime = resDt;
                }
            }

            // Same two-step parse as the start time.
            if (ValidColumn.TransferDate(endTime, out DateTime resDate1))
            {
                res.EndTime = resDate1;
            }
            else
            {
                if (TransferDate(endTime, out DateTime resDt))
                {
                    res.EndTime = resDt;
                }
            }
            return res;
        }

        private double? GetFactory(string key)
        {
            // Returns null when the name was never cached.
            if (factoryDic.ContainsKey(key))
                return factoryDic[key];
            return null;
        }

        private ResourceGroup GetResourceGroup(string key)
        {
            if (resourceGroupDic.ContainsKey(key))
                return resourceGroupDic[key];
            return null;
        }

        private double GetProcessTechType(string key)
        {
            // Returns 0 when the name is not cached, and that value is then used as the process
            // tech type id.
            if (processTechTypeDic.ContainsKey(key))
                return processTechTypeDic[key];
            return 0;
        }

        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in `columnNameList`.
            return columnNameList.IndexOf(columnName);
        }

        private bool TransferDate(string tdate, out DateTime outdate)
        {
            // Exact parse with the invariant culture: day as two digits, a month number followed
            // by 月, then a four-digit year, separated by hyphens.
            string[] formats = new string[] { "dd-M月-yyyy" };
            bool result = DateTime.TryParseExact(tdate, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out outdate);
            return result;
        }
    }

    /// <summary>
    /// 导入时调用的DBAccess类,注意不要修改
    /// </summary>
    public class ValidCapacityUtilizationRateDataHelper
    {
        /// <summary>
        /// The protected constructor keeps the class from being instantiated outside derived types;
        /// callers use its static methods.
        /// </summary>
        protected ValidCapacityUtilizationRateDataHelper()
        {
        }

        /// <summary>
        /// Creates the dictionary if needed. An empty name passes with no message, and a cached
        /// name skips the query. A name that is not cached is looked up as a factory-type
        /// enterprise. A miss returns false with a "not in system" message and is not cached, so
        /// the same unknown name queries again.
        /// </summary>
        internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, double>();
            }
            if (!string.IsNullOrEmpty(context) && !factoryDic.ContainsKey(context))
            {
                var dr = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Factory, context);
                if (dr != null)
                {
                    factoryDic.Add(context, dr.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern through `ResourceGroupController`, but caches the whole
        /// `ResourceGroup`. The import needs that object to compare its process tech type and
        /// enterprise ids.
        /// </summary>
        internal static bool ValidResourceGroup(ref Dictionary<string, ResourceGroup> resGroupDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (resGroupDic == null)
            {
                resGroupDic = new Dictionary<string, ResourceGroup>();
            }
            if (!string.IsNullOrEmpty(context) && !resGroupDic.ContainsKey(context))
            {
                var dr = AppRuntime.Service.Resolve<ResourceGroupController>().GetResourceGroupInfos(null, context);
                if (dr != null)
                {
                    resGroupDic.Add(context, dr);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the two methods above, an empty name is not skipped: any uncached text, empty
        /// included, goes to the controller lookup.
        /// </summary>
        internal static bool ValidProcessTechType(ref Dictionary<string, double> processTechTypeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (processTechTypeDic == null)
            {
                processTechTypeDic = new Dictionary<string, double>();
            }

            if (!processTechTypeDic.ContainsKey(context))
            {
                var dr = AppRuntime.Service.Resolve<ProcessTechTypeController>().GetProcessTechType(context);
                if (dr != null)
                {
                    processTechTypeDic.Add(context, dr.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }
    }
}
