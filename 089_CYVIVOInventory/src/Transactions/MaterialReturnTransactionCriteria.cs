/*
 * Holds the filter values for querying material return transactions and runs the query itself.
 * Code, Name, Description, SourceType and State are registered properties that the caller sets.
 * Fetch then resolves TransactionController from AppRuntime.Service and passes this whole criteria
 * object to GetMaterialReturnTransactions, which returns the resulting EntityList.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 生产退料单据查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class MaterialReturnTransactionCriteria : Criteria
    {
        #region Property

        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<MaterialReturnTransactionCriteria>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<String> NameProperty = P<MaterialReturnTransactionCriteria>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<String> DescriptionProperty = P<MaterialReturnTransactionCriteria>.Register(e => e.Description);

        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// SourceType and State are nullable, so a criteria object can leave either of them unset
        /// instead of forcing some enum value.
        /// </summary>
        [Label("数据来源类型")]
        public static readonly Property<SourceType?> SourceTypeProperty = P<MaterialReturnTransactionCriteria>.Register(e => e.SourceType);

        /// <summary>
        /// 数据来源类型
        /// </summary>
        public SourceType? SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<Domain.State?> StateProperty = P<MaterialReturnTransactionCriteria>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public Domain.State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        #endregion //Property
        /// <summary>
        /// Passing this rather than single values means a newly added filter property reaches the
        /// controller without changing this call, but it only takes effect once
        /// GetMaterialReturnTransactions reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<TransactionController>().GetMaterialReturnTransactions(this);
        }
    }
}
