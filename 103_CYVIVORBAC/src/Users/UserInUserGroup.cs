/*
 * Link entity joining one user to one user group, stored in SYS_USER_IN_USER_GROUP. Besides the
 * two reference ids it exposes read-only view properties that project the group's code, name and
 * description and the user's employee name and state through the references. GroupUserConfig adds
 * one index over both ids and a rule that rejects a second row for the same user and group when
 * saving new or modified rows.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Common.Employees;

namespace CYVIVO.Rbac.Users
{
	[Serializable]
	[RootEntity]
	[Label("用户与用户组关系")]
	[DisplayMember("UserGroup")]
	public class UserInUserGroup : DataEntity
	{
		#region ==============属性声明==============

		[Label("用户组id")]
		public static readonly IRefIdProperty UserGroupIdProperty = P<UserInUserGroup>.RegisterRefId(e => e.UserGroupId);
		public double UserGroupId
		{
			get
			{
				return GetRefId<double>(UserGroupIdProperty);
			}
			set
			{
				SetRefId(UserGroupIdProperty, value);
			}
		}

		public static readonly RefEntityProperty<UserGroup> UserGroupProperty = P<UserInUserGroup>.RegisterRef(e => e.UserGroup, UserGroupIdProperty);
		public UserGroup UserGroup
		{
			get
			{
				return GetRefEntity(UserGroupProperty);
			}
			set
			{
				SetRefEntity(UserGroupProperty, value);
			}
		}

		[Label("用户")]
		public static readonly IRefIdProperty UserIdProperty = P<UserInUserGroup>.RegisterRefId(e => e.UserId);
		public double UserId
		{
			get
			{
				return GetRefId<double>(UserIdProperty);
			}
			set
			{
				SetRefId(UserIdProperty, value);
			}
		}

		public static readonly RefEntityProperty<User> UserProperty = P<UserInUserGroup>.RegisterRef(e => e.User, UserIdProperty);
		public User User
		{
			get
			{
				return GetRefEntity(UserProperty);
			}
			set
			{
				SetRefEntity(UserProperty, value);
			}
		}

		/// <summary>
		/// View properties have only getters; their value comes from the path in the second lambda,
		/// here UserGroup.Code, not from a value set on this row.
		/// </summary>
		[Label("用户组编码")]
		public static readonly Property<string> UserGroupCodeProperty = P<UserInUserGroup>.RegisterView(e => e.UserGroupCode, p => p.UserGroup.Code);
		public string UserGroupCode { get { return GetProperty(UserGroupCodeProperty); } }

		[Label("用户组名称")]
		public static readonly Property<string> UserGroupNameProperty = P<UserInUserGroup>.RegisterView(e => e.UserGroupName, p => p.UserGroup.Name);
		public string UserGroupName { get { return GetProperty(UserGroupNameProperty); } }

		[Label("用户组描述")]
		public static readonly Property<string> UserGroupDescriptionProperty = P<UserInUserGroup>.RegisterView(e => e.UserGroupDescription, p => p.UserGroup.Description);
		public string UserGroupDescription { get { return GetProperty(UserGroupDescriptionProperty); } }

		/// <summary>
		/// This path goes two references deep, through User and then its Employee.
		/// </summary>
		[Label("员工姓名")]
		public static readonly Property<string> UserNameProperty = P<UserInUserGroup>.RegisterView(e => e.UserName, p => p.User.Employee.Name);
		public string UserName { get { return GetProperty(UserNameProperty); } }

		[Label("用户状态")]
		public static readonly Property<State> UserStateProperty = P<UserInUserGroup>.RegisterView(e => e.UserState, p => p.User.State);
		public State UserState { get { return GetProperty(UserStateProperty); } }
		#endregion
	}

	#region ==============配置类==============
	internal class GroupUserConfig : EntityConfig<UserInUserGroup>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SYS_USER_IN_USER_GROUP")
			.MapAllProperties();
			// One index covering both id columns, user first, serving lookups on the same pair the
			// rule below checks.
			Meta.IndexGroupOnProperties(UserInUserGroup.UserIdProperty, UserInUserGroup.UserGroupIdProperty);
			Meta.DisablePhantoms();
		}

		protected override void AddValidations(IValidationDeclarer rules)
		{
			// A row is a duplicate when both UserGroupId and UserId match another row; user 5 in
			// group 2 twice is rejected, while user 5 in group 3 passes. The scope limits the
			// check to new and modified rows.
			rules.Add(new NotDuplicateRule
			{
				Properties =
				{
					UserInUserGroup.UserGroupIdProperty,
					UserInUserGroup.UserIdProperty
				},
				MessageBuilder = e => "同一个用户组已经存在相同的用户".L10N()
			}, new RuleMeta { Scope = EntityStatusScopes.New | EntityStatusScopes.Modified });
			// The base validations are still added after the pair rule.
			base.AddValidations(rules);
		}
	}
	#endregion
}
