/*
 * Data migration on the "master" database. It seeds a Group organization level and one root
 * organization when no group-level organization exists. Down is empty, so rolling back leaves the
 * seeded rows.
 */
using System;
using CYVIVO.Data.DbMigration;
using CYVIVO.Common.Organizations;
using CYVIVO.Domain;
using CYVIVO.Utils;

namespace CYVIVO.Common.DbMigrations
{
	class _20200316_000000_InitOrganization : ManualDbMigration
	{
		public override string DbSetting { get { return "master"; } }
		public override string Description { get { return "添加组织架构中的初始数据。"; } }
		public override ManualMigrationType Type { get { return ManualMigrationType.Data; } }

		protected override void Down()
		{
		}

		protected override void Up()
		{
			RunCode((db) =>
			{
				// Zero groups is taken as a fresh system. If a group already exists, nothing is
				// written.
				var organizations = AppRuntime.Service.Resolve<OrganizationController>().GetOrganizations(OrganizationType.Group);
				// 确认集团级组织是否被初始化（如果没有初始化，说明是一个全新的系统）
				if (organizations.Count == 0)
				{
					// 集团级组织
					var group_level = new OrganizationLevel()
					{
						Type = OrganizationType.Group,
						Code = OrganizationType.Group.ToString(),
						Name = EnumViewModel.EnumToLabel(OrganizationType.Group),
						IsByHand = YesNo.No,
						InvOrgId = 0
					};
					// The level is saved before the organization that references it.
					RepositoryFactory.Save(group_level);

					RepositoryFactory.Save(new Organization()
					{
						Level = group_level,
						Name = "SIE集团",
						Code = "CYVIVO_GROUP",
						IsByHand = YesNo.No,
						InvOrgId = 0
					});
				}
			});
		}
	}
}
