/*
 * Maps CheckProjectView onto a query rather than a table: check projects joined to their check
 * plans, grouped so that one row remains per plan and project cycle.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EMS.Checks.Plans;
using CYVIVO.EMS.Fittings;
using CYVIVO.MetaModel;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Checks.Projects
 {
     /// <summary>
     /// CheckProjectViewView元数据配置
     /// </summary>
     internal class CheckProjectViewViewConfig : EntityConfig<CheckProjectView>
     {
         protected override void ConfigMeta()
         {
             // The join uses CheckPlanId. Grouping by every selected plan field plus ProjectCycle
             // collapses projects that share a plan and cycle into one row.
             Func<IQuery> view = () => DB.Query<CheckProject>()
                 .Join<CheckPlan>((pj,pl)=> pj.CheckPlanId==pl.Id)
                 .Select((pj, pl) =>new { ID=pl.Id,PLAN_ID = pl.Id, EQUIP_ACCOUNT_ID = pl.EquipAccountId, CHECK_CYCLE_TYPE = pl.CheckCycleType, CHECK_DATE = pl.CheckDate,PROJECT_CYCLE=pj.ProjectCycle})
                 .GroupBy((pj,pl)=>new { Id=pl.Id, EquipAccountId=pl.EquipAccountId, CheckCycleType=pl.CheckCycleType, CheckDate=pl.CheckDate ,ProjectCycle=pj.ProjectCycle}).ToQuery();

             Meta.MapView(view).MapAllProperties();
             // Phantom fields stay off for this view, while the table-mapped configs call
             // EnablePhantoms.
             Meta.DisablePhantoms();///禁用追加字段

           

         }
     }
}
