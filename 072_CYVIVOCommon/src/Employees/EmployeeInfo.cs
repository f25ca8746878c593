using System;

namespace CYVIVO.Common.Employees;
/// <summary>
///  用户实体
/// </summary>
[Serializable]
public class EmployeeInfo
{
    /// <summary>
    /// 用户ID
    /// </summary>
    public double UserId
    {
        // Id of the user record, kept as a double like the other record ids here.
        get; set;
    }
    /// <summary>
    /// 用户账户
    /// </summary>
    public string UserCode
    {
        // Account code, separate from the staff number in EmpCode.
        get; set;
    }
    /// <summary>
    /// 用户工号
    /// </summary>
    public string EmpCode
    {
        get; set;
    }
    /// <summary>
    /// 用户姓名
    /// </summary>
    public string EmpName
    {
        get; set;
    }
    /// <summary>
    /// 性别
    /// </summary>
    public string EmpSex
    {
        get; set;
    }
    /// <summary>
    /// 入职日期
    /// </summary>
    public string EmpHireDate
    {
        // Hire date is kept as text, so no date parsing or range check happens on this model.
        get; set;
    }
    /// <summary>
    /// 联系电话
    /// </summary>
    public string EmpPhone
    {
        get; set;
    }
    /// <summary>
    /// 邮箱
    /// </summary>
    public string EmpEmail
    {
        get; set;
    }
    /// <summary>
    /// 备注
    /// </summary>
    public string EmpRemark
    {
        get; set;
    }
}
