/*
 * Seeds the standard document setup as a manual data migration on the QMS connection. It creates a
 * form number rule with code DIQ, then stores that rule's Id in a DocTemplateConfigValue that
 * becomes the StandardDocument module config. InvOrg is filled first when it is null.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.QMS.Configs;

namespace CYVIVO.QMS.DbMigrations
{
    /// <summary>
    /// 增加 标准文档的初始数据
    /// </summary>
    internal class _20221024_170000_InitData : ManualDbMigration
    {
        public override string DbSetting
        {
            get { return QmsEntityDataProvider.ConnectionStringName; }
        }
        public override ManualMigrationType Type => ManualMigrationType.Data;

        public override string Description => "添加标准文档的初始数据。".L10N();

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode((db) =>
            {
                if (AppRuntime.InvOrg == null) AppRuntime.InvOrg = 1;

                InitStandardDocument();
            });
        }

        private void InitStandardDocument()
        {
            var numberRuleExtController = Service.Resolve<NumberRuleExtController>();

            //添加编码规则
            var numberRule = numberRuleExtController.CreateFormNoNumberRule(name: "标准文档编码规则", code: "DIQ", dateFormat: null, serialLen: 5);

            // The module config is written only when a rule came back with a non-zero Id;
            // otherwise the migration finishes without touching the config.
            if (numberRule != null && numberRule.Id != 0)
            {
                var value = new DocTemplateConfigValue();
                value.NumberRuleId = numberRule.Id;
                Service.Resolve<ConfigExtController>().InitModuleConfig<QMS.StandardDocuments.StandardDocument, DocTemplateConfig, DocTemplateConfigValue>(value);
            }
        }
    }
}
