/*
 * Maps User to the SYS_USER table with all properties. After insert, the code column is excluded
 * from updates, and no foreign-key check is applied to the employee id. Phantoms are enabled and
 * inventory-organization handling is disabled.
 */
using System.Linq.Expressions;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Rbac.Users
{
	internal class UserConfig : EntityConfig<User>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SYS_USER").MapAllProperties();

			//需要对用户的编码不能修改
			Meta.Property(User.CodeProperty).MapColumn().NoUpdate();
			//不校验人员这里
			Meta.Property(User.EmployeeIdProperty).MapColumn().IgnoreFK();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
		}

		/// <summary>
		/// Left empty, so this config adds no validation rules to User.
		/// </summary>
		protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
		{
		}
	}
}
