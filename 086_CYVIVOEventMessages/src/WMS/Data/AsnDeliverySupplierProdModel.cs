/*
 * View model holding an ASN line's supplier production batch and time. Its values are read and
 * written through GetProperty and SetProperty, keyed by the static registered Property fields,
 * rather than through backing fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.WMS.Data
{
    /// <summary>
    /// 入库通知单供应商生产信息
    /// </summary>
    [Serializable, RootEntity]
    public class AsnDeliverySupplierProdModel : ViewModel
    {
        /// <summary>
        /// 供应商生产批次
        /// </summary>
        [Label("供应商生产批次")]
        public static readonly Property<string> SupplierProdBatchProperty = P<AsnDeliverySupplierProdModel>.Register(e => e.SupplierProdBatch);
        /// <summary>
        /// Each accessor must pass its own registered Property field; pairing it with another field
        /// would read or write the wrong value.
        /// </summary>
        public string SupplierProdBatch
        {
            get => GetProperty(SupplierProdBatchProperty);
            set => SetProperty(SupplierProdBatchProperty, value);
        }

        /// <summary>
        /// 供应商生产时间
        /// </summary>
        [Label("供应商生产时间")]
        public static readonly Property<DateTime?> SupplierProdTimeProperty = P<AsnDeliverySupplierProdModel>.Register(e => e.SupplierProdTime);
        /// <summary>
        /// Registered as DateTime?, so the value stays null when no supplier production time is
        /// set.
        /// </summary>
        public DateTime? SupplierProdTime
        {
            get => GetProperty(SupplierProdTimeProperty);
            set => SetProperty(SupplierProdTimeProperty, value);
        }
    }
}
