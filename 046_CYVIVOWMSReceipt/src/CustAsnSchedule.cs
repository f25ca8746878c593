/*
 * Defines the appointment record of a customer-supplied ASN. It is a child of CustAsn, linked
 * through a nullable id and an entity reference. The parent ASN's prepare state is exposed as a
 * read-only view property.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN(客供入库)预约信息
    /// </summary>
    [Serializable, ChildEntity, Label("ASN(客供入库)预约信息")]
    public class CustAsnSchedule : BaseAsnSchedule
    {
        public static readonly IRefIdProperty AsnIdProperty = P<CustAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        /// <summary>
        /// Declared nullable and read and written through the nullable reference-id helpers, so a
        /// schedule's AsnId can hold no value; the Asn property below resolves from it.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<CustAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
    }
}
