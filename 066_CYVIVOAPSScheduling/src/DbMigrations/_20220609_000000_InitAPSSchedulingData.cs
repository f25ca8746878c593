/*
 * Manual init-data migration on the APS core connection that seeds a default scheduling scheme
 * when none exists. Up runs its work through RunCode, first giving AppRuntime.InvOrg a value if it
 * has none. It then asks SchemeProjectController for the existing scheme rule parameters and
 * builds and saves one scheme only when that list is empty. Down does nothing.
 */
using CYVIVO.APS.SchemeProjects;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CYVIVO.APS.Scheduling.DbMigrations
{
    public class _20220609_000000_InitAPSSchedulingData : ManualDbMigration
    {
        public override string DbSetting => ApsCoreEntityDataProvider.ConnectionStringName;

        public override string Description => "添加快码组初始数据。".L10N();

        public override ManualMigrationType Type => ManualMigrationType.InitData;

        protected override void Down()
        {

        }
        protected override void Up()
        {
            RunCode(db =>
            {
                if (AppRuntime.InvOrg == null)
                {
                    // InvOrg is set to 1 only when it is null, so the controller calls below
                    // always run with an organization value.
                    AppRuntime.InvOrg = 1;
                }
                List<SchemeProjectModel> list = AppRuntime.Service.Resolve<SchemeProjectController>().GetSchemeRuleParams();
                // Only an empty list triggers seeding, so running Up again after any scheme exists
                // adds nothing.
                if (list.Count == 0)
                {
                    EntityList<SchemeProject> entities = new EntityList<SchemeProject>();
                    SchemeProjectModel schemeProjectModel = new SchemeProjectModel();
                    schemeProjectModel.Code= "默认排产方案";
                    schemeProjectModel.Name = "默认排产方案";
                    SchemeProjectDetailModel schemeProjectDetailModel = new SchemeProjectDetailModel();
                    // The single detail gets sequence 1 and forward assignment direction.
                    schemeProjectDetailModel.Seq = 1;
                    schemeProjectDetailModel.AssignDirection=CYVIVO.APS.Common.Expressions.AssignDirection.Forward;
                    schemeProjectModel.ProjectDetailList.Add(schemeProjectDetailModel);
                    // The model is turned into a SchemeProject entity, because the controller's
                    // Save takes an entity list.
                    entities.Add(SchemeProjectModel.ToSchemeProject(schemeProjectModel));
                    AppRuntime.Service.Resolve<SchemeProjectController>().Save(entities);
                }
             });
        }
        private void InitTargetProject()
        {
            var count = AppRuntime.Service.Resolve<TargetProjects.TargetProjectController>().GetCountOfTargetProject();
            // Initialization runs only when the count is zero or below, that is, when no target
            // project exists.
            if (count <= 0)
            {
                AppRuntime.Service.Resolve<TargetProjects.TargetProjectController>().InitTargetProject();
            }
        }
    }
}
