/*
 * Creates the numbering rule for manual data entry as an upgrade migration on the "SPC" database
 * setting. The rule is a form rule with prefix "DI" and a yyyyMM date part. Its Id is stored in a
 * NoConfigValue, which is registered as the NoConfig module setting of ManuallyInputData.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.SPC.InputDatas;

namespace CYVIVO.SPC.DbMigrations
{
	class _20220616_000000_SPC : ManualDbMigration
	{
		public override string DbSetting { get { return "SPC"; } }

		public override string Description { get { return "SPC数据库手工录入初始化"; } }

		public override ManualMigrationType Type
		{
			get { return ManualMigrationType.Upgrade; }
		}

		protected override void Down()
		{

		}

		protected override void Up()
		{
			RunCode(db =>
			{
				if (!AppRuntime.InvOrg.HasValue)
					AppRuntime.InvOrg = 1;
				InitManualNoConfig();
			});
		}

		/// <summary>
		/// 初始化手工录入编码规则
		/// </summary>
		private void InitManualNoConfig()
		{
			var noRule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("数据手工录入编码规则", "DI", DateFormat.yyyyMM, 3, RuleType.Form);
			// The module config is set up only when the controller returns a rule; a null result
			// skips the config step without any error.
			if (noRule != null)
			{
				var model = new NoConfigValue();
				model.NumberRuleId = noRule.Id;
				AppRuntime.Service.Resolve<ConfigExtController>().InitModuleConfig<ManuallyInputData, NoConfig, NoConfigValue>(model);
			}
		}
	}
}
