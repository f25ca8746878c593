/*
 * Defines the document subtype entity. Each subtype belongs to one Function (document category)
 * through FunctionId and carries code, name, state, default and ERP-name values, which
 * TransactionController uses to list and pick subtypes. It also holds a lazily loaded list of
 * TransactionInStorageOnly children. TransactionConfig maps the entity to the TRANS_TRANSACTION
 * table.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 单据小类：隶属于一个单据大类(Function)
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("单据小类")]
    [DisplayMember(nameof(Transaction.Name))]
    public class Transaction : DataEntity
    {
        #region Property

        /// <summary>
        /// Stored reference id; the Function property below is the navigation registered on top of
        /// this id.
        /// </summary>
        [Label("单据大类")]
        public static readonly IRefIdProperty FunctionIdProperty = P<Transaction>.RegisterRefId(e => e.FunctionId, ReferenceType.Normal);
        public double FunctionId
        {
            get { return (double)GetRefId(FunctionIdProperty); }
            set { SetRefId(FunctionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Function> FunctionProperty = P<Transaction>.RegisterRef(e => e.Function, FunctionIdProperty);
        public Function Function
        {
            get { return GetRefEntity(FunctionProperty); }
            set { SetRefEntity(FunctionProperty, value); }
        }

        /// <summary>
        /// View property read through the Function reference, so it has only a getter.
        /// </summary>
        [Label("单据大类编码")]
        public static readonly Property<string> FunctionCodeProperty = P<Transaction>.RegisterView(e => e.FunctionCode, p => p.Function.Code);
        public string FunctionCode
        {
            get { return GetProperty(FunctionCodeProperty); }
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Transaction>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Transaction>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<Transaction>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// TransactionController orders enabled subtypes with IsDefault first, so this flag decides
        /// which subtype is returned as the default.
        /// </summary>
        [Label("默认")]
        public static readonly Property<bool> IsDefaultProperty = P<Transaction>.Register(e => e.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// TransactionController's per-order-type lookups return only subtypes whose State is
        /// Enable.
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Transaction>.Register(e => e.State);
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// GetDefaultTransactionBy compares a move type against this value.
        /// </summary>
        [Label("ERP处理名称")]
        public static readonly Property<string> ErpProcessNameProperty = P<Transaction>.Register(e => e.ErpProcessName);
        public string ErpProcessName
        {
            get { return GetProperty(ErpProcessNameProperty); }
            set { SetProperty(ErpProcessNameProperty, value); }
        }

        [Label("RFC处理名称")]
        public static readonly Property<string> RfcProcessNameProperty = P<Transaction>.Register(e => e.RfcProcessName);
        public string RfcProcessName
        {
            get { return GetProperty(RfcProcessNameProperty); }
            set { SetProperty(RfcProcessNameProperty, value); }
        }

        [Label("使用拆分模板")]
        public static readonly Property<bool> UseSplitTemplateProperty = P<Transaction>.Register(e => e.UseSplitTemplate);
        public bool UseSplitTemplate
        {
            get { return GetProperty(UseSplitTemplateProperty); }
            set { SetProperty(UseSplitTemplateProperty, value); }
        }
        [Label("数据来源类型")]
        public static readonly Property<SourceType?> SourceTypeProperty = P<Transaction>.Register(e => e.SourceType);
        public SourceType? SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("内部使用")]
        public static readonly Property<bool> IsInternalUseProperty = P<Transaction>.Register(e => e.IsInternalUse);
        /// <summary>内部使用的交易不上传 ERP</summary>
        public bool IsInternalUse
        {
            get { return GetProperty(IsInternalUseProperty); }
            set { SetProperty(IsInternalUseProperty, value); }
        }

        /// <summary>
        /// Child list loaded on first access through GetLazyList.
        /// </summary>
        [Label("限制上架仓库")]
        public static readonly ListProperty<EntityList<TransactionInStorageOnly>> TransactionInStorageOnlyListProperty = P<Transaction>.RegisterList(e => e.TransactionInStorageOnlyList);
        public EntityList<TransactionInStorageOnly> TransactionInStorageOnlyList
        {
            get { return GetLazyList(TransactionInStorageOnlyListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// MapAllProperties maps each registered property to a column of TRANS_TRANSACTION;
    /// EnablePhantoms is also switched on for this entity.
    /// </summary>
    internal class TransactionConfig : EntityConfig<Transaction>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TRANS_TRANSACTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
