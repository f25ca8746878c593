/*
 * Declares a schedule record of an other-inbound ASN, holding an optional ASN id and a read-only
 * view of the ASN's goods preparation state. It maps the record to the ASN_SCHEDULE table with
 * explicit lengths for the address, company and cancel-reason columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    [Label("ASN预约信息(其他入库)"), Serializable, ChildEntity]
    public class OtherAsnSchedule : BaseAsnSchedule
    {
        /// <summary>
		/// ASN单
		/// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<OtherAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Strong);
		/// <summary>
		/// Nullable, unlike the id on the disk record, so a schedule may carry no ASN; the getter
		/// and setter use the nullable id accessors to match.
		/// </summary>
		public double? AsnId
		{
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
		}
        public static readonly RefEntityProperty<OtherAsn> AsnProperty = P<OtherAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
		public OtherAsn Asn
		{
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
		}

        /// <summary>
        /// 备货进度 2016-05-17
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<OtherAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// Read through Asn.PrepareState with no setter, so it reflects the ASN's state rather than
        /// anything stored on the schedule.
        /// </summary>
        public GoodsPrepareState AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
    }

    internal class OtherAsnScheduleConfig : EntityConfig<OtherAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            Meta.Property(OtherAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OtherAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(OtherAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(OtherAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();//适用临时表转换为作业数据
        }
    }
}
