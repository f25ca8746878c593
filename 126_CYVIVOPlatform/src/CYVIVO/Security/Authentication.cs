/*
 * Data shapes and contracts for sign-in. It declares serializable summaries of an inventory
 * organisation and of the client device, and the authentication service's login variants:
 * password, ticket with or without a mode, card number, and Verify, which checks credentials
 * without changing the current user. It also declares a hook for logging logins and logouts, and a
 * marker interface for types usable without login.
 */
using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 库存组织（登录用户所用的简要信息）
    /// </summary>
    [Serializable]
    public class InvOrg
    {
        /// <summary>
        /// Ids in this model are doubles, matching LoginUser.Id and the IUserService parameters.
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 库存组织编码（即 <see cref="AppRuntime.InvOrg"/> 的值）
        /// </summary>
        public int Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Shows the name only, so a null Name gives a null string.
        /// </summary>
        public override string ToString() => this.Name;
    }

    /// <summary>
    /// 登录来源的信息（客户端设备）
    /// </summary>
    [Serializable]
    public class LoginInfo
    {
        public double LoginId { get; set; }

        public string LoginName { get; set; }

        public string IpAdress { get; set; }

        public string Mac { get; set; }

        public string OperatingSystem { get; set; }

        public string SystemType { get; set; }

        public string SystemVersion { get; set; }

        public string DeviceName { get; set; }

        public string Model { get; set; }

        public string CpuModel { get; set; }

        public string Ram { get; set; }

        public string DisplayMetrics { get; set; }

        public string SoftVersion { get; set; }

        public string Remarks { get; set; }
    }

    /// <summary>
    /// 身份验证服务：登录、登出
    /// </summary>
    public interface IAuthenticationService
    {
        LoginUser Login(string userCode, string password, LoginInfo info);

        /// <summary>
        /// Takes no mode, unlike LoginWithTicket, which names the provider that should check the
        /// ticket.
        /// </summary>
        LoginUser Login(string ticket, LoginInfo info);

        LoginUser LoginWithTicket(string mode, string ticket, LoginInfo info);

        LoginUser LoginWithCardNumber(string cardNumber, LoginInfo info);

        /// <summary>
        /// 只验证账号与密码，不改变当前用户
        /// </summary>
        LoginUser Verify(string userCode, string password);

        void Logout();
    }

    /// <summary>
    /// 记录登录、登出
    /// </summary>
    public interface IUserLoginLogActor
    {
        void NotifyLogin(LoginInfo info);

        /// <summary>
        /// Takes no argument, unlike NotifyLogin, which receives the LoginInfo.
        /// </summary>
        void NotifyLogout();
    }

    /// <summary>
    /// 标记未登录的调用者也可以使用的类型
    /// </summary>
    public interface IAllowAnonymous
    {
    }
}
