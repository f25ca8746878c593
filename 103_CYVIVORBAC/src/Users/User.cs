/*
 * Extends the common user entity with an authentication type that defaults to "Native". That value
 * matches the default provider identifier registered by the module. A submitted-event handler runs
 * only for newly created users. It takes the user's existing security record or creates one, links
 * it to the user's Id, and hands it with the configured default password to
 * UserController.SaveRawPwd. Updates and deletes skip this handler.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Users;
using CYVIVO.Rbac.Users.Configs;

namespace CYVIVO.Rbac.Users
{
	[Serializable]
	[RootEntity]
	[EntityWithConfig(typeof(PasswordConfig))]
	[EntityWithConfig(typeof(UserTmplConfig))]
	[CriteriaQuery]
	[Label("用户")]
	[CYVIVO.ObjectModel.DisplayMember(nameof(Code))]
	public class User : Common.Users.User
	{
		/// <summary>
		/// 认证方式
		/// </summary>
		[DefaultValue("Native")]
		[Label("认证方式")]
		[Required]
		public static readonly Property<string> AuthenticateTypeProperty =
			P<User>.Register(e => e.AuthenticateType);

		public string AuthenticateType
		{
			get => GetProperty(AuthenticateTypeProperty);
			set => SetProperty(AuthenticateTypeProperty, value);
		}

		public User()
		{
			// Sets the value explicitly at construction in addition to the DefaultValue attribute,
			// so a freshly constructed user holds "Native".
			this.AuthenticateType = "Native";
		}
	
	}

	/// <summary>
	/// 用户实体提交事件
	/// </summary>
	[DisplayName("用户实体提交事件")]
	[Description("用户新增生成默认密码")]
	public class UserSubmitted : OnSubmitted<User>
	{
		/// <summary>
		/// 用户实体提交时事件处理
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="e"></param>
		protected override void Invoke(User entity, EntitySubmittedEventArgs e)
		{
			// Only the Create action triggers default-password generation, so editing a user never
			// resets the password.
			if (e.Action == SubmitAction.Create)
			{
				//为用户生成默认密码
				var userSec = entity.GetProperty(UserExtProperty.UserSecurityProperty);
				// The default password is read from the PasswordConfig scoped to the User type
				// each time a user is created.
				var defaultPwd = ConfigService.GetConfig(new PasswordConfig(), typeof(User)).DefaultPassword;

				//生成用户对应的安全性
				if (userSec == null)
				{
					userSec = new UserSecurity();
				}

				// The security record is tied to the submitted user's Id before saving, whether it
				// was found on the entity or created just above.
				userSec.UserId = entity.Id;
				AppRuntime.Service.Resolve<UserController>().SaveRawPwd(userSec, defaultPwd);
			}
		}
	}
}
