/*
 * Carries one lot group: the item, work number, LPN, lot and lot attribute values that identify
 * it, the expected quantity, the remote ASN detail events in the group and an optional ERP
 * warehouse id. Every value is fixed by the constructor, except UDI, which can also be reassigned
 * later.
 */
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.Receipt;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Receipt.Models;

/// <summary>
/// 批次分组数据
/// </summary>
class LotGroupData
{
    /// <summary>
    /// udi may be omitted and then stays null, and erpWarehouseId and fEvtatroSfyj accept null.
    /// </summary>
    public LotGroupData(double itemId, string workNo, string lpn, string lot, string lotAtt06, string lotAtt08,
        string lotAtt09, string lotAtt11, IsSample? fEvtatroSfyj, decimal expectQty, string snRemark,
        List<RemoteAsnDTLEvent> detailList, double? erpWarehouseId, string udi = null)
    {
        ItemId = itemId;
        WorkNo = workNo;
        Lpn = lpn;
        Lot = lot;
        LotAtt06 = lotAtt06;
        LotAtt08 = lotAtt08;
        LotAtt09 = lotAtt09;
        LotAtt11 = lotAtt11;
        FEvtatroSfyj = fEvtatroSfyj;
        ExpectQty = expectQty;
        SnRemark = snRemark;
        // The caller's list is stored by reference, not copied, so later edits to that list show
        // through DetailList.
        DetailList = detailList;
        ErpWarehouseId = erpWarehouseId;
        UDI = udi;
    }

    public double ItemId { get; }
    public string WorkNo { get; }
    public string Lpn { get; }
    public string Lot { get; }
    public string LotAtt06 { get; }
    public string LotAtt08 { get; }
    public string LotAtt09 { get; }

    public string LotAtt11 { get; }
    public IsSample? FEvtatroSfyj { get; }
    public decimal ExpectQty { get; }
    public string SnRemark { get; }
    /// <summary>
    /// This is the only settable property, so UDI can be filled in after the group has been built.
    /// </summary>
    public string UDI { get; set; }
    public List<RemoteAsnDTLEvent> DetailList { get; }
    public double? ErpWarehouseId { get; }
}
