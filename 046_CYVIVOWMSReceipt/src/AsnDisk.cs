using System;
using System.Transactions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Dock;
using CYVIVO.Instances;
using CYVIVO.ErrorGeting.MessageModels;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.Core.Base;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Pallet record held as a child of an ASN; each record points at one ASN line and is displayed
    /// by its Lpn.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Lpn))]
    [Label("ASN码盘信息")]
    public class AsnDisk : BaseAsnDisk
    {

        //可以在申明之前增加特性：及验证信息
        #region Property

        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty = P<AsnDisk>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Link);
        /// <summary>
        /// Stored as a double id. Setting it changes which ASN the Asn property resolves to.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public Asn Asn
        {
            get { return GetRefEntity<Asn>(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// Unlike AsnId, which is a Link reference, this reference is registered as
        /// AssociateDelete.
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<AsnDisk>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.AssociateDelete);
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { this.SetRefId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<AsnDisk>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);
        public AsnDetail AsnDetail
        {
            get { return GetRefEntity<AsnDetail>(AsnDetailProperty); }
            set { this.SetRefEntity(AsnDetailProperty, value); }
        }
        /// <summary>
        /// Not stored in ASN_DISK (see the config), so the value is not kept between loads.
        /// </summary>
        [Label("目标地址")]
        public static readonly Property<String> TargetAddressProperty = P<AsnDisk>.Register(e => e.TargetAddress);
        public string TargetAddress
        {
            get { return GetProperty(TargetAddressProperty); }
            set { SetProperty(TargetAddressProperty, value); }
        }
        /// <summary>
        /// The view properties below have no setter; their values are read through the AsnDetail or
        /// Asn reference.
        /// </summary>
        [Label("行号")]
        public static readonly Property<String> AsnDetailLineNoProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);
        public string AsnDetailLineNo
        {
            get { return GetProperty(AsnDetailLineNoProperty); }
        }
        /// <summary>
        /// Read from Asn.No directly, not through AsnDetail, so it follows AsnId even if the line
        /// belongs elsewhere.
        /// </summary>
        [Label("ASN单号")]
        [MaxLength(80)]
        public static readonly Property<String> AsnDetailAsnNoProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailAsnNo, p => p.Asn.No);
        public string AsnDetailAsnNo
        {
            get { return GetProperty(AsnDetailAsnNoProperty); }
        }
        [Label("明细状态")]
        public static readonly Property<AsnState> AsnDetailStateProperty = P<AsnDisk>.RegisterView(e => e.AsnDetailState, p => p.AsnDetail.AsnState);
        public AsnState AsnDetailState
        {
            get { return GetProperty(AsnDetailStateProperty); }
        }
        [Label("批次号")]
        public static readonly Property<String> LotCodeProperty = P<AsnDisk>.RegisterView(e => e.LotCode, p => p.AsnDetail.Lot);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
        }
        /// <summary>
        /// The receiving warehouse comes from the ASN, not from the line.
        /// </summary>
        [Label("收货仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<AsnDisk>.RegisterView(e => e.WarehouseId, p => p.Asn.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
        }
        #endregion
    }


    /// <summary>
    /// Maps pallet records to ASN_DISK with every property stored except TargetAddress.
    /// </summary>
    internal class AsnDiskConfig : EntityConfig<AsnDisk>
    {
        protected override void ConfigMeta()
        {
            //映射表
            this.Meta.MapTable("ASN_DISK").MapAllProperties();
            this.Meta.Property(AsnDisk.TargetAddressProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
