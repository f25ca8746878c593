/*
 * Imports shift working-hour rows from a spreadsheet batch: CreaetColumnValid registers a
 * validator for each of the six columns in ColumnNameList, and ProcessBusinessDataHandle turns the
 * validated rows into saved ShiftWorkingHour records. The validators also fill shared state.
 * ValidProcess and ValidWorkGroup load the process and work-group lists into fields, and
 * ValidShiftWorkingHourWorkShift fills the shift-label dictionary. ProcessBusinessDataHandle reads
 * those same fields to resolve names to ids and shift texts to WorkShift values, so it depends on
 * validation having run first on the same instance. Each distinct row is saved in its own
 * transaction scope, and a save error is written back onto the rows it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Tech.Processs;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Utils;
using CYVIVO.EventMessages.MES.GrassSilkWorkHours;
using CYVIVO.Resources.Employees;
namespace CYVIVO.MES.ShiftWorkingHours
{
    /// <summary>
    /// 导入数据业务处理handle
    /// </summary>
    [Service(ServiceLifeStyle = ServiceLifeStyle.PerRequest, FallbackType = typeof(ImportShiftWorkingHourHandle))]
    public class ImportShiftWorkingHourHandle : IBusinessImport
    {
        /// <summary>
        /// Process entities loaded by ValidProcess; ProcessBusinessDataHandle searches this list by
        /// Name to get the process Id and Code.
        /// </summary>
        private EntityList<Process> processList { get; set; } = new EntityList<Process>();
        /// <summary>
        /// Work groups loaded by ValidWorkGroup; ProcessBusinessDataHandle searches this list by
        /// Name to get WorkGroupId.
        /// </summary>
        private EntityList<WorkGroup> workGroupList { get; set; } = new EntityList<WorkGroup>();

        /// <summary>
        /// Maps shift label text to WorkShift values. It starts empty, ValidEnum fills it on first
        /// use, and ProcessBusinessDataHandle later uses it to convert each group's shift text.
        /// </summary>
        private Dictionary<string, Enum> dicShiftWorkingHourWorkShift { get; set; } = new Dictionary<string, Enum>();


        /// <summary>
        /// Message pattern whose placeholder takes the name of the empty item, as in the null check
        /// of ValidShiftWorkingHourWorkShift.
        /// </summary>
        private const string EMPTY_FORMAT = "{0}为空";

        /// <summary>
        /// Validator for the process column. A null or empty cell fails with no message, and a name
        /// that matches no Process.Name fails with a not-found message.
        /// </summary>
        public bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            bool checkResult = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return false;
            }
            string context = obj.ToString();
            // The field starts as a non-null list, so this condition holds whenever it is
            // non-null. The list is therefore fetched again on each call, and the latest load is
            // the one processing uses.
            if (processList != null || processList.Count == 0)
            {
                processList = AppRuntime.Service.Resolve<LinesideWarehouseController>().Getprocesss_Import();
            }


            // The match is an exact string comparison on Name, so extra spaces or different letter
            // case in the cell make it fail.
            Process result = processList.FirstOrDefault(p => p.Name == context);
            if (result == null)
            {
                messageTip = $"不存在于系统".L10N();
                checkResult = false;
            }
            return checkResult;

        }

        /// <summary>
        /// Validator for the work-group column; it follows the same steps as ValidProcess but loads
        /// its list from WorkGroupController.GetWorkGroups.
        /// </summary>
        public bool ValidWorkGroup(object obj, out string messageTip, DataRow dr)
        {
            bool checkResult = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return false;
            }
            string context = obj.ToString();
            // As in ValidProcess, the list is reloaded on every call while the field is non-null.
            if (workGroupList != null || workGroupList.Count == 0)
            {
                workGroupList = AppRuntime.Service.Resolve<WorkGroupController>().GetWorkGroups(null, "");
            }


            WorkGroup result = workGroupList.FirstOrDefault(p => p.Name == context);
            if (result == null)
            {
                messageTip = $"不存在于系统".L10N();
                checkResult = false;
            }
            return checkResult;

        }

        /// <summary>
        /// Validator for the shift column. A null cell throws instead of returning false. Any other
        /// value is checked against the WorkShift labels, which also fills
        /// dicShiftWorkingHourWorkShift for later processing.
        /// </summary>
        public bool ValidShiftWorkingHourWorkShift(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new Domain.Validation.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return ValidEnum<WorkShift>(dicShiftWorkingHourWorkShift, obj.ToString(), out messageTip);


        }

        /// <summary>
        /// 校验枚举值是否有效
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="checkTagRange">可选值范围</param>
        /// <param name="context">待校验的值</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            // The dictionary passed in is filled in place from the enum's labels when it is empty.
            // Later calls, and other users of the same dictionary, then reuse those cached labels.
            if (!checkTagRange.Any())
            {
                var enumLabels = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                if (enumLabels.Any())
                {
                    enumLabels.ForEach(item => checkTagRange.Add(item.Key, item.Value));
                }
            }
            bool checkResult = true;
            messageTip = string.Empty;
            // The dictionary is still empty only if the enum gave no labels; that is raised as an
            // exception rather than reported as an invalid cell.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange"));
            }
            // Lookup is by exact label text. For example, with labels A and B, a cell holding C
            // fails and the tip shows the "only choose" text followed by A、B.
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                checkResult = false;
            }
            return checkResult;
        }

        /// <summary>
        /// Validator for total working hours: the cell must parse as a decimal of zero or more, so
        /// "7.5" passes while "-1" and "abc" fail.
        /// </summary>
        bool VaildWorkingHour(object obj, out string messageTip, DataRow dr)
        {
            bool checkResult = true;
            messageTip = string.Empty;
            decimal workingHour;
            if (!decimal.TryParse(obj.ToString(), out workingHour) || workingHour < 0)
            {
                messageTip = "总工时必须大于等于0;".L10N();
                checkResult = false;
            }
            return checkResult;


        }

        /// <summary>
        /// Validator for total attendance. It uses the same decimal parse and non-negative rule as
        /// VaildWorkingHour, so this check alone lets a fractional value such as 2.5 through.
        /// </summary>
        bool VaildEmp(object obj, out string messageTip, DataRow dr)
        {
            bool checkResult = true;
            messageTip = string.Empty;
            decimal workingHour;
            if (!decimal.TryParse(obj.ToString(), out workingHour) || workingHour < 0)
            {
                messageTip = "总出勤人数必须大于等于0;".L10N();
                checkResult = false;
            }
            return checkResult;

        }

        /// <summary>
        /// 获取列下标
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // The order of ColumnNameList is taken as the column order of the imported DataRow, so
            // reordering that list changes which cell each name reads. A name that is not in the
            // list yields -1.
            return ColumnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// Expected headers in sheet order: process, date, shift, work group, total hours, total
        /// attendance.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "工序", "日期", "班次", "班组", "总工时", "总出勤人数" };

        /// <summary>
        /// Null until CreaetColumnValid builds it; keyed by the same header texts as
        /// ColumnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        /// <summary>
        /// Registers one validator per column and returns this instance so the call can be chained.
        /// The date column gets a data type but no custom check.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.STRING, true, new Validation(ValidProcess), true));
            ColumnValidList.Add("日期", new ValidColumn(ImportDataType.DATE, true, true));
            ColumnValidList.Add("班次", new ValidColumn(ImportDataType.STRING, true, new Validation(ValidShiftWorkingHourWorkShift), true));
            ColumnValidList.Add("班组", new ValidColumn(ImportDataType.STRING, true, new Validation(ValidWorkGroup), true));
            ColumnValidList.Add("总工时", new ValidColumn(ImportDataType.NUMERIC, true, new Validation(VaildWorkingHour), true));
            ColumnValidList.Add("总出勤人数", new ValidColumn(ImportDataType.INT, true, new Validation(VaildEmp), true));
            return this;
        }
        /// <summary>
        /// 处理业务数据
        /// </summary>
        /// <param name="drs">当前批次全部数据行数</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Groups rows on all six cell values read as strings. Fully identical rows therefore
            // collapse into one group and one save, while DetailInfo keeps every row of the group
            // so errors can be written back to each.
            var query = drs.GroupBy(g => new { Process = g.Field<string>(ColIndex("工序")), ShiftDate = g.Field<string>(ColIndex("日期")), Shift = g.Field<string>(ColIndex("班次")), WorkGroup = g.Field<string>(ColIndex("班组")), TotalWorkingHour = g.Field<string>(ColIndex("总工时")), TotalEmpNum = g.Field<string>(ColIndex("总出勤人数")) }).Select(inst =>
                                new
                                {
                                    inst.Key.Process,
                                    inst.Key.ShiftDate,
                                    inst.Key.Shift,
                                    inst.Key.WorkGroup,
                                    inst.Key.TotalWorkingHour,
                                    inst.Key.TotalEmpNum,
                                    DetailInfo = inst
                                });


            // Resolved once and reused for every group's lookup.
            var controller = AppRuntime.Service.Resolve<ShiftWorkingHourController>();

            foreach (var mainDataItem in query)
            {


                // Only the success case is empty. A blank shift, or one missing from the
                // dictionary (for example because the shift validator never ran), throws and ends
                // processing of the whole batch, not just this group.
                if (dicShiftWorkingHourWorkShift != null && !mainDataItem.Shift.IsNullOrEmpty() && dicShiftWorkingHourWorkShift.ContainsKey(mainDataItem.Shift))
                {
                }
                else
                {
                    throw new ValidationException("班次:[{0}]不存在".L10nFormat(mainDataItem.Shift));
                }
                // Looks up an existing record by process name, date text, shift and work-group
                // name. A record that is found is updated in place; otherwise a new entity with a
                // freshly generated id is created.
                ShiftWorkingHour shiftWorkingHour = controller.GetShiftWorkingHour(mainDataItem.Process, mainDataItem.ShiftDate, (WorkShift)dicShiftWorkingHourWorkShift[mainDataItem.Shift]
                        , mainDataItem.WorkGroup);
                if (shiftWorkingHour == null)
                {
                    shiftWorkingHour = new ShiftWorkingHour();
                    shiftWorkingHour.GenerateId();


                }
                shiftWorkingHour.Shift = (WorkShift)dicShiftWorkingHourWorkShift[mainDataItem.Shift];
                // Stays empty when the process cell is blank, which sends the record into the
                // second branch of the process-code check below.
                string ProcessCode = "";
                if (!mainDataItem.Process.IsNullOrEmpty())
                {
                    // Uses the list loaded during validation. A throw here is outside the try
                    // block below, so it aborts the remaining groups.
                    var process_Entity = processList.FirstOrDefault(p => p.Name == mainDataItem.Process);
                    if (process_Entity != null)
                    {
                        shiftWorkingHour.ProcessId = (double)process_Entity.Id;
                        ProcessCode = process_Entity.Code;
                    }
                    else
                    {
                        throw new ValidationException("工序:[{0}]不存在".L10nFormat(mainDataItem.Process));
                    }
                }
                if (!mainDataItem.WorkGroup.IsNullOrEmpty())
                {
                    var workGroup = workGroupList.FirstOrDefault(p => p.Name == mainDataItem.WorkGroup);
                    if (workGroup != null)
                    {
                        shiftWorkingHour.WorkGroupId = workGroup.Id;
                    }
                    else
                    {
                        throw new ValidationException("班组:[{0}]不存在".L10nFormat(mainDataItem.WorkGroup));
                    }
                }
                // DateTime.Parse uses the current culture, so the date text must be in a format
                // that culture accepts.
                shiftWorkingHour.ShiftDate = DateTime.Parse(mainDataItem.ShiftDate);
                shiftWorkingHour.TotalWorkingHour = Convert.ToDecimal(mainDataItem.TotalWorkingHour);
                // Attendance is stored as a decimal, matching the decimal parse used by VaildEmp.
                shiftWorkingHour.TotalEmpNum = Convert.ToDecimal(mainDataItem.TotalEmpNum);

                // Processes with code CR, BJ or FSZL get reported hours from GetReportHours, keyed
                // by process id, date and work-group id. All others use
                // GetGrassSilkHourRirectWorking, keyed by process id, date, shift and work-group
                // name. In both branches a null result counts as 0.
                if (ProcessCode == "CR" || ProcessCode == "BJ" || ProcessCode == "FSZL")
                {
                    decimal? workingHour = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetReportHours(shiftWorkingHour.ProcessId, shiftWorkingHour.ShiftDate, Convert.ToDouble(shiftWorkingHour.WorkGroupId));
                    shiftWorkingHour.ReportWorkingHour = workingHour ?? 0;
                    shiftWorkingHour.NoneWorkingHour = shiftWorkingHour.TotalWorkingHour - shiftWorkingHour.ReportWorkingHour;
                    // Reported headcount is reported hours divided by 12 and rounded up. For
                    // example, 30 hours gives 2.5, which becomes 3; with total attendance 5,
                    // NoneEmpNum is 2, and with total hours 40, NoneWorkingHour is 10.
                    shiftWorkingHour.ReportEmpNum = Math.Ceiling(shiftWorkingHour.ReportWorkingHour / 12);
                    shiftWorkingHour.NoneEmpNum = shiftWorkingHour.TotalEmpNum - shiftWorkingHour.ReportEmpNum;
                }
                else
                {
                    decimal? workingHour = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetGrassSilkHourRirectWorking(shiftWorkingHour.ProcessId, shiftWorkingHour.ShiftDate, shiftWorkingHour.Shift, mainDataItem.WorkGroup);
                    shiftWorkingHour.ReportWorkingHour = workingHour ?? 0;
                    shiftWorkingHour.NoneWorkingHour = shiftWorkingHour.TotalWorkingHour - shiftWorkingHour.ReportWorkingHour;
                    shiftWorkingHour.ReportEmpNum = Math.Ceiling(shiftWorkingHour.ReportWorkingHour / 12);
                    shiftWorkingHour.NoneEmpNum = shiftWorkingHour.TotalEmpNum - shiftWorkingHour.ReportEmpNum;
                }

                // Only the save is guarded. A failure is reduced to the inner exception's message
                // when there is one, that message is appended to the message column of every row
                // in the group, and the loop continues with the next group.
                try
                {
                    // Each group gets its own transaction scope, and Complete is reached only
                    // after Save returns, so a failing group does not touch the scopes of groups
                    // already saved.
                    using (var sts = DbAccesserFactory.TransactionScope("MES"))
                    {


                        RepositoryFactory.Save(shiftWorkingHour);


                        sts.Complete();
                    }
                }
                catch (Exception ex)
                {
                    var errorMsg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errorMsg);
                }

            }
        }

    }
}
