/*
 * View model carrying a supplier production batch number and an optional supplier production time.
 * Both are kept as registered properties that are read and written through GetProperty and
 * SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.ViewModels
{
    /// <summary>
    /// 链接供应商生产批次信息
    /// </summary>
    [RootEntity]
    [Serializable]
    public class SupplierProdBatchViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 供应商生产批次
        /// </summary>
        [Label("供应商生产批次")]
        public static readonly Property<string> SupplierProdBatchProperty = P<SupplierProdBatchViewModel>.Register(e => e.SupplierProdBatch);

        /// <summary>
        /// 供应商生产批次
        /// </summary>
        public string SupplierProdBatch
        {
            get { return GetProperty(SupplierProdBatchProperty); }
            set { SetProperty(SupplierProdBatchProperty, value); }
        }

        /// <summary>
        /// The time is DateTime?, so it may stay null while SupplierProdBatch is set; nothing here
        /// requires the two to be filled together.
        /// </summary>
        [Label("供应商生产时间")]
        public static readonly Property<DateTime?> SupplierProdTimeProperty = P<SupplierProdBatchViewModel>.Register(e => e.SupplierProdTime);

        /// <summary>
        /// 供应商生产时间
        /// </summary>
        public DateTime? SupplierProdTime
        {
            get { return GetProperty(SupplierProdTimeProperty); }
            set { SetProperty(SupplierProdTimeProperty, value); }
        }
    }
}
