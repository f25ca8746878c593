/*
 * Maps ErpSaleOutSOInf onto the INF_ERP_SALEOUT_SO table, with every registered property as a
 * column. It then gives Remark, DetailNote, Address and ETailerAddress an explicit length of 4000
 * and calls EnablePhantoms on the entity.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    internal class ErpSaleOutSOInfConfig : EntityConfig<ErpSaleOutSOInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_ERP_SALEOUT_SO")
                .MapAllProperties();

            Meta.Property(ErpSaleOutSOInf.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ErpSaleOutSOInf.DetailNoteProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ErpSaleOutSOInf.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ErpSaleOutSOInf.ETailerAddressProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
