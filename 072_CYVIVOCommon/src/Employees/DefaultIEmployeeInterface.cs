namespace CYVIVO.Common.Employees;

/// <summary>
/// 用户导出接口实现类
/// </summary>
public class DefaultIEmployeeInterface : IEmployee
{
    /// <summary>
    /// 导出用户的方法
    /// </summary>
    /// <param name="employeeInfo">用户实体</param>
    /// <returns></returns>
    public double? SaveEmployeeInfos(EmployeeInfo employeeInfo)
    {
        // Always returns null; nothing is stored here.
        return null;
    }
}
