using System;
using CYVIVO.Domain;

namespace CYVIVO.Security
{
    /// <summary>
    /// 登录的用户
    /// </summary>
    [Serializable]
    public class LoginUser
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称（员工姓名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 关联的员工Id
        /// </summary>
        public double? EmployeeId { get; set; }

        /// <summary>
        /// 身份验证方式（验证提供者的名称）
        /// </summary>
        public string AuthenticateType { get; set; }

        /// <summary>
        /// 账号状态
        /// </summary>
        public State State { get; set; }

        /// <summary>
        /// 当前库存组织
        /// </summary>
        public int? CurInvOrg { get; set; }

        /// <summary>
        /// 语言文化
        /// </summary>
        public string Culture { get; set; }

        public override string ToString() => this.Code;
    }

    /// <summary>
    /// 用户服务：身份验证时查找用户
    /// </summary>
    public interface IUserService
    {
        LoginUser GetById(double userId);

        LoginUser GetByCode(string code);

        LoginUser GetByCardNumber(string cardNumber);

        string GetCode(double userId);

        int? GetCurInvOrgCode(double userId);

        /// <summary>
        /// 用户当前的库存组织
        /// </summary>
        InvOrg GetCurInvOrg(double userId);

        /// <summary>
        /// 重置密码，返回新密码
        /// </summary>
        string ResetPassword(double id);

        /// <summary>
        /// 用户最后一次修改密码的时间（票据中带这个时间戳，改密码后旧票据失效）。
        /// 实现不记录修改时间时为 DateTime.MinValue（视为从未修改）。
        /// </summary>
        DateTime GetModifyPwdTimeStamp(double userId);
    }

    /// <summary>
    /// 系统操作的键
    /// </summary>
    public static class SystemOperationKeys
    {
        /// <summary>
        /// 查看
        /// </summary>
        public const string Read = "查看";
    }
}
