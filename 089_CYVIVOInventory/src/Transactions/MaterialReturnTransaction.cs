/*
 * Declares a material return transaction subtype that adds no members of its own to Transaction,
 * maps onto the TRANS_TRANSACTION table and is queried through MaterialReturnTransactionCriteria.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 生产退料单据小类
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("生产退料单据小类")]
    [ConditionQueryType(typeof(MaterialReturnTransactionCriteria))]
    [DisplayMember("Name")]
    public class MaterialReturnTransaction : Transaction
    {
    }

    internal class MaterialReturnTransactionConfig : EntityConfig<MaterialReturnTransaction>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TRANS_TRANSACTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
