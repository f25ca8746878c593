/*
 * Defines the schedule entity that hangs under an ASN as a child record. It carries a nullable
 * parent id, the parent reference built on that id, and two read-only values taken from the
 * parent's PrepareState and No. The config class maps it to the ASN_SCHEDULE table and maps every
 * property. It then sets the lengths of four text columns inherited from the base type and enables
 * phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Receipt
{
    [ChildEntity, Serializable]
    [Label("ASN预约信息")]
    public class AsnSchedule : BaseAsnSchedule
    {

        /// <summary>
        /// 属性定义(上级Id)
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AsnSchedule>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// 上级引用属性
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnSchedule>.RegisterRef<Asn>(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<AsnSchedule>.RegisterView<GoodsPrepareState>(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> AsnNoProperty = P<AsnSchedule>.RegisterView<string>(e => e.AsnNo, p => p.Asn.No);

        /// <summary>
        /// 属性(上级Id)
        /// </summary>
        public double? AsnId
        {
            // The id is kept as a nullable double, so a schedule not yet attached to an ASN reads
            // as null.
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }
        /// <summary>
        /// 上级
        /// </summary>
        public Asn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public GoodsPrepareState AsnPrepareState
        {
            // There is no setter because the value is registered as a view over Asn.PrepareState,
            // so changing it means changing the parent ASN.
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }
    }

    class AsnScheduleConfig : EntityConfig<AsnSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            
            // These calls follow MapAllProperties, so the properties they adjust are already
            // mapped. The delivery address and cancel reason get 4000, and the two company names
            // get 480.
            this.Meta.Property(AsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(AsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(AsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(AsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
        }
    }
}
