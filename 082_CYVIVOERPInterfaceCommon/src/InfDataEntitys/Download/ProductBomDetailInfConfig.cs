/*
 * Maps ProductBomDetailInf to table INF_PROD_BOM_DTL with all properties, sets only the Remark
 * column length to 2000, then enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    #region Meta

    internal class ProductBomDetailInfConfig : EntityConfig<ProductBomDetailInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_PROD_BOM_DTL").MapAllProperties().HasLength(Meta.Property(ProductBomDetailInf.RemarkProperty).ColumnMeta, 2000);

            Meta.EnablePhantoms();
        }
    }
    #endregion
}
