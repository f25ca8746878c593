/*
 * Defines the VMI palletising row, a child entity that refers to its VmiAsn and to one
 * VmiAsnDetail. Two read-only view properties follow those references to show the detail's line
 * number and that detail's ASN number. VmiAsnDiskConfig maps the entity to the ASN_DISK table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// DisplayMember points at Lpn, a property inherited from BaseAsnDisk, as the row's display
    /// text.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Lpn")]
    [Label("码盘信息（VMI入库）")]
    public class VmiAsnDisk : BaseAsnDisk
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<VmiAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Strong);
        /// <summary>
        /// ASN单号
        /// </summary>
        public double AsnId
        {
            // The ref id is cast to non-nullable double, whereas VmiAsnSchedule exposes its AsnId
            // as double?.
            get { return (double)this.GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// Asn is paired with AsnIdProperty, so the entity and the id are two views of one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<VmiAsn> AsnProperty = P<VmiAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// ASN单号实体    
        /// </summary>
        public VmiAsn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// ASNDetail
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<VmiAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Normal);
        /// <summary>
        /// ASNDetail
        /// </summary>
        public double AsnDetailId
        {
            // The detail link is registered as ReferenceType.Normal, while the ASN link above is
            // Strong.
            get { return (double)this.GetRefId(AsnDetailIdProperty); }
            set { this.SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<VmiAsnDetail> AsnDetailProperty = P<VmiAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        /// <summary>
        /// ASNDetail
        /// </summary>
        public VmiAsnDetail AsnDetail
        {
            get { return this.GetRefEntity(AsnDetailProperty); }
            set { this.SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// ASN明细-行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<VmiAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        /// <summary>
        /// ASN明细-行号
        /// </summary>
        public string AsnDetailLineNo
        {
            // Read-only: the value comes from the AsnDetail.LineNo path and has no setter.
            get { return this.GetProperty(AsnDetailLineNoProperty); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<VmiAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnDetailAsnNo
        {
            // The number is taken through AsnDetail.Asn.No, the detail's own ASN, not through this
            // row's Asn reference.
            get { return this.GetProperty(AsnDetailAsnNoProperty); }
        }
    }
    class VmiAsnDiskConfig : EntityConfig<VmiAsnDisk>
    {
        protected override void ConfigMeta()
        {
            // Every property is mapped to ASN_DISK, including the two view properties above.
            this.Meta.MapTable("ASN_DISK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
