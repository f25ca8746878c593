/*
 * Defines AsnDisk, a child entity of Asn that stores a target address and references to its ASN
 * and to one ASN detail. Its other properties are read-only views that read through those two
 * references. They therefore show the current values on the ASN or detail rather than values
 * stored on the disk record. The entity displays by its Lpn.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [ChildEntity, DisplayMember(nameof(AsnDisk.Lpn))]
    [Label("ASN码盘信息")]
    public partial class AsnDisk : BaseAsnDisk
    {
        #region Properties

        #region Refrences

        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<AsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);

        public double AsnId
        {
            get { return (double)this.GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }

        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);

        public Asn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<AsnDisk>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.Normal);
        public double AsnDetailId
        {
            get { return (double)this.GetRefId(AsnDetailIdProperty); }
            set { this.SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<AsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public AsnDetail AsnDetail
        {
            get { return this.GetRefEntity(AsnDetailProperty); }
            set { this.SetRefEntity(AsnDetailProperty, value); }
        }

        #endregion Refrences

        [Label("目标地址")]
        public static readonly Property<string> TargetAddressProperty = P<AsnDisk>.Register(e => e.TargetAddress);
        public string TargetAddress
        {
            get { return this.GetProperty(TargetAddressProperty); }
            set { this.SetProperty(TargetAddressProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> AsnDetailLineNoProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return this.GetProperty(AsnDetailLineNoProperty); }
        }

        [Label("ASN单号"), MaxLength(80)]
        public static readonly Property<string> AsnDetailAsnNoProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return this.GetProperty(AsnDetailAsnNoProperty); }
        }

        [Label("明细状态")]
        public static readonly Property<AsnState> AsnDetailStateProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailState, p => p.AsnDetail.AsnState);
        public AsnState AsnDetailState
        {
            get { return this.GetProperty(AsnDetailStateProperty); }
        }

        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<AsnDisk>.RegisterView(e => e.LotCode, p => p.AsnDetail.Lot);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
        }


        [Label("收货仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<AsnDisk>.RegisterView(e => e.WarehouseId, p => p.Asn.WarehouseId);
        public double WarehouseId
        {
            get { return this.GetProperty(WarehouseIdProperty); }
        }



        #endregion Properties
    }
}
