/*
 * Resets a user's password and emails the new one over SMTP with MailKit. SendPwdByEmail reads the
 * RetrievePwd.Email settings and rejects a missing host, user name, password, display name or
 * sender. It stores a new six-character password through UserController and then sends it. SMTP
 * failures are rethrown as ValidationException with a message from HandleError.
 */
using MailKit.Net.Smtp;
using MimeKit;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using System;
using System.Linq;
using System.Text;

namespace CYVIVO.Rbac.Security
{
	public class RetrievePwdController : DomainController
	{
		public virtual void SendPwdByEmail(string account, string sendTo)
		{
			string host = AppRuntime.Config.Get("RetrievePwd.Email.Host");
			int port = AppRuntime.Config.Get<int>("RetrievePwd.Email.Port");
			string userName = AppRuntime.Config.Get("RetrievePwd.Email.UserName");
			string password = AppRuntime.Config.Get("RetrievePwd.Email.Password");
			string sendFromDisplayName = AppRuntime.Config.Get("RetrievePwd.Email.SendFromDisplayName");
			string sendFrom = AppRuntime.Config.Get("RetrievePwd.Email.SendFrom");
			bool enableSSL = AppRuntime.Config.Get<bool>("RetrievePwd.Email.EnableSSL");
			if (host.IsNullOrEmpty()) { throw new ValidationException("配置文件：RetrievePwd.Email.Host未配置"); }
			if (userName.IsNullOrEmpty()) { throw new ValidationException("配置文件：RetrievePwd.Email.UserName未配置"); }
			if (password.IsNullOrEmpty()) { throw new ValidationException("配置文件：RetrievePwd.Email.Password未配置"); }
			if (sendFromDisplayName.IsNullOrEmpty()) { throw new ValidationException("配置文件：RetrievePwd.Email.SendFromDisplayName未配置"); }
			if (sendFrom.IsNullOrEmpty()) { throw new ValidationException("配置文件：RetrievePwd.Email.SendFrom未配置"); }

			User user = AppRuntime.Service.Resolve<UserController>().GetUserByCode(account);
			// A GUID in N format is 32 hexadecimal digits, and the first six become the password,
			// so it contains only 0-9 and a-f.
			var newPwd = Guid.NewGuid().ToString("N").Substring(0, 6);

			AppRuntime.Service.Resolve<UserController>().ResetPassword(user.Id, newPwd);
			var message = new MimeMessage
			{
			};

			message.From.Add(new MailboxAddress(userName, sendFrom));
			message.To.Add(new MailboxAddress("", sendTo) { Encoding = Encoding.UTF8 });
			message.Subject = "[{0}]SMOM密码找回".L10nFormat(account);
			message.Body = new BodyBuilder
			{
				HtmlBody = "当前密码已重置为[{0}],请修改密码后登录系统".L10nFormat(newPwd),
				TextBody = "当前密码已重置为[{0}],请修改密码后登录系统".L10nFormat(newPwd)
			}.ToMessageBody();
			try
			{
				using (var client = new SmtpClient())
				{
					client.Connect(host, port, enableSSL);


					// The SMTP login uses the sender address together with the configured
					// password.
					client.Authenticate(sendFrom, password);

					client.Send(message);
					client.Disconnect(true);
				}
			}
			catch (Exception ex)
			{
				// Any exception in the send block, including a failed connect or login, reaches
				// the caller as a ValidationException.
				throw new ValidationException(HandleError(ex.Message));
			}
			finally
			{
				// The finally block empties recipients, subject and body, so the new password does
				// not stay in the message object after the call.
				message.To.Clear();
				message.Cc.Clear();
				message.Bcc.Clear();
				message.Subject = string.Empty;
				message.Body = null;
			}

		}
		private string HandleError(string errorMessage)
		{
			// Matches are plain substring checks on the exception text; anything unrecognized is
			// passed through after an unknown-error prefix.
			if (errorMessage.Contains("535: Error: authentication failed"))
			{
				return "身份验证失败,请检查您的凭据".L10N();
			}
			else if (errorMessage.Contains("system busy"))
			{
				return "系统当前正忙,请稍后再试".L10N();
			}
			else
			{
				return "出现未知错误: " + errorMessage;
			}
		}

	}
}
