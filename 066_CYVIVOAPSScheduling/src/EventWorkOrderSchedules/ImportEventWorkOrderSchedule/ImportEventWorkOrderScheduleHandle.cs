/*
 * Imports planned and actual finish dates for work-order key-event schedules from spreadsheet
 * rows. ColumnNameList fixes the column order that ColIndex relies on, and CreaetColumnValid
 * builds the per-column checks in ColumnValidList. ProcessBusinessDataHandle finds each row's
 * schedule by process-tech order code, event code and work-order number, writes both dates and
 * saves it. Every row runs inside one autonomous transaction, and a failing row gets its error
 * text appended to its message column instead of stopping the loop.
 */
namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules.ImportEventWorkOrderSchedule
{
    using System.Collections.Generic;
    using CYVIVO.Data;
    using CYVIVO.Common.ImportHelper;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Services;
    using System;
    using System.Data;


    [Service(FallbackType = typeof(ImportEventWorkOrderScheduleHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportEventWorkOrderScheduleHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// A column's position in this list is the index that ColIndex returns, so the incoming
        /// DataRow columns must follow this order. Reordering or renaming an entry changes which
        /// cell each field is read from.
        /// </summary>
        List<string> columnNameList = new List<string>()
                                          {
                                              "生产订单","制程工艺单",
                                              "工单号", "关键事件编码", "关键事件名称", "预计完成时间", "实际完成时间"
                                              
                                          };

        public List<string> ColumnNameList
        {
            get
            {
                return this.columnNameList;
            }
            set
            {
                this.columnNameList = value;
            }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 检的检验
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Keys must match the ColumnNameList entries. The second argument is true only for
            // 制程工艺单 and 关键事件编码, and the two date columns use the overload without a length.
            this.ColumnValidList = new Dictionary<string, ValidColumn>()
                                       {
                                           { "生产订单", new ValidColumn(ImportDataType.STRING, false, 160, true) },
                                           { "制程工艺单", new ValidColumn(ImportDataType.STRING, true, 160, true) },
                                           { "工单号", new ValidColumn(ImportDataType.STRING, false, 160, true) },
                                           { "关键事件编码", new ValidColumn(ImportDataType.STRING, true, 80, true) },
                                           { "关键事件名称", new ValidColumn(ImportDataType.STRING, false, 80, true) },
                                           { "预计完成时间", new ValidColumn(ImportDataType.STRING, false, true) },
                                           { "实际完成时间", new ValidColumn(ImportDataType.STRING, false, true) },
                                       };
            return this;
        }

        public void Dispose()
        {
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            var eventWorkOrderScheduleCtr = AppRuntime.Service.Resolve<EventWorkOrderScheduleController>();
            // A single scope covers all rows. Complete is called once after the loop, even when
            // some rows failed, because per-row exceptions are caught inside the loop.
            using (AutonomousTransactionScope ts = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (DataRow dr in drs)
                {
                    // Cells are read as strings by position. 生产订单 and 关键事件名称 are listed as columns
                    // but are not read here.
                    string tchCode = dr.Field<string>(this.ColIndex("制程工艺单"));
                    string orderCode = dr.Field<string>(this.ColIndex("工单号"));
                    string evenCode = dr.Field<string>(this.ColIndex("关键事件编码"));
                    string planFinishDate = dr.Field<string>(this.ColIndex("预计完成时间"));
                    string actualFinishDate = dr.Field<string>(this.ColIndex("实际完成时间"));
                    var eventWorkOrderSchedule = eventWorkOrderScheduleCtr.GetEventWorkOrderScheduleByCode(tchCode, evenCode, orderCode);
                    try
                    {
                        if (eventWorkOrderSchedule != null)
                        {
                            // An empty cell clears the stored date instead of keeping the old one.
                            // Otherwise DateTime.Parse reads the text using the current culture,
                            // and text it cannot read throws into the catch below, so that row is
                            // reported and not saved.
                            if (!string.IsNullOrEmpty(actualFinishDate))
                            {
                                eventWorkOrderSchedule.ActualFinishDate = DateTime.Parse(actualFinishDate);
                            }
                            else
                            {
                                eventWorkOrderSchedule.ActualFinishDate = null;
                            }

                            if (!string.IsNullOrEmpty(planFinishDate))
                            {                              
                                eventWorkOrderSchedule.PlanFinishDate = DateTime.Parse(planFinishDate);
                            }
                            else
                            {                               
                                eventWorkOrderSchedule.PlanFinishDate = null;
                            }
                        }
                        else
                        {
                            // Throwing here, instead of skipping, sends a missing schedule through
                            // the same catch, so the row receives this message like any other
                            // failure.
                            throw new ValidationException("不存在制程工艺单为{0},事件进度关键事件编码为{1}记录！".L10nFormat(tchCode,evenCode));
                        }

                        RepositoryFactory.Save(eventWorkOrderSchedule);
                    }
                    catch (Exception e)
                    {
                        // When ConnectDataDirectly is false, the inner exception's message is used
                        // if there is one, falling back to the outer message. The text is appended
                        // to any message already in the row.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                    }
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Returns -1 for a name that is not in ColumnNameList, which Field&lt;string&gt; cannot
        /// use as a column index.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }
    }
}
