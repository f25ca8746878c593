/*
 * Form model for the password retrieval screen, holding the account name and the push plug chosen
 * for sending. Account is its display member, and PushPlug is typed as object so any plug value
 * fits.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Rbac.Security
{
	[Serializable]
	[RootEntity]
	[DisplayMember("Account")]
	[Label("找回密码")]
	public class RetrievePwdViewModel : ViewModel
	{
		[Label("用户名")]
		public static readonly Domain.Property<string> AccountProperty = P<RetrievePwdViewModel>.Register(e => e.Account);
		public string Account
		{
			get { return GetProperty(AccountProperty); }
			set { SetProperty(AccountProperty, value); }
		}

		[Label("推送插件")]
		public static readonly Domain.Property<object> PushPlugProperty = P<RetrievePwdViewModel>.Register(e => e.PushPlug);
		public object PushPlug
		{
			get { return GetProperty(PushPlugProperty); }
			set { SetProperty(PushPlugProperty, value); }
		}
	}
}
