/*
 * Describes a pallet-coding record of a transfer-receipt ASN, shown by its Lpn and stored as a
 * child entity. It has a parent link to AllocateAsn through AsnId, and an ordinary link to one
 * AllocateAsnDetail. Two read-only view properties show that detail's line number and its ASN's
 * number without loading them separately.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    [System.Serializable()]
    [LabelAttribute("码盘信息（调拨入库）")]
    [DisplayMemberAttribute("Lpn")]
    [ChildEntity]
    public class AllocateAsnDisk : BaseAsnDisk
    {
        #region ASN单号

        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty =
        P<AllocateAsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// The id is read as a non-nullable double and cast, so this accessor expects the parent
        /// reference to be set.
        /// </summary>
        public double AsnId
        {
            get { return (double)this.GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<AllocateAsn> AsnProperty
                = P<AllocateAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public AllocateAsn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }
        #endregion

        #region  行号

        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty =
        P<AllocateAsnDisk>.RegisterRefId<double>(e => e.AsnDetailId,ReferenceType.Normal);
        public double AsnDetailId
        {
            get { return (double)this.GetRefId(AsnDetailIdProperty); }
            set { this.SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<AllocateAsnDetail> AsnDetailProperty
                = P<AllocateAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public AllocateAsnDetail AsnDetail
        {
            get { return this.GetRefEntity(AsnDetailProperty); }
            set { this.SetRefEntity(AsnDetailProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty =
           P<AllocateAsnDisk>.RegisterView(e => e.AsnDetailLineNo, (p) => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return this.GetProperty(AsnDetailLineNoProperty); }
        }

        [Label("ASN单号")]
        public static readonly Property<string> AsnDetailAsnNoProperty =
           P<AllocateAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, (p) => p.AsnDetail.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return this.GetProperty(AsnDetailAsnNoProperty); }
        }




        #endregion


    }
}
