/*
 * Imports daily production reports from tabular rows into daily schedule records, one per order,
 * resource, shift and date. The import framework gets per-column checks from CreaetColumnValid.
 * Two of those checks, ValidProcessTechOrder and ValidResource, fill code-to-Id caches as a side
 * effect. ProcessBusinessDataHandle later reads Ids only from those caches, so validation has to
 * run first or the lookups return 0. Processing merges matching rows, resolves shift and plan
 * task, checks the date, replaces any existing record for the same key and saves each group in its
 * own autonomous transaction. Failures are written to the message column of a group's first row
 * instead of stopping the import.
 */
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.EventMessages.Release;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Scheduling.DailySchedules.ImportDailySchedule
{
    using CYVIVO.Common.ImportHelper;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Globalization;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Services;

    /// <summary>
    /// Registered as a singleton, so the two Id caches below live on one shared instance and carry
    /// over between calls until Dispose clears them.
    /// </summary>
    [Service(FallbackType = typeof(ImportDailyScheduleHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportDailyScheduleHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Expected header order. ColIndex reads cells by their position in this list, so incoming
        /// rows must have their columns in exactly this order.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            // 表头栏位名称
            "制程工艺单号",
            "资源编号",
            "班次",
            "生产日期",
            "报工数量",
            "消耗工时"
        };

        /// <summary>
        /// Maps process tech order code to Id. It is filled only by ValidProcessTechOrder, for
        /// orders that passed the state check, and is read by GetProTechOrderId.
        /// </summary>
        Dictionary<string, double> proTechOrderDic = new Dictionary<string, double>();
        /// <summary>
        /// Maps resource code to Id. It is filled only by ValidResource, for enabled resources, and
        /// is read by GetResourceId.
        /// </summary>
        Dictionary<string, double> resourceDic = new Dictionary<string, double>();

        public List<string> ColumnNameList { get => columnNameList; set => columnNameList = value; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Builds the rule table keyed by header name. All six columns use the same ValidColumn
        /// flags, and four of them attach a custom check. It returns this so the call can be
        /// chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // 需要验证的栏位,有验证方法的栏位必须设置 NeedValid = true;
            this.ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                { "制程工艺单号", new ValidColumn(ImportDataType.String, true,new Validation(ValidProcessTechOrder), true) },
                { "资源编号", new ValidColumn(ImportDataType.String, true, new Validation(ValidResource), true) },
                { "班次", new ValidColumn(ImportDataType.String, true, true)},
                { "生产日期", new ValidColumn(ImportDataType.Date, true, true) },
                { "报工数量", new ValidColumn(ImportDataType.Int, true,new Validation(ValidQty), true) },
                { "消耗工时", new ValidColumn(ImportDataType.Int, true,new Validation(ValidCostHour), true) }
            };

            return this;
        }

        private bool ValidProcessTechOrder(object obj, out string messageTip, DataRow dr)
        {
            // The field is passed by ref so the helper can recreate the cache if Dispose has set
            // it to null.
            return ValidDailyScheduleDataHelper.ValidProcessTechOrder(ref proTechOrderDic, obj.ToString(), out messageTip);
        }

        private bool ValidResource(object obj, out string messageTip, DataRow dr)
        {
            return ValidDailyScheduleDataHelper.ValidResource(ref resourceDic, obj.ToString(), out messageTip);
        }
        /// <summary>
        /// A blank cell passes. Otherwise the text must parse as a decimal above zero: "2.5"
        /// passes, while "0", "-1" or "abc" fail with the same message.
        /// </summary>
        private bool ValidQty(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isValid = true;
            messageTip = string.Empty;

            if (!string.IsNullOrEmpty(value))
            {
                if (!decimal.TryParse(value, out var target) || target <= decimal.Zero)
                {
                    messageTip = StringExtension.L10N("必须为大于0");
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Applies the same rule as ValidQty to the hours column: blank passes, otherwise it must
        /// be a decimal above zero.
        /// </summary>
        private bool ValidCostHour(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isValid = true;
            messageTip = string.Empty;

            if (!string.IsNullOrEmpty(value))
            {
                if (!decimal.TryParse(value, out var target) || target <= decimal.Zero)
                {
                    messageTip = StringExtension.L10N("必须为大于0");
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Clears both caches and sets them to null. A later validation call recreates them through
        /// its ref parameter.
        /// </summary>
        public void Dispose()
        {
            if (proTechOrderDic != null)
            {
                proTechOrderDic.Clear();
                proTechOrderDic = null;
            }
            if (resourceDic != null)
            {
                resourceDic.Clear();
                resourceDic = null;
            }
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows with the same order, resource, shift and date text become one frame whose
            // quantity and hours are summed. For example, two rows with 30 and 20 pieces give one
            // record of 50. Grouping uses the raw date text, so one day written two ways forms two
            // groups. A null cell counts as 0 under Convert.ToDecimal. rows keeps the originals so
            // messages can be written back.
            var dataFrames = drs.GroupBy(p => new
            {
                proTechOrderCode = p.Field<string>(this.ColIndex("制程工艺单号")),
                resourceCode = p.Field<string>(this.ColIndex("资源编号")),
                shiftName = p.Field<string>(this.ColIndex("班次")),
                productDate = p.Field<string>(this.ColIndex("生产日期")),
            }).Select(p => new
            {
                proTechOrderCode = p.Key.proTechOrderCode,
                resourceCode = p.Key.resourceCode,
                shiftName = p.Key.shiftName,
                productDate = p.Key.productDate,
                qty = p.Sum(q => Convert.ToDecimal(q.Field<string>(this.ColIndex("报工数量")))),
                costHour = p.Sum(q => Convert.ToDecimal(q.Field<string>(this.ColIndex("消耗工时")))),
                rows = p.ToList()
            }).ToList();

            foreach (var dataFrame in dataFrames)
            {
                // Each group gets its own autonomous scope. Every exit by continue, including from
                // the catch, skips scope.Complete(), so only groups that reach the end are
                // completed. One failing group does not stop the others.
                using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    try
                    {
                        //限制数据来源
                        var controller = AppRuntime.Service.Resolve<DailyScheduleController>();
                        // Tags the writes made through this controller below as coming from an
                        // import.
                        controller.UpdateDataSource = SourceType.IMPORT;
                        //常用 值
                        var proTechOrderCode = dataFrame.proTechOrderCode;
                        var resourceCode = dataFrame.resourceCode;
                        var shiftName = dataFrame.shiftName;
                        var productDate = dataFrame.productDate;
                        var qty = dataFrame.qty;
                        var costHour = dataFrame.costHour;

                        //检查 【班次】 
                        var resourceId = this.GetResourceId(resourceCode);
                        // Both Ids come from the caches filled during validation. Each is 0 when
                        // its code was never cached.
                        var proTechOrderId = this.GetProTechOrderId(proTechOrderCode);
                        //1、班次信息
                        var shiftList = controller.GetShiftList(resourceId);
                        // The shift name is checked twice: first that it exists at all, then that
                        // it is among this resource's shifts. Each failure gets its own message.
                        var shiftService = AppRuntime.Service.Resolve<ShiftTypeController>();
                        var tempShift = shiftService.GetShiftFromName(shiftName);
                        if (tempShift == null)
                        {
                            dataFrame.rows[0][ImportDataHandle.MessageColumnName] = "班次不存在于系统".L10N();
                            continue;
                        }
                        var tmpShift = shiftList.FirstOrDefault(p => p.Name == shiftName);   //获取班次实体
                        if (tmpShift == null)
                        {
                            dataFrame.rows[0][ImportDataHandle.MessageColumnName] = "班次不存在于生产资源对应的班次列表".L10N();
                            continue;
                        }
                        var shiftId = tmpShift.Id;  //班次 Id
                        //生产计划与制程工艺单
                        var planTaskSer = AppRuntime.Service.Resolve<PlanTaskController>();
                        var tempPlanTaskList = planTaskSer.GetPlanTaskList(resourceId, proTechOrderId);
                        // Groups with no matching plan task are reported on their first row and
                        // skipped.
                        if (tempPlanTaskList.Count > 0)
                        {
                            // Only the first plan task returned is used. DetailId comes from its
                            // detail whose ProcessTechTaskId equals the order Id.
                            var tmpPlanTask = tempPlanTaskList.FirstOrDefault();
                            var planTaskId = tmpPlanTask.Id;
                            var detailId = tmpPlanTask.PlanTaskDetailList.FirstOrDefault(p => p.PlanTaskId == planTaskId
                            && p.ProcessTechTaskId == proTechOrderId).Id;


                            //检查 【生产日期】  限制 今天或今天之前的日期才有效
                            List<DailySchedulePlanData> DailySchedulePlanDataList = new List<DailySchedulePlanData>();
                            var model = new DailySchedulePlanData
                            {
                                PlanTaskId = planTaskId,
                                DetailId = detailId,
                                ProcessTechOrderCode = proTechOrderCode,
                                WipResourceId = resourceId,
                                ShiftId = shiftId,
                                FinishedAmount = qty,
                                CostHour = costHour,
                            };

                            // The future-date check applies to dates read by either parser.
                            if (ValidColumn.TransferDate(productDate, out DateTime tmpDate)
                                || this.TransferDate(productDate, out tmpDate))
                            {
                                // Only date parts are compared, so today passes and tomorrow is
                                // rejected. If neither parser reads the text, FinishedDate stays
                                // unset and tmpDate holds DateTime.MinValue from TryParseExact,
                                // which is then used in the lookup below.
                                DateTime testDate = DateTime.Now.Date; //今天  
                                if (tmpDate.Date > testDate)
                                {
                                    dataFrame.rows[0][ImportDataHandle.MessageColumnName] = "生产日期只能是今天或今天之前的".L10N();
                                    continue;
                                }
                                model.FinishedDate = tmpDate;
                            }

                            DailySchedulePlanDataList.Add(model);

                            //重新执行时需要删除历史执行的每日生产对象
                            DailySchedule tmpE = controller.IsExistDailySchedule(proTechOrderId, resourceId, shiftId, planTaskId, tmpDate);

                            // An existing record with the same order, resource, shift, plan task
                            // and date is saved as deleted before the new data is written. This
                            // way a re-import does not leave the earlier record in place.
                            if (tmpE != null)
                            {
                                tmpE.PersistenceStatus = PersistenceStatus.Deleted;
                                RepositoryFactory.Save(tmpE);
                                controller.UpdateDailyScheduleList(DailySchedulePlanDataList);
                            }
                            else
                            {
                                controller.UpdateDailyScheduleList(DailySchedulePlanDataList);
                            }
                        }
                        else
                        {
                            dataFrame.rows[0][ImportDataHandle.MessageColumnName] = "生产计划不存在于系统".L10N();
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // When connecting to data directly, the outer message is shown. Otherwise
                        // the inner exception's message is preferred, falling back to the outer
                        // one.
                        var message = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                        // Appends to any message already on the first row rather than overwriting
                        // it.
                        dataFrame.rows[0][ImportDataHandle.MessageColumnName] = dataFrame.rows[0][ImportDataHandle.MessageColumnName]?.ToString() + message;
                        continue;
                    }
                    scope.Complete();
                }
            }
        }

        /// <summary>
        /// Returns the Id cached during validation, or 0 for a code that was never cached.
        /// </summary>
        private double GetProTechOrderId(string key)
        {
            if (proTechOrderDic.ContainsKey(key))
                return proTechOrderDic[key];
            else
                return 0;
        }
        /// <summary>
        /// Same lookup as GetProTechOrderId, against the resource cache.
        /// </summary>
        private double GetResourceId(string key)
        {
            if (resourceDic.ContainsKey(key))
                return resourceDic[key];
            else
                return 0;
        }

        /// <summary>
        /// Returns the header's position in columnNameList, or -1 if the name is absent.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Fallback parser for hyphen-separated text: a two-digit day, a month number followed by
        /// 月, and a four-digit year. It uses the invariant culture with no extra styles, so other
        /// separators or a two-digit year fail.
        /// </summary>
        private bool TransferDate(string tdate, out DateTime outdate)
        {
            string[] dateFormat = { "dd-M月-yyyy" };

            var isValid = DateTime.TryParseExact(tdate, dateFormat, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out outdate);
            return isValid;
        }
    }
}
