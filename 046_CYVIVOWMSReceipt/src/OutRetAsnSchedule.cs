/*
 * Defines the appointment (schedule) child entity of an outsourced-return ASN. It holds a
 * cascading, nullable-id reference to its OutRetAsn and a read-only view of that ASN's
 * PrepareState. The id and entity properties are linked through AsnIdProperty, so changing either
 * one moves the reference.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN预约信息
    /// </summary>
    [Serializable,ChildEntity]
    [ObjectModel.LabelAttribute("ASN(外协退料)预约信息")]
    public class OutRetAsnSchedule : BaseAsnSchedule
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public OutRetAsnSchedule()
        {
        }
        #endregion    
        #region  ASN

        /// <summary>
        /// ASN单号
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<OutRetAsnSchedule>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Cascade);

        /// <summary>
        /// ASN单号
        /// </summary>
        public double? AsnId
        {
            // The id is registered as double but read through the nullable accessor. A null means
            // no ASN is linked.
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            // Assigning null clears the link.
            set { SetRefNullableId(AsnIdProperty, value); }
        }

        /// <summary>
        /// ASN
        /// </summary>
        public static readonly RefEntityProperty<OutRetAsn> AsnProperty = P<OutRetAsnSchedule>.RegisterRef<OutRetAsn>(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// ASN
        /// </summary>
        public OutRetAsn Asn
        {
            // Resolves the parent through AsnIdProperty.
            get { return GetRefEntity<OutRetAsn>(AsnProperty); }
            // Sets the referenced ASN through SetRefEntity.
            set { SetRefEntity(AsnProperty, value); }
        }
        #endregion

        #region 备货状态,USERVIEW
        /// <summary>
        /// 备货进度
        /// </summary>
        [ObjectModel.LabelAttribute("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<OutRetAsnSchedule>.RegisterView(e => e.AsnPrepareState, ap => ap.Asn.PrepareState);
        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            // No setter exists, because the value comes from Asn.PrepareState.
            get
            {
                // Read through the registered view property AsnPrepareStateProperty.
                return GetProperty(AsnPrepareStateProperty);
            }
        }
        #endregion
    }
}
