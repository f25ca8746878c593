/*
 * Menu command that, when run, passes the signed-in identity's UserId to ChangePwd.Execute.
 */
using System.ComponentModel.Composition;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain;
using CYVIVO.Rbac.Users;
using CYVIVO.MetaModel.View;
using CYVIVO.Security.Authentications;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
	class ChangePwdCommand :CYVIVO.Wpf.Windows.Input.AbstractMenuCommand
	{
		public override void Run()
		{
			ChangePwd.Execute(AppRuntime.Identity.UserId);
		}
	}
}
