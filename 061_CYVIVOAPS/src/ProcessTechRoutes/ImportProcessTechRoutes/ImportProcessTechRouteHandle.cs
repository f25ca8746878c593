/*
 * Turns spreadsheet rows into process route records and saves the routes that pass validation.
 * ProcessBusinessDataHandle runs the import under a lock. It resets the shared fields, then
 * CreateImportData converts each row into an ImportTechRouteData. ImportData then loads the
 * existing route names and process techs, groups the rows by route name and validates each group,
 * appending errors to the message column of the source table. Valid groups become ProcessTechRoute
 * entities whose nodes are linked to their next node and numbered, and SaveImportData writes them
 * in one autonomous transaction. CreaetColumnValid only fills ColumnValidList and plays no part in
 * that path.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechRoutes.ImportTechRoute;

namespace CYVIVO.APS.ProcessTechRoutes.ImportProcessTechRoutes
{
    /// <summary>
    /// 制程路线导入处理
    /// </summary>
	[Service(FallbackType = typeof(ImportProcessTechRouteHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
	public class ImportProcessTechRouteHandle : IDisposable, IBusinessImport
	{
		#region 辅助列
        /// <summary>
        /// 制程路线节点集合
        /// </summary>
		private List<ImportTechRouteData> _importTechRouteDatas { get; set; } = new List<ImportTechRouteData>();
        /// <summary>
        /// 制程路线名称
        /// </summary>
        private List<string> _techRouteNameList { get; set; } = new List<string>();
        /// <summary>
        /// 制程工艺字典表
        /// </summary>
        private Dictionary<string, ProcessTech> _processTechsDictionary { get; set; } = new Dictionary<string, ProcessTech>();
        /// <summary>
        /// 待保存制程路线
        /// </summary>
        private EntityList<ProcessTechRoute> _toSaveTechRouteList { get; set; } = new EntityList<ProcessTechRoute>();
        /// <summary>
        /// 导入表格
        /// </summary>
        private DataTable _importTable;
        /// <summary>
        /// 导入同步锁
        /// </summary>
        private readonly object _importLock = new object();
		#endregion
        #region 列效验内容
        /// <summary>
        /// 列效验内容
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        #endregion

        #region 导入内容列名
        /// <summary>
        /// 导入内容列名
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
             "制程路线名称", "备注", "制程名称","下一节点制程名称","与下一节点关系","转运批量", "批量系数","运输时间(秒)"
        };
        #endregion
        
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ImportProcessTechRouteHandle()
        {
            
        }
        
		#endregion

        #region 创建效验

        /// <summary>
        /// 创建基础数据效验规则
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // The dictionary is rebuilt on every call, and the method returns this so the call can
            // be chained. Every column is declared as a string, so numeric rules for the batch,
            // ratio and time columns are applied later by IsNumeric.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("制程路线名称", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("备注", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("制程名称", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("下一节点制程名称", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("与下一节点关系", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("转运批量", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("批量系数", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("运输时间(秒)", new ValidColumn(ImportDataType.String, false, true));
            return this;
        }
        #endregion

        #region 数据处理

        /// <summary>
        /// Gives back the table that owns the first row, so error messages can be written onto that
        /// table's rows. It returns null for a null or empty array.
        /// </summary>
        private DataTable ToDataTable(DataRow[] rows)
        {
            if (rows == null || rows.Length == 0)
                return null;
            else
                return rows[0].Table;
        }
        /// <summary>
        /// 处理通用数据，获取待保存数据
        /// </summary>
        /// <param name="drs">数据行</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // The service is registered as a singleton, and all per-import state lives in instance
            // fields, so the lock makes concurrent imports run one after another.
            lock (_importLock)
            {
                // The collections are replaced on every import so that rows and routes from an
                // earlier call are never validated or saved again.
                _importTechRouteDatas = new List<ImportTechRouteData>();
                _toSaveTechRouteList = new EntityList<ProcessTechRoute>();
                _importTable = this.ToDataTable(drs);

                //获取待导入的数据
                CreateImportData(drs);
                //导入数据处理
                ImportData();

                // Only the save runs inside the transaction; validation and the route and node
                // number lookups happen before it. If Save throws, Complete is never reached and
                // the scope is disposed without completing.
                using (AutonomousTransactionScope _transaction = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    SaveImportData();
                    _transaction.Complete();
                }
            }
        }

        /// <summary>
        /// 保存导入数据
        /// </summary>
        private void SaveImportData()
        {
            #region 保存处理

            // When every group failed validation, or there were no rows, nothing is saved.
            if(_toSaveTechRouteList.Count > 0)
				RepositoryFactory.Save(_toSaveTechRouteList);
            
            #endregion
        }
        
        /// <summary>
        /// 创建导入数据
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private void CreateImportData(DataRow[] rows)
        {
            // i is the row's position in the incoming array and becomes Index, which later
            // addresses _importTable.Rows. Messages land on the right row only when the array
            // holds the table's rows in table order from its first row.
            int i = 0;
            foreach (DataRow item in rows)
            {
                // Each value is read by its header's position in ColumnNameList, so the table's
                // columns must follow that list's order.
                string techRouteName = item.Field<string>(ColIndex("制程路线名称"));//制程路线名称
                string remark = item.Field<string>(ColIndex("备注"));//备注
                string processTechName = item.Field<string>(ColIndex("制程名称"));//制程名称
                string postProcessTechName = item.Field<string>(ColIndex("下一节点制程名称"));//下一节点制程名称
                string productRelation = item.Field<string>(ColIndex("与下一节点关系"));//与下一节点关系
                string transferBatch = item.Field<string>(ColIndex("转运批量"));//转运批量
                string batchRatio = item.Field<string>(ColIndex("批量系数"));//批量系数
                string transportTime = item.Field<string>(ColIndex("运输时间(秒)"));//运输时间(秒)
                ImportTechRouteData techRouteNodeData = new ImportTechRouteData();
                techRouteNodeData.TechRouteName = techRouteName;
                techRouteNodeData.Remark = remark;
                techRouteNodeData.ProcessTechName = processTechName;
                techRouteNodeData.PostProcessTechName = postProcessTechName;
                techRouteNodeData.ProductRelation = productRelation;
                techRouteNodeData.Index = i;
                // Blank cells get defaults: transport time "0", transfer batch "0" and batch ratio
                // "1". The defaults pass IsNumeric, and a ratio of 1 also meets the rule that the
                // last node's ratio must equal 1.
                techRouteNodeData.TransportTime = transportTime.IsNullOrEmpty() ? "0" : transportTime;
                techRouteNodeData.TransferBatch = transferBatch.IsNullOrEmpty() ? "0" : transferBatch;
                techRouteNodeData.BatchRatio = batchRatio.IsNullOrEmpty() ? "1" : batchRatio;

                _importTechRouteDatas.Add(techRouteNodeData);
                i++;
            }
        }

        /// <summary>
        /// 验证制程路线节点字段是否合法
        /// </summary>
        /// <param name="techRouteNodeDatas">制程路线节点</param>
        private bool ValidateTechRouteData(List<ImportTechRouteData> techRouteNodeDatas)
        {
            // isVerify is shared by every node in the loop. Once any node fails, the remaining
            // nodes skip the process, next-node and batch-ratio checks, and they add nothing to
            // processTechList. The transfer batch and transport time checks still run for every
            // node.
            bool isVerify = true;
            //制程工艺列表
            var processTechList = new List<ProcessTech>();
            //检查制程路线明细
            foreach (ImportTechRouteData techRouteNodeData in techRouteNodeDatas)
            {
                //验证TechRouNodeName
                if (_techRouteNameList.Contains(techRouteNodeData.TechRouteName))
                {
                    // _techRouteNameList holds names that ImportData found already stored, so
                    // importing an existing route name is rejected.
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "制程路线名称[{0}已存在!".L10N().FormatArgs(techRouteNodeData.TechRouteName);
                    isVerify = false;
                }
                //验证制程
                if (isVerify)
                {
                    isVerify = ValidateProcessTech(techRouteNodeData, processTechList);
                }
                //验证下一节点制程
                if (isVerify)
                {
                    isVerify = ValidateNextProcessTech(techRouteNodeData);
                }
                //验证批量系数
                if (isVerify)
                {
                    isVerify = ValidateBatchRatio(techRouteNodeData);
                }
                //验证转运批量
                if (!IsNumeric(techRouteNodeData.TransferBatch) || !short.TryParse(techRouteNodeData.TransferBatch, out _))
                {
                    // The value must be digits only and must also fit a short. For example,
                    // "40000" passes IsNumeric but fails short.TryParse.
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "转运批量[{0}]格式不正确!".L10N().FormatArgs(techRouteNodeData.TransferBatch);
                    isVerify = false;
                }
                //验证运输时间
                if (!IsNumeric(techRouteNodeData.TransportTime))
                {
                    // Only the digit check applies here. The value is later converted with
                    // Convert.ToInt32.
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "运输时间[{0}]格式不正确!".L10N().FormatArgs(techRouteNodeData.TransportTime);
                    isVerify = false;
                }
            }
            //1、检查制程路线名称是否为空；
            if (techRouteNodeDatas.Any(p => p.TechRouteName.IsNullOrEmpty()))
            {
                // The route name is the group key, so an empty name is reported on every row of
                // the group.
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线名称为空!".L10N();
                });
            }
            //2、检查制程路线一条路线中只允许存在一个终点；最后一个工序的下一节点工序为空
            var pNoProcessTechList = techRouteNodeDatas.Where(p => p.PostProcessTechName.IsNullOrEmpty());
            // Exactly one node may have an empty next-node name. For A→B, B→C, C→(empty), the
            // count is 1 and the check passes. Two rows with empty next names, or none, put the
            // error on every row.
            if (pNoProcessTechList.Count() != 1)
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线只能存在一个终点!".L10N();
                });
                isVerify = false;
            }
            //3、同一个制程路线中存在相同制程工艺
            if (processTechList.Count != processTechList.Distinct().Count())
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线存在相同制程工艺!".L10N();
                });
                isVerify = false;
            }
            //验证下一节点制程名称是否在制程路线的制程名称中
            var postProcessTechNames = techRouteNodeDatas.Where(p => !p.PostProcessTechName.IsNullOrEmpty()).Select(p => p.PostProcessTechName).Distinct();
            // Every named next node must match some ProcessTechName in the same group, so a route
            // cannot point at a process outside itself.
            if (postProcessTechNames.Any(p => !techRouteNodeDatas.Any(q => q.ProcessTechName == p)))
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "下一节点制程名称不在制程路线[{0}]的所在制程名称中!".L10N().FormatArgs(p.TechRouteName);
                });
                isVerify = false;
            }
            //4、若制程路线中的上一节点制程工艺出现多次，报错
            var preProcesses = techRouteNodeDatas.Where(p => postProcessTechNames.Contains(p.PostProcessTechName)).Select(p => p.ProcessTechName);
            if (preProcesses.Count() != preProcesses.Distinct().Count())
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "不能存在重复出现的上一节点制程工艺名称!".L10N();
                });
                isVerify = false;
            }
            //5、验证逻辑闭环情况
            if (isVerify)
            {
                // The cycle walk runs only when everything else passed. This also guarantees the
                // unique keys its dictionary needs.
                isVerify = ValidateExistsLoop(techRouteNodeDatas);
            }
            return isVerify;
        }
        /// <summary>
        /// 验证制程工艺
        /// </summary>
        /// <param name="techRouteNodeData">制程路线节点</param>
        /// <param name="processTechList">制程工艺列表</param>
        /// <returns>制程工艺是否合法</returns>
        private bool ValidateProcessTech(ImportTechRouteData techRouteNodeData, List<ProcessTech> processTechList)
        {
            bool isVerify = true;

            // This branch handles a name that was given but not found among the process techs
            // loaded by ImportData.
            if (!techRouteNodeData.ProcessTechName.IsNullOrEmpty() && !_processTechsDictionary.ContainsKey(techRouteNodeData.ProcessTechName))
            {
                _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "制程工艺[{0}]不存在!".L10N().FormatArgs(techRouteNodeData.ProcessTechName);
                isVerify = false;
            }
            else if (techRouteNodeData.ProcessTechName.IsNullOrEmpty())
            {
                _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "制程工艺为空!".L10N();
                isVerify = false;
            }
            else
            {
                //节点自身闭环
                if (techRouteNodeData.ProcessTechName == techRouteNodeData.PostProcessTechName)
                {
                    // A node whose next process is itself is the smallest loop.
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] +=
                        "制程工艺[{0}]和下一节点的制程工艺[{1}]不能相同!".L10N().FormatArgs(techRouteNodeData.ProcessTechName, techRouteNodeData.PostProcessTechName);
                    isVerify = false;
                }
                //和上一节点闭环
                var preNodePorcessTechNames =
                    _importTechRouteDatas.Where(p => p.TechRouteName == techRouteNodeData.TechRouteName && p.PostProcessTechName == techRouteNodeData.ProcessTechName).Select(p => p.ProcessTechName).Distinct();
                if (preNodePorcessTechNames.Contains(techRouteNodeData.PostProcessTechName))
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "制程工艺节点之间不能闭环!".L10N();
                    isVerify = false;
                }
                // The lookup succeeds here because the first branch already ruled out missing
                // keys.
                _processTechsDictionary.TryGetValue(techRouteNodeData.ProcessTechName, out ProcessTech processTech);
                processTechList.Add(processTech);
                //最后一个节点排产类型非排产
                if (techRouteNodeData.PostProcessTechName.IsNullOrEmpty() && !processTech.IsScheduling)
                {
                    // The terminal node's process must have IsScheduling set.
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "最后一个节点制程工艺[{0}]必须为排产类型!".L10N().FormatArgs(techRouteNodeData.ProcessTechName);
                    isVerify = false;
                }
            }
            return isVerify;
        }
        /// <summary>
        /// 验证下一节点制程工艺
        /// </summary>
        /// <param name="techRouteNodeData">制程路线节点</param>
        /// <returns>下一节点制程工艺是否合法</returns>
        private bool ValidateNextProcessTech(ImportTechRouteData techRouteNodeData)
        {
            bool isVerify = true;

            // A next-node name that does not exist among the loaded process techs is reported.
            if (!techRouteNodeData.PostProcessTechName.IsNullOrEmpty() && !_processTechsDictionary.ContainsKey(techRouteNodeData.PostProcessTechName))
            {
                _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "下一节点制程工艺[{0}]不存在!".L10N().FormatArgs(techRouteNodeData.PostProcessTechName);
                isVerify = false;
            }

            if (!techRouteNodeData.PostProcessTechName.IsNullOrEmpty())
            {
                if (techRouteNodeData.ProductRelation.IsNullOrEmpty())
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "下一节点关系为空!".L10N();
                    isVerify = false;
                }
                else if (techRouteNodeData.ProductRelation.ToUpper() != "ES"
                         && techRouteNodeData.ProductRelation.ToUpper() != "SS")
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "下一节点关系[{0}]格式不正确!".L10N().FormatArgs(techRouteNodeData.ProductRelation);
                    isVerify = false;
                }
            }
            if (techRouteNodeData.PostProcessTechName.IsNullOrEmpty())
            {
                // A terminal node has no successor, so any relation value on it is rejected.
                if (!techRouteNodeData.ProductRelation.IsNullOrEmpty())
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "最后节点的下一节点关系[{0}]必须为空!".L10N().FormatArgs(techRouteNodeData.ProductRelation);
                    isVerify = false;
                }
            }
            return isVerify;
        }
        /// <summary>
        /// 验证批量系数
        /// </summary>
        /// <param name="techRouteNodeData">制程路线节点</param>
        /// <returns>批量系数是否合法</returns>
        private bool ValidateBatchRatio(ImportTechRouteData techRouteNodeData)
        {
            bool isVerify = true;

            // IsNumeric accepts only whole digits, so a ratio such as "0.5" fails here even though
            // Convert.ToDecimal could read it.
            if (!IsNumeric(techRouteNodeData.BatchRatio))
            {
                _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "批量系数[{0}]格式不正确!".L10N().FormatArgs(techRouteNodeData.BatchRatio);
                isVerify = false;
            }
            else
            {
                var batchRatio = Convert.ToDecimal(techRouteNodeData.BatchRatio);
                // "0" passes the digit check but fails this rule.
                if (batchRatio <= 0)
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "制程工艺节点[{0}]批量系数[{1}]必须大于零!".L10N().FormatArgs(techRouteNodeData.ProcessTechName, techRouteNodeData.BatchRatio);
                    isVerify = false;
                }
                // The terminal node's ratio must be exactly 1.
                if (techRouteNodeData.PostProcessTechName.IsNullOrEmpty() && batchRatio != 1)
                {
                    _importTable.Rows[techRouteNodeData.Index][ImportDataHandle.MessageColumnName] += "最后一个节点批量系数[{0}]必须等于1!".L10N().FormatArgs(techRouteNodeData.BatchRatio);
                    isVerify = false;
                }
            }

            return isVerify;
        }

        /// <summary>
        /// 验证是否闭环
        /// </summary>
        /// <param name="techRouteNodeDatas">制程路线节点</param>
        /// <returns>是否不存在回路</returns>
        private bool ValidateExistsLoop(List<ImportTechRouteData> techRouteNodeDatas)
        {
            bool isVerify = true;

            //回路计算
            var nodeRelDic =
                techRouteNodeDatas.Where(p => p.PostProcessTechName.IsNotEmpty()).ToDictionary(p => p.ProcessTechName, p => p.PostProcessTechName);
            if (nodeRelDic.Count == 0)
            {
                return isVerify;
            }
            //找到规划起点
            var startPorcessTechNames = nodeRelDic.Where(p => !nodeRelDic.Values.Any(q => q == p.Key)).Select(p => p.Key).ToList();
            if (startPorcessTechNames.Count == 0)
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线存在回路!".L10N();
                });
                isVerify = false;
                return isVerify;
            }
            // isInProcess is the path of the current walk, while visited collects every process
            // reached from any start.
            List<string> isInProcess = new List<string>();
            HashSet<string> visited = new HashSet<string>();
            for (var i = 0; i < startPorcessTechNames.Count; i++)
            {
                var processTechName = startPorcessTechNames[i];
                isInProcess.Clear();
                // The walk follows the next-process chain until it reaches a process with no
                // successor, normally the terminal node. A cycle reachable from a start would walk
                // forever, so the length cap stops it once the path exceeds the total number of
                // imported rows. For example, A→B, B→C, C→B walks A, B, C, B, C… until it hits the
                // cap.
                while (nodeRelDic.ContainsKey(processTechName))
                {
                    isInProcess.Add(processTechName);
                    visited.Add(processTechName);
                    nodeRelDic.TryGetValue(processTechName, out processTechName);
                    if (isInProcess.Count > this._importTechRouteDatas.Count)
                    {
                        break;
                    }
                }
                //若存在回路
                if (isInProcess.Count != isInProcess.Distinct().Count())
                {
                    techRouteNodeDatas.ForEach(p =>
                    {
                        _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线存在回路!".L10N();
                    });
                    isVerify = false;
                    break;
                }
            }
            // Steps not reached from any start step can only belong to a detached cycle.
            if (isVerify && visited.Count != nodeRelDic.Count)
            {
                techRouteNodeDatas.ForEach(p =>
                {
                    _importTable.Rows[p.Index][ImportDataHandle.MessageColumnName] += "制程路线存在回路!".L10N();
                });
                isVerify = false;
            }
            return isVerify;
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        private void ImportData()
        {
            //所需读取相关表信息
            var techRouteNameList = _importTechRouteDatas.Where(p => !p.TechRouteName.IsNullOrEmpty()).Select(p => p.TechRouteName).Distinct().ToList();
            // Route names that already exist in storage are kept for the duplicate-name check.
            _techRouteNameList = AppRuntime.Service.Resolve<TechRouteController>().GetTechRouteByNameList(techRouteNameList).Select(p => p.Name).Distinct().ToList();
            var processTechNameList = _importTechRouteDatas.Where(p => !p.ProcessTechName.IsNullOrEmpty()).Select(p => p.ProcessTechName).Distinct().ToList();
            var processTechList = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechByNameList(processTechNameList);
            // The loaded process techs must have unique names, since ToDictionary rejects
            // duplicate keys.
            _processTechsDictionary = processTechList.ToDictionary(p => p.Name);

            // Rows are grouped by route name, so the rows of one route need not be next to each
            // other in the sheet.
            Dictionary<string, List<ImportTechRouteData>> techRouteNodeDatasDictory =
                _importTechRouteDatas.GroupBy(p => p.TechRouteName).ToDictionary(p => p.Key, p => p.ToList());
            TechRouteController controller = AppRuntime.Service.Resolve<TechRouteController>();
            foreach (var key in techRouteNodeDatasDictory.Keys)
            {
                string techRouteName = key;
                var techRouteNodeDatas = techRouteNodeDatasDictory[key];
                // A failed group is skipped and keeps its messages in the table. The other groups
                // are still built and saved.
                if (!ValidateTechRouteData(techRouteNodeDatas))
                {
                    continue;
                }
                //保存信息
                ProcessTechRoute techRoute = new ProcessTechRoute();
                techRoute.Code = controller.GetTechRouteNo();
                techRoute.Name = techRouteName;
                // The route's remark is built from the distinct non-null remarks of the group's
                // rows.
                techRoute.Remark = techRouteNodeDatas.Select(p => p.Remark).Where(p=>p!=null).Distinct().Concat(";");
                techRoute.State = State.Effective;
                // The route Id is generated before its nodes are created because each node stores
                // it in ProcessTechRouteId.
                techRoute.GenerateId();
                foreach (var techRouteNodeData in techRouteNodeDatas)
                {
                    //添加制程路线节点
                    ProcessTechRouteNode techRouteNode = new ProcessTechRouteNode();
                    // The node Id must exist before it is recorded on the row data and handed to
                    // predecessors below.
                    techRouteNode.GenerateId();
                    techRouteNode.Code = controller.GetTechRouteNodeNo();
                    techRouteNode.ProcessTechRouteId = techRoute.Id;
                    techRouteNode.BatchRatio = Convert.ToDecimal(techRouteNodeData.BatchRatio);
                    // The defaults set in CreateImportData keep both strings non-null, so both
                    // conversions always run.
                    if (techRouteNodeData.TransportTime != null)
                        techRouteNode.TransportTime = Convert.ToInt32(techRouteNodeData.TransportTime);
                    if (techRouteNodeData.TransferBatch != null)
                        techRouteNode.TransferBatch = Convert.ToInt16(techRouteNodeData.TransferBatch);
                    // A terminal node has no relation and keeps the default ProductRelation.
                    if (!techRouteNodeData.ProductRelation.IsNullOrEmpty())
                    {
                        if (techRouteNodeData.ProductRelation.ToUpper() == "ES")
                        {
                            techRouteNode.ProductRelation = ProductRelation.ES;
                        }
                        else if (techRouteNodeData.ProductRelation.ToUpper() == "SS")
                        {
                            techRouteNode.ProductRelation = ProductRelation.SS;
                        }
                    }
                    if (_processTechsDictionary != null && !techRouteNodeData.ProcessTechName.IsNullOrEmpty())
                    {
                        ProcessTech processTech = null;
                        if (_processTechsDictionary.TryGetValue(techRouteNodeData.ProcessTechName, out processTech))
                        {
                            techRouteNode.ProcessTechId = processTech.Id;
                        }
                    }
                    // Links are made in two passes because nodes are created in row order, not
                    // route order. Each row first records its own node Id, and every row whose
                    // next process is this node's process receives that Id as NextTechRouteNodeId.
                    // For A→B, B→C, C→(empty), creating B's node sets A's next to B's Id, and
                    // creating C's node sets B's next to C's Id.
                    techRouteNodeData.TechRouteNodeId = techRouteNode.Id;
                    //录入节点下一节点Key值
                    var techRouteNodeDatasNextNodes = techRouteNodeDatas.Where(p => p.PostProcessTechName == techRouteNodeData.ProcessTechName);
                    if (techRouteNodeDatasNextNodes.Any())
                        techRouteNodeDatasNextNodes.ForEach(p => p.NextTechRouteNodeId = techRouteNode.Id);
                    techRoute.ProcessTechRouteNodeList.Add(techRouteNode);
                }
                // The second pass maps node Id to row and copies each row's NextTechRouteNodeId
                // onto its node. No row has an empty process name, so the terminal node's row
                // never receives a next Id.
                Dictionary<double, ImportTechRouteData> techRouteNodeDatasDictonary =
                    techRouteNodeDatas.ToDictionary(p => p.TechRouteNodeId);
                techRoute.ProcessTechRouteNodeList.ForEach(p =>
                {
                    techRouteNodeDatasDictonary.TryGetValue(p.Id, out var value);
                    if (value != null)
                        p.NextRouteNodeId = value.NextTechRouteNodeId;
                });
                // Qty is the number of nodes, one per row in the group.
                techRoute.Qty = techRouteNodeDatas.Count;
                SetRouteNodeNo(techRoute);
                _toSaveTechRouteList.Add(techRoute);
            }
        }

        /// <summary>
        /// 设置节点序号
        /// </summary>
        private void SetRouteNodeNo(ProcessTechRoute techRoute)
        {
            // The status is saved here and restored at the end, so assigning No does not leave the
            // route with a different persistence status.
            var persistenceStatus = techRoute.PersistenceStatus;
            var nodeModels = techRoute.ProcessTechRouteNodeList.ToList();
            //查询出制程路线的最后一个节点
            var model = nodeModels.FirstOrDefault(p => p.NextRouteNodeId == null);
            List<double> orderNodeId = new List<double>();
            // OrderByRouteNodeNo adds every predecessor before the node it leads to, and the
            // terminal node is appended last. For A→B→C the order is A, B, C, so the numbers are
            // 1, 2, 3.
            OrderByRouteNodeNo(orderNodeId, nodeModels, model);
            if (model != null)
            {
                orderNodeId.Add(model.Id);
            }
            orderNodeId.ForEach(e =>
            {
                // No is the node's position in the order plus one. Node Ids are unique, so IndexOf
                // finds the right entry.
                int no = orderNodeId.IndexOf(e) + 1;
                ProcessTechRouteNode routeModel = nodeModels.FirstOrDefault(p => p.Id == e);
                if (routeModel != null)
                {
                    routeModel.No = no;
                }
            });
            techRoute.PersistenceStatus = persistenceStatus;
        }

        /// <summary>
        /// 按制程路线号制程路线节点
        /// </summary>
        /// <param name="orderNodeId"></param>
        /// <param name="models"></param>
        /// <param name="model"></param>
        private void OrderByRouteNodeNo(List<double> orderNodeId, List<ProcessTechRouteNode> models,
            ProcessTechRouteNode model)
        {
            if (model != null)
            {
                // Each predecessor's own predecessors are added first, and then the predecessor
                // itself, so branches that merge are numbered in list order before the node they
                // join. For A→C and B→C, A gets 1, B gets 2 and C gets 3. The recursion ends
                // because routes with loops never get this far.
                var qry = models.Where(p => p.NextRouteNodeId == model.Id);
                qry.ForEach(e =>
                {
                    OrderByRouteNodeNo(orderNodeId, models, e);
                    if (e != null)
                    {
                        orderNodeId.Add(e.Id);
                    }
                });
            }
        }

        /// <summary>
        /// 判断数值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsNumeric(string str)
        {
            // The pattern accepts one or more ASCII digits only, with no sign, decimal point or
            // spaces. "007" passes, while "-1" and "1.5" fail.
            var reg = new Regex("^[0-9]{1,}$");
            return reg.IsMatch(str);
        }

		#endregion
        
        #region Dispose
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // The instance holds no unmanaged resources, and Dispose(bool) is an empty hook that
            // derived classes can override.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        /// <summary>
        /// Returns the header's position in ColumnNameList, or -1 when the name is not in the list.
        /// </summary>
        private int ColIndex(string columnName) => this.ColumnNameList.IndexOf(columnName);
    }
}
