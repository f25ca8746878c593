/*
 * Code-data migration on the APS core connection that seeds default work-order assignment schemes,
 * one for the AP type and one for the CTP type. Each type is seeded only when it has no scheme
 * yet. Each seeded scheme has one item: work-order direction, execute order 1, empty sequence and
 * select rule lists, and a single assign rule using PRODUCTEQUILIBRIUM. Down is empty, so rolling
 * back keeps the seeded schemes.
 */
using Newtonsoft.Json;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.DbMigrations
{
    public class _20220609_000000_InitAPSAdvancePlanData : ManualDbMigration
    {
        /// <summary>
        /// Runs against the connection named by ApsCoreEntityDataProvider.ConnectionStringName.
        /// </summary>
        public override string DbSetting => ApsCoreEntityDataProvider.ConnectionStringName;

        public override string Description => "添加快码组初始数据。".L10N();

        public override ManualMigrationType Type => ManualMigrationType.CodeData;

        /// <summary>
        /// Nothing is undone; seeded schemes stay in place after a rollback.
        /// </summary>
        protected override void Down()
        {
        }

        protected override void Up()
        {
            this.RunCode(db =>
            {
                // When no inventory org is set, it is set to 1 before the controller is used and
                // is not restored afterwards.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }

                //添加默认工单分配方案
                AssignProjectController assignController = AppRuntime.Service.Resolve<AssignProjectController>();
                EntityList<AssignProject> assignProjectList = assignController.GetAssignProject(AssignProjectType.AP);
                // Any existing AP scheme, whatever its code, skips seeding, so running the
                // migration again adds no duplicates.
                if(assignProjectList.Count == 0)
                {
                    List<AssignProjectModel> assignProjectModelList = new List<AssignProjectModel>();
                    AssignProjectModel assignProjectModel = new AssignProjectModel();
                    assignProjectModel.Code = "默认分配方案";
                    assignProjectModel.Name = "默认分配方案";
                    // AssignRuleList uses a collection initializer without new, so the rule is
                    // added to the list the model already holds rather than replacing it.
                    AssignProjectItemModel assignProjectItem = new AssignProjectItemModel
                    {
                        AssignDirection = Common.Expressions.AssignDirection.WorkOrder,
                        ExecuteOrder = 1,
                        SequenceRuleList = new BindingList<SequenceRuleModel>(),
                        SelectRuleList = new BindingList<SelectRuleModel>(),
                        AssignRuleList =
                        {
                            new AssignRuleModel()
                            {
                                // Product equilibrium is the only assignment method in the default
                                // scheme.
                                AssignMethod = AssignMethod.PRODUCTEQUILIBRIUM
                            }
                        }
                    };
                    assignProjectModel.AssignProjectItemList.Add(assignProjectItem);
                    assignProjectModelList.Add(assignProjectModel);
                    // The models go to TransformToSave with the AP type, which saves them as AP
                    // assignment schemes.
                    assignController.TransformToSave(assignProjectModelList, AssignProjectType.AP);
                }

                // The CTP check is separate from the AP one, so either type can be seeded while
                // the other is left as it is.
                EntityList<AssignProject> ctpAssignProjectList = assignController.GetAssignProject(AssignProjectType.CTP);
                if (ctpAssignProjectList.Count == 0)
                {
                    List<AssignProjectModel> assignProjectModelList = new List<AssignProjectModel>();
                    AssignProjectModel assignProjectModel = new AssignProjectModel();
                    // A code distinct from the AP default, so the two seeded schemes can be told
                    // apart.
                    assignProjectModel.Code = "CTP默认分配方案";
                    assignProjectModel.Name = "CTP默认分配方案";
                    AssignProjectItemModel assignProjectItem = new AssignProjectItemModel
                    {
                        AssignDirection = Common.Expressions.AssignDirection.WorkOrder,
                        ExecuteOrder = 1,
                        SequenceRuleList = new BindingList<SequenceRuleModel>(),
                        SelectRuleList = new BindingList<SelectRuleModel>(),
                        AssignRuleList =
                        {
                            new AssignRuleModel()
                            {
                                AssignMethod = AssignMethod.PRODUCTEQUILIBRIUM
                            }
                        }
                    };
                    assignProjectModel.AssignProjectItemList.Add(assignProjectItem);
                    assignProjectModelList.Add(assignProjectModel);
                    assignController.TransformToSave(assignProjectModelList, AssignProjectType.CTP);
                }
            });

        }
    }
}
