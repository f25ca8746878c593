/*
 * Imports capacity quota rows from tabular data. CreaetColumnValid declares the checks for each
 * column, and its callbacks pass the name-to-id dictionaries by ref to
 * ValidCapacityQuotaDataHelper. ProcessBusinessDataHandle later reads those dictionaries through
 * the Get* methods to build and save one CapacityQuota per row. Each row is saved in its own
 * autonomous transaction, so a failing row records its error in the row's message column and the
 * loop moves on. Dispose clears the dictionaries, after which every lookup finds nothing.
 */
using System;
using System.Collections.Generic;

using CYVIVO.Common;
using CYVIVO.APS.AdvancePlan.CapacityQuotas;
using CYVIVO.Common.ImportHelper;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data.Common;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas.ImportCapacityQuota
{
    [Service(FallbackType = typeof(ImportCapacityQuotaHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public sealed class ImportCapacityQuotaHandle : IDisposable, IBusinessImport
    {
        #region 一、属性列表
        /// <summary>
        /// 列名列表
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>
        {
              "工厂",
              "生产资源组",
              "客户",
              "物料",
              "制程工艺",
              "产能日下限（H）",
              "负载日上限（H）"
        };
        //验证规则
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        //字段列表匹配用
        private Dictionary<string, double> factoryDic, resourceGroupDic,processTechDic,customerDic,itemDic;

        #endregion

        #region 二、新建验证规则
        /// <summary>
        /// This rebuilds ColumnValidList on every call and returns this so that calls can be
        /// chained. The five reference columns attach a lookup callback. The two hour columns use
        /// the overload without one. Only 制程工艺 passes true as the second argument.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
               {"工厂", new ValidColumn(ImportDataType.String, false, ValidFactory, true) },
               {"生产资源组", new ValidColumn(ImportDataType.String, false, ValidResourceGroup, true) },
               {"客户", new ValidColumn(ImportDataType.String, false, ValidCustomer, true) },
               {"物料", new ValidColumn(ImportDataType.String, false, ValidItem, true) },
               {"制程工艺", new ValidColumn (ImportDataType.String, true, ValidProcessTech, true) },
               {"产能日下限（H）", new ValidColumn(ImportDataType.Int,false, true) },
               {"负载日上限（H）", new ValidColumn(ImportDataType.Int,false, true) }
            };
            return this;
        }

        //附加校验

        //校验工厂
        private bool ValidFactory(object obj, out string MessageTip, DataRow dr)
        {
            // The cell is passed to the helper through ToString, so the text form of the value is
            // what the helper checks.
            return ValidCapacityQuotaDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
        }
        //校验生产资源组
        private bool ValidResourceGroup(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityQuotaDataHelper.ValidResourceGroup(ref resourceGroupDic, obj.ToString(), out MessageTip);
        }
        //校验制程工艺
        private bool ValidProcessTech(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityQuotaDataHelper.ValidProcessTech(ref processTechDic, obj.ToString(), out MessageTip);
        }
        //校验客户
        private bool ValidCustomer(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityQuotaDataHelper.ValidCustomer(ref customerDic, obj.ToString(), out MessageTip);
        }
        //校验物料
        private bool ValidItem(object obj, out string MessageTip, DataRow dr)
        {
            return ValidCapacityQuotaDataHelper.ValidItem(ref itemDic, obj.ToString(), out MessageTip);
        }
        #endregion

        #region 四、释放资源
        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // After each dictionary is cleared and set to null, GetFactory and the other Get*
            // methods return null, and GetProcessTech returns 0.
            if (factoryDic != null)
            {
                factoryDic.Clear();
                factoryDic = null;
            }

            if (customerDic != null)
            {
                customerDic.Clear();
                customerDic = null;
            }

            if (processTechDic != null)
            {
                processTechDic.Clear();
                processTechDic = null;
            }

            if (itemDic != null)
            {
                itemDic.Clear();
                itemDic = null;
            }
            if (resourceGroupDic != null)
            {
                resourceGroupDic.Clear();
                resourceGroupDic = null;
            }
        }
        #endregion


        #region 五、业务处理
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            for (var i = 0; i < drs.Length; i++)
            {
                // Each row gets its own autonomous transaction, so a failure in one row does not
                // roll back rows that were already saved.
                using (AutonomousTransactionScope ats = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
                {
                    try
                    {
                        DataRow dr = drs[i];
                        CapacityQuota capacityQuota = InitCapacityQuota(dr);
                        RepositoryFactory.Save(capacityQuota);
                    }
                    catch (Exception ex)
                    {
                        // With a direct database connection, the exception's own message is used.
                        // Otherwise the inner exception's message is used when there is one.
                        string message = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                        // The new message is appended to any text already in the row's message
                        // column rather than replacing it.
                        drs[i][ImportDataHandle.MessageColumnName] = drs[i][ImportDataHandle.MessageColumnName]?.ToString() + message;
                        // This skips ats.Complete, so the scope for this row is disposed without
                        // being completed.
                        continue;
                    }
                    ats.Complete();
                }
            }
        }

        //初始化产能额度规则
        private CapacityQuota InitCapacityQuota(DataRow dataItem)
        {
            // Cells are read by their position in ColumnNameList as strings, so an empty cell
            // reads as null.
            string factoryValue = dataItem.Field<string>(ColIndex("工厂"));
            string resourceGroupValue = dataItem.Field<string>(ColIndex("生产资源组"));
            string customerValue = dataItem.Field<string>(ColIndex("客户"));
            string itemValue = dataItem.Field<string>(ColIndex("物料"));
            string processTechValue = dataItem.Field<string>(ColIndex("制程工艺"));
            string cpLowerValue = dataItem.Field<string>(ColIndex("产能日下限（H）"));
            string loadUpperValue = dataItem.Field<string>(ColIndex("负载日上限（H）"));


            // A name that is not found gives a null id, except for process tech, which gives 0.
            var factoryId = GetFactory(factoryValue);
            var processTechId = GetProcessTech(processTechValue);
            var itemId = GetItem(itemValue);
            var customerId = GetCustomer(customerValue);
            var resourceGroupId = GetResourceGroup(resourceGroupValue);

            CapacityQuota capacityQuota = new CapacityQuota();
            // When a factory id and a resource group name are both present, the pair is looked up
            // through ResourceGroupController. A null result fails the row before anything is
            // saved.
            if(factoryId!=null&&!string.IsNullOrEmpty(resourceGroupValue))
            {
               var resourceGroup= ServiceResolver.Resolve<global::CYVIVO.APS.Common.ResourceGroups.ResourceGroupController>().GetResourceGroupInfos(factoryId, resourceGroupValue);
               if(resourceGroup==null)
               {
                    throw new ValidationException("工厂和生产资源组数据不匹配".L10N());
                }
            }
            
            capacityQuota.FactoryId = factoryId;
            capacityQuota.ResourceGroupId = resourceGroupId;
            capacityQuota.ProcessTechId = processTechId;
            capacityQuota.ItemId = itemId;
            capacityQuota.CustomerId = customerId;
            // This repeats CapacityQuotaRule's both-empty check so that the row fails before
            // RepositoryFactory.Save is called.
            if (string.IsNullOrEmpty(cpLowerValue) && string.IsNullOrEmpty(loadUpperValue))
            {
                throw new ValidationException("产能额度规则的[负载日上限（H）]和[产能日下限（H）]不能全为空".L10N());
            }
            if (!string.IsNullOrEmpty(cpLowerValue))
            {
                // decimal.Parse throws on text that is not a number, and the caller's catch
                // records that error on the row. For example, "8" becomes 8m.
                capacityQuota.LoadDailyLowerHours = decimal.Parse(cpLowerValue);
            }
            if (!string.IsNullOrEmpty(loadUpperValue))
            {
                capacityQuota.LoadDailyUpperHours = decimal.Parse(loadUpperValue);
            }
            return capacityQuota;
        }

        //获取ID值
        private double? GetFactory(string key)
        {
            if (factoryDic != null && factoryDic.ContainsKey(key))
            {
                return factoryDic[key];
            }
            else
                return null;
        }

        //获取ID值
        private double? GetResourceGroup(string key)
        {
            if (resourceGroupDic != null && resourceGroupDic.ContainsKey(key))
            {
                return resourceGroupDic[key];
            }
            else
                return null;
        }

        //获取ID值
        private double GetProcessTech(string key)
        {
            if (processTechDic != null && processTechDic.ContainsKey(key))
            {
                return processTechDic[key];
            }
            else
                return 0;
        }

        //获取ID值
        private double? GetItem(string key)
        {
            if (itemDic != null && itemDic.ContainsKey(key))
            {
                return itemDic[key];
            }
            else
                return null;
        }
        //获取ID值
        private double? GetCustomer(string key)
        {
            if (customerDic != null && customerDic.ContainsKey(key))
            {
                return customerDic[key];
            }
            else
                return null;
        }

        /// <summary>
        /// 列序号
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
        #endregion
    }
}
