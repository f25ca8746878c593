/*
 * Persisted per-user preferences: theme names for the desktop and web clients, a language, and the
 * current organisation number, each row tied to a user through UserId. UserDataConfig maps the
 * entity to table SYS_USER_DATA with every property as a column, adds a non-unique index on the
 * user id column, and calls DisableInvOrg for this entity.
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
	[Label("用户数据")]
	public class UserData : Entity<double>
	{
		#region ==============属性声明==============

		[Label("桌面程序上题")]
		public static readonly Property<string> WpfThemeProperty = P<UserData>.Register(e => e.WpfTheme);
		public string WpfTheme
		{
			get
			{
				return GetProperty(WpfThemeProperty);
			}
			set
			{
				SetProperty(WpfThemeProperty, value);
			}
		}

		[Label("网页主题")]
		public static readonly Property<string> WebThemeProperty = P<UserData>.Register(e => e.WebTheme);
		public string WebTheme
		{
			get
			{
				return GetProperty(WebThemeProperty);
			}
			set
			{
				SetProperty(WebThemeProperty, value);
			}
		}

		[Label("语言")]
		public static readonly Property<string> LanguageProperty = P<UserData>.Register(e => e.Language);
		public string Language
		{
			get
			{
				return GetProperty(LanguageProperty);
			}
			set
			{
				SetProperty(LanguageProperty, value);
			}
		}

		[Label("当前组织")]
		public static readonly Property<int> CurInvOrgProperty = P<UserData>.Register(e => e.CurInvOrg);
		public int CurInvOrg
		{
			get
			{
				return GetProperty(CurInvOrgProperty);
			}
			set
			{
				SetProperty(CurInvOrgProperty, value);
			}
		}

		/// <summary>
		/// Non-nullable reference id, so every row names a user; UserProperty below is built on it.
		/// </summary>
		public static readonly IRefIdProperty UserIdProperty = P<UserData>.RegisterRefId(e => e.UserId);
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

		public static readonly RefEntityProperty<User> UserProperty = P<UserData>.RegisterRef(e => e.User, UserIdProperty);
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
		#endregion
	}

	#region ==============配置类==============
	internal class UserDataConfig : EntityConfig<UserData>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SYS_USER_DATA")
				.MapAllProperties();
			// The index is non-unique, so the table itself does not stop one user from having
			// several rows; it only speeds lookups by UserId.
			Meta.Property(UserData.UserIdProperty).ColumnMeta.HasIndex(IndexTypeMeta.NonUnique);
			Meta.DisableInvOrg();
		}
	}
	#endregion
}
