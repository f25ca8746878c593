/*
 * Carries the email address a user enters when asking for a password reset by email;
 * RetrievePasswordProvider compares it with the employee's stored email.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Services;
using System;

namespace CYVIVO.Rbac.Security
{
	[Serializable]
	[RootEntity]
	public class EmailRetrievePwdViewModel : ViewModel
	{
		[Label("邮箱")]
		public static readonly Domain.Property<string> EmailProperty = P<EmailRetrievePwdViewModel>.Register(e => e.Email);
		public string Email
		{
			get { return GetProperty(EmailProperty); }
			set { SetProperty(EmailProperty, value); }
		}
	}
}
