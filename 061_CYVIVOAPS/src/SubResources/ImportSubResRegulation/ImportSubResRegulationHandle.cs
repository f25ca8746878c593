/*
 * Imports sub-resource regulation rows, each tying an item, a process, and a resource or resource
 * type to a sub-resource strategy. CreaetColumnValid registers per-column validators. As they run,
 * the validators look up each code through ValidSubResRegulationDataHelper, store code-to-Id pairs
 * in this handler's dictionaries, and reject rows whose name cell disagrees with the stored name.
 * ProcessBusinessDataHandle then reads those dictionaries to turn codes into Ids, matches each row
 * against existing regulations, and saves an update or an insert, with each row in its own
 * transaction scope. Problems are written to the row's message column instead of stopping the
 * import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Catalogs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.APS.SubResources.ImportSubResRegulation
{
    /// <summary>
    /// 导入副资源策略处理类
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(ImportSubResRegulationHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class ImportSubResRegulationHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Order matters here: ColIndex returns positions in this list for dr.Field, and the
        /// validators read name cells at fixed ItemArray positions that match it. Those positions
        /// are 1 item name, 2 process code, 3 process name, 5 resource name and 8 strategy name.
        /// Inserting or moving an entry shifts all of them.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            "物料编码",
            "物料名称",
            "制程编码",
            "制程名称",   
            "资源编码",
            "资源名称",
            "资源类型",
            "副资源策略编码",
            "副资源策略名称"
        };
        /// <summary>
        /// 导入列名
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            // Assigning a new list changes what ColIndex returns, but the fixed ItemArray
            // positions used by the validators stay the same.
            set { columnNameList = value; }
        }

        /// <summary>
        /// 导入列属性
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Code-to-Id caches filled by the validators and read by the Get*Id methods; a code is
        /// present only after its validator accepted it, so a rejected or unvalidated code is
        /// simply absent.
        /// </summary>
        private Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();
        private Dictionary<string, double> processTechCodeDic = new Dictionary<string, double>();
        private Dictionary<string, double> resourceCodeDic = new Dictionary<string, double>();
        private Dictionary<string, double> subResRegulationCodeDic = new Dictionary<string, double>();
        /// <summary>
        /// Passed by ref to ValidSubResRegulationDataHelper.ValidResourceType, which checks the
        /// cell against its keys and fills it from the resource type catalog only when it receives
        /// null.
        /// </summary>
        private Dictionary<string, string> resourceTypeCodeNameDic = new Dictionary<string, string>();

        /// <summary>
        /// 导入列功能组合
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            ((IBusinessImport)this).ColumnValidList = new Dictionary<string, ValidColumn>();
            ((IBusinessImport)this).ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.Custom, false, new Validation(ValidItem)));
            ((IBusinessImport)this).ColumnValidList.Add("物料名称", new ValidColumn(ImportDataType.Text, false, 80));
            ((IBusinessImport)this).ColumnValidList.Add("制程编码", new ValidColumn(ImportDataType.Custom, true, new Validation(ValidProcessTech)));
            ((IBusinessImport)this).ColumnValidList.Add("制程名称", new ValidColumn(ImportDataType.Text, false, 80));
            ((IBusinessImport)this).ColumnValidList.Add("资源编码", new ValidColumn(ImportDataType.Custom, false, new Validation(ValidResource)));
            ((IBusinessImport)this).ColumnValidList.Add("资源名称", new ValidColumn(ImportDataType.Text, false, 80));
            ((IBusinessImport)this).ColumnValidList.Add("资源类型", new ValidColumn(ImportDataType.Text, false, new Validation(ValidResourceType)));
            ((IBusinessImport)this).ColumnValidList.Add("副资源策略编码", new ValidColumn(ImportDataType.Custom, true, new Validation(ValidSubResStrategy)));
            ((IBusinessImport)this).ColumnValidList.Add("副资源策略名称", new ValidColumn(ImportDataType.Text, false, 80));
            // Returns the same instance, now holding the validator table, so the caller can use it
            // directly as the IBusinessImport.
            return this;
        }

        /// <summary>
        /// The Get*Id methods read these fields without a null check, so ProcessBusinessDataHandle
        /// has to finish before Dispose is called on the instance.
        /// </summary>
        public void Dispose()
        {
            if (itemCodeDic != null)
            {
                itemCodeDic.Clear();
                itemCodeDic = null;
            }
            if (processTechCodeDic != null)
            {
                processTechCodeDic.Clear();
                processTechCodeDic = null;
            }
            if (resourceCodeDic != null)
            {
                resourceCodeDic.Clear();
                resourceCodeDic = null;
            }
        }

        /// <summary>
        /// 导入数据处理方法
        /// </summary>
        /// <param name="drs">导入的数据行</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows are handled independently; a rejected or failing row only gets a message and
            // the loop moves on to the next row.
            foreach (DataRow dr in drs)
            {
                // Each row gets its own autonomous scope, and scope.Complete is reached only when
                // the row falls through without continue. A rejected or failed row therefore
                // leaves its scope uncompleted, while earlier rows have already completed theirs.
                using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    try
                    {
                        var itemCode = dr.Field<string>(ColIndex("物料编码"));
                        var itemName = dr.Field<string>(ColIndex("物料名称"));
                        var processTechCode = dr.Field<string>(ColIndex("制程编码"));
                        var processTechName = dr.Field<string>(ColIndex("制程名称"));
                        var resourceCode = dr.Field<string>(ColIndex("资源编码"));
                        var resourceName = dr.Field<string>(ColIndex("资源名称"));
                        var resourceType = dr.Field<string>(ColIndex("资源类型"));
                        var subResStrategyCode = dr.Field<string>(ColIndex("副资源策略编码"));
                        var subResStrategyName = dr.Field<string>(ColIndex("副资源策略名称"));

                        // Codes resolve from the validator caches. An item or resource code not in
                        // its cache gives null, and a process or strategy code not in its cache
                        // gives 0. No database query happens here.
                        double? itemId = GetItemId(itemCode);
                        double processTechId = GetProcessTechId(processTechCode);
                        double? resourceId = GetResourceId(resourceCode);                      
                        double subResStrategyId = GetSubResRegulationId(subResStrategyCode);
                        //资源和资源类型至少有一项为空
                        if (!(string.IsNullOrEmpty(resourceCode) || string.IsNullOrEmpty(resourceType)))
                        {
                            // The row is rejected when both resource code and resource type are
                            // filled in; one alone, or neither, passes. For example, resource R01
                            // with type T01 is refused, while R01 with an empty type goes on.
                            dr[ImportDataHandle.MessageColumnName] = "资源编码和资源类型编码至少有一项为空！".L10N();
                            continue;
                        }
                        //重复性检查 物料，制程，资源，资源类型为一组合唯一
                        var data = AppRuntime.Service.Resolve<SubResRegulationController>().GetSubResRegulation(itemId, processTechId, resourceId, resourceType);
                        // A hit means this item, process, resource and type combination already
                        // has a regulation, so the row becomes an update instead of an insert.
                        if (data != null)
                        {
                            // With the same strategy Id there is nothing to change, so the row is
                            // reported and skipped. With a different Id the existing record's
                            // strategy is overwritten in place. For example, a stored strategy 5
                            // and a row strategy 7 save the record with 7, and no second record is
                            // added.
                            if (data.SubResStrategyId == subResStrategyId)
                            {
                                dr[ImportDataHandle.MessageColumnName] = "已存在相同的记录！".L10N();
                                continue;
                            }
                            else
                            {
                                data.SubResStrategyId = subResStrategyId;
                                RepositoryFactory.Save(data);
                            }

                        }
                        else
                        {
                            // For a new regulation, item and resource are set only when their
                            // codes resolved, so either may stay empty; their names are written
                            // through the Item and WipResource navigation objects.
                            SubResRegulation subResRegulation = new SubResRegulation();
                            if (itemId.HasValue)
                            {
                                subResRegulation.ItemId = itemId;
                                subResRegulation.Item.Name = itemName;
                            }
                            if (resourceId.HasValue)
                            {
                                subResRegulation.WipResourceId = resourceId;
                                subResRegulation.WipResource.Name = resourceName;
                                //如果制程类型不是此资源的制程类型，那么不导入并提示
                                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechByproCode(processTechCode);
                                var resource = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(resourceCode);
                                if (processTech.ProcessTechTypeId != resource.ProcessTechTypeId)
                                {
                                    dr[ImportDataHandle.MessageColumnName] = "制程类型和资源类型不一致！".L10N();
                                    continue;
                                }
                            }
                            // Process and strategy Ids are always assigned, falling back to 0 when
                            // the code was not in the cache.
                            subResRegulation.ProcessTechId = processTechId;
                            subResRegulation.ProcessTech.Name = processTechName;
                            subResRegulation.SubResStrategyId = subResStrategyId;
                            subResRegulation.SubResStrategy.Name = subResStrategyName;
                            RepositoryFactory.Save(subResRegulation);
                        }
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the exception's own message is used.
                        // Otherwise the inner exception's message is preferred when there is one,
                        // so a wrapper around a data error reports the inner error's text.
                        string errorMessage = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        // Appends to whatever message the row already carries instead of replacing
                        // it.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + errorMessage;
                        continue;
                    }
                    // Reached only after an insert or update finished without exception.
                    scope.Complete();
                }
            }           
        }
        //根据物料编码返回物料Id
        private double? GetItemId(string key)
        {
            // Null for any code ValidItem did not accept, including codes whose validation failed.
            if (itemCodeDic.ContainsKey(key))
                return itemCodeDic[key];
            return null;
        }

        //根据制程编码返回制程Id
        private double GetProcessTechId(string key)
        {
            // 0 stands for not found and is passed on unchanged as the process Id.
            if (processTechCodeDic.ContainsKey(key))
                return processTechCodeDic[key];
            return 0;
        }

        //根据资源编码返回资源Id
        private double? GetResourceId(string key)
        {
            // Null for any code ValidResource did not accept, for example a resource that is not
            // in Using state.
            if (resourceCodeDic.ContainsKey(key))
                return resourceCodeDic[key];
            return null;
        }

        //根据副资源额策略编码返回副资源策略Id
        private double GetSubResRegulationId(string key)
        {
            // 0 stands for not found and is passed on unchanged as the strategy Id.
            if (subResRegulationCodeDic.ContainsKey(key))
                return subResRegulationCodeDic[key];
            return 0;
        }

        //验证副资源策略
        private bool ValidSubResStrategy(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            // The helper adds code-to-Id to subResRegulationCodeDic on success; only then is the
            // strategy loaded again to compare its name.
            bool isSuccess = ValidSubResRegulationDataHelper.ValidSubResStrategy(ref subResRegulationCodeDic, value, out  messageTip);
            if (isSuccess)
            {
                var subResStrategy = AppRuntime.Service.Resolve<SubResStrategyController>().GetSubResStrategyByCode(value);
                // After the code is known, a non-empty cell at position 8 must equal the
                // strategy's name.
                if (Convert.ToString(dr.ItemArray[8]) != string.Empty && subResStrategy.Name != Convert.ToString(dr.ItemArray[8]))
                {
                    // Replaces the helper's empty message so the row shows the name mismatch.
                    messageTip = "和副资源策略名称要对应".L10N();
                    isSuccess = false;
                }
            }
            return isSuccess;

        }

        //验证资源编码
        private bool ValidResource(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isSuccess = ValidSubResRegulationDataHelper.ValidResource(ref resourceCodeDic, value, out  messageTip);
            if (isSuccess)
            {
                var resource = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(value);
                // An empty resource name cell skips the comparison; a filled-in name must equal
                // the stored name exactly, since != is an ordinal, case-sensitive comparison.
                if (Convert.ToString(dr.ItemArray[5]) != string.Empty && resource.Name != Convert.ToString(dr.ItemArray[5]))
                {
                    messageTip = "和资源名称要对应".L10N();
                    isSuccess = false;
                }
            }
            return isSuccess;

        }

        //验证制程编码
        private bool ValidProcessTech(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isSuccess = ValidSubResRegulationDataHelper.ValidProcessTech(ref processTechCodeDic, value, out  messageTip);
            if (isSuccess)
            {
                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechByproCode(value);
                // Position 3 is the process name cell; an empty cell skips the check.
                if (Convert.ToString(dr.ItemArray[3]) != string.Empty && processTech.Name != Convert.ToString(dr.ItemArray[3]))
                {
                    messageTip = "和制程名称要对应".L10N();
                    isSuccess = false;
                }
            }
            return isSuccess;

        }

        //验证物料编码
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isSuccess = ValidSubResRegulationDataHelper.ValidItem(ref itemCodeDic, value, out  messageTip);
            if (isSuccess)
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(value);
                // A name mismatch at position 1 returns at once, so the process binding check
                // below is not run for that row.
                if (Convert.ToString(dr.ItemArray[1]) != string.Empty && item.Name != Convert.ToString(dr.ItemArray[1]))
                {
                    messageTip = "和物料名称要对应".L10N();
                    isSuccess = false;
                    return isSuccess;
                }
                if (item != null)
                {
                    var processTechs = AppRuntime.Service.Resolve<ProcessTechController>().GetProcessTechLists(item.Id);
                    //过滤掉算法类型为MOLDING的制程
                    var resProcessTechs = processTechs.Where(p => p.AlgorithmMarking != AlgorithmMarking.Molding).ToList();
                    // With no remaining processes the binding check is skipped and the row passes.
                    if (resProcessTechs.Count > 0)
                    {
                        foreach (var x in resProcessTechs)
                        {
                            // Substring test on the process code cell at position 2: a cell P10
                            // also matches a process coded P1. The loop stops at the first match
                            // with isSuccess true, while every earlier miss has already set
                            // messageTip, which stays set.
                            if (Convert.ToString(dr.ItemArray[2]).Contains(x.Code))
                            {
                                isSuccess = true;
                                break;
                            }
                            messageTip = "不能绑定无关的制程".L10N();
                            isSuccess = false;
                        }
                    }
                }
            }

            return isSuccess;

        }

        //验证资源类型
        private bool ValidResourceType(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isSuccess = ValidSubResRegulationDataHelper.ValidResourceType(ref resourceTypeCodeNameDic, value, out  messageTip);

            if (!isSuccess)
            {
                // Replaces the helper's message, which that helper always leaves empty, with the
                // row's failure text.
                messageTip = "输入的资源类型编码在资源类型快码中不存在".L10N();
            }

            return isSuccess;

        }

        //获取列索引
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in columnNameList.
            return columnNameList.IndexOf(columnName);
        }
    }
}
