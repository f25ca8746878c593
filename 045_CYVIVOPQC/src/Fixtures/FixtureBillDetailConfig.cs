/*
 * Maps the fixture bill detail entity to its table, keeping the dry-glue quantity and
 * sample-location properties off table columns, then enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.PQC.PatrolInspBills.Glue;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.Fixtures
{
    class FixtureBillDetailConfig : MultiDefectBillEntityConfig<FixtureBillDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_FIXTRURE_INSP_DTL").MapAllProperties();
            Meta.Property(FixtureBillDetail.DryGlueQtyProperty).DontMapColumn();
            Meta.Property(FixtureBillDetail.SampleLocationProperty).DontMapColumn();
            Meta.EnablePhantoms();
            base.InitConfigMeta();
        }
    }
}
