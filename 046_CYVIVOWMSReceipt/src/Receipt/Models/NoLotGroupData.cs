/*
 * Holds the key fields of one receipt group, its expected quantity and the detail events that
 * belong to it, all fixed at construction. The constructor copies each argument into a get-only
 * property, so an instance cannot be changed after it is created. The one exception is the detail
 * list: only the reference is stored, so items added to or removed from that list outside this
 * object still show up through DetailList. The UDI argument is optional and is null when left out.
 */
using CYVIVO.Core.Enums;
using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.Receipt;

namespace CYVIVO.WMS.Receipt.Receipt.Models
{
    /// <summary>
    /// No property has a setter, so any change to a value means creating a new instance through the
    /// constructor.
    /// </summary>
    internal class NoLotGroupData
    {
        public NoLotGroupData(
            double itemId,
            string workNo,
            IsSample? fEvtatroSfyj,
            string lpn,
            DateTime? lotAtt01,
            string lotAtt04,
            string lotAtt06,
            string lotAtt08,
            string lotAtt09,
            string lotAtt11,
            decimal expectQty,
            List<RemoteAsnDTLEvent> detailList,
            string itemExtPropName,
            string itemExtProp,
            string snRemark,
            double? erpWarehouseId,
            string uDI = null)
        {
            this.ItemId = itemId;
            this.WorkNo = workNo;
            this.FEvtatroSfyj = fEvtatroSfyj;
            this.Lpn = lpn;
            this.LotAtt01 = lotAtt01;
            this.LotAtt04 = lotAtt04;
            this.LotAtt06 = lotAtt06;
            this.LotAtt08 = lotAtt08;
            this.LotAtt09 = lotAtt09;
            this.LotAtt11 = lotAtt11;
            this.ExpectQty = expectQty;
            this.DetailList = detailList;
            this.ItemExtPropName = itemExtPropName;
            this.ItemExtProp = itemExtProp;
            this.SnRemark = snRemark;
            this.ErpWarehouseId = erpWarehouseId;
            // UDI stays null unless the caller passes the optional last argument.
            this.UDI = uDI;
        }

        public double ItemId { get; }

        public string WorkNo { get; }

        public IsSample? FEvtatroSfyj { get; }

        public string Lpn { get; }

        /// <summary>
        /// This is the only lot attribute typed as a nullable date; the others are plain strings.
        /// </summary>
        public DateTime? LotAtt01 { get; }

        public string LotAtt04 { get; }

        public string LotAtt06 { get; }

        public string LotAtt08 { get; }

        public string LotAtt09 { get; }

        public string LotAtt11 { get; }

        /// <summary>
        /// Stored as decimal, so fractional quantities keep their exact value.
        /// </summary>
        public decimal ExpectQty { get; }

        /// <summary>
        /// This is the same list object the caller passed in, not a copy.
        /// </summary>
        public List<RemoteAsnDTLEvent> DetailList { get; }
        public string ItemExtPropName { get; }
        public string ItemExtProp { get; }
        public string SnRemark { get; }
        public double? ErpWarehouseId { get; }
        public string UDI { get; }
    }
}
