/*
 * Maps AuditActivity to the WF_AUDIT table with all its properties, widens the Opinion column to
 * 1000 characters, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.WorkFlow.Base.Common.Activities.Audit;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    public class AuditActivityConfig : EntityConfig<AuditActivity>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WF_AUDIT").MapAllProperties();

            // 配置属性等
            Meta.Property(AuditActivity.OpinionProperty).ColumnMeta.HasLength(1000);
            Meta.EnablePhantoms();
        }
    }
}
