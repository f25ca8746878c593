using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 码盘信息（成品入库）
    /// </summary>
    [Serializable, DisplayMember("Lpn"), Label("码盘信息（成品入库）"), ChildEntity]
    public class FinAsnDisk : BaseAsnDisk
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<FinAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        /// <summary>
        /// Owning finished-goods ASN id; the cast assumes a non-null id.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<FinAsn> AsnProperty = P<FinAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public FinAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// Link to the finished-goods receipt line this pallet belongs to.
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<FinAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Reference);
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<FinAsnDetail> AsnDetailProperty = P<FinAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public FinAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }
        /// <summary>
        /// Read-only view of the linked line's number.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty =
            P<FinAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }
        /// <summary>
        /// ASN number through the receipt line; its length follows Length.企业订单编号.
        /// </summary>
        [MaxLength(Length.企业订单编号), Label("ASN单号")]
        public static readonly Property<string> AsnDetailAsnNoProperty =
            P<FinAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }
    }
}
