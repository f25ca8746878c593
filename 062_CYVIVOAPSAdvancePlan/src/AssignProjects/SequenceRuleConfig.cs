/*
 * Maps the SequenceRule entity and all its properties to table APS_ASSIGN_SEQUENCE_RULE, enabling
 * phantoms.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    internal class SequenceRuleConfig : EntityConfig<SequenceRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_ASSIGN_SEQUENCE_RULE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
