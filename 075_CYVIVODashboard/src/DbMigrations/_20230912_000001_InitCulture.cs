/*
 * Seeds the dashboard home chart on the "master" database setting. It resolves DashboardController
 * and, only when IsExistWebBoardChartType reports false, saves a WebBoardChart named HOME with the
 * Default type and a localized description.
 */
using CYVIVO;
using CYVIVO.Data;
using System;
using CYVIVO.Data.DbMigration;
using CYVIVO.Dashboard.WebCustomes;
using CYVIVO.Domain;
using CYVIVO.Dashboard;
using CYVIVO.Services;

namespace CYVIVO.Dashboard.DbMigrations {
	/// <summary>
	/// 添加应用首页
	/// </summary>
	public class _20230912_000001_InitCulture : ManualDbMigration {

		public override string DbSetting => "master";

		protected override void Up() {
			RunCode(db => {
				var api = AppRuntime.Service.Resolve<DashboardController>();
				// The existence check stops the insert from being repeated on a database that
				// already has a chart.
				if (!api.IsExistWebBoardChartType()) {
					RepositoryFactory.Save(new WebBoardChart() {
						Name = "HOME",
						Type = WebBoardChartType.Default,
						Description = "首页".L10N(),
					});
				}
			});
		}

		/// <summary>
		/// Down is empty, so a rollback keeps the seeded row.
		/// </summary>
		protected override void Down() {
		}

		public override string Description => "添加看板首页的初始数据。";

		public override ManualMigrationType Type => ManualMigrationType.Data;
	}
}
