/*
 * Maps AsnDeliveryDetailEx onto the ASN_DELIVERY_DTL table, one column per registered property,
 * and enables phantoms for it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 送货明细扩展配置
    /// </summary>
    internal class AsnDeliveryDetailExConfig : EntityConfig<AsnDeliveryDetailEx>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
