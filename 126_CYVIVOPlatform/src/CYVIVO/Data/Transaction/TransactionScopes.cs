/*
 * Nests MySQL transactions per execution context. Each scope is pushed onto an async-local
 * immutable stack. A non-autonomous scope reuses the connection and transaction of the nearest
 * live scope that has the same connection string and was opened on the current thread. Only the
 * root scope owns them. When an inner scope is disposed without Complete, it marks its owner
 * failed. The root commits on Dispose only if it was completed and nothing failed; otherwise it
 * rolls back, then disposes the transaction and the connection.
 */
using System;
using System.Collections.Immutable;
using System.Data;
using System.Linq;
using System.Threading;
using MySqlConnector;

namespace CYVIVO.Data.Transaction
{
    /// <summary>
    /// 单库事务范围：同一物理库（连接字符串相同）内嵌套的范围共用最外层的连接与事务，
    /// 最外层范围在所有内层都 Complete 且自身 Complete 后提交，否则整体回滚。
    /// </summary>
    public class SingleTransactionScope : IDisposable
    {
        /// <summary>
        /// An immutable stack gives each async flow its own snapshot, so a push made in a child
        /// flow does not change the stack the caller sees.
        /// </summary>
        private static readonly AsyncLocal<ImmutableStack<SingleTransactionScope>> _scopes =
            new AsyncLocal<ImmutableStack<SingleTransactionScope>>();

        private readonly SingleTransactionScope _owner;
        private bool _completed;
        private bool _disposed;
        private bool _failed;
        /// <summary>
        /// Records the creating thread; FindActive only hands out scopes created on the current
        /// thread.
        /// </summary>
        private readonly int _threadId = Environment.CurrentManagedThreadId;

        internal SingleTransactionScope(DbSetting dbSetting, IsolationLevel isolationLevel, bool autonomous)
        {
            this.DbSetting = dbSetting;
            this.ScopeId = Guid.NewGuid().ToString("N");
            // Autonomous scopes skip the lookup, so _owner stays null and they open their own
            // connection.
            if (!autonomous) _owner = FindActive(dbSetting.ConnectionString);
            if (_owner == null)
            {
                this.Connection = new MySqlConnection(dbSetting.ConnectionString);
                this.Connection.Open();
                // An Unspecified isolation level falls back to ReadCommitted.
                this.Transaction = this.Connection.BeginTransaction(
                    isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel);
            }
            else
            {
                this.Connection = _owner.Connection;
                this.Transaction = _owner.Transaction;
            }
            // The push comes after the connection is set up, so a failing Open or BeginTransaction
            // leaves the stack unchanged.
            var stack = _scopes.Value ?? ImmutableStack<SingleTransactionScope>.Empty;
            _scopes.Value = stack.Push(this);
        }

        /// <summary>
        /// 事务所在的数据库设置
        /// </summary>
        public DbSetting DbSetting { get; }

        /// <summary>
        /// 范围标识
        /// </summary>
        public string ScopeId { get; }

        /// <summary>
        /// 事务使用的连接
        /// </summary>
        public MySqlConnection Connection { get; }

        /// <summary>
        /// 事务
        /// </summary>
        public MySqlTransaction Transaction { get; }

        /// <summary>
        /// 是否为最外层（拥有连接与事务）的范围
        /// </summary>
        public bool IsRoot => _owner == null;

        /// <summary>
        /// 标记本范围内的工作已全部成功完成
        /// </summary>
        public void Complete()
        {
            if (_disposed) throw new InvalidOperationException("事务范围已释放。");
            _completed = true;
        }

        /// <summary>
        /// 查找当前执行上下文中指定连接字符串上最近的事务范围（只找本线程打开的：
        /// 范围内启动的后台任务不能同时使用它的连接）
        /// </summary>
        internal static SingleTransactionScope FindActive(string connectionString)
        {
            var stack = _scopes.Value;
            if (stack == null) return null;
            // Enumeration starts at the most recently pushed scope, so the innermost match wins.
            foreach (var s in stack)
            {
                if (!s._disposed && s._threadId == Environment.CurrentManagedThreadId && s.DbSetting.ConnectionString == connectionString)
                    return s;
            }
            return null;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            var stack = _scopes.Value;
            // Removes this scope wherever it sits and keeps the others in order. Reverse is needed
            // because CreateRange pushes items in sequence, which would otherwise turn the stack
            // upside down.
            if (stack != null && !stack.IsEmpty)
                _scopes.Value = ImmutableStack.CreateRange(stack.Where(s => s != this).Reverse());

            if (_owner != null)
            {
                // An inner scope never commits. It only reports failure to the root, so a single
                // missing Complete rolls back the whole shared transaction.
                if (!_completed) _owner._failed = true;
                return;
            }
            try
            {
                // A commit needs both this scope's Complete and no inner failure. The finally
                // block disposes the transaction and the connection even if Commit or Rollback
                // throws.
                if (_completed && !_failed) this.Transaction.Commit();
                else this.Transaction.Rollback();
            }
            finally
            {
                this.Transaction.Dispose();
                this.Connection.Dispose();
            }
        }
    }

    /// <summary>
    /// 自治事务范围：总是使用新的连接与事务，独立于外层事务提交或回滚。
    /// </summary>
    public class AutonomousTransactionScope : SingleTransactionScope
    {
        internal AutonomousTransactionScope(DbSetting dbSetting, IsolationLevel isolationLevel)
            : base(dbSetting, isolationLevel, true)
        {
        }
    }
}
