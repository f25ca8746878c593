/*
 * Defines the pallet record of a finished-goods ASN. It holds two links: one to the parent FinAsn,
 * registered as a Master reference, and one to a FinAsnDetail line, registered as a Detail
 * reference. Each link pairs a double id with an entity reference built on that id. The line
 * number and ASN number are read-only views resolved through the detail reference, so both depend
 * on AsnDetailId, not on AsnId.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 成品入库收货通知码盘信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Lpn")]
    [Label("码盘信息（成品入库）")]    
    public class FinAsnDisk : BaseAsnDisk
    {
        #region 关联
        #region  AsnId
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<FinAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Master);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        #endregion

        #region Asn
        /// <summary>
        /// ASN
        /// </summary>
        public static readonly RefEntityProperty<FinAsn> AsnProperty = P<FinAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public FinAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        #endregion

        #region  AsnDetailId
        /// <summary>
        /// ASN明细
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<FinAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Detail);
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        #endregion

        #region AsnDetail
        /// <summary>
        /// ASN明细
        /// </summary>
        public static readonly RefEntityProperty<FinAsnDetail> AsnDetailProperty = P<FinAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public FinAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }
        #endregion

        #region AsnDetailLineNo
        /// <summary>
        /// Asn明细行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<FinAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }
        #endregion

        #region AsnDetailAsnNo
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<FinAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }
        #endregion

        #endregion
    }
}
