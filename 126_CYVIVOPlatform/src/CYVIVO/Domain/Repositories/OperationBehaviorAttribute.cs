/*
 * Declares how a controller method runs with respect to transactions and resolves the effective
 * choice. An OperationBehavior on the method wins over one on its declaring type. A null method,
 * or no attribute at all, means Required.
 */
using System;
using System.Reflection;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 控制器方法在什么事务下运行
    /// </summary>
    public enum TransactionOption
    {
        /// <summary>需要事务：已有事务时加入，否则开启新的（默认）</summary>
        Required = 0,
        /// <summary>总是开启独立的新事务</summary>
        RequiresNew = 1,
        /// <summary>不在事务中运行（只读查询、报表）</summary>
        NotSupport = 2,
    }

    /// <summary>
    /// 声明控制器方法的运行方式，如 [OperationBehavior(Transaction = TransactionOption.NotSupport)]
    /// 表示只读的查询方法不需要事务
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class OperationBehaviorAttribute : Attribute
    {
        /// <summary>事务方式（默认 Required）</summary>
        public TransactionOption Transaction { get; set; } = TransactionOption.Required;

        /// <summary>
        /// 方法的事务方式：方法上的声明优先，其次是所在类上的声明，都没有时为 Required
        /// </summary>
        public static TransactionOption GetTransactionOption(MethodInfo method)
        {
            if (method == null) return TransactionOption.Required;
            // Inherited declarations count on both method and class, so an override or a derived
            // class picks up a base declaration.
            var attribute = method.GetCustomAttribute<OperationBehaviorAttribute>(true)
                ?? method.DeclaringType?.GetCustomAttribute<OperationBehaviorAttribute>(true);
            return attribute?.Transaction ?? TransactionOption.Required;
        }
    }
}
