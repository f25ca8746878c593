/*
 * Signs users in by password, SSO ticket or card number and binds the result to the running
 * application. Each login path authenticates through AuthenticateManager.Current, then Authorize
 * sets AppRuntime.Principal and AppRuntime.InvOrg. The LoginInfo is then filled with the user's id
 * and name and passed to IUserLoginLogActor. The API overloads create an empty LoginInfo, run the
 * same path, and build the returned UserInfo from the identity that Authorize just installed, so
 * Authorize must run before ToUserInfo.
 */
using CYVIVO.Api;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Services;
using System.Security.Principal;

namespace CYVIVO.Rbac.Security
{
	/// <summary>
	/// 身份验证控制器
	/// </summary>
	public class AuthenticationController : DomainController
	{
		/// <summary>
		/// 匿名用户登录方法,没有身份校验,用于移动应用的安全登录等情景
		/// </summary>
		/// <param name="userCode">用户名</param>
		/// <param name="password">密码</param>
		/// <param name="info">登录来源信息</param>
		/// <returns></returns>
		[AllowAnonymous]
		public virtual LoginUser Login(string userCode, string password, LoginInfo info)
		{
			var user = AuthenticateManager.Current.Authenticate(userCode, password);

			Authorize(user);
			// The log entry is written only after Authorize, so it records the authenticated
			// user's id and name.
			info.LoginId = user.Id;
			info.LoginName = user.Name;
			LogLogin(info);
			return user;
		}

		/// <summary>
		/// Replaces the current principal with one wrapping loginUser and sets AppRuntime.InvOrg to
		/// the user's current inventory organization code; ToUserInfo later reads both back through
		/// AppRuntime.
		/// </summary>
		public virtual void Authorize(LoginUser loginUser)
		{
			AppRuntime.Principal = new DataPortal.DataPortalPrincipal(loginUser);
			AppRuntime.InvOrg = AppRuntime.Service.Resolve<IUserService>().GetCurInvOrgCode(loginUser.Id);
		}

		public virtual LoginUser LoginWithTicket(string mode, string ticket, LoginInfo info)
		{
			var user = AuthenticateManager.Current.AuthenticateByTicket(mode, ticket);

			Authorize(user);

			info.LoginId = user.Id;
			info.LoginName = user.Name;
			LogLogin(info);
			return user;
		}


		/// <summary>
		/// 匿名用户登录方法,没有身份校验,用于移动应用的安全登录等情景
		/// </summary>
		/// <param name="cardNumber">卡号</param>
		/// <param name="info">登录来源信息</param>
		/// <returns></returns>
		public virtual LoginUser LoginWithCardNumber(string cardNumber, LoginInfo info)
		{
			var user = AuthenticateManager.Current.AuthenticateByCardNumber(cardNumber);

			Authorize(user);

			info.LoginId = user.Id;
			info.LoginName = user.Name;
			LogLogin(info);
			return user;
		}


		private void LogLogin(LoginInfo info)
		{
			AppRuntime.Service.Resolve<IUserLoginLogActor>().NotifyLogin(info);
		}

		/// <summary>
		///提供给Core的登录api
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="pwd"></param>
		/// <returns></returns>
		[ApiService(Name = "Login", Description = "用户登录,登录成功后会生成票据Ticket和用户的上次使用的InvOrgId,以后的请求通过Ticket验证身份")]
		[AllowAnonymous]
		[return: ApiReturn("UserId:用户ID,UserCode:账号,UserName:名称")]
		public virtual UserInfo Login([ApiParameter("账号")] string userCode, [ApiParameter("密码")] string pwd)
		{
			LoginInfo loginInfo = GetApiLoginInfo();
			LoginUser loginUser = Login(userCode, pwd, loginInfo);
			return ToUserInfo(loginUser);
		}
		/// <summary>
		/// APP电子签名用户密码验证
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="pwd"></param>
		/// <param name="moduleKey">gmp.app.ap.查看检验报告</param>
		/// <returns></returns>
		[ApiService(Name = "AppSignCheck", Description = "签名用户验证")]
		[return: ApiReturn("true/false")]
		public virtual Users.User AppSignCheck([ApiParameter("账号")] string userCode, [ApiParameter("密码")] string pwd, [ApiParameter("格式(app名称.模块.菜单)")]
			string moduleKey)
		{
			var user = AppRuntime.Service.Resolve<UserController>().SignCheck(userCode, pwd);
			// The credential check comes first; a user without the sign permission for moduleKey
			// is then rejected with the wrong-password code and a message about missing app
			// permission.
			if (!AppRuntime.Service.Resolve<RoleController>().GetAppPermissionAllowBySign(user.Id, moduleKey))
			{
				throw new AuthenticationException(AuthenticationErrorCode.WrongPassword, "签名人没有APP权限".L10N());
			}
			return user;
		}

		private LoginInfo GetApiLoginInfo()
		{
			// Starts empty; the login methods set LoginId and LoginName before it is logged.
			return new LoginInfo();
		}

		private UserInfo ToUserInfo(LoginUser loginUser)
		{
			UserInfo userInfo = new UserInfo()
			{
				UserCode = loginUser.Code
			};
			// UserId, EmployeeId and UserName come from AppRuntime.Identity, not from loginUser,
			// so the result reflects whichever principal Authorize last set.
			var identity = AppRuntime.Identity;
			userInfo.UserId = identity.UserId;
			userInfo.EmployeeId = identity.Id;
			userInfo.UserName = identity.Name;
			userInfo.InvOrg = AppRuntime.InvOrg;
			return userInfo;
		}

		/// <summary>
		///使用SSO的票据验证身份,通常用于桌面直接运行非Web站点
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="ticket"></param>
		/// <returns></returns>
		[ApiService(Name = "LoginWithTicket", Description = "使用SSO的票据登录,登录成功后会生成票据Ticket和用户的上次使用的InvOrgId,以后的请求通过Ticket验证身份")]
		[AllowAnonymous]
		[return: ApiReturn("UserId:用户ID,UserCode:账号,UserName:名称")]
		public virtual UserInfo LoginWithTicket([ApiParameter("验证模式")] string mode, [ApiParameter("票据")] string ticket)
		{
			LoginInfo loginInfo = GetApiLoginInfo();
			LoginUser loginUser = LoginWithTicket(mode, ticket, loginInfo);
			this.Authorize(loginUser);
			return ToUserInfo(loginUser);
		}

		/// <summary>
		/// 用户名追加密码后验证,验证成功之后毁弃使用
		/// </summary>
		/// <param name="userCode">用户名</param>
		/// <param name="password">密码</param>
		/// <returns></returns>
		public virtual LoginUser Verify(string userCode, string password)
		{
			// Checks the credentials only: no principal is set and no login is logged.
			return AuthenticateManager.Current.Authenticate(userCode, password);
		}
	}
}
