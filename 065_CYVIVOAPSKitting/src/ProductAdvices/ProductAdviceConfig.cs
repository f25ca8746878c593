/*
 * Maps ProductAdvice to the APS_PRODUCT_ADVICE table with all its properties, adds a column index
 * on ReportId and turns off phantoms for this entity.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.ProductAdvices.Configs;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ProductAdvices
{
    internal class ProductAdviceConfig : EntityConfig<ProductAdvice>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PRODUCT_ADVICE").MapAllProperties();
            Meta.Property(ProductAdvice.ReportIdProperty).ColumnMeta.HasIndex();

            Meta.DisablePhantoms();
        }
    }
}
