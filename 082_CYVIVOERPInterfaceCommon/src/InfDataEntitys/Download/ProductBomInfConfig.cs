/*
 * Maps ProductBomInf to table INF_PROD_BOM with all properties and no column overrides, then
 * enables phantoms on its metadata.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    #region Meta

    internal class ProductBomInfConfig : EntityConfig<ProductBomInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_PROD_BOM").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
    #endregion
}
