/*
 * Defines the appointment record of a finished-goods ASN. It is tied to its parent FinAsn through
 * a nullable Master reference id and an entity reference. The parent's prepare state is exposed as
 * a read-only view.
 */
using SFC= CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN预约信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("ASN(成品入库)预约信息")]          
    public class FinAsnSchedule : BaseAsnSchedule
    {
        #region 关联
        #region AsnId
        /// <summary>
        /// ASN
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<FinAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Master);
        /// <summary>
        /// Nullable id read and written through the nullable reference helpers; the Asn property
        /// below resolves from this value.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }
        #endregion

        #region Asn
        /// <summary>
        /// 预约
        /// </summary>
        public static readonly RefEntityProperty<FinAsn> AsnProperty = P<FinAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public FinAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        #endregion

        #region AsnPrepareState
        /// <summary>
        /// ASN备货状态
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<FinAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// Reads PrepareState through Asn as a non-nullable GoodsPrepareState, while
        /// FinAsnDeliveryDetail views the same parent field as nullable.
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
        #endregion
        #endregion
    }
}
