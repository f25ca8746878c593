/*
 * Declares a child record of an other-inbound ASN that points both to its ASN and to one ASN
 * detail line, and maps it to the ASN_DISK table. Two read-only view properties expose the
 * detail's line number and the ASN number by following the AsnDetail reference, so both depend on
 * AsnDetailId being set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable, ChildEntity, Label("码盘信息（其他入库）"), DisplayMember("Lpn")]
    public class OtherAsnDisk:BaseAsnDisk
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<OtherAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Strong);
        /// <summary>
        /// Non-nullable id registered as a strong reference; the detail id below is registered as
        /// weak.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// Bound to AsnIdProperty, which holds the id of the referenced ASN.
        /// </summary>
        public static readonly RefEntityProperty<OtherAsn> AsnProperty = P<OtherAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public OtherAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<OtherAsnDisk>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Weak);
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<OtherAsnDetail> AsnDetailProperty = P<OtherAsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public OtherAsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }
        /// <summary>
        /// 业务单行号 2016-4-19
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<OtherAsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        /// <summary>
        /// Derived from AsnDetail.LineNo with no setter; its value follows whichever detail
        /// AsnDetailId points to.
        /// </summary>
        public string AsnDetailLineNo
        {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }

        /// <summary>
        /// 业务单号ASN单号 2016-5-26
        /// </summary>
        [Label("ASN单号"), MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<OtherAsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.AsnDetail.Asn.No);
        /// <summary>
        /// Reaches the ASN number through the detail's own Asn, not through this record's AsnId, so
        /// the two agree only when the detail belongs to the same ASN.
        /// </summary>
        public string AsnDetailAsnNo
        {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }

    }

    internal class OtherAsnDiskConfig : EntityConfig<OtherAsnDisk>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DISK").MapAllProperties();
            Meta.EnablePhantoms();//适用临时表转换为作业数据
        }
    }
}
