/*
 * Imports planned and actual finish dates for key-event schedules from spreadsheet rows whose two
 * date cells hold OLE Automation serial numbers. For each row, the numbers are turned into
 * DateTime values and written back into the row as formatted text. The schedule is then found
 * through CriticalEventScheduleController.GetEventScheduleByCode by process-tech order code and
 * event code, and its dates are set and saved. Column positions come from ColumnNameList through
 * ColIndex, and all rows share one autonomous transaction that is completed after the loop.
 */
namespace CYVIVO.APS.Scheduling.ImportEventSchedule
{
    using System.Collections.Generic;
    using CYVIVO.APS.CriticalEvents;
    using CYVIVO.APS.Scheduling.EventSchedules;
    using CYVIVO.Data;
    using CYVIVO.Common.ImportHelper;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Services;
    using System;
    using System.Data;
    using NPOI.SS.Util;

    [Service(FallbackType = typeof(ImportEventScheduleHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportEventScheduleHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// A column's index in this list is what ColIndex returns. 预计完成时间 and 实际完成时间 sit at
        /// positions 4 and 5, the positions the write-back below uses directly.
        /// </summary>
        List<string> columnNameList = new List<string>()
                                          {
                                              "生产订单","制程工艺单",
                                              "关键事件编码", "关键事件名称", "预计完成时间", "实际完成时间"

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
            // Keys match the ColumnNameList entries. The second argument is true only for 制程工艺单
            // and 关键事件编码, the two values that GetEventScheduleByCode is called with.
            this.ColumnValidList = new Dictionary<string, ValidColumn>()
                                       {
                                           { "生产订单", new ValidColumn(ImportDataType.STRING, false, 160, true) },
                                           { "制程工艺单", new ValidColumn(ImportDataType.STRING, true, 160, true) },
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
            var eventScheduleService = AppRuntime.Service.Resolve<CriticalEventScheduleController>();
            // One scope spans every row, and Complete is called after the loop whether or not some
            // rows were reported as failed.
            using (AutonomousTransactionScope ts = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (DataRow dr in drs)
                {
                    // 生产订单 and 关键事件名称 are not read, because the schedule is identified by the two
                    // codes alone.
                    string tchCode = dr.Field<string>(this.ColIndex("制程工艺单"));
                    string evenCode = dr.Field<string>(this.ColIndex("关键事件编码"));
                    string planFinishDate = dr.Field<string>(this.ColIndex("预计完成时间"));
                    string actualFinishDate = dr.Field<string>(this.ColIndex("实际完成时间"));


                    //时间格式转换
                    DateTime predozo = new DateTime();
                    DateTime aFtime = new DateTime();

                    // NPOI's SimpleDateFormat turns the converted dates into text for the
                    // write-back into the row.
                    var s = new SimpleDateFormat("yyyy/MM/dd hh:mm:ss");

                    predozo = DateTime.FromOADate(Convert.ToDouble(planFinishDate));  //计划完成时间
                    aFtime = DateTime.FromOADate(Convert.ToDouble(actualFinishDate));  //实际完成时间

                    string N = s.Format(predozo);
                    string M = s.Format(aFtime);

                    // Columns 4 and 5 are overwritten with the formatted text in place of the
                    // serial numbers. SetField and the indexer assignment both write the same
                    // value.
                    dr.SetField(4, N);   //计划完成时间转换
                    dr[4] = N;

                    dr.SetField(5, M);  //实际完成时间转换
                    dr[5] = M;

                    var eventSchedule = eventScheduleService.GetEventScheduleByCode(tchCode, evenCode);

                   
                    try
                    {
                        if (eventSchedule != null)
                        {
                            // The emptiness checks use the original cell text, not the converted
                            // value, so a null cell stores null rather than the base date produced
                            // above.
                            if (!string.IsNullOrEmpty(actualFinishDate))
                            {
                                eventSchedule.ActualFinishDate = aFtime;
                            }
                            else
                            {
                                eventSchedule.ActualFinishDate = null;
                            }

                            if (!string.IsNullOrEmpty(planFinishDate))
                            {                               
                                eventSchedule.PlanFinishDate = predozo;
                            }
                            else
                            {                               
                                eventSchedule.PlanFinishDate = null;
                            }
                        }
                        else
                        {
                            // Throwing sends a missing schedule through the catch below, so the
                            // row gets this message and the loop moves on.
                            throw new ValidationException("不存在制程工艺单为{0},事件进度关键事件编码为{1}记录！".L10nFormat(tchCode, evenCode));
                        }

                        RepositoryFactory.Save(eventSchedule);
                    }
                    catch (Exception e)
                    {
                        // When ConnectDataDirectly is false, the inner exception's message is used
                        // if there is one. The message is appended after any text already in the
                        // row's message column.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                    }
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Returns -1 when the name is missing from ColumnNameList, which Field&lt;string&gt;
        /// cannot use as a column index.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }
    }
}
