/*
 * Exposes login, logout and verification through IAuthenticationService by delegating to
 * AuthenticationController and then installing a richer principal. The controller authenticates,
 * sets its own principal and logs the login. After that, the private Authorize replaces
 * AppRuntime.Principal with one carrying the employee id, user id, a display name and the current
 * inventory organization in its context. Logout switches to an anonymous principal and notifies
 * the login log.
 */
using CYVIVO.Domain;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Startups;
using System;
using System.Security.Principal;

namespace CYVIVO.Rbac.Security
{
	/// <summary>
	/// 认证服务
	/// </summary>
	public class AuthenticationService
		: IAuthenticationService
	{
		/// <summary>
		/// 登录
		/// </summary>
		/// <param name="userCode">用户名</param>
		/// <param name="password">密码</param>
		/// <param name="info">登录来源信息</param>
		/// <returns></returns>
		public LoginUser Login(string userCode, string password, LoginInfo info)
		{
			LoginUser user = AppRuntime.Service.Resolve<AuthenticationController>().Login(userCode, password, info);

			Authorize(user);

			return user;
		}

		public LoginUser LoginWithTicket(string mode, string ticket, LoginInfo info)
		{
			LoginUser user = AppRuntime.Service.Resolve<AuthenticationController>().LoginWithTicket(mode, ticket, info);

			Authorize(user);
			return user;
		}

		/// <summary>
		///使用智能卡验证身份,通常用于桌面直接运行非Web站点
		/// </summary>
		/// <param name="cardNumner"></param>
		/// <returns></returns>
		public LoginUser LoginWithCardNumber(string cardNumner, LoginInfo info)
		{
			var user = AppRuntime.Service.Resolve<AuthenticationController>().LoginWithCardNumber(cardNumner, info);
			Authorize(user);
			return user;
		}

		/// <summary>
		///使用SSO的票据验证身份,通常用于桌面直接运行非Web站点
		/// </summary>
		/// <param name="ticket"></param>
		/// <returns></returns>
		[Obsolete()]
		public LoginUser Login(string ticket, LoginInfo info)
		{
			// Unlike LoginWithTicket, this path does not run the service's Authorize, so the
			// principal stays the one the controller installed; mode stays empty when no startup
			// parameter supplies it.
			string mode = string.Empty;
			if (MesStartupParamterParser.Current.HasParamter("mode"))
			{
				mode = MesStartupParamterParser.Current.PopParamterValue("mode");
			}
			LoginUser loginUser = AppRuntime.Service.Resolve<AuthenticationController>().LoginWithTicket(mode, ticket, info);
			return loginUser;
		}


		private void Authorize(LoginUser loginUser)
		{
			// loginUser.EmployeeId must have a value, since Nullable.Value throws
			// InvalidOperationException otherwise. The display name is Name followed by Code in
			// brackets, e.g. Admin and 001 give Admin[001].
			var portalPrincipal = new DataPortal.DataPortalPrincipal(loginUser.EmployeeId.Value, loginUser.Id, loginUser.Name + "[" + loginUser.Code + "]");
			var userService = AppRuntime.Service.Resolve<IUserService>();
			InvOrg invOrg = userService.GetCurInvOrg(loginUser.Id);
			portalPrincipal.Context["CurInvOrg"] = invOrg;


			AppRuntime.Principal = portalPrincipal;

			// A user with no current inventory organization leaves AppRuntime.InvOrg null.
			AppRuntime.InvOrg = invOrg?.Code;
		}

		/// <summary>
		/// 注销
		/// </summary>
		public void Logout()
		{
			AppRuntime.Principal = new CYVIVO.Security.AnonymousPrincipal();
			AppRuntime.Service.Resolve<IUserLoginLogActor>().NotifyLogout();
		}

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="userCode">用户名</param>
		/// <param name="password">密码</param>
		/// <returns></returns>
		public LoginUser Verify(string userCode, string password)
		{
			return AppRuntime.Service.Resolve<AuthenticationController>().Verify(userCode, password);
		}

	}
}
