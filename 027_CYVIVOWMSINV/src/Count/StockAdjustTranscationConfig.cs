/*
 * Stores the pair of transaction types used for stock adjustments: one reference for stock-in and
 * one for stock-out. StockAdjustTranscationConfig exposes the value type as a module config and
 * supplies its default. Each reference is kept as an id property plus an entity property
 * registered against that id, so the id and the entity describe the same reference. Display turns
 * both into a one-line summary.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 调账单据小类配置
    /// </summary>
    [DisplayName("调账单据小类配置")]
    [Description("调账单据小类配置")]
    internal class StockAdjustTranscationConfig : ModuleConfig<StockAdjustTranscationConfigValue>
    {
        public override StockAdjustTranscationConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The default is created once per config object, and DefaultValue returns that same
        /// instance on every read, so a change made to it shows in later reads.
        /// </summary>
        private readonly StockAdjustTranscationConfigValue defaultValue = new StockAdjustTranscationConfigValue();
    }

    /// <summary>
    /// 调整单据小类配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("调账单据小类配置")]
    public class StockAdjustTranscationConfigValue : ConfigValue
    {
        /// <summary>
        ///  入库单据小类
        /// </summary>
        [Label("入库单据小类")]
        public static readonly IRefIdProperty InTranscationIdProperty = P<StockAdjustTranscationConfigValue>.RegisterRefId(e => e.InTranscationId);
        /// <summary>
        /// Registered with InTranscationIdProperty, which links this entity reference to the
        /// in-transaction id above.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> InTranscationProperty = P<StockAdjustTranscationConfigValue>.RegisterRef(e => e.InTranscation, InTranscationIdProperty);
        /// <summary>
        /// 入库单据小类
        /// </summary>
        public double InTranscationId
        {
            // The stored ref id is cast to a non-nullable double here, unlike the nullable ids
            // used by query criteria.
            get { return (double)this.GetRefId(InTranscationIdProperty); }
            set { this.SetRefId(InTranscationIdProperty, value); }
        }
        /// <summary>
        /// 入库单据小类
        /// </summary>
        public Transaction InTranscation
        {
            get { return this.GetRefEntity(InTranscationProperty); }
            set { this.SetRefEntity(InTranscationProperty, value); }
        }
        /// <summary>
        /// 出库单据小类
        /// </summary>
        [Label("出库单据小类")]
        public static readonly IRefIdProperty OutTransactionIdProperty = P<StockAdjustTranscationConfigValue>.RegisterRefId(e => e.OutTransactionId);
        /// <summary>
        /// Registered with OutTransactionIdProperty, so the out-transaction id and entity stay
        /// paired in the same way as the in side.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> OutTransactionProperty = P<StockAdjustTranscationConfigValue>.RegisterRef(e => e.OutTransaction, OutTransactionIdProperty);
        /// <summary>
        /// 出库单据小类
        /// </summary>
        public double OutTransactionId
        {
            get { return (double)this.GetRefId(OutTransactionIdProperty); }
            set { this.SetRefId(OutTransactionIdProperty, value); }
        }
        /// <summary>
        /// 出库单据小类
        /// </summary>
        public Transaction OutTransaction
        {
            get { return this.GetRefEntity(OutTransactionProperty); }
            set { this.SetRefEntity(OutTransactionProperty, value); }
        }

        public override string Display()
        {
            // The ?. operators let an unset reference add nothing to the text. For example, with
            // only the in-transaction set and named X, the result reads "入库：X；出库：".
            return "入库：" + InTranscation?.Name + "；出库：" + OutTransaction?.Name;
        }
    }
}
