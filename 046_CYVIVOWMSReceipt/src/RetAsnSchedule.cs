/*
 * Appointment record for a production-return ASN. It is linked to its parent RetAsn through a
 * nullable detail-type reference and exposes the ASN's PrepareState as a read-only view value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN(生产退料)预约信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("ASN(生产退料)预约信息")]
    public class RetAsnSchedule : BaseAsnSchedule
    {

        /// <summary>
        /// ASN单Id
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<RetAsnSchedule>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Detail);

        /// <summary>
        /// ASN单
        /// </summary>
        public static readonly RefEntityProperty<RetAsn> AsnProperty = P<RetAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// ASN单Id
        /// </summary>
        public double? AsnId
        {
            get
            {
                // The id is read as a nullable double, unlike the non-nullable ASN id on
                // RetAsnDisk, so AsnId can be null here.
                return (double?)this.GetRefNullableId(AsnIdProperty);
            }
            set
            {
                this.SetRefNullableId(AsnIdProperty, value);
            }
        }

        /// <summary>
        /// ASN单
        /// </summary>
        public RetAsn Asn
        {
            get
            {
                // Resolves the parent RetAsn named by AsnId through AsnProperty.
                return this.GetRefEntity<RetAsn>(AsnProperty);
            }
            set
            {
                this.SetRefEntity(AsnProperty, value);
            }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<RetAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>
        /// 备货状态
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            get
            {
                // Computed from Asn.PrepareState and has no setter, so it can only be read, never
                // assigned.
                return GetProperty(AsnPrepareStateProperty);
            }
        }




    }
}
