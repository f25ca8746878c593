/*
 * Defines the pallet (码盘) record of a purchase receipt ASN. It is owned by a PurAsn through a
 * composition reference and points to one PurAsnDetail through an association. Two read-only view
 * properties expose the detail's line number and its ASN number through that detail link. The
 * config maps the entity to ASN_DISK with all properties and phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [ChildEntity]
    [LabelAttribute("码盘信息（采购入库）")]
    [DisplayMember(nameof(PurAsnDisk.Lpn))]
    public class PurAsnDisk : BaseAsnDisk
    {
        /// <summary>
        /// Composition reference: the disk belongs to the PurAsn whose id is stored here.
        /// </summary>
        [LabelAttribute("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<PurAsnDisk>.RegisterRefId(e => e.AsnId
            , ReferenceType.Composition);

        /// <summary>
        /// The id is read back as a non-nullable double, unlike the nullable AsnId on
        /// PurAsnSchedule.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        public static readonly RefEntityProperty<PurAsn> AsnProperty = P<PurAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);

        public PurAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// Association reference to a detail line; Lpn, not this id, is the display member.
        /// </summary>
        [LabelAttribute("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<PurAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Association);

        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<PurAsnDetail> AsnDetailProperty = P<PurAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);

        public PurAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// Computed through AsnDetail.LineNo with no setter, so it changes only when the linked
        /// detail changes.
        /// </summary>
        [LabelAttribute("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<PurAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo => GetProperty(AsnDetailLineNoProperty);

        /// <summary>
        /// Walks AsnDetail.Asn.No, so the number comes from the detail's ASN, not from this disk's
        /// own Asn reference.
        /// </summary>
        [LabelAttribute("ASN单号")]
        [MaxLengthAttribute(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<PurAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        public string AsnDetailAsnNo => GetProperty(AsnDetailAsnNoProperty);
    }
    internal class PurAsnDiskConfig : EntityConfig<PurAsnDisk>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DISK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
