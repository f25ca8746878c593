/*
 * Checks imported plan rows column by column, then turns the accepted rows into plan view models.
 * CreaetColumnValid must run first, because it attaches a validator to each column. The validators
 * fill code-to-entity caches and also read other cells of the same row (columns 0, 1 and 4). The
 * sheet and resource checks therefore depend on the order and resource columns having been
 * validated earlier. ProcessBusinessDataHandle then builds models from those caches and subtracts
 * quantities already planned per process sheet. It rejects rows that exceed what remains and
 * passes the rest to the modify helper. Dispose empties the caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Simulations.PlanManageViewModels.Configs;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations.PlanManageViewModels.ImportPlanManages
{
    /// <summary>
    /// 计划管理的导入
    /// </summary>
    [Service(FallbackType = typeof(ImportPlanManageHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportPlanManageHandle : IBusinessImport
    {
        #region 属性
        /// <summary>
        /// 生产订单编号集合
        /// </summary>
        private Dictionary<string, ProductOrder> ProductOrderCodeDic = new Dictionary<string, ProductOrder>();
        /// <summary>
        /// 制程工艺单编号集合
        /// </summary>
        private Dictionary<string, ProcessTechOrder> ProcessTechOrderCodeDic = new Dictionary<string, ProcessTechOrder>();
        /// <summary>
        /// 生产资源编号集合
        /// </summary>
        private Dictionary<string, WipResource> WipResourceCodeDic = new Dictionary<string, WipResource>();
        /// <summary>
        /// 工单类型编号集合
        /// </summary>
        private Dictionary<string, WorkOrderType> WorkOrderTypeDic;
        /// <summary>
        /// The position of each name here is the index ColIndex returns. The validators' fixed
        /// indexes depend on it: 0 is the order code, 1 the sheet code and 4 the start time.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "生产订单编号", "制程工艺单编号", "生产资源编号", "计划数量", "计划开始时间", "计划结束时间", "工单号", "工单类型" };

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; } 
        #endregion
        /// <summary>
        /// 初始化数据验证列	
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Each column gets a data type, a required flag and an optional validator delegate.
            // Work order number has no validator.
            ColumnValidList = new Dictionary<string, ValidColumn>() {
                //生产订单编号	制程工艺单编号	生产资源编号	计划数量	计划开始时间	计划结束时间	工单号	工单类型
                { "生产订单编号",new ValidColumn(ImportDataType.String,true,ValidProductOrder)},
                { "制程工艺单编号",new ValidColumn(ImportDataType.String,true,ValidProcessTechOrder)},
                { "生产资源编号",new ValidColumn(ImportDataType.String,true,ValidWipResource)},
                { "计划数量",new ValidColumn(ImportDataType.Int,true,ValidPlanQty)},
                { "计划开始时间",new ValidColumn(ImportDataType.String,true,ValidStartTime)},
                { "计划结束时间",new ValidColumn(ImportDataType.String,true,ValidEndTime)},
                { "工单号",new ValidColumn(ImportDataType.String,false)},
                { "工单类型",new ValidColumn(ImportDataType.String,false,ValidWordOrderType)},
            };
            // Returns the same handler so the call can be chained.
            return this;
        }
        #region 字段验证相关
        /// <summary>
        /// 验证生产订单是否存在
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidProductOrder(object obj, out string messageTip, DataRow dr)
        {
            var productOrderCode = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            // Recreates the cache if it was set to null, for example by a caller.
            if (ProductOrderCodeDic == null)
            {
                ProductOrderCodeDic = new Dictionary<string, ProductOrder>();
            }

            //查询重复数据的时候可以不再进行业务对象的查询
            if (!ProductOrderCodeDic.ContainsKey(productOrderCode))
            {
                // Only orders that are found get cached. A code that is missing from the system is
                // queried again on every row that repeats it.
                var order = AppRuntime.Service.Resolve<ProductOrderController>()
                .GetProductOrderByCode(productOrderCode);
                if (order != null)
                {
                    ProductOrderCodeDic.Add(productOrderCode, order);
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
        /// 验证制程工艺单是否存在
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidProcessTechOrder(object obj, out string messageTip, DataRow dr)
        {
            var processCode = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (ProcessTechOrderCodeDic == null)
            {
                ProcessTechOrderCodeDic = new Dictionary<string, ProcessTechOrder>();
            }

            //查询重复数据的时候可以不再进行业务对象的查询
            if (!ProcessTechOrderCodeDic.ContainsKey(processCode))
            {
                var order = AppRuntime.Service.Resolve<ProcessTechOrderController>()
                .GetProcessTechOrderByCode(processCode);

                if (order != null)
                {
                    // The sheet must belong to the production order in column 0 of the same row.
                    // If that order failed validation, it is not cached and this check fails. A
                    // mismatched sheet is not cached, so a later row with the same code queries it
                    // again.
                    if (!ProductOrderCodeDic.ContainsKey(dr[0].ToString()) || ProductOrderCodeDic[dr[0].ToString()].Id != order.ProductOrderId)
                    {
                        messageTip = "与生产订单不对应".L10N();
                        result = false;
                    }
                    else
                    {
                        ProcessTechOrderCodeDic.Add(processCode, order);
                    }
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            else if (!ProductOrderCodeDic.ContainsKey(dr[0].ToString()) || ProductOrderCodeDic[dr[0].ToString()].Id != ProcessTechOrderCodeDic[processCode].ProductOrderId)
            {
                messageTip = "与生产订单不对应".L10N();
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 验证生产资源是否存在
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidWipResource(object obj, out string messageTip, DataRow dr)
        {
            var resCode = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (WipResourceCodeDic == null)
            {
                WipResourceCodeDic = new Dictionary<string, WipResource>();
            }

            //查询重复数据的时候可以不再进行业务对象的查询
            if (!WipResourceCodeDic.ContainsKey(resCode))
            {
                var wipResource = AppRuntime.Service.Resolve<WipResourceController>()
                .GetScheResourceByResCode(resCode);
                if (wipResource != null)
                {
                    bool isNotTechType;
                    // If the row's sheet failed validation, it is not cached and the resource is
                    // treated as a mismatch. A resource with no ProcessTechTypeId accepts any
                    // sheet's process type.
                    if (ProcessTechOrderCodeDic.ContainsKey(dr[1].ToString()))
                    {
                        isNotTechType = wipResource.ProcessTechTypeId.HasValue && ProcessTechOrderCodeDic[dr[1].ToString()].ProcessTech.ProcessTechTypeId != wipResource.ProcessTechTypeId.Value;
                    }
                    else
                    {
                        isNotTechType = true;
                    }

                    if (isNotTechType)
                    {
                        messageTip = "与制程单的制程类型不对应".L10N();
                        result = false;
                    }
                    else
                    {
                        bool isNoFacility;
                        // An order without a FactoryId accepts a resource from any factory.
                        // Example: order factory 3 and resource factory 5 fails, and the resource
                        // is not cached.
                        if (ProductOrderCodeDic.ContainsKey(dr[0].ToString()))
                        {
                            isNoFacility = ProductOrderCodeDic[dr[0].ToString()].FactoryId.HasValue && ProductOrderCodeDic[dr[0].ToString()].FactoryId != wipResource.FactoryId;
                        }
                        else
                        {
                            isNoFacility = true;
                        }
                        if (isNoFacility)
                        {
                            messageTip = "与生产订单指定的分配工厂不匹配".L10N();
                            result = false;
                        }
                        else
                        {
                        // A resource is cached on first success; a later row with the same code is
                        // checked against its own sheet and order below.
                        WipResourceCodeDic.Add(resCode, wipResource);
                        }
                    }
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            else
            {
                // The same two checks as for a new resource, in the same order, run against the
                // cached entity using this row's sheet and order.
                var cachedRes = WipResourceCodeDic[resCode];
                if (!ProcessTechOrderCodeDic.ContainsKey(dr[1].ToString()) || (cachedRes.ProcessTechTypeId.HasValue && ProcessTechOrderCodeDic[dr[1].ToString()].ProcessTech.ProcessTechTypeId != cachedRes.ProcessTechTypeId.Value))
                {
                    messageTip = "与制程单的制程类型不对应".L10N();
                    result = false;
                }
                else if (!ProductOrderCodeDic.ContainsKey(dr[0].ToString()) || (ProductOrderCodeDic[dr[0].ToString()].FactoryId.HasValue && ProductOrderCodeDic[dr[0].ToString()].FactoryId != cachedRes.FactoryId))
                {
                    messageTip = "与生产订单指定的分配工厂不匹配".L10N();
                    result = false;
                }
            }
           return result;
        }

        /// <summary>
        /// 验证计划数量
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidPlanQty(object obj, out string messageTip, DataRow dr)
        {
            var qty = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            // An empty cell passes this validator; only non-empty text is parsed.
            if (qty.IsNotEmpty())
            {
                // Inputs such as "0", "-3" and "1.5" all fail here.
                if (!int.TryParse(qty, out var planQty) || planQty <= 0)
                {
                        messageTip = "必须是正整数".L10N();
                        result = false;
                }
                else
                {
                    // ReSharper disable once InvertIf
                    if (ProcessTechOrderCodeDic.ContainsKey(dr[1].ToString())&& ProcessTechOrderCodeDic[dr[1].ToString()].Qty < planQty)
                    {
                        messageTip = "计划数量不能大于制程单数量".L10N();
                        result = false;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 验证开始时间
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidStartTime(object obj, out string messageTip, DataRow dr)
        {
            var str = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (str.IsNotEmpty())
            {
                // Checks only that the text parses as a date; the parsed value is discarded.
                if (!DateTime.TryParse(str, out _))
                {
                    messageTip = "请输入正确的日期形式".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 验证结束时间
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidEndTime(object obj, out string messageTip, DataRow dr)
        {
            var str = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (str.IsNotEmpty())
            {
                if (!DateTime.TryParse(str, out var endTime))
                {
                    messageTip = "请输入正确的日期形式".L10N();
                    result = false;
                }
                else
                {
                    // ReSharper disable once InvertIf
                    if (DateTime.TryParse(dr[4].ToString(), out var startTime)&&startTime>= endTime)
                    {
                        messageTip = "要大于开始时间".L10N();
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 验证工单类型
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip">错误提示信息</param>
        /// <returns>true:成功,false:失败</returns>
        private bool ValidWordOrderType(object obj, out string messageTip, DataRow dr)
        {
            var type = obj.ToString();
            var result = true;
            messageTip = string.Empty;

            // An empty type is allowed and leaves the model's type null.
            if (type.IsNullOrEmpty())
            {
                return result;
            }
            // ReSharper disable once InvertIf
            if (WorkOrderTypeDic == null)
            {
                WorkOrderTypeDic = new Dictionary<string, WorkOrderType>();

                foreach (WorkOrderType typeValue in Enum.GetValues(typeof(WorkOrderType)))
                {
                    if (WorkOrderTypeDic.ContainsKey(typeValue.ToLabel()))
                    {
                        continue;
                    }
                    WorkOrderTypeDic.Add(typeValue.ToLabel(), typeValue);
                }
            }

            // ReSharper disable once InvertIf
            if (!WorkOrderTypeDic.ContainsKey(type))
            {
                messageTip = "不是工单类型的枚举值之一".L10N();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 释放不再使用的对象
        /// </summary>
        public void Dispose()
        {
            // Empties the caches so the next import starts fresh. The type map uses a null check
            // because it stays null if no row had a type.
            ProductOrderCodeDic.Clear();
            ProcessTechOrderCodeDic.Clear();
            WipResourceCodeDic.Clear();
            WorkOrderTypeDic?.Clear();
        }
        #endregion

        /// <summary>
        /// 逻辑处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Holds the models that survive; rows over the quantity limit are removed from it
            // below.
            var planManageViewModelList = new EntityList<PlanManageViewModel>();

            //排错用
            var planManageList = new Dictionary<PlanManageViewModel, DataRow>();
            //生产订单编号	制程工艺单编号	生产资源编号	计划数量	计划开始时间	计划结束时间	工单号	工单类型
            foreach (DataRow dataRow in drs)
            {
                // A null result means a code was not in the caches or a value failed to parse;
                // such rows are dropped without a message here.
                var plan = InitPlanManageViewModel(dataRow);
                if (plan != null)
                {
                    planManageViewModelList.Add(plan);
                    planManageList.Add(plan, dataRow);
                }
            }

            // Reads the configured import mode for PlanManageViewModel, and the controller call
            // below uses it.
            var mode = ConfigService.GetConfig(new ImportModeConfig(), typeof(PlanManageViewModel)).ImportMode;

            var proTechOrderIds = planManageViewModelList.Select(p => p.ProcessTechOrderId).Distinct().ToList();

            //获取ProTechOrderId对应的已经安排的计划数量
            var proTechOrderIdUnArrageQtyDic = AppRuntime.Service.Resolve<PlanManageViewModelController>()
                .GetProTechOrderIdUnArrageQtyDic(proTechOrderIds, mode);

            //ProTechOrderIds 对应的制程单数量
            var proTechOrderIdQtyDic = ProcessTechOrderCodeDic.Values
                .Where(p => proTechOrderIds.Contains(p.Id))
                .ToDictionary(p => p.Id, r => r.Qty);

            // Only sheets present in both dictionaries are reduced. Example: sheet quantity 100
            // with 30 already planned leaves 70.
            var commonKeys = proTechOrderIdUnArrageQtyDic.Keys.Intersect(proTechOrderIdQtyDic.Keys);
            foreach (var key in commonKeys)
            {
                proTechOrderIdQtyDic[key] -= proTechOrderIdUnArrageQtyDic[key];
            }

            // Walks backwards so that Remove does not shift rows not yet visited; rows later in
            // the file claim quantity first. Example: 70 left, with rows of 50 then 30, accepts
            // the 30 (leaving 40) and rejects the 50.
            for (var i = planManageViewModelList.Count - 1; i >= 0; i--)
            {
                var viewModel = planManageViewModelList[i];
                // A sheet with no available-quantity entry skips the check and keeps the row.
                if (!proTechOrderIdQtyDic.TryGetValue(viewModel.ProcessTechOrderId, out var planAmount))
                {
                    continue;
                }
                if (viewModel.PlanAmount <= planAmount)
                {
                    proTechOrderIdQtyDic[viewModel.ProcessTechOrderId] -= viewModel.PlanAmount;
                }
                else
                {
                    var message = "导入的计划数量超过可排数量！".L10N();
                    var dr = planManageList[viewModel];
                    // Appends the message to any text already in the row's message column instead
                    // of replacing it.
                    dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + message;
                    planManageViewModelList.Remove(viewModel);
                }
            }
            var modifyHelper = new PlanManageViewModelModifyHelper();

        
            // Only the rows that passed the quantity checks reach the helper.
            modifyHelper.ImportPlanManageViewModels(planManageViewModelList);
        }

        /// <summary>
        /// Builds a model from a row using the caches filled during validation. Any missing key or
        /// failed parse throws and is caught, and the method returns null. New models get UnArrange
        /// status and copy RequireDelivery from the order.
        /// </summary>
        private PlanManageViewModel InitPlanManageViewModel(DataRow dataItem)
        {
            var orderCode = dataItem.Field<string>(ColIndex("生产订单编号"));
            var proTechOrderCode = dataItem.Field<string>(ColIndex("制程工艺单编号"));
            var wipResourceCode = dataItem.Field<string>(ColIndex("生产资源编号"));
            var planQty = dataItem.Field<string>(ColIndex("计划数量"));
            var planStartTime = dataItem.Field<string>(ColIndex("计划开始时间"));
            var planEndTime = dataItem.Field<string>(ColIndex("计划结束时间"));
            var workOrder = dataItem.Field<string>(ColIndex("工单号"));
            var workOrderType = dataItem.Field<string>(ColIndex("工单类型"));

            var planManageViewModel = new PlanManageViewModel();

            try
            {

                #region 赋值
                var productOrder = ProductOrderCodeDic[orderCode];
                planManageViewModel.ProductOrderId = productOrder.Id;

                planManageViewModel.ProductOrder = productOrder;
                planManageViewModel.RequireDelivery = productOrder.RequireDelivery;

                var proTechOrder = ProcessTechOrderCodeDic[proTechOrderCode];
                planManageViewModel.ProcessTechOrderId = proTechOrder.Id;
                planManageViewModel.ProcessTechOrder = proTechOrder;

                var wipRes = WipResourceCodeDic[wipResourceCode];
                planManageViewModel.ResourceId = wipRes.Id;
                planManageViewModel.WorkshopId = wipRes.WorkShopId;


                // Uses Parse rather than TryParse, so an empty or invalid quantity or time throws
                // and leads to the null return.
                planManageViewModel.PlanAmount = int.Parse(planQty);
                planManageViewModel.StartTime = DateTime.Parse(planStartTime);
                planManageViewModel.EndTime = DateTime.Parse(planEndTime);
                planManageViewModel.Status = TaskPlanStatus.UnArrange;



                if (workOrder.IsNotEmpty())
                {
                    planManageViewModel.WorkOrder = workOrder;
                }

                // An empty type gives null. Otherwise the lazily built type map is used; if it was
                // never built, the exception leads to the null return.
                planManageViewModel.WorkOrderType = workOrderType.IsNullOrEmpty() ? (WorkOrderType?)null : WorkOrderTypeDic[workOrderType];
                #endregion

            }
            catch
            {
                return null;
            }
            return planManageViewModel;
        }

        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }
    }
}
