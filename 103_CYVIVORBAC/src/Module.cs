/*
 * Sets up the RBAC module at startup and keeps passwords out of transaction logs. Initialize makes
 * "Native" the default authentication identifier and registers the native, Active Directory and
 * CAS REST providers. It then binds RBAC service interfaces to their implementations in the
 * runtime container. It also subscribes a handler to LogManager.LogRequesting. That handler checks
 * each request log's API request and data portal request by type or service name and method, and
 * overwrites the password-carrying argument slots with asterisks.
 */
using AppRuntime = CYVIVO.AppRuntime;

using CYVIVO.Modules;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Rbac.Security.Cas;
using CYVIVO.Rbac.Security;
using CYVIVO.Rbac.Security.Authenticates;
using CYVIVO.Security.Authentications;
using CYVIVO.Logging;

namespace CYVIVO.Rbac
{
	using CYVIVO.Rbac.UserDevices;

	using CYVIVO.Services;
	using CYVIVO.Common.InvOrg;
	using CYVIVO.Common.Users;
	using CYVIVO.Common.Signature;
	using CYVIVO.Rbac.Interfaces;

	internal class Module : DomainModule
	{
		public override void Initialize(IApp app)
		{
			//事务日志参数为密码时进行屏蔽
			LogManager.LogRequesting += LogManager_LogRequesting;
			// "Native" is also the value User assigns to AuthenticateType in its constructor, so
			// new users fall to the native provider by default.
			AuthenticateManager.Current.DefautlUniqueIdentifier = "Native";
			AuthenticateManager.Current.RegisterProvider<NativeProvider>();
			AuthenticateManager.Current.RegisterProvider<ActiveDirectoryProvider>();
			AuthenticateManager.Current.RegisterProvider<CasRestfulProvider>();
			AppRuntime.Service.Register<IAuthenticationService, AuthenticationService>();
			AppRuntime.Service.Register<IUserService, UserController>();
			AppRuntime.Service.Register<IFindModule, RbacFindModuleImpl>();
			// InvOrgController is bound to two interfaces, IInvOrgCodeService and IInvOrg.
			AppRuntime.Service.Register<IInvOrgCodeService, InvOrgController>();
			AppRuntime.Service.Register<IInvOrg, InvOrgController>();
			AppRuntime.Service.Register<IUserLoginLogActor, UserLoginLogActor>();
			AppRuntime.Service.Register<IUserDevice, UserDeviceController>();
			AppRuntime.Service.Register<IRetrievePasswordProvider, RetrievePasswordProvider>();
			AppRuntime.Service.Register<IMenuCommand, MenuCommand>();
		}

		/// <summary>
		/// 事务日志参数为密码时进行屏蔽
		/// </summary>
		/// <param name="obj"></param>
		private void LogManager_LogRequesting(RequestLog obj)
		{
				// The Length > 1 check guarantees index 1 exists before it is overwritten.
				// Requests from other types, or with fewer parameters, pass through unchanged.
				if (obj.ApiRequest?.Parameters != null && obj.ApiRequest.ApiType == "AuthenticationController" && obj.ApiRequest.Parameters.Length > 1 )
				{
					
					if(obj.ApiRequest.Method == "Login" || obj.ApiRequest.Method == "AppSignCheck")
					{obj.ApiRequest.Parameters[1].Value = "******";}
				}
				// Data portal Login calls are matched by the fully qualified "type,assembly"
				// service name, not by the short type name used for API requests.
				if (obj.DataPortalRequest?.Arguments != null && obj.DataPortalRequest.ServiceName == "CYVIVO.Rbac.Security.AuthenticationController,CYVIVO.Rbac" && obj.DataPortalRequest.Arguments.Length > 1 && obj.DataPortalRequest.Method == "Login")
				{
						obj.DataPortalRequest.Arguments[1] = "******";
				}
				// Length > 2 is required because indexes 1 and 2 are both overwritten. With only
				// two arguments, neither slot is masked.
				if (obj.DataPortalRequest?.Arguments != null && obj.DataPortalRequest.ServiceName == "CYVIVO.Rbac.Users.UserController,CYVIVO.Rbac" && obj.DataPortalRequest.Arguments.Length > 2)
				{
						if (obj.DataPortalRequest.Method == "UpdatePassword" || obj.DataPortalRequest.Method == "UpdateSignPassword")
						{
						obj.DataPortalRequest.Arguments[1] = "******";
						obj.DataPortalRequest.Arguments[2] = "******";
					}
				}
			
		}



	}
}
