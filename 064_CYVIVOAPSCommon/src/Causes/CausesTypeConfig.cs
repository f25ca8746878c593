/*
 * Maps CauseType to table APS_CAUSES_TYPE with all its properties. It then sets the code, name and
 * remark columns to 160, 400 and 4000, each twice its MaxLength rule, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Common.Causes
{
    internal class CausesTypeConfig : EntityConfig<CauseType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_CAUSES_TYPE").MapAllProperties();
            Meta.Property(CauseType.CodeProperty).ColumnMeta.HasLength(160);
            Meta.Property(CauseType.NameProperty).ColumnMeta.HasLength(400);
            Meta.Property(CauseType.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }   
}
