/*
 * Issues and checks long-lived tokens that let a user sign in again without a password.
 * GenerateLongToken decrypts a ticket and reads the user id from it. It returns a new encrypted
 * string holding an expiry time, that user id and the user's password-change timestamp in ticks.
 * ValidateLongToken decrypts that string and rejects it if the user is disabled or the timestamp
 * has changed. Otherwise it authorizes the user through AuthenticationController and returns a
 * UserInfo built from the user record.
 */
using System;
using System.Text;
using CYVIVO.Api;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Rbac.Security
{
	public class AppSecurtiyController : DomainController
	{
		/// <summary>
		/// Token lifetime in minutes, read from the config key LongTiketExpired; the default 60 *
		/// 24 * 7 = 10080 minutes is seven days.
		/// </summary>
		static int longTiketExpired = AppRuntime.Config.Get<int>("LongTiketExpired", 60 * 24 * 7);//默认7天
		/// <summary>
		/// 长票据格式：DateFormat + "," + UserId + "," + ModifyPwdTimeStamp
		/// </summary>
		const string DateFormat = "fffmmHHssddMMyyyy";
		/// <summary>
		/// 生成长令牌
		/// </summary>
		/// <param name="ticket">票据</param>
		/// <returns>返回长令牌</returns>
		[ApiService(Name = "GenerateLongToken", Description = "生成长令牌")]
		[return: ApiReturn("返回长令牌")]
		public virtual string GenerateLongToken([ApiParameter("票据")] string ticket)
		{
			if (ticket.IsNullOrEmpty())
				throw new Exception("ticket 不能为空。");
			var ticketBytes = SecurityManager.Decrypt(ticket);
			// The user id is taken from the third comma-separated field of the decrypted ticket,
			// and Encoding.Default must match the encoding the ticket was written with.
			var uidStr = Encoding.Default.GetString(ticketBytes).Split(',')[2];

			var userService = AppRuntime.Service.Resolve<IUserService>();
			// Embedding the password-change timestamp lets ValidateLongToken reject every token
			// issued before the user's next password change.
			var modifyPwdTimeStamp = userService.GetModifyPwdTimeStamp(Convert.ToDouble(uidStr)).Ticks;
			return SecurityManager.Encrypt(Encoding.Default.GetBytes(DateTime.Now.AddMinutes(longTiketExpired).ToString(DateFormat) + "," + uidStr + "," + modifyPwdTimeStamp));
		}
		/// <summary>
		/// 验证长令牌
		/// </summary>
		/// <param name="longToken">长令牌</param>
		/// <returns>验证通过，返回用户信息，失败返回错误消息</returns>
		[ApiService(Name = "ValidateLongToken", Description = "验证长令牌")]
		[AllowAnonymous]
		[return: ApiReturn("验证通过，返回用户信息，失败返回错误消息")]
		public virtual UserInfo ValidateLongToken([ApiParameter("长令牌")] string longToken)
		{
			Check.NotNullOrEmpty(longToken, "longToken");
			byte[] tokenBytes;
			try
			{
				tokenBytes = SecurityManager.Decrypt(longToken);
			}
			catch (Exception ex)
			{
				AppRuntime.Logger.Warn("ValidateLongToken解密失败:" + ex.GetExceptionDetail());
				throw new SecurityException("令牌格式不正确:" + longToken);
			}

			var vals = Encoding.Default.GetString(tokenBytes).Split(',');
			// Fewer than three fields means the plaintext is not expiry, user id and timestamp;
			// any field after the third is ignored.
			if (vals.Length < 3)
			{
				AppRuntime.Logger.Warn("ValidateLongToken令牌格式不正确:" + vals);
				throw new SecurityException("令牌格式不正确:" + longToken);
			}

			var tiketExpiredTime = DateTime.ParseExact(vals[0], DateFormat, null);
			// An expired token returns null rather than throwing, so callers must treat null as a
			// failed validation.
			if (tiketExpiredTime >= DateTime.Now)
			{
				var loginUserId = Convert.ToDouble(vals[1]);
				var userService = AppRuntime.Service.Resolve<IUserService>();
				LoginUser loginUser = userService.GetById(loginUserId);
				if (loginUser != null)
				{
					if (loginUser.State == State.Invalid)
					{
						throw new ValidationException("用户[{0}]已被禁用".L10nFormat(loginUser.Code));
					}
					var modifyPwdTimeStamp = userService.GetModifyPwdTimeStamp(loginUser.Id).Ticks;
					if (modifyPwdTimeStamp != long.Parse(vals[2]))
					{
						throw new ValidationException("密码已修改,请使用新密码重新登录!".L10N());
					}
					AppRuntime.Service.Resolve<AuthenticationController>().Authorize(loginUser);
					return ToUserInfo(loginUser);
				}

				// A user id with no matching user is reported with the wrong-password error code.
				throw new AuthenticationException(AuthenticationErrorCode.WrongPassword);
			}
			return null;
		}
		private UserInfo ToUserInfo(LoginUser loginUser)
		{
			UserInfo userInfo = new UserInfo();
			userInfo.UserCode = loginUser.Code;
			userInfo.UserId = loginUser.Id;
			if (!loginUser.EmployeeId.HasValue)
			{
				userInfo.EmployeeId = 0;
			}
			else
			{
				userInfo.EmployeeId = Convert.ToDouble(loginUser.EmployeeId);
			}
			userInfo.UserName = loginUser.Name;
			userInfo.InvOrg = AppRuntime.InvOrg;
			return userInfo;
		}
	}
}
