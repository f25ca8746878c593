/*
 * Persistent user group, identified by its code and mapped by UserGroupConfig to table
 * SYS_USER_GROUP; users join groups through UserInUserGroup, and UserGroupReferenceRule checks
 * references to a group before deletion.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Rbac.Users
{
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("用户组")]
	[DisplayMember("Code")]
	public class UserGroup : DataEntity
	{
		#region ==============属性声明==============

		/// <summary>
		/// Code is required, capped at 80 characters and checked for duplicates, and DisplayMember
		/// makes it the text shown for a group.
		/// </summary>
		[Label("编码")]
		[Required]
		[MaxLength(80)]
		[NotDuplicate]
		public static readonly Property<string> CodeProperty = P<UserGroup>.Register(e => e.Code);
		public string Code
		{
			get
			{
				return GetProperty(CodeProperty);
			}
			set
			{
				SetProperty(CodeProperty, value);
			}
		}

		[Label("名称")]
		[Required]
		[MaxLength(80)]
		public static readonly Property<string> NameProperty = P<UserGroup>.Register(e => e.Name);
		public string Name
		{
			get
			{
				return GetProperty(NameProperty);
			}
			set
			{
				SetProperty(NameProperty, value);
			}
		}

		[MaxLength(80)]
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<UserGroup>.Register(e => e.Description);
		public string Description
		{
			get
			{
				return GetProperty(DescriptionProperty);
			}
			set
			{
				SetProperty(DescriptionProperty, value);
			}
		}

		#endregion
	}

	#region ==============配置类==============
	internal class UserGroupConfig : EntityConfig<UserGroup>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SYS_USER_GROUP")
				.MapAllProperties();
			// Sets the Description column length after MapAllProperties has mapped every property,
			// overriding the column size for that one property.
			Meta.Property(UserGroup.DescriptionProperty).ColumnMeta.HasLength(200);
			Meta.EnablePhantoms();
		}
	}
	#endregion
}
