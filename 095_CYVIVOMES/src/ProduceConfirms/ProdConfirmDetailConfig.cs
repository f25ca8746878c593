/*
 * Maps ProdConfirmDetail to table PROD_CONF_DTL with every property except TemplatureChoiceInfoId,
 * widens Standard to 4000 characters and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.MES.ProduceConfirms.Common.Entity;

namespace CYVIVO.MES.ProduceConfirms
{
    class ProdConfirmDetailConfig : EntityConfig<ProdConfirmDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_CONF_DTL").MapAllPropertiesExcept(ProdConfirmDetail.TemplatureChoiceInfoIdProperty);
            Meta.Property(ProdConfirmDetail.StandardProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
