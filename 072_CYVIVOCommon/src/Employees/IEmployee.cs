namespace CYVIVO.Common.Employees;

/// <summary>
/// 用户导出接口：把用户信息保存为员工
/// </summary>
public interface IEmployee
{
    /// <summary>
    /// 保存员工信息，返回员工 Id（未保存时为 null）
    /// </summary>
    double? SaveEmployeeInfos(EmployeeInfo employeeInfo);
}
