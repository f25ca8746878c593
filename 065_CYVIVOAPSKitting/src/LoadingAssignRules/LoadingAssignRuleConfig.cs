/*
 * Maps LoadingAssignRule to table APS_LOADING_ASSIGN_RULE with all registered properties as
 * columns, gives Remark a 4000-length column and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    #region Code Meta
    internal class LoadingAssignRuleConfig : EntityConfig<LoadingAssignRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_LOADING_ASSIGN_RULE").MapAllProperties();
            Meta.Property(LoadingAssignRule.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
