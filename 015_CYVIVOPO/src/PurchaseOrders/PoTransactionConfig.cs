/*
 * Holds the purchase-order subtype setting: references to two Transaction entities, Ww for
 * standard outsourcing and Cg for standard purchasing. Each reference is registered as a pair, an
 * id property plus a ref-entity property linked to that id, so the id and the entity are read and
 * written through the framework's reference accessors. WwTransactionName is a read-only shortcut
 * to the name of the Ww transaction. The default value is constructed without either transaction
 * set.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("采购订单单据小类配置")]
    [Description("采购订单单据小类配置")]
    public class PoTransactionConfig : ModuleConfig<PoTransactionConfigValue>
    {
        private readonly PoTransactionConfigValue defaultValue = new PoTransactionConfigValue();

        public override PoTransactionConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("采购订单单据小类配置")]
    [CYVIVO.Domain.RootEntity]
    public class PoTransactionConfigValue : ConfigValue
    {
        /// <summary>
        /// 标准委外交易事务 标识
        /// </summary>
        [Label("标准委外")]
        public static readonly IRefIdProperty WwTransactionIdProperty =
            P<PoTransactionConfigValue>.RegisterRefId(e => e.WwTransactionId);

        /// <summary>
        /// The id is a non-nullable double cast from GetRefId, unlike the nullable id in the
        /// number-rule setting, so this reference is modelled as one that should be present.
        /// </summary>
        public double WwTransactionId
        {
            get { return (double)GetRefId(WwTransactionIdProperty); }
            set { SetRefId(WwTransactionIdProperty, value); }
        }

        /// <summary>
        /// Passing WwTransactionIdProperty links this entity reference to the id property above, so
        /// WwTransaction and WwTransactionId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> WwTransactionProperty =
            P<PoTransactionConfigValue>.RegisterRef(e => e.WwTransaction, WwTransactionIdProperty);

        public Transaction WwTransaction
        {
            get { return GetRefEntity(WwTransactionProperty); }
            set { SetRefEntity(WwTransactionProperty, value); }
        }
        /// <summary>
        /// 标准委外交易事务名称
        /// </summary>
        public string WwTransactionName
        {
            // The null-conditional access yields null instead of throwing when WwTransaction
            // returns null.
            get { return WwTransaction?.Name; }
        }

        /// <summary>
        /// 标准采购交易事务 标识
        /// </summary>
        [Label("标准采购")]
        public static readonly IRefIdProperty CgTransactionIdProperty =
            P<PoTransactionConfigValue>.RegisterRefId(e => e.CgTransactionId);

        /// <summary>
        /// Mirrors the Ww id: a non-nullable double cast from GetRefId.
        /// </summary>
        public double CgTransactionId
        {
            get { return (double)GetRefId(CgTransactionIdProperty); }
            set { SetRefId(CgTransactionIdProperty, value); }
        }

        /// <summary>
        /// Linked to CgTransactionIdProperty in the same way as the Ww pair; unlike Ww, there is no
        /// name shortcut for this reference.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> CgTransactionProperty =
            P<PoTransactionConfigValue>.RegisterRef(e => e.CgTransaction, CgTransactionIdProperty);

        public Transaction CgTransaction
        {
            get { return GetRefEntity(CgTransactionProperty); }
            set { SetRefEntity(CgTransactionProperty, value); }
        }

    }
}
