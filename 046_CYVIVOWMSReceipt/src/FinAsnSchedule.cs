using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN(成品入库)预约信息
    /// </summary>
    [Serializable, ChildEntity, Label("ASN(成品入库)预约信息")]
    public class FinAsnSchedule : BaseAsnSchedule
    {
        public static readonly IRefIdProperty AsnIdProperty = P<FinAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        /// <summary>
        /// Nullable ASN id, so a schedule row can exist without a parent ASN.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<FinAsn> AsnProperty = P<FinAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public FinAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<FinAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
    }
}
