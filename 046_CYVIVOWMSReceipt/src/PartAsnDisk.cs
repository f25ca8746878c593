/*
 * Child entity for the ASN disk (码盘) records of a semi-finished receipt. It holds a parent
 * reference to the PartAsn and a normal reference to one PartAsnDetail, each stored as an id
 * paired with an entity property. Two read-only view properties pull the detail's line number and
 * its ASN's number through the detail reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库ASN码盘信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(BaseAsnDisk.Lpn))]
    [Label("码盘信息（半成品入库）")]
    public class PartAsnDisk : BaseAsnDisk
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        public PartAsnDisk()
        {

        }
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
		public static readonly IRefIdProperty AsnIdProperty = P<PartAsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);

        /// <summary>
        /// ASN单号
        /// </summary>
        public double AsnId
        {
            // The id is read as a non-nullable double, unlike the nullable id on PartAsnSchedule.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        
        /// <summary>
        /// ASN单号
        /// </summary>
		public static readonly RefEntityProperty<PartAsn> AsnProperty = P<PartAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        
        /// <summary>
        /// ASN单号
        /// </summary>
        public PartAsn Asn
        {
            // Registered on AsnIdProperty, so the entity and the id describe the same parent
            // reference.
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
		public static readonly IRefIdProperty AsnDetailIdProperty = P<PartAsnDisk>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.Normal);

        /// <summary>
        /// 行号
        /// </summary>
        public double AsnDetailId
        {
            // A normal rather than parent reference to the receipt detail of this disk record,
            // also held as a double id.
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        
        /// <summary>
        /// 行号
        /// </summary>
		public static readonly RefEntityProperty<PartAsnDetail> AsnDetailProperty = P<PartAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        
        /// <summary>
        /// 行号
        /// </summary>
        public PartAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<PartAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string AsnDetailLineNo
        {
            get
            {
                // View value read through AsnDetail.LineNo. It has no setter, so it changes only
                // when AsnDetail changes.
                return GetProperty(AsnDetailLineNoProperty);
            }
        }
        /// <summary>
        /// ASN单号
        /// </summary>

        [Label("ASN单号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<PartAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnDetailAsnNo
        {
            get
            {
                // View value two references deep, through AsnDetail and then its Asn, returning
                // the ASN number. MaxLength caps it at 80 characters.
                return GetProperty(AsnDetailAsnNoProperty);
            }

        }

    }
}
