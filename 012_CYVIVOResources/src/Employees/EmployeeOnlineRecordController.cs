/*
 * Serves the calling user's online and offline status, always keyed on AppRuntime.IdentityId. One
 * API reads the latest online record and the latest offline record and formats them into
 * ReturnEmployeeOnlineRecord. The other appends a new record and copies the chosen operation type
 * onto the employee row.
 */
using System;
using CYVIVO.Api;
using CYVIVO.Resources.Employees.Enums;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Resources.Employees
{
    public class EmployeeOnlineRecordController : DomainController
    {
        [ApiService("获取员工上下线")]
        [return: ApiReturn("返回员工上下线. 参数类型: ReturnEmployeeOnlineRecord")]
        public virtual ReturnEmployeeOnlineRecord GetEmployeeOnlineRecord()
        {
            // Every string field is filled below; the date fields fall back to an empty string
            // when no matching record exists.
            var result = new ReturnEmployeeOnlineRecord();
            //获取员工数据
            var employeeModel = RF.GetById<Employee>(AppRuntime.IdentityId, new EagerLoadOptions().LoadWithViewProperty());
            //上线数据
            var onlineModel = Query<EmployeeOnlineRecord>().Where(m => m.EmployeeId == AppRuntime.IdentityId && m.OperationType == OperationType.Online).OrderByDescending(m => m.CreateDate).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            //下线数据
            var offlineModel = Query<EmployeeOnlineRecord>().Where(m => m.EmployeeId == AppRuntime.IdentityId && m.OperationType == OperationType.OffLine).OrderByDescending(m => m.CreateDate).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            //判断状态
            if (onlineModel != null && offlineModel != null)
            {
                // The comparison is strict, so if both latest records share the same CreateDate,
                // the status reads as offline.
                if (onlineModel.CreateDate > offlineModel.CreateDate)
                {
                    result.OperationTypeName = OperationType.Online.ToLabel();
                }
                else
                {
                    result.OperationTypeName = OperationType.OffLine.ToLabel();
                }
            }
            else if (onlineModel != null)
            {
                result.OperationTypeName = OperationType.Online.ToLabel();
            }
            else
            {
                // Reached when there is no online record, including when only offline records
                // exist, so the status name is empty.
                result.OperationTypeName = "";
            }
            result.EmployeeName = employeeModel.Name;
            result.EmployeeCode = employeeModel.Code;
            // Timestamps are shown with a four-digit year, a 24-hour clock and seconds.
            result.OnlineDateStr = onlineModel != null ? onlineModel.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") : "";
            result.OfflineDateStr = offlineModel != null ? offlineModel.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") : "";
            return result;
        }

        [ApiService("更改操作状态")]
        [return: ApiReturn("void")]
        public virtual void ChangeOperationType(int operationType)
        {
            // Only the newest record of either type matters here, because it decides which
            // transition is allowed.
            var model = Query<EmployeeOnlineRecord>().Where(m => m.EmployeeId == AppRuntime.IdentityId).OrderByDescending(m => m.CreateDate).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // With no history, a request of 1 (OffLine) is rejected, while 0 (Online) falls
            // through and creates the first record.
            if (model == null && operationType == 1)
            {
                throw new ValidationException("请先执行上线操作".L10nFormat((OperationType)operationType));
            }
            // Rejects a repeat of the current state: if the latest record is Online, a request of
            // 0 throws, and a request of 1 proceeds.
            if (model != null && (int)model.OperationType == operationType)
            {
                throw new ValidationException("已经是{0}".L10nFormat(((OperationType)operationType).ToLabel()));
            }
            EmployeeOnlineRecord onLineModel = new EmployeeOnlineRecord();
            onLineModel.EmployeeId = AppRuntime.IdentityId;
            onLineModel.OperationType = (OperationType)operationType;
            RepositoryFactory.Save(onLineModel);
            // After the new record is saved, the employee's own OperationType column is set to the
            // same value so that it matches the newest record.
            DB.Update<Employee>()
               .Set(p => p.OperationType, (OperationType)operationType)
               .Where(p => p.Id == AppRuntime.IdentityId)
               .Execute();
        }

    }
    [Serializable]
    public class ReturnEmployeeOnlineRecord
    {
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string OperationTypeName { get; set; }
        public string OnlineDateStr { get; set; }
        public string OfflineDateStr { get; set; }
    }
}
