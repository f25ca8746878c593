/*
 * A root, serializable view of an ASN delivery line that adds the owning notice's id and state and
 * three comma-separated id lists to what AsnDeliveryDetailViewModelBase already carries. Each
 * value is a registered property read and written through GetProperty and SetProperty, with no
 * logic of its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN送货明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ASN送货明细")]
    public class AsnDeliveryDetailViewModel : AsnDeliveryDetailViewModelBase
    {
        /// <summary>
        /// The notice id is a non-nullable double registered with Register, not RegisterRefId, so
        /// it is a plain number that cannot be null and carries no link to a loaded notice object.
        /// </summary>
        [Label("ASN单Id")]
        public static readonly Property<double> AsnIdProperty = P<AsnDeliveryDetailViewModel>.Register(e => e.AsnId);
        /// <summary>
        /// ASN单Id
        /// </summary>
        public double AsnId
        {
            get { return this.GetProperty(AsnIdProperty); }
            set { this.SetProperty(AsnIdProperty, value); }
        }

        /// <summary>
        /// Stored on the view as its own registered property; nothing in this class ties it to a
        /// notice object.
        /// </summary>
        [Label("ASN状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<AsnDeliveryDetailViewModel>.Register(e => e.AsnState);
        /// <summary>
        /// ASN状态
        /// </summary>
        public AsnState AsnState
        {
            get { return this.GetProperty(AsnStateProperty); }
            set { this.SetProperty(AsnStateProperty, value); }
        }

        /// <summary>
        /// One string holding several ids, for example "12,15,20"; this class neither splits nor
        /// parses it, so a null or empty value simply yields no ids.
        /// </summary>
        [Label("送货明细Id")]
        public static readonly Property<string> DeliveryIdsProperty = P<AsnDeliveryDetailViewModel>.Register(e => e.DeliveryIds);
        /// <summary>
        /// 送货明细Id（逗号分隔）
        /// </summary>
        public string DeliveryIds
        {
            get { return this.GetProperty(DeliveryIdsProperty); }
            set { this.SetProperty(DeliveryIdsProperty, value); }
        }

        /// <summary>
        /// Same comma-separated form as DeliveryIds; the three lists are kept independently and
        /// nothing here keeps their lengths or order in step.
        /// </summary>
        [Label("采购订单明细Id")]
        public static readonly Property<string> PoDetailIdsProperty = P<AsnDeliveryDetailViewModel>.Register(e => e.PoDetailIds);
        /// <summary>
        /// 采购订单明细Id（逗号分隔）
        /// </summary>
        public string PoDetailIds
        {
            get { return this.GetProperty(PoDetailIdsProperty); }
            set { this.SetProperty(PoDetailIdsProperty, value); }
        }

        [Label("发运单明细Id")]
        public static readonly Property<string> SoDetailIdsProperty = P<AsnDeliveryDetailViewModel>.Register(e => e.SoDetailIds);
        /// <summary>
        /// 发运单明细Id（逗号分隔）
        /// </summary>
        public string SoDetailIds
        {
            get { return this.GetProperty(SoDetailIdsProperty); }
            set { this.SetProperty(SoDetailIdsProperty, value); }
        }
    }
}
