/*
 * Child entity holding the appointment (预约) data of a semi-finished receipt ASN. A nullable parent
 * id links it to a PartAsn. A read-only view property surfaces that ASN's goods preparation state
 * through the reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库ASN预约信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("ASN(半成品入库)预约信息")]
    public class PartAsnSchedule : BaseAsnSchedule
    {
		/// <summary>
		/// 入库
		/// </summary>
		public static readonly IRefIdProperty AsnIdProperty = P<PartAsnSchedule>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
		
		/// <summary>
		/// 入库
		/// </summary>
		public double? AsnId
		{
			// The id is nullable, so the getter can yield null when no ASN is set.
			get { return (double?)GetRefNullableId(AsnIdProperty); }
			set { SetRefNullableId(AsnIdProperty, value); }
		}

        /// <summary>
        /// 入库
        /// </summary>
        public static readonly RefEntityProperty<PartAsn> AsnProperty = P<PartAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        
        /// <summary>
        /// 入库
        /// </summary>
        public PartAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<PartAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            get
            {
                // Read through Asn.PrepareState with no setter, so the value follows the
                // referenced ASN.
                return GetProperty(AsnPrepareStateProperty);
            }

        }
    }
}
