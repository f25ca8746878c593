/*
 * Sets up auditing of the production return order: the constructor hands Text a label for the
 * order itself and, through the generic overload, labels for its barcode and delivery-detail
 * children, whose config classes inherit the general ASN child configs and add nothing.
 */
using CYVIVO.Common.Audit;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Configs
{
    /// <summary>
    /// 生产退料单的审计配置
    /// </summary>
    public class RetAsnAuditConfig : AuditConfig<RetAsn>
    {
        public RetAsnAuditConfig()
        {
            Text("生产退料单");
            Text<RetAsnDiskAuditConfig, RetAsnDisk>("生产退料单-送货条码");
            Text<RetAsnDeliveryDetailAuditConfig, RetAsnDeliveryDetail>("生产退料单-送货明细");
        }
    }
    /// <summary>
    /// 送货条码审计日志配置
    /// </summary>
    public class RetAsnDiskAuditConfig : AsnDiskAuditConfig { }
    /// <summary>
    /// 送货明细审计日志配置
    /// </summary>
    public class RetAsnDeliveryDetailAuditConfig : AsnDeliveryDetailAuditConfig { }

}
