/*
 * Defines the pallet record of a customer-supplied ASN. Each record links to its parent CustAsn
 * and to one CustAsnDetail line, each through a double id and an entity reference built on that
 * id. Two read-only view properties read the line number and the ASN number through the detail
 * reference, so they follow the linked line rather than any value stored on the pallet.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 码盘信息（客供入库）
    /// </summary>
    [Serializable, DisplayMember("Lpn"), Label("码盘信息（客供入库）"), ChildEntity]
    public class CustAsnDisk : BaseAsnDisk
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<CustAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// Built on AsnIdProperty, so the CustAsn it returns is the one whose id is held in AsnId.
        /// </summary>
        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<CustAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Reference);
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<CustAsnDetail> AsnDetailProperty = P<CustAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public CustAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }
        /// <summary>
        /// Reads LineNo through the AsnDetail reference; it has no setter and changes only when
        /// AsnDetailId points at a different line.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty =
            P<CustAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }
        /// <summary>
        /// Walks two references, pallet to detail to ASN, to read the ASN number, so it depends on
        /// AsnDetailId rather than on this record's own AsnId.
        /// </summary>
        [MaxLength(80), Label("ASN单号")]
        public static readonly Property<string> AsnDetailAsnNoProperty =
            P<CustAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }
    }
}
