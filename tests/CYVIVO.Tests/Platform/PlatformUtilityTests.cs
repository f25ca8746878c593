/*
 * Tests for small platform helpers that need no database: combining lambda predicates, per-scope
 * service lifetime and disposal, SubmitAction synonyms, null and empty checks, dictionary lookup,
 * the transaction option read from a method attribute, reading a DataRow, the not-found exception,
 * the global cache accessor, LocalRedis and snowflake ids. Each test builds its own inputs. The
 * cache test is the exception: it swaps the static CacheService.Cache and resets it to null at the
 * end. The snowflake test also uses static state, through SnowflakeHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Snowflakes;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 平台工具：条件表达式组合、Scoped 服务、提交动作同义名、空值判断、字典取值、控制器事务声明、直接 SQL 行取值
    /// </summary>
    public class PlatformUtilityTests
    {
        /// <summary>
        /// Minimal plain class used as the lambda parameter type, as a dictionary value and as the
        /// type named in the not-found message.
        /// </summary>
        public class Bill
        {
            public string No { get; set; }
            public int State { get; set; }
        }

        [Fact]
        public void And_Or_CombineLambdasOverOneParameter()
        {
            // Trace: A1 passes both predicates, A2 fails State == 1 and B1 fails StartsWith("A"),
            // so the And gives only A1. Adding the Or on No == "B1" gives A1 and B1, in source
            // order.
            var bills = new[] { new Bill { No = "A1", State = 1 }, new Bill { No = "A2", State = 2 }, new Bill { No = "B1", State = 1 } };
            Expression<Func<Bill, bool>> exp = null;
            exp = exp.And(p => p.No.StartsWith("A"));        // null 起步：返回右边
            exp = exp.And(x => x.State == 1);                 // 参数名不同也统一为左边的参数
            // One parameter shows that the second lambda's x was rebound to the first lambda's
            // parameter and not added as a second one.
            Assert.Single(exp.Parameters);
            Assert.Equal(new[] { "A1" }, bills.Where(exp.Compile()).Select(b => b.No));

            var either = exp.Or(b => b.No == "B1");
            Assert.Equal(new[] { "A1", "B1" }, bills.Where(either.Compile()).Select(b => b.No));
        }

        /// <summary>
        /// Records its own disposal, so the test can see when a scope releases the instances it
        /// created.
        /// </summary>
        public class Counter : IDisposable
        {
            public bool Disposed;
            public void Dispose() => Disposed = true;
        }

        [Fact]
        public void ScopedService_IsSharedInsideAScopeAndDisposedAtItsEnd()
        {
            // A fresh container keeps this registration out of the global AppRuntime.Service.
            var container = new ServiceContainer();
            container.Register<Counter>(ServiceLifeStyle.PerLifetimeScope);

            // 不在范围内：同 Transient
            Assert.NotSame(container.Resolve<Counter>(), container.Resolve<Counter>());

            Counter first;
            using (container.BeginScope())
            {
                first = container.Resolve<Counter>();
                Assert.Same(first, container.Resolve<Counter>());
                // The inner scope ends here, and the next assertion shows it did not dispose the
                // instance it borrowed from the outer scope.
                using (container.BeginScope()) Assert.Same(first, container.Resolve<Counter>()); // 嵌套共用外层
                Assert.False(first.Disposed);
            }
            // Disposal happens only when the outermost scope that created the instance ends.
            Assert.True(first.Disposed);
            // A new scope after disposal builds a new instance rather than reusing the disposed
            // one.
            using (container.BeginScope()) Assert.NotSame(first, container.Resolve<Counter>());
        }

        [Fact]
        public void SubmitAction_SynonymsMatchTheActionTheSaverReports()
        {
            // The synonyms share the underlying enum values, so a check against Insert also
            // matches a value reported as Create or Inserted.
            Assert.Equal(SubmitAction.Insert, SubmitAction.Create);
            Assert.Equal(SubmitAction.Insert, SubmitAction.Inserted);
            Assert.Equal(SubmitAction.Update, SubmitAction.Modified);
            Assert.Equal(SubmitAction.Delete, SubmitAction.Deleted);
            Assert.NotEqual(SubmitAction.Insert, SubmitAction.Update);
        }

        [Fact]
        public void IsNullOrEmpty_OnValues_MeansNullNotZero()
        {
            // On values, "empty" means null: a null double? counts as empty, a zero does not.
            double? none = null, zero = 0;
            Assert.True(none.IsNullOrEmpty());
            Assert.False(zero.IsNullOrEmpty());
            Assert.False(0d.IsNullOrEmpty());
            // Through the object overload, DBNull.Value and the empty string both count as empty,
            // while a boxed 5 does not.
            Assert.True(((object)DBNull.Value).IsNullOrEmpty());
            Assert.True(((object)"").IsNullOrEmpty());
            Assert.False(((object)5).IsNullOrEmpty());
            Assert.True(new List<double> { 1 }.IsNotNullOrEmpty());
        }

        [Fact]
        public void GetValue_OnGenericDictionary_ReturnsDefaultForMissingKey()
        {
            // GetValue returns default (null for Bill) for a missing key and for a null key. The
            // plain indexer would throw in both cases.
            var byLine = new Dictionary<string, Bill> { ["10"] = new Bill { No = "X" } };
            Assert.Equal("X", byLine.GetValue("10").No);
            Assert.Null(byLine.GetValue("20"));
            Assert.Null(byLine.GetValue(null));
        }

        public class ReportController
        {
            /// <summary>
            /// Only Report is marked. Save has no attribute, and the test expects the lookup to
            /// fall back to Required for it.
            /// </summary>
            [OperationBehavior(Transaction = TransactionOption.NotSupport)]
            public virtual void Report() { }
            public virtual void Save() { }
        }

        [Fact]
        public void OperationBehavior_TellsTheTransactionOptionOfAMethod()
        {
            Assert.Equal(TransactionOption.NotSupport, OperationBehaviorAttribute.GetTransactionOption(typeof(ReportController).GetMethod("Report")));
            Assert.Equal(TransactionOption.Required, OperationBehaviorAttribute.GetTransactionOption(typeof(ReportController).GetMethod("Save")));
        }

        [Fact]
        public void SqlRow_ReadsColumnsIgnoringCaseAndConverts()
        {
            // The three columns cover a string, a long to be converted, and a DBNull cell.
            var table = new DataTable();
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("qty", typeof(long));
            table.Columns.Add("lot", typeof(string));
            table.Rows.Add("N1", 3L, DBNull.Value);
            var row = new SqlRow(table.Rows[0]);
            // The column is declared as "name", so reading "NAME" shows that lookup ignores case.
            Assert.Equal("N1", row.Value<string>("NAME"));
            // The stored long 3 is converted to int 3 here, and to decimal? 3m on the next line.
            Assert.Equal(3, row.Value<int>("QTY"));
            Assert.Equal(3m, row.Value<decimal?>("Qty"));
            // DBNull becomes null. An unknown column name throws ArgumentException rather than
            // returning a default.
            Assert.Null(row.Value<string>("LOT"));
            Assert.Throws<ArgumentException>(() => row.Value<string>("MISSING"));
        }

        [Fact]
        public void EntityNotFoundException_NamesTheTypeAndId()
        {
            // The id is a double. 42.0 formats as "42", which the message check relies on.
            var e = new EntityNotFoundException(typeof(Bill), 42.0);
            Assert.Contains("Bill", e.Message);
            Assert.Contains("42", e.Message);
            Assert.Equal(42.0, e.EntityId);
        }
            /// <summary>进程内缓存：测试用的最小 ICache（IMemoryCache/IDistributedCache 的实现在 070_CYVIVOCaches）</summary>
        private class DictionaryCache : IDistributedCache
        {
            /// <summary>
            /// Values are kept with no expiry. Every absoluteExpiration argument is ignored.
            /// </summary>
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public bool IsEnableDistributedCache => false;
            /// <summary>
            /// The factory runs only when TryGet fails. A stored value of another type also counts
            /// as a miss and is overwritten.
            /// </summary>
            public T GetOrAdd<T>(string key, Func<T> orAdd, DateTime absoluteExpiration) { if (!TryGet<T>(key, out var v)) Add(key, v = orAdd(), absoluteExpiration); return v; }
            public void Add<T>(string key, T value, DateTime absoluteExpiration) => _values[key] = value;
            public void Remove(string key) => _values.Remove(key);
            /// <summary>
            /// A key that holds a value of another type reports false and yields default(T).
            /// </summary>
            public bool TryGet<T>(string key, out T value) { var ok = _values.TryGetValue(key, out var v) && v is T; value = ok ? (T)v : default; return ok; }
            /// <summary>
            /// Nothing actually expires: Expire only reports whether the key is present.
            /// </summary>
            public bool Expire(string key, TimeSpan expire) => _values.ContainsKey(key);
            public bool Exists(string key) => _values.ContainsKey(key);
        }

        [Fact]
        public void CacheAccessor_KeyListsRemoveTheirKeysTogether()
        {
            // Installs the dictionary store as the process-wide CacheService.Cache. The test
            // clears it at the end so later tests see no cache.
            new CacheService().SetCache(null, new DictionaryCache());
            var cache = CacheService.Cache;
            Assert.True(cache.IsEnable);
            cache.Set("cfg:1", "a");
            cache.Set("cfg:2", "b");
            cache.AddToList("cfgs:T", "cfg:1");
            cache.AddToList("cfgs:T", "cfg:2");
            // The repeated key is ignored, so the list keeps first-insertion order: cfg:1, cfg:2.
            cache.AddToList("cfgs:T", "cfg:1");
            Assert.Equal(new[] { "cfg:1", "cfg:2" }, cache.GetList("cfgs:T"));

            // The listed keys are removed before the list itself. Removing the list first would
            // lose the key names.
            cache.RemoveAll(cache.GetList("cfgs:T"));
            cache.RemoveList("cfgs:T");
            Assert.Null(cache.Get<string>("cfg:1"));
            // A removed list reads back as empty, not null.
            Assert.Empty(cache.GetList("cfgs:T"));
            new CacheService().SetCache(null, null);
            Assert.False(CacheService.Cache.IsEnable);
        }

        [Fact]
        public void LocalRedis_ListsHashesAndLocksBehaveLikeRedis()
        {
            var redis = new LocalRedis();
            // RPush 1,2 then LPush 0 gives [0,1,2]. LRange from 0 to -1 returns the whole list,
            // with -1 meaning the last element.
            redis.RPush("q", 1, 2);
            redis.LPush("q", 0);
            Assert.Equal(new[] { 0, 1, 2 }, redis.LRange<int>("q", 0, -1));
            // LPop takes 0 from the head and RPop takes 2 from the tail, leaving [1].
            Assert.Equal(0, redis.LPop<int>("q"));
            Assert.Equal(2, redis.RPop<int>("q"));

            // HSet returns true for a new field and false for an existing one, but the next line
            // shows the value is still replaced.
            Assert.True(redis.HSet("h", "u1", "x"));
            Assert.False(redis.HSet("h", "u1", "y"));
            Assert.Equal("y", redis.HGet<string>("h", "u1"));

            // Lock hands back a token. A second Lock fails while the lock is held, and UnLock
            // succeeds only with the matching token, after which the lock can be taken again.
            Assert.True(redis.Lock("loc", out var id));
            Assert.False(redis.Lock("loc", out _));
            Assert.False(redis.UnLock("loc", "other"));
            Assert.True(redis.UnLock("loc", id));
            Assert.True(redis.Lock("loc", out _));
        }

        [Fact]
        public void Snowflake_IdsAreUniqueAndIncreasing()
        {
            // Ids are drawn in a tight loop, so several fall in the same clock tick. They must
            // still be distinct and strictly increasing.
            var ids = Enumerable.Range(0, 5000).Select(_ => SnowflakeHelper.NextId()).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.True(ids.Zip(ids.Skip(1), (a, b) => a < b).All(x => x));
            // The string form has as many characters as a numeric id's decimal text.
            Assert.Equal(SnowflakeHelper.NextIdString().Length, SnowflakeHelper.NextId().ToString().Length);
        }
    }
}
