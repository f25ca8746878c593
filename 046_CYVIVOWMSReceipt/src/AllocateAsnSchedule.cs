/*
 * Holds the scheduling (预约) record of a transfer-receipt ASN as a child entity. It has a parent
 * link to AllocateAsn and a read-only view of that ASN's goods-prepare progress, so schedule rows
 * can show PrepareState without a separate lookup.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt
{
    [System.Serializable()]
    [LabelAttribute("ASN(调拨入库)预约信息")]
    [ChildEntity]
    public class AllocateAsnSchedule : BaseAsnSchedule
    {
        #region ASN

        public static readonly IRefIdProperty AsnIdProperty =
        P<AllocateAsnSchedule>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// Unlike AllocateAsnDisk.AsnId, this id is nullable and is read and written through the
        /// nullable-id accessors, so a schedule can exist without a parent id.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)this.GetRefNullableId(AsnIdProperty); }
            set { this.SetRefNullableId(AsnIdProperty, value); }
        }
        /// <summary>
        /// The parent transfer-receipt ASN.
        /// </summary>
        public static readonly RefEntityProperty<AllocateAsn> AsnProperty
                = P<AllocateAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public AllocateAsn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        #endregion

        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty
                = P<AllocateAsnSchedule>.RegisterView(e => e.AsnPrepareState, (p) => p.Asn.PrepareState);
        public GoodsPrepareState AsnPrepareState
        {
            get { return this.GetProperty(AsnPrepareStateProperty); }
        }
    }
}
