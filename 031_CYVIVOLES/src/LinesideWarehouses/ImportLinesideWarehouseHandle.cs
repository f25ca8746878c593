/*
 * Imports lineside warehouse settings from spreadsheet rows. CreaetColumnValid registers a
 * validator for each column. As they run, those validators fill the label dictionaries and the
 * process and warehouse caches on first use. ProcessBusinessDataHandle then reads those same
 * fields, so it depends on validation having run over the rows first. Rows are grouped by all
 * eight columns and checked for duplicate keys. Each group is then matched to a process, resource
 * and warehouses, loaded or created as a LinesideWarehouse, and saved in its own transaction. Save
 * errors are written back to the group's rows, while lookup failures throw and stop the import.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using System;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.LES.LinesideWarehouses
{
    /// <summary>
    /// Transient lifestyle means each resolution yields a fresh instance whose caches and
    /// dictionaries start empty.
    /// </summary>
    [Service(FallbackType = typeof(ImportLinesideWarehouseHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportLinesideWarehouseHandle : IBusinessImport
    {
        #region Const

        /// <summary>
        /// The {0} placeholder receives the name of the missing value.
        /// </summary>
        private const string EMPTY_FORMAT = "{0}为空";

        #endregion

        #region Field

        /// <summary>
        /// Maps each Label text to its BusinessType value. ValidEnum fills it on its first call,
        /// and ProcessBusinessDataHandle uses it to turn cell text into the enum.
        /// </summary>
        private Dictionary<string, Enum> dicLinesideWarehouseBusinessType { get; set; } = new Dictionary<string, Enum>();
        /// <summary>
        /// Same role as the business type map, keyed by InspectionResult labels.
        /// </summary>
        private Dictionary<string, Enum> dicLinesideWarehouseInspectionResult { get; set; } = new Dictionary<string, Enum>();
        /// <summary>
        /// Same role again, keyed by ZENNOTIAProcessMode labels.
        /// </summary>
        private Dictionary<string, Enum> dicLinesideWarehouseProcessMode { get; set; } = new Dictionary<string, Enum>();

        /// <summary>
        /// Process cache, loaded by ValidProcess on its first call and then reused to find a
        /// group's process by exact Name.
        /// </summary>
        private EntityList<Process> processList { get; set; } = new EntityList<Process>();

        private EntityList<WipResource> resourceList { get; set; } = new EntityList<WipResource>();

        /// <summary>
        /// Warehouses from GetAvailableWarehouses(true,false). It is loaded by ValidWarehouse and
        /// searched by Code in both validation and import.
        /// </summary>
        private EntityList<Warehouse> warehouseList { get; set; } = new EntityList<Warehouse>();
        
        /// <summary>
        /// Kept separate because it is loaded with GetAvailableWarehouses(false,false), so the
        /// codes accepted in 调拨仓库 can differ from those accepted in 仓库.
        /// </summary>
        private EntityList<Warehouse> allocateWarehouseList { get; set; } = new EntityList<Warehouse>();

        #endregion

        #region 列名定义

        /// <summary>
        /// Order matters because ColIndex turns a name into a position, and rows are read by
        /// position. For example, 业务类型 is index 2, so it must be the third column of the sheet. 资源
        /// and 库位 have no validator and are checked only during the import.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>(){"工序", "资源", "业务类型", "检验结果","处理方案", "仓库", "库位", "调拨仓库"};


        #endregion

        #region 字段数据验证
        #region 业务类型验证
        /// <summary>
        /// 业务类型合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidLinesideWarehouseBusinessType(object obj, out string messageTip, DataRow dr)
        {
            // A null business type throws a ValidationException and aborts the import, unlike the
            // other enum validators, which return false with a message.
            if (obj == null)
            {
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            // The shared dictionary is passed in so that ValidEnum fills it once and later calls
            // reuse it.
            return ValidEnum<BusinessType>(dicLinesideWarehouseBusinessType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 报工质量状态合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidLinesideWarehouseInspectionResult(object obj, out string messageTip, DataRow dr)
        {
            // An empty cell is accepted because inspection result is optional. The message stays
            // empty.
            messageTip = string.Empty;
            if (obj == null)
            {
                return true;
            }

            // Text must match an InspectionResult label exactly.
            return ValidEnum<InspectionResult>(dicLinesideWarehouseInspectionResult, obj.ToString(),
                out messageTip);
        }

        /// <summary>
        /// 处理方案合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidLinesideWarehouseProcessMode(object obj, out string messageTip, DataRow dr)
        {
            // Process mode is optional, so a null cell passes.
            messageTip = string.Empty;
            if (obj == null)
            {
                return true;
            }

            return ValidEnum<ZENNOTIAProcessMode>(dicLinesideWarehouseProcessMode, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证枚举
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="checkTagRange">定义的枚举转换成字典类型</param>
        /// <param name="context">被验证的文本</param>
        /// <param name="messageTip">验证不通过返回的消息</param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context,
            out string messageTip)
        {
            // The result stays true unless the text is missing from the dictionary.
            var result = true;
            messageTip = string.Empty;
            // The dictionary is filled from GetEnumLabel only while it is empty. Because it is a
            // field, later rows skip this step.
            if (!checkTagRange.Any())
            {
                var labelDic = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                if (labelDic.Any())
                {
                    labelDic.ForEach(item => { checkTagRange.Add(item.Key, item.Value); });
                }    
            }

            // If the enum yields no labels, every row would fail, so this throws instead of
            // reporting a per-row message.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange"));
            }

            // Matching is exact and case-sensitive. With keys A and B, the text C returns false
            // with the tip "只能选择" followed by "A、B".
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                result = false;
            }

            return result;
        }


        #endregion

        /// <summary>
        /// 工序合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            // An empty process fails with an empty tip; the column is required.
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return false;
            }

            string context = obj.ToString();

            // The process list is fetched from the controller only once per instance and then
            // reused for later rows and for the import step.
            if (processList == null || processList.Count == 0)
            {
                processList = AppRuntime.Service.Resolve<LinesideWarehouseController>().Getprocesss_Import();
            }

            // A process is matched by Name, not by code, so the cell must carry the exact process
            // name.
            var process = processList.FirstOrDefault(p => p.Name == context);
            if (process == null)
            {
                messageTip = "不存在于系统".L10N();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 仓库合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidWarehouse(object obj, out string messageTip, DataRow dr)
        {
            // Same pattern as ValidProcess, but warehouses are matched by Code.
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return false;
            }

            string context = obj.ToString();

            // The list is loaded on first use with (true,false). ProcessBusinessDataHandle later
            // relies on this same list.
            if (warehouseList == null || warehouseList.Count == 0)
            {
                warehouseList = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetAvailableWarehouses(true,false);
            }

            var warehouse = warehouseList.FirstOrDefault(p => p.Code == context);
            if (warehouse == null)
            {
                messageTip = "不存在于系统".L10N();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 调拨仓库合法性验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidAllocateWarehouse(object obj, out string messageTip, DataRow dr)
        {
            // Allocate warehouse is optional, so an empty cell returns true.
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return true;
            }

            string context = obj.ToString();

            // This cache is separate from warehouseList and loaded with (false,false).
            if (allocateWarehouseList == null || allocateWarehouseList.Count == 0)
            {
                allocateWarehouseList = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetAvailableWarehouses(false,false);
            }

            // Matching is on exact Code; an unknown code yields "不存在于系统".
            var warehouse = allocateWarehouseList.FirstOrDefault(p => p.Code == context);
            if (warehouse == null)
            {
                messageTip = "不存在于系统".L10N();
                result = false;
            }

            return result;
        }
        #endregion

        #region 列数据校验定义
        /// <summary>
        /// Validators keyed by column header. It is filled by CreaetColumnValid.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList
        {
            get; set;
        }

        /// <summary>
        /// 列数据校验定义
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Each call replaces the dictionary, so calling twice does not duplicate entries. 资源
            // and 库位 are not registered and get no validation here.
            ColumnValidList = new Dictionary<string, ValidColumn>();

            //工序
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.String, true, ValidProcess, true));
            //业务类型
            ColumnValidList.Add("业务类型", new ValidColumn(ImportDataType.String, true, ValidLinesideWarehouseBusinessType, true));
            //检验结果
            ColumnValidList.Add("检验结果", new ValidColumn(ImportDataType.String, false, ValidLinesideWarehouseInspectionResult, true));
            //处理方案
            ColumnValidList.Add("处理方案", new ValidColumn(ImportDataType.String, false, ValidLinesideWarehouseProcessMode, true));
            //仓库
            ColumnValidList.Add("仓库", new ValidColumn(ImportDataType.String, true, ValidWarehouse, true));
            //调拨仓库
            ColumnValidList.Add("调拨仓库", new ValidColumn(ImportDataType.String, false, ValidAllocateWarehouse, true));
            // Returns this so the caller can chain straight into the import.
            return this;
        }
        #endregion
        /// <summary>
        /// Returns -1 for a name not in ColumnNameList. Field&lt;string&gt; with -1 then throws
        /// IndexOutOfRangeException.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        #region 业务数据合法性验证
        /// <summary>
        /// 处理业务数据
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            #region 数据组装

            // Rows identical in all eight columns collapse into one group. DetailInfo keeps the
            // original rows so errors can be written back to each of them. Field<string> returns
            // null for DBNull cells.
            var mainList = drs.GroupBy(g => new
            {
                Process = g.Field<string>(ColIndex("工序")),
                WipResouce = g.Field<string>(ColIndex("资源")),
                BusinessType = g.Field<string>(ColIndex("业务类型")),
                InspectionResult = g.Field<string>(ColIndex("检验结果")),
                ProcessMode = g.Field<string>(ColIndex("处理方案")),
                Warehouse = g.Field<string>(ColIndex("仓库")),
                StorageLocation = g.Field<string>(ColIndex("库位")),
                AllocateWarehouse =g.Field<string>(ColIndex("调拨仓库"))
            }).Select(inst => new
            {
                inst.Key.Process,
                inst.Key.WipResouce,
                inst.Key.BusinessType,
                inst.Key.InspectionResult,
                inst.Key.ProcessMode,
                inst.Key.Warehouse,
                inst.Key.StorageLocation,
                inst.Key.AllocateWarehouse,
                DetailInfo = inst
            });

            #endregion

            #region 验证Excel中重复数据
            // The controller is resolved once and used for the resource, record and storage
            // location lookups below.
            var linesideWarehouseController = AppRuntime.Service.Resolve<LinesideWarehouseController>();

            // datakey holds five-part keys for ordinary processes. datakeys holds seven-part keys,
            // which add the warehouse and allocate warehouse, for the listed processes.
            Dictionary<string, string> datakey = new Dictionary<string, string>();
            Dictionary<string, string> datakeys = new Dictionary<string, string>();
            // The counter advances once per group, not per sheet row. The number in the message is
            // the group's position plus one.
            int irow = 2;
            foreach (var mainDataItem in mainList)
            {
                // For these processes, the same process, resource, type, result and mode may
                // appear with different warehouses. Only a full seven-part match counts as a
                // duplicate.
                if (mainDataItem.Process == "拌料" || mainDataItem.Process == "P料" || mainDataItem.Process == "色浆" ||mainDataItem.Process=="废丝造粒" ||mainDataItem.Process=="色母" ||mainDataItem.Process=="母粒")
                {
                    // Null parts concatenate as empty strings, so a null cell and an empty cell
                    // give the same key.
                    if (datakeys.ContainsKey(mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" +mainDataItem.BusinessType + ";" +mainDataItem.InspectionResult + ";" +mainDataItem.ProcessMode + ";" +mainDataItem.Warehouse + ";" + mainDataItem.AllocateWarehouse))
                    {
                        // Throwing here aborts before any save, because records are saved only in
                        // the second loop.
                        throw new ValidationException("导入失败，第"+irow+"行【工序】+【资源】+【业务类型】+ 【检验结果】+【处理方案】+【入库仓库】+【调拨仓库】重复".L10nFormat());
                    }
                    else
                    {
                        datakeys.Add(mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" + mainDataItem.BusinessType + ";" + mainDataItem.InspectionResult + ";" + mainDataItem.ProcessMode + ";" + mainDataItem.Warehouse + ";" +mainDataItem.AllocateWarehouse, mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" + mainDataItem.BusinessType + ";" + mainDataItem.InspectionResult + ";" + mainDataItem.ProcessMode + ";" + mainDataItem.Warehouse + ";" + mainDataItem.AllocateWarehouse);
                    }
                   
                }
                else
                {
                    // For other processes, warehouse and allocate warehouse are excluded from the
                    // key. For example, two rows that differ only in 仓库 form two groups but share
                    // one key, so the second one throws.
                    if (datakey.ContainsKey(mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" + mainDataItem.BusinessType + ";" + mainDataItem.InspectionResult  + ";" + mainDataItem.ProcessMode))
                    {
                        throw new ValidationException("导入失败，第"+irow+"行【工序】+【资源】+【业务类型】+ 【检验结果】+【处理方案】重复".L10nFormat());
                    }
                    else
                    {
                        datakey.Add(mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" + mainDataItem.BusinessType + ";" + mainDataItem.InspectionResult + ";" + mainDataItem.ProcessMode, mainDataItem.Process + ";" + mainDataItem.WipResouce + ";" + mainDataItem.BusinessType + ";" + mainDataItem.InspectionResult + ";" + mainDataItem.ProcessMode);
                    }
                }

                irow += 1;
            }

           
            #endregion

            #region 数据验证及调用导入方法

            // mainList is a deferred query, so this loop regroups drs rather than reusing the
            // first pass.
            foreach (var mainDataItem in mainList)
            {
                #region 工序验证

                // If the process cell is empty or not in processList, none of the blocks below run
                // and the group is passed over without a message.
                EntityList<WipResource> wipResources = new EntityList<WipResource>();
                if (!mainDataItem.Process.IsNullOrEmpty())
                {
                    // This uses the cache filled by ValidProcess; it does not load it here.
                    var process = processList.FirstOrDefault(p => p.Name == mainDataItem.Process);
                    if (process != null)
                    {
                        // Resources are fetched per group for the matched process and then matched
                        // by Code.
                        wipResources = linesideWarehouseController.GetWipResources(process.Id);
                        if (wipResources != null && wipResources.Count > 0)
                        {
                            var wipResource = wipResources.FirstOrDefault(p => p.Code == mainDataItem.WipResouce);
                            if (wipResource != null)
                            {
                                // Asks the controller for an existing record that matches the
                                // process, resource and the three enum texts, using the label
                                // dictionaries to read them.
                                var linesideWarehouse = linesideWarehouseController.GetLinesideWarehouse(process,
                                    wipResource, dicLinesideWarehouseBusinessType, mainDataItem.BusinessType,
                                    dicLinesideWarehouseInspectionResult, mainDataItem.InspectionResult,
                                    dicLinesideWarehouseProcessMode, mainDataItem.ProcessMode);

                                // For these processes, a new record is always created, so
                                // re-importing adds rows instead of updating them. For other
                                // processes, the found record is updated, or a new one is created
                                // when none exists.
                                if (mainDataItem.Process == "拌料" || mainDataItem.Process == "P料" || mainDataItem.Process == "色浆" || mainDataItem.Process == "废丝造粒" || mainDataItem.Process=="色母" || mainDataItem.Process=="母粒")
                                {
                                    linesideWarehouse = new LinesideWarehouse();
                                    linesideWarehouse.GenerateId();

                                }
                                else
                                {
                                    if (linesideWarehouse == null)
                                    {
                                        linesideWarehouse = new LinesideWarehouse();
                                        linesideWarehouse.GenerateId();
                                    }
                                }

                                linesideWarehouse.Process = process;
                                linesideWarehouse.WipResouce = wipResource;
                                // Business type is mandatory. Text that is not in the label
                                // dictionary throws and stops the remaining groups.
                                if (dicLinesideWarehouseBusinessType != null &&
                                    !mainDataItem.BusinessType.IsNullOrEmpty() &&
                                    dicLinesideWarehouseBusinessType.ContainsKey(mainDataItem.BusinessType))
                                {
                                    linesideWarehouse.BusinessType =
                                        (BusinessType) dicLinesideWarehouseBusinessType[mainDataItem.BusinessType];
                                }
                                else
                                {
                                    throw new ValidationException("业务类型:[{0}]不存在".L10nFormat(mainDataItem
                                        .BusinessType));
                                }

                                // Inspection result and process mode are set only when they are
                                // given. On an existing record, a blank cell keeps the previous
                                // value.
                                if (dicLinesideWarehouseInspectionResult != null &&
                                    !mainDataItem.InspectionResult.IsNullOrEmpty() &&
                                    dicLinesideWarehouseInspectionResult.ContainsKey(mainDataItem.InspectionResult))
                                {
                                    linesideWarehouse.InspectionResult =
                                        (InspectionResult) dicLinesideWarehouseInspectionResult[
                                            mainDataItem.InspectionResult];
                                }

                                if (dicLinesideWarehouseProcessMode != null &&
                                    !mainDataItem.ProcessMode.IsNullOrEmpty() &&
                                    dicLinesideWarehouseProcessMode.ContainsKey(mainDataItem.ProcessMode))
                                {
                                    linesideWarehouse.ProcessMode =
                                        (ZENNOTIAProcessMode) dicLinesideWarehouseProcessMode[mainDataItem.ProcessMode];
                                }

                                // The warehouse is looked up in the validation cache. An unknown
                                // code throws, while a blank cell leaves the record's warehouse
                                // unchanged.
                                if (!mainDataItem.Warehouse.IsNullOrEmpty())
                                {
                                    var tempWarehouse =
                                        warehouseList.FirstOrDefault(p => p.Code == mainDataItem.Warehouse);
                                    if (tempWarehouse != null)
                                    {
                                        linesideWarehouse.Warehouse = tempWarehouse;

                                        if (!mainDataItem.StorageLocation.IsNullOrEmpty())
                                        {
                                            // Storage locations are read only when the warehouse
                                            // was found and 库位 is filled in.
                                            bool isLockContainer = true;

                                            // Virtual in and virtual out use false for the locking
                                            // flag passed to GetEnableStorageLocationDatas; every
                                            // other business type uses true.
                                            if (linesideWarehouse.BusinessType == BusinessType.VirtualOut ||
                                                linesideWarehouse.BusinessType == BusinessType.VirtualWhIn)
                                                isLockContainer = false;

                                            var storageLocations =
                                                linesideWarehouseController.GetEnableStorageLocationDatas(
                                                    tempWarehouse.Id, isLockContainer);
                                            // An empty location list throws. A non-empty list that
                                            // lacks the code leaves StorageLocation unchanged
                                            // without any error.
                                            if (storageLocations != null && storageLocations.Count > 0)
                                            {
                                                var tempStorageLocation =
                                                    storageLocations.FirstOrDefault(p =>
                                                        p.Code == mainDataItem.StorageLocation);
                                                if (tempStorageLocation != null)
                                                {
                                                    linesideWarehouse.StorageLocation = tempStorageLocation;

                                                }
                                            }
                                            else
                                            {
                                                throw new ValidationException(("入库仓库对应库位:[{0}]不存在").L10nFormat(
                                                    mainDataItem.StorageLocation));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        throw new ValidationException(("入库仓库:[{0}]不存在").L10nFormat(mainDataItem
                                            .Warehouse));
                                    }
                                }

                                // Allocate warehouse is optional. When it is given, its code must
                                // exist in allocateWarehouseList, or the import throws.
                                if (!mainDataItem.AllocateWarehouse.IsNullOrEmpty())
                                {
                                    var tempWarehouse =
                                        allocateWarehouseList.FirstOrDefault(p => p.Code == mainDataItem.AllocateWarehouse);
                                    if (tempWarehouse != null)
                                    {
                                        linesideWarehouse.AllocateWarehouse = tempWarehouse;
                                    }
                                    else
                                    {
                                        throw new ValidationException(("调拨仓库:[{0}]不存在").L10nFormat(mainDataItem.AllocateWarehouse));
                                    }
                                }
                                // Each record is saved in its own transaction, so records saved
                                // for earlier groups stay committed even if a later group throws.
                                try
                                {
                                    using (var scope = DbAccesserFactory.TransactionScope())
                                    {
                                        RepositoryFactory.Save(linesideWarehouse);
                                        // Complete marks the scope to commit; leaving the using
                                        // block without it rolls the save back.
                                        scope.Complete();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The inner exception's message is preferred because it
                                    // usually carries the database error. It is appended to the
                                    // message column of every row in the group, and the loop moves
                                    // on to the next group.
                                    string message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                                    mainDataItem.DetailInfo.ToList().BatchAppendText(
                                        ImportDataHandle.MessageColumnName, message);
                                    continue;
                                }

                            }
                            else
                            {
                                // Unlike save errors, a missing resource throws and ends the whole
                                // import.
                                throw new ValidationException(("工序对应的资源:[{0}]不存在").L10nFormat(mainDataItem
                                    .WipResouce));
                            }
                        }
                        else
                        {
                            throw new ValidationException("工序对应的资源无数据".L10nFormat());
                        }
                        
                    }
                }

                #endregion
            }

            #endregion



        }


        #endregion
    }
}

namespace CYVIVO.LES.LinesideWarehouses.Datas
{
    #region Model

        /// <summary>
        /// Holds a resource id and a process id together with a business type. Inspection result
        /// and process mode are nullable, so null means the value is absent.
        /// </summary>
        [Serializable]
        public class LinesideData
        {
            public double ResId { get; set; }
            public double ProcessId { get; set; }
            public BusinessType BusinessType { get; set; }
            public InspectionResult? InspectionResult { get; set; }
            public ZENNOTIAProcessMode? ProcessMode { get; set; }
        }

    #endregion
}
