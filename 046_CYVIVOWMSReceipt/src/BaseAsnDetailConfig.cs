/*
 * Maps the BaseAsnDetail entity to the ASN_DTL table. All properties are mapped first, then four
 * text properties get explicit column lengths, and phantoms are enabled.
 */
using CYVIVO.WMS;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Receipt
{
    internal class BaseAsnDetailConfig : EntityConfig<BaseAsnDetail>
    {

        /// <summary>
        /// 配置字段相关元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The table mapping runs before the length settings below, so those settings refine
            // columns that already exist in the mapping.
            this.Meta.MapTable("ASN_DTL").MapAllProperties();
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }

    }
}
