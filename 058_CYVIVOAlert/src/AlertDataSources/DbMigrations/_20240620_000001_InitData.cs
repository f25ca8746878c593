/*
 * Seeds the default alert data source from the master database settings as a manual data migration
 * run against the master setting. Up sets an org value if none is present. InitDataSource then
 * copies the master provider and connection string into a new default AlertDataSource, unless a
 * default already exists.
 */
namespace CYVIVO.Alert.AlertDataSources.DbMigrations {
    using CYVIVO.Data;
    using CYVIVO.Data.DbMigration;
    using CYVIVO.Domain;
    using CYVIVO.Services;
    using System;

    public class _20240620_000001_InitData : ManualDbMigration {
        public override string DbSetting {
            get { return "master"; }
        }

        public override string Description {
            get {
                return "添加 AlertDataSource 库中的初始数据。";
            }
        }
        public override ManualMigrationType Type {
            get {
                return ManualMigrationType.Data;
            }
        }
        protected override void Down() {
        }

        protected override void Up() {
            RunCode(db => {
                // Gives AppRuntime.InvOrg the value 1 only when it has no value, and keeps any
                // existing one.
                if(!AppRuntime.InvOrg.HasValue) {
                    AppRuntime.InvOrg = 1;
                }
                InitDataSource();
            });
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        private void InitDataSource() {
            var dbSetting = CYVIVO.Data.DbSetting.FindOrCreate("master");
            var controller = AppRuntime.Service.Resolve<AlertDataSourceController>();
            // Skipping when a default exists lets the migration run again without creating a
            // second default record. Provider comes from GetSourceEnum, so a master ProviderName
            // of Npgsql stores PostgreSql and an unrecognized name stores Oracle.
            if(!controller.IsDefaultValue()) {
                RepositoryFactory.Save(new AlertDataSource() {
                    Name = "默认系统数据源".L10N(),
                    Description = "默认系统数据源,不能删除".L10N(),
                    Provider = controller.GetSourceEnum(dbSetting.ProviderName),
                    ConnectionString = dbSetting.ConnectionString,
                    DefaultValue = true,
                });
            }
        }
    }
}
