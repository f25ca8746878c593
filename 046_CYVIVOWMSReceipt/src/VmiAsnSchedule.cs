/*
 * Defines the VMI ASN appointment child row with an optional strong reference to its VmiAsn and a
 * read-only view of that ASN's preparation state. VmiAsnScheduleConfig maps the row to
 * ASN_SCHEDULE and sets lengths on four text columns.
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
    /// ASN(VMI入库)预约实体对象
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("ASN(VMI入库)预约信息")]
    public class VmiAsnSchedule : BaseAsnSchedule
    {
        /// <summary>
        /// ASN单
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<VmiAsnSchedule>.RegisterRefId(e => e.AsnId, Domain.ReferenceType.Strong);
        /// <summary>
        /// ASN单
        /// </summary>
        public double? AsnId
        {
            // Nullable id, so an appointment can exist without an ASN; the Asn entity is then
            // empty too.
            get { return (double?)this.GetRefNullableId(AsnIdProperty); }
            set { this.SetRefNullableId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<VmiAsn> AsnProperty = P<VmiAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// ASN单
        /// </summary>
        public VmiAsn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<VmiAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            // The value follows the Asn.PrepareState path and has no setter, so it is read from
            // the ASN rather than stored here.
            get { return this.GetProperty(AsnPrepareStateProperty); }
        }
    }
    class VmiAsnScheduleConfig : EntityConfig<VmiAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            // The address and cancel reason columns get length 4000, the two company columns 480.
            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
