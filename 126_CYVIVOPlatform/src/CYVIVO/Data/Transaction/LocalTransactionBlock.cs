/*
 * Lets callers hold a SingleTransactionScope under this type. The implicit conversion lets a scope
 * be assigned to it directly, and Complete and Dispose just forward to the wrapped scope, so that
 * scope's commit or rollback rules apply unchanged.
 */
using System;

namespace CYVIVO.Data.Transaction
{
    /// <summary>
    /// 本地事务块：调用方以此类型接住 DbAccesserFactory.TransactionScope 的结果，
    /// 提交与释放都交给所包装的事务范围。
    /// </summary>
    public sealed class LocalTransactionBlock : IDisposable
    {
        private readonly SingleTransactionScope _scope;

        public LocalTransactionBlock(SingleTransactionScope scope)
        {
            // A null scope is rejected at once, so the forwarding calls never meet null.
            _scope = scope ?? throw new ArgumentNullException(nameof(scope));
        }

        /// <summary>标记事务完成，释放时提交</summary>
        public void Complete() => _scope.Complete();

        public void Dispose() => _scope.Dispose();

        public static implicit operator LocalTransactionBlock(SingleTransactionScope scope) => new LocalTransactionBlock(scope);
    }
}
