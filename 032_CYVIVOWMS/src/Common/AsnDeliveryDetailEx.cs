/*
 * Holds extra quantity and line data for a delivery detail as a root entity. Its values are kept
 * in registered managed properties rather than backing fields, so each getter and setter goes
 * through GetProperty or SetProperty with the matching static Property. AsnDocument refers to it
 * by id, and AsnDeliveryDetailExConfig maps it onto ASN_DELIVERY_DTL.
 */
using Newtonsoft.Json;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Instances;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 送货明细的扩展属性.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class AsnDeliveryDetailEx : DataEntity
    {
        /// <summary>
        /// 合格数量
        /// </summary>
        [Label("合格数量")]
        public static readonly Property<decimal?> PassQtyProperty = P<AsnDeliveryDetailEx>.Register(e => e.PassQty);
        /// <summary>
        /// Nullable, so a pass quantity that was never set stays distinct from zero; the same holds
        /// for FailQty.
        /// </summary>
        public decimal? PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数量
        /// </summary>
        [Label("不合格数量")]
        public static readonly Property<decimal?> FailQtyProperty = P<AsnDeliveryDetailEx>.Register(e => e.FailQty);
        public decimal? FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> LineNoProperty =
            P<AsnDeliveryDetailEx>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        [Label("Asn")]
        public static readonly Property<double> AsnIdProperty =
            P<AsnDeliveryDetailEx>.Register(e => e.AsnId);
        /// <summary>
        /// AsnId is a plain number rather than a registered reference, so no ASN entity can be
        /// reached through it.
        /// </summary>
        public double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
    }
}
