/*
 * Implements email-based password retrieval for IRetrievePasswordProvider. It offers one push plug
 * whose key and value are the same label and supplies an EmailRetrievePwdViewModel for the user to
 * fill in. It checks that email against the linked employee and hands the reset to
 * RetrievePwdController.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.Rbac.Security
{
	public class RetrievePasswordProvider : IRetrievePasswordProvider
	{
		public ViewModel GetAddition(object pushPlug)
		{
			return new EmailRetrievePwdViewModel();
		}

		public Dictionary<string, object> GetPushPlugs()
		{
			return new Dictionary<string, object>()
			{
				{ "邮箱", "邮箱" }
			};
		}

		public string SendPwd(string account, ViewModel addition, object pushPlug)
		{
			// addition must be an EmailRetrievePwdViewModel; with any other type the cast yields
			// null and reading Email throws.
			var additionVm = addition as EmailRetrievePwdViewModel;

			AppRuntime.Service.Resolve<RetrievePwdController>().SendPwdByEmail(account, additionVm.Email);
			return "密码已重置,并发送至指定邮箱,请按照邮件提示进行操作!";
		}

		public void Validate(string account, object pushPlug, ViewModel addition)
		{
			var additionVm = addition as EmailRetrievePwdViewModel;
			if (additionVm.Email.IsNullOrWhiteSpace())
			{
				throw new ValidationException("输入邮箱不能为空".L10N());
			}
			var user = AppRuntime.Service.Resolve<UserController>().GetUserByCode(account);
			if (user == null)
			{
				throw new ValidationException("用户[{0}]不存在".L10N().FormatArgs(account));
			}
			// The user must be linked to an employee, because the email of record is stored on
			// Employee.
			var employee = RF.GetById<Employee>(user.EmployeeId);
			if (employee == null)
			{
				throw new ValidationException("用户[{0}]没有关联员工".L10N().FormatArgs(account));
			}

			if (employee.Email.IsNullOrWhiteSpace())
			{
				throw new ValidationException("员工没有维护邮箱".L10N());
			}
			// The comparison ignores case by upper-casing both sides.
			if (additionVm.Email.ToUpper() != employee.Email.ToUpper())
			{
				throw new ValidationException("输入邮箱与系统维护邮箱不一致,请联系管理员".L10N());
			}
		}
	}
}
