/*
 * Prints QR login labels for the users selected in the list. It fetches and downloads the user
 * print template, gets a report for its type and creates an instance of its entity type as the
 * printable; if the type is not found or the instance is not IPrintable, it throws a
 * ValidationException. It then reloads the selected users and their security records by id. Inside
 * the data callback passed to the report, it builds one QRLoginInfo per user from the user's code,
 * employee name, stored password and authentication type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Security;
using CYVIVO.Rbac.Users;
using CYVIVO.Rbac.Users.Configs;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Prints;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 选择打印
    /// </summary>
    [Command(ImageName = "Printer", Label = "选择打印", ToolTip = "选择打印", GroupType = CommandGroupType.Import, Hierarchy = "二维码打印")]
    public class PrintQrCodeCommand:ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.SelectedEntities.Any();
        }

        public override void Execute(ListLogicalView view)
        {

            // The as-cast turns any non-User entity in the selection into null.
            EntityList<User> users = view.SelectedEntities.AsEntityList(p => p as User);

            //获取并下载打印模板
            PrintTemplate template = AppRuntime.Service.Resolve<PrintsController>().GetPrintTemplate(new UserTmplConfig(), typeof(User));
            string fileName = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);

            //执行打印
            IReport report = ReportFactory.Current.GetReportByExtension(template.Type);
            Type entityType = Type.GetType(template.EntityType);
            if(entityType == null)
            {
                throw new ValidationException("不存在实体类型[{0}]".L10N().FormatArgs(template.EntityType));
            }
            IPrintable entity = Activator.CreateInstance(entityType) as IPrintable;
            if (entity == null)
            {
                throw new ValidationException("创建实体类型[{0}]失败！".L10N().FormatArgs(template.EntityType));
            }


            // The ids are gathered so that fresh user and security records can be fetched, instead
            // of using the rows in the view.
            List<double> ids = users.Select(p => p.Id).ToList();

            var userList = AppRuntime.Service.Resolve<UserController>().GetUserList(ids);

            // Security records are keyed by UserId, and ToDictionary throws if two records share a
            // UserId.
            var securityList = AppRuntime.Service.Resolve<UserController>().GetUserSecurityByUserIds(ids).ToDictionary(p=>p.UserId);
          

            // The QRLoginInfo list is built only when the report calls this callback.
            report.Print(entity, fileName, CYVIVO.Common.Properties.Settings.Default.PrinterName, () =>
            {
                List<QRLoginInfo> loginInfoList = new List<QRLoginInfo>();
                foreach (User user in userList)
                {
                    UserSecurity security=null;
                    // A user with no security record gets a null password.
                    if (securityList.ContainsKey(user.Id))
                    {
                        security = securityList[user.Id];
                    }
                     
                    QRLoginInfo info = new QRLoginInfo();
                    info.UserName = user.Code;
                    // A user with no linked employee gets a null employee name.
                    info.EmployeeName = user.Employee?.Name;
                    info.Password = security?.Password;
                    // Unlike ImportPrintCommand, the login type comes from each user's own
                    // AuthenticateType.
                    info.LoginType = user.AuthenticateType;
                    loginInfoList.Add(info);
                }
                return loginInfoList;
            }, () => { }, 1);

        }
    }
}
