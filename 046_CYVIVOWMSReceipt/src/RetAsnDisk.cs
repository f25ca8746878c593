/*
 * Pallet (码盘) record for a production-return ASN. It holds a detail-type reference to its parent
 * RetAsn and a normal reference to one RetAsnDetail line, each exposed as both an id and an
 * entity. It also has two read-only view values, the line number and the ASN number, both reached
 * through the detail reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    ///     码盘信息（生产退料）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Lpn")]
    [Label("码盘信息（生产退料）")]
    public class RetAsnDisk : BaseAsnDisk
    {

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<RetAsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Detail);

        /// <summary>
        /// ASN单号
        /// </summary>
        public static readonly RefEntityProperty<RetAsn> AsnProperty = P<RetAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// ASN单号
        /// </summary>
        public double AsnId
        {
            get
            {
                // The reference id is read as a non-nullable double; AsnIdProperty is registered
                // as a Detail reference, which ties the disk to its parent ASN.
                return (double)this.GetRefId(AsnIdProperty);
            }
            set
            {
                this.SetRefId(AsnIdProperty, value);
            }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        public RetAsn Asn
        {
            get
            {
                // AsnProperty is bound to AsnIdProperty, so it resolves the ASN named by AsnId.
                return this.GetRefEntity<RetAsn>(AsnProperty);
            }
            set
            {
                this.SetRefEntity(AsnProperty, value);
            }
        }


        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<RetAsnDisk>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.Normal);
        /// <summary>
        ///行号
        /// </summary>
        public static readonly RefEntityProperty<RetAsnDetail> AsnDetailProperty = P<RetAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);

        /// <summary>
        ///  行号
        /// </summary>
        public double AsnDetailId
        {
            get
            {
                // Unlike the ASN link, the detail-line link is registered as a Normal reference,
                // not a Detail one.
                return (double)this.GetRefId(AsnDetailIdProperty);
            }
            set
            {
                this.SetRefId(AsnDetailIdProperty, value);
            }
        }
        /// <summary>
        /// 行号
        /// </summary>
        public RetAsnDetail AsnDetail
        {
            get
            {
                // Resolves the RetAsnDetail named by AsnDetailId through AsnDetailProperty.
                return this.GetRefEntity<RetAsnDetail>(AsnDetailProperty);
            }
            set
            {
                this.SetRefEntity(AsnDetailProperty, value);
            }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<RetAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string AsnDetailLineNo
        {
            get
            {
                // View value computed from AsnDetail.LineNo, so it has no setter and follows
                // whichever detail line the disk points to.
                return this.GetProperty(AsnDetailLineNoProperty);
            }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<RetAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnDetailAsnNo
        {
            get
            {
                // Reached through AsnDetail.Asn.No rather than through this disk's own Asn
                // reference, so it shows the ASN of the linked detail line.
                return GetProperty(AsnDetailAsnNoProperty);
            }
        }
    }

}
