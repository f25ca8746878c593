/*
 * Integration tests for the data layer, run against a MySQL database reached through the
 * "DataTest" connection name. The first namespace declares the test model: customers, orders and
 * their child lines, a customer-total entity mapped from a grouped join query, a criteria class
 * and a controller. The second namespace holds an xUnit collection fixture that registers the
 * connection, drops the three tables and migrates them fresh once for the collection. The tests
 * share that database and do not clear it between tests, so each one tags its rows with a random
 * prefix and filters by that prefix. Tests that hook a static event or trace listener detach it in
 * a finally block so that later tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Tests.DataTestEntities;
using Xunit;

namespace CYVIVO.Tests.DataTestEntities
{
    /// <summary>
    /// Stored through DtOrder.State; the tests filter on Open and Closed and use the nullable form
    /// in DtOrderCriteria.
    /// </summary>
    public enum DtState { Open = 0, Closed = 1 }

    /// <summary>测试用的连接名</summary>
    public class DtDataProvider : RdbDataProvider
    {
        /// <summary>
        /// The same name is registered with DbSetting by the fixture and returned to the provider
        /// here, so entity access and the tests' raw SQL reach one database.
        /// </summary>
        public const string ConnectionStringName = "DataTest";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }

    /// <summary>
    /// Repositories of this generic type are bound to DtDataProvider and so to the "DataTest"
    /// connection.
    /// </summary>
    [DataProvider(typeof(DtDataProvider))]
    public class DtRepository<T> : EntityRepository<T> where T : Entity { }

    [Serializable]
    public class DtCustomer : DataEntity
    {
        public static readonly Property<string> NameProperty = P<DtCustomer>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }

    [Serializable]
    public class DtOrder : DataEntity
    {
        public static readonly Property<string> NoProperty = P<DtOrder>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        public static readonly Property<decimal> QtyProperty = P<DtOrder>.Register(e => e.Qty);
        public decimal Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }

        public static readonly Property<DtState> StateProperty = P<DtOrder>.Register(e => e.State);
        public DtState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// Nullable: an order saved without a customer keeps null here, and the left join test
        /// reads a null customer name for it.
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<DtOrder>.RegisterRefId(e => e.CustomerId);
        public double? CustomerId { get => GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }
        /// <summary>
        /// The reference entity is keyed by CustomerIdProperty; the eager loading test checks
        /// IsRefLoaded after asking for it with LoadWith.
        /// </summary>
        public static readonly RefEntityProperty<DtCustomer> CustomerProperty = P<DtOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public DtCustomer Customer { get => GetRefEntity(CustomerProperty); set => SetRefEntity(CustomerProperty, value); }

        /// <summary>
        /// A view property read through the Customer reference; it gets no column of its own (the
        /// first test asserts CUSTOMER_NAME is absent) and is filled only when a query asks for
        /// view properties.
        /// </summary>
        public static readonly Property<string> CustomerNameProperty = P<DtOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName => GetProperty(CustomerNameProperty);

        /// <summary>
        /// Child list; RF.Save writes the lines together with the order, while a save with
        /// EntitySaveType.Single leaves them unsaved.
        /// </summary>
        public static readonly ListProperty<EntityList<DtOrderLine>> LinesProperty = P<DtOrder>.RegisterList(e => e.Lines);
        public EntityList<DtOrderLine> Lines => (EntityList<DtOrderLine>)GetList(LinesProperty);
    }

    [Serializable]
    public class DtOrderLine : DataEntity
    {
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes lines children of DtOrder; the eager
        /// loading test expects each loaded line's OrderId to equal the order's Id.
        /// </summary>
        public static readonly IRefIdProperty OrderIdProperty = P<DtOrderLine>.RegisterRefId(e => e.OrderId, ReferenceType.Parent);
        public double OrderId { get => GetRefId(OrderIdProperty); set => SetRefId(OrderIdProperty, value); }
        public static readonly RefEntityProperty<DtOrder> OrderProperty = P<DtOrderLine>.RegisterRef(e => e.Order, OrderIdProperty);
        public DtOrder Order { get => GetRefEntity(OrderProperty); set => SetRefEntity(OrderProperty, value); }

        public static readonly Property<string> ItemProperty = P<DtOrderLine>.Register(e => e.Item);
        public string Item { get => GetProperty(ItemProperty); set => SetProperty(ItemProperty, value); }
    }

    /// <summary>
    /// Plain projection target; ToList&lt;OrderRow&gt; fills it from projection members with the
    /// same names, OrderNo and CustomerName.
    /// </summary>
    public class OrderRow
    {
        public string OrderNo { get; set; }
        public string CustomerName { get; set; }
    }

    internal class DtCustomerConfig : EntityConfig<DtCustomer>
    {
        protected override void ConfigMeta() => Meta.MapTable("DT_CUSTOMER").MapAllProperties();
    }

    internal class DtOrderConfig : EntityConfig<DtOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties turns property names into upper-case underscore columns, as the
            // first test checks with CUSTOMER_ID.
            Meta.MapTable("DT_ORDER").MapAllProperties();
            // Gives the NO column a length of 40 and an index; the first test reads the length
            // back from information_schema.
            Meta.Property(DtOrder.NoProperty).ColumnMeta.HasLength(40).HasIndex();
            // Adds an IS_PHANTOM column; a delete then leaves the row in place with IS_PHANTOM set
            // to 1, and GetById stops returning it.
            Meta.IsPhantomEnabled = true;
        }
    }

    internal class DtOrderLineConfig : EntityConfig<DtOrderLine>
    {
        protected override void ConfigMeta() => Meta.MapTable("DT_ORDER_LINE").MapAllProperties();
    }

    /// <summary>按客户汇总订单的视图（由多实体查询生成）</summary>
    [Serializable]
    public class DtCustomerTotal : DataEntity
    {
        /// <summary>
        /// The view query's aliases Customer_Name, Total_Qty and Order_Count follow the underscore
        /// column form of these property names, which lets MapAllProperties pair them up.
        /// </summary>
        public static readonly Property<string> CustomerNameProperty = P<DtCustomerTotal>.Register(e => e.CustomerName);
        public string CustomerName { get => GetProperty(CustomerNameProperty); set => SetProperty(CustomerNameProperty, value); }

        public static readonly Property<decimal> TotalQtyProperty = P<DtCustomerTotal>.Register(e => e.TotalQty);
        public decimal TotalQty { get => GetProperty(TotalQtyProperty); set => SetProperty(TotalQtyProperty, value); }

        public static readonly Property<int> OrderCountProperty = P<DtCustomerTotal>.Register(e => e.OrderCount);
        public int OrderCount { get => GetProperty(OrderCountProperty); set => SetProperty(OrderCountProperty, value); }
    }

    internal class DtCustomerTotalConfig : EntityConfig<DtCustomerTotal>
    {
        protected override void ConfigMeta()
        {
            // An inner join, so orders without a customer drop out. Each customer group sums Qty
            // and counts order ids, and Id is taken from the customer: customer A with orders of
            // Qty 2 and 3 yields Id = A.Id, Total_Qty 5 and Order_Count 2. DtCustomerTotal is not
            // in DataTestDatabase.EntityTypes, so no table is migrated for it.
            Meta.MapView(() => DB.Query<DtOrder>("o")
                .Join<DtCustomer>("c", (o, c) => o.CustomerId == c.Id)
                .GroupBy((o, c) => new { c.Id, c.Name })
                .Select((o, c) => new { Id = c.Id, Customer_Name = c.Name, Total_Qty = o.Qty.SUM(), Order_Count = o.Id.COUNT() })
                .ToQuery()).MapAllProperties();
        }
    }

    /// <summary>订单的查询条件（属性按名称对应 DtOrder 的属性）</summary>
    [Serializable]
    public class DtOrderCriteria : Criteria
    {
        /// <summary>
        /// Matched to DtOrder.No by name; the criteria test sets No to the bare tag and still
        /// expects matches on numbers such as tag-1, so this is not an exact-equality filter.
        /// </summary>
        public static readonly Property<string> NoProperty = P<DtOrderCriteria>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        /// <summary>
        /// Nullable, so the state can be left unset; the test sets it to Closed.
        /// </summary>
        public static readonly Property<DtState?> StateProperty = P<DtOrderCriteria>.Register(e => e.State);
        public DtState? State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// The criteria test leaves this at 0 and still expects five matches, so an unset Qty does
        /// not restrict the rows.
        /// </summary>
        public static readonly Property<decimal> QtyProperty = P<DtOrderCriteria>.Register(e => e.Qty);
        public decimal Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }
    }

    /// <summary>经控制器查询订单</summary>
    public class DtOrderController : DomainController
    {
        /// <summary>
        /// Filters by number prefix and state, orders by Qty ascending and pages with the given
        /// PagingInfo, which also receives the total count. Example from the test: 23 orders where
        /// the odd quantities are Open give 12 matches, and page 3 of size 4 holds the 9th to 12th
        /// of them, Qty 17, 19, 21 and 23.
        /// </summary>
        public virtual EntityList<DtOrder> GetPage(string prefix, DtState state, PagingInfo paging)
            => this.Query<DtOrder>().Where(o => o.No.StartsWith(prefix) && o.State == state).OrderBy(o => o.Qty).ToList(paging);

        /// <summary>
        /// The query takes its conditions, paging and ordering from the criteria object; the result
        /// is an untyped EntityList, so the test casts it back to DtOrder.
        /// </summary>
        public virtual EntityList GetByCriteria(DtOrderCriteria criteria)
            => this.Query<DtOrder>(criteria).ToList<DtOrder>();
    }

    /// <summary>只用于观察元数据配置事件的实体（封闭泛型，程序扫描不到，只在测试中第一次配置）</summary>
    [Serializable]
    public class DtMetaProbe<TTag> : DataEntity { }

    /// <summary>
    /// A closed type argument for DtMetaProbe, so the meta test configures a type that nothing else
    /// has configured yet.
    /// </summary>
    public sealed class DtMetaProbeTag { }
}

namespace CYVIVO.Tests
{
    /// <summary>
    /// 建立测试库中的表（每次测试运行前清空）
    /// </summary>
    public class DataTestDatabase
    {
        /// <summary>
        /// Only these three get tables; the first test expects MigrateTables to report exactly 3
        /// created.
        /// </summary>
        public static readonly Type[] EntityTypes = { typeof(DtCustomer), typeof(DtOrder), typeof(DtOrderLine) };

        public DataTestDatabase()
        {
            // The environment variable overrides the default local MySQL connection string.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            // The connection must be registered before DbAccesserFactory.Create or any repository
            // uses the name.
            DbSetting.SetSetting(DtDataProvider.ConnectionStringName, cs);
            using (var db = DbAccesserFactory.Create(DtDataProvider.ConnectionStringName))
            {
                // Dropping all three tables makes MigrateTables create each one again, so
                // CreatedTables counts every table rather than only the missing ones.
                foreach (var t in new[] { "DT_ORDER_LINE", "DT_ORDER", "DT_CUSTOMER" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + t);
            }
            this.CreatedTables = DbMigrationRunner.MigrateTables(DtDataProvider.ConnectionStringName, EntityTypes);
        }

        public int CreatedTables { get; }
    }

    /// <summary>
    /// Tests in the "DataTests" collection share one DataTestDatabase instance, built once before
    /// the first of them runs.
    /// </summary>
    [CollectionDefinition("DataTests")]
    public class DataTestCollection : ICollectionFixture<DataTestDatabase> { }

    [Collection("DataTests")]
    public class DataTests
    {
        private readonly DataTestDatabase _db;

        public DataTests(DataTestDatabase db) { _db = db; }

        /// <summary>
        /// Prefix plus the first 8 hex digits of a new GUID, for example "P" becomes "P" followed
        /// by 8 hex characters; rows left by other tests or earlier runs then never match this
        /// test's filters.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Saved at once so that the customer has an Id that orders can reference.
        /// </summary>
        private static DtCustomer NewCustomer(string name)
        {
            var c = new DtCustomer { Name = name };
            RF.Save(c);
            return c;
        }

        /// <summary>
        /// Opens its own accesser per call; Convert.ToInt64 accepts whichever numeric type MySQL
        /// returns, such as a COUNT or a CHARACTER_MAXIMUM_LENGTH.
        /// </summary>
        private static long Scalar(string sql)
        {
            using (var db = DbAccesserFactory.Create(DtDataProvider.ConnectionStringName))
                return Convert.ToInt64(db.ExecuteScalar(sql));
        }

        [Fact]
        public void Tables_are_created_from_the_mapping_for_the_connection_name()
        {
            // Three tables created; CUSTOMER_ID comes from the reference id, IS_PHANTOM from
            // IsPhantomEnabled, the length of NO from HasLength(40), and the view property
            // CustomerName has no column.
            Assert.Equal(3, _db.CreatedTables);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DT_ORDER' AND COLUMN_NAME = 'CUSTOMER_ID'"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DT_ORDER' AND COLUMN_NAME = 'IS_PHANTOM'"));
            Assert.Equal(40, Scalar("SELECT CHARACTER_MAXIMUM_LENGTH FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DT_ORDER' AND COLUMN_NAME = 'NO'"));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DT_ORDER' AND COLUMN_NAME = 'CUSTOMER_NAME'"));
        }

        [Fact]
        public void Conditions_become_parameterized_sql_and_select_the_matching_rows()
        {
            var tag = Unique("P");
            // The apostrophe in the first number checks that values are passed as parameters and
            // not written into the SQL text.
            var names = new[] { tag + "O'Brien", tag + "B", tag + "C" };
            // The three orders are O'Brien (Qty 1, Open), B (Qty 5, Open) and C (Qty 1, Closed).
            foreach (var n in names) RF.Save(new DtOrder { No = n, Qty = n.EndsWith("B") ? 5 : 1, State = n.EndsWith("C") ? DtState.Closed : DtState.Open });

            var commands = new List<string>();
            // Records the text of every command executed while the handler is attached.
            EventHandler<DbEventArgs> handler = (s, e) => commands.Add(e.DbCommand.CommandText);
            DbAccesserFactory.CommandExecuted += handler;
            List<DtOrder> found;
            try
            {
                var wanted = new List<string> { names[0], names[1] };
                var excluded = new[] { tag + "none" };
                // Contains over wanted keeps O'Brien and B, the Open state drops C, the excluded
                // list removes nothing, WhereIf(false) adds no condition, and ordering by Qty
                // gives O'Brien (1) then B (5). The second ToList turns the EntityList into a
                // List<DtOrder>.
                found = RF.Query<DtOrder>()
                    .Where(o => wanted.Contains(o.No) && o.State == DtState.Open && !excluded.Contains(o.No))
                    .WhereIf(false, o => o.Qty > 100)
                    .Where(o => o.No.Contains(tag))
                    .OrderBy(o => o.Qty)
                    .ToList().ToList();
            }
            finally { DbAccesserFactory.CommandExecuted -= handler; }

            Assert.Equal(new[] { names[0], names[1] }, found.Select(o => o.No).ToArray());
            Assert.All(found, o => Assert.Equal(PersistenceStatus.Unchanged, o.PersistenceStatus));
            // The last SELECT is the one the query ran; the literal is missing from it and a
            // parameter marker is present.
            var select = commands.Last(c => c.StartsWith("SELECT"));
            Assert.DoesNotContain("O'Brien", select);
            Assert.Contains("@p", select);
            // The apostrophe survives the round trip through the parameter.
            Assert.Equal(1, RF.Query<DtOrder>().Count(o => o.No == tag + "O'Brien"));
        }

        [Fact]
        public void Paging_and_ordering_return_the_requested_page_and_the_total()
        {
            var tag = Unique("G");
            // Orders tag01 to tag25 with Qty 1 to 25.
            for (int i = 1; i <= 25; i++) RF.Save(new DtOrder { No = tag + i.ToString("00"), Qty = i });

            // Page 2 of size 10 in descending Qty: page 1 holds 25 to 16 and page 2 holds 15 to 6,
            // which is Range(6, 10) reversed; TotalCount counts all 25 matches.
            var paging = new PagingInfo(2, 10);
            var page = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag)).OrderByDescending(o => o.Qty).ToList(paging);

            Assert.Equal(25, paging.TotalCount);
            Assert.Equal(Enumerable.Range(6, 10).Reverse().Select(i => (decimal)i), page.Select(o => o.Qty));
        }

        [Fact]
        public void Joins_filter_on_both_entities_and_project_into_another_type()
        {
            var tag = Unique("J");
            // Order 1 belongs to A, order 2 to B, and order 3 has no customer.
            var a = NewCustomer(tag + "A");
            var b = NewCustomer(tag + "B");
            RF.Save(new DtOrder { No = tag + "1", CustomerId = a.Id });
            RF.Save(new DtOrder { No = tag + "2", CustomerId = b.Id });
            RF.Save(new DtOrder { No = tag + "3" });

            // The customer name test sits inside the join condition, so only order 2 remains.
            var joined = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .Join<DtCustomer>((o, c) => o.CustomerId == c.Id && c.Name == tag + "B")
                .ToList();
            Assert.Equal(new[] { tag + "2" }, joined.Select(o => o.No).ToArray());

            // Where<DtCustomer> adds a condition on the joined customer table after the join.
            var byJoinedTable = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .Join<DtCustomer>((o, c) => o.CustomerId == c.Id)
                .Where<DtCustomer>(c => c.Name == tag + "A")
                .ToList();
            Assert.Equal(new[] { tag + "1" }, byJoinedTable.Select(o => o.No).ToArray());

            // 由查询工厂写出的相关子查询：子查询连接客户表，EXISTS 只留下客户为 A 的订单
            var f = CYVIVO.Domain.Query.QueryFactory.Instance;
            var outer = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag));
            // The query tree that outer runs; edits to main.Where below change what outer.ToList
            // returns.
            var main = outer.ToQuery();
            var sub = f.Query(RepositoryFactory.Find<DtOrder>());
            // The subquery selects the literal 1, since EXISTS only tests whether any row comes
            // back.
            sub.Selection = f.Literal("1");
            var customer = f.Table(RepositoryFactory.Find<DtCustomer>());
            // Inner-joins the subquery's order table to the customer table on CustomerId =
            // customer Id.
            sub.From = f.Join(sub.From, customer, f.Constraint(sub.MainTable.FindColumn(DtOrder.CustomerIdProperty), customer.FindColumn(Entity.IdProperty)), CYVIVO.Domain.Query.JoinType.InnerJoin);
            // Correlates the subquery with the outer order by Id and keeps only customer A.
            sub.Where = f.And(f.Constraint(main.MainTable.FindColumn(Entity.IdProperty), sub.MainTable.FindColumn(Entity.IdProperty)),
                f.Constraint(customer.FindColumn(DtCustomer.NameProperty), (object)(tag + "A")));
            // And-ing with the existing Where keeps the prefix filter alongside the EXISTS.
            main.Where = f.And(main.Where, f.Exists(sub));
            Assert.Equal(new[] { tag + "1" }, outer.ToList().Select(o => o.No).ToArray());

            // The left join keeps order 3 without a customer; ordered by number, the names read A,
            // B and null.
            var rows = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .LeftJoin<DtCustomer>((o, c) => o.CustomerId == c.Id)
                .OrderBy(o => o.No)
                .Select<DtCustomer, object>((o, c) => new { OrderNo = o.No, CustomerName = c.Name })
                .ToList<OrderRow>();
            Assert.Equal(new[] { tag + "A", tag + "B", null }, rows.Select(r => r.CustomerName).ToArray());

            // The condition follows the Customer reference; no prefix filter is needed because the
            // customer name carries the tag.
            var byNavigation = RF.Query<DtOrder>().Where(o => o.Customer.Name == tag + "A").ToList();
            Assert.Equal(new[] { tag + "1" }, byNavigation.Select(o => o.No).ToArray());

            // Keeps orders for which a customer row with their CustomerId exists, so orders 1 and
            // 2.
            var withCustomer = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .Exists<DtCustomer>((o, c) => c.Where(x => x.Id == o.CustomerId))
                .OrderBy(o => o.No).ToList();
            Assert.Equal(new[] { tag + "1", tag + "2" }, withCustomer.Select(o => o.No).ToArray());
        }

        [Fact]
        public void Eager_loading_fills_references_children_and_view_properties()
        {
            var tag = Unique("E");
            var customer = NewCustomer(tag + "Cust");
            var order = new DtOrder { No = tag, CustomerId = customer.Id };
            order.Lines.Add(new DtOrderLine { Item = "X" });
            order.Lines.Add(new DtOrderLine { Item = "Y" });
            // One save writes the customer reference id and both child lines.
            RF.Save(order);

            // Null paging with eager load options that fetch the customer, the lines and the view
            // property in the same call.
            var loaded = RF.Query<DtOrder>().Where(o => o.No == tag)
                .ToList(null, new EagerLoadOptions().LoadWith(DtOrder.CustomerProperty).LoadWith(DtOrder.LinesProperty).LoadWithViewProperty())
                .Single();

            Assert.Equal(tag + "Cust", loaded.CustomerName);
            Assert.True(loaded.IsRefLoaded(DtOrder.CustomerProperty));
            Assert.Equal(tag + "Cust", loaded.Customer.Name);
            Assert.True(loaded.IsListLoaded(DtOrder.LinesProperty));
            Assert.Equal(new[] { "X", "Y" }, loaded.Lines.Select(l => l.Item).OrderBy(x => x).ToArray());
            Assert.All(loaded.Lines, l => Assert.Equal(loaded.Id, l.OrderId));
            // Filling loaded properties must not mark the entity as changed.
            Assert.False(loaded.IsDirty);
        }

        [Fact]
        public void EagerLoad_and_WithView_on_the_query_apply_when_it_runs()
        {
            var tag = Unique("W");
            var customer = NewCustomer(tag + "Cust");
            var order = new DtOrder { No = tag, CustomerId = customer.Id };
            order.Lines.Add(new DtOrderLine { Item = "Z" });
            RF.Save(order);

            // WithView on the query fills the view property when FirstOrDefault runs.
            var first = RF.Query<DtOrder>().Where(o => o.No == tag).WithView().FirstOrDefault();
            Assert.Equal(tag + "Cust", first.CustomerName);

            // EagerLoad on the query loads the child list when ToList runs.
            var loaded = RF.Query<DtOrder>().Where(o => o.No == tag).EagerLoad(DtOrder.LinesProperty).ToList().Single();
            Assert.True(loaded.IsListLoaded(DtOrder.LinesProperty));
            Assert.Equal("Z", loaded.Lines.Single().Item);
        }

        [Fact]
        public void A_transaction_commits_or_rolls_back_as_a_whole()
        {
            var tag = Unique("T");
            // The outer scope is never completed, so its rollback also removes order 2, even
            // though the inner scope called Complete: the count comes out 0.
            using (var scope = DbAccesserFactory.TransactionScope(DtDataProvider.ConnectionStringName))
            {
                RF.Save(new DtOrder { No = tag + "1" });
                using (var inner = DbAccesserFactory.TransactionScope(DtDataProvider.ConnectionStringName))
                {
                    RF.Save(new DtOrder { No = tag + "2" });
                    inner.Complete();
                }
                // 不调用 Complete：整体回滚
            }
            Assert.Equal(0, RF.Query<DtOrder>().Count(o => o.No.StartsWith(tag)));

            // A completed scope commits both saves, giving 2.
            using (var scope = DbAccesserFactory.TransactionScope(DtDataProvider.ConnectionStringName))
            {
                RF.Save(new DtOrder { No = tag + "3" });
                RF.Save(new DtOrder { No = tag + "4" });
                scope.Complete();
            }
            Assert.Equal(2, RF.Query<DtOrder>().Count(o => o.No.StartsWith(tag)));
        }

        [Fact]
        public void An_autonomous_transaction_commits_alone()
        {
            var tag = Unique("A");
            // The outer scope rolls back, but the completed autonomous scope commits on its own,
            // so only the "log" order remains.
            using (var scope = DbAccesserFactory.TransactionScope(DtDataProvider.ConnectionStringName))
            {
                RF.Save(new DtOrder { No = tag + "outer" });
                using (var auto = DbAccesserFactory.AutonomousTransactionScope(DtDataProvider.ConnectionStringName))
                {
                    RF.Save(new DtOrder { No = tag + "log" });
                    auto.Complete();
                }
            }
            var left = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag)).ToList();
            Assert.Equal(new[] { tag + "log" }, left.Select(o => o.No).ToArray());
        }

        private class SubmitListener : EventTraceListener
        {
            public Entity Target;
            public readonly List<SubmitAction> Actions = new List<SubmitAction>();
            /// <summary>
            /// Accepts only SubmitArgs contexts for the chosen entity, so submits of other entities
            /// in the trace are ignored.
            /// </summary>
            public override bool CanWrite(string target, object context) => context is SubmitArgs a && a.Entity == this.Target;
            /// <summary>
            /// The lock guards the shared list against concurrent Write calls; each call records
            /// the submit action.
            /// </summary>
            public override void Write(string target, object context, long elapsed) { lock (this.Actions) this.Actions.Add(((SubmitArgs)context).Action); }
        }

        [Fact]
        public void Saved_entities_are_updated_read_by_id_and_deleted_as_phantoms()
        {
            var tag = Unique("S");
            var order = new DtOrder { No = tag, Qty = 1 };
            // 每次提交是一段以 SubmitArgs 为对象的事件追踪
            var submits = new SubmitListener { Target = order };
            // EventTrace listeners are global, so this one is removed in finally.
            EventTrace.AddListener(submits);
            try
            {
                RF.Save(order);
                // Insert assigns a positive Id.
                Assert.True(order.Id > 0);

                order.Qty = 7;
                RF.Save(order);
            }
            finally { EventTrace.RemoveListener(submits); }
            // The first save inserts and the second, after the Qty change, updates.
            Assert.Equal(new[] { SubmitAction.Insert, SubmitAction.Update }, submits.Actions);
            Assert.Equal(7m, RF.GetById<DtOrder>(order.Id).Qty);

            // 按条件更新后通知执行的 SQL：参数按位置写成 {0}…，可由 FormatArgs 填入（诊断模块如此记录）
            FormattedSql executed = null;
            // Keeps the last executed SQL passed to the Executed event.
            EventHandler<ExecutedEventArgs> onExecuted = (s, e) => executed = e.Args.Sql;
            RepositoryDataProvider.Executed += onExecuted;
            // Raises Qty in the database from 7 to 8 through an update statement, without loading
            // the entity.
            try { DB.Update<DtOrder>().Set(o => o.Qty, o => o.Qty + 1).Where(o => o.Id == order.Id).Execute(); }
            finally { RepositoryDataProvider.Executed -= onExecuted; }
            Assert.Equal(8m, RF.GetById<DtOrder>(order.Id).Qty);
            // The reported SQL uses positional placeholders instead of @p names, and FormatArgs
            // puts the parameter values (here the Id) into it.
            Assert.DoesNotContain("@p", executed.Sql);
            Assert.Contains(order.Id.ToString(), executed.Sql.FormatArgs(executed.Parameters.ToArray()));

            // Phantom delete: GetById returns null, yet the row stays with IS_PHANTOM = 1.
            RF.Delete(order);
            Assert.Null(RF.GetById<DtOrder>(order.Id));
            Assert.Equal(1, Scalar("SELECT IS_PHANTOM FROM DT_ORDER WHERE ID = " + order.Id));
        }

        [Fact]
        public void Saving_only_the_entity_leaves_its_children_unsaved()
        {
            var order = new DtOrder { No = Unique("O"), Qty = 1 };
            order.Lines.Add(new DtOrderLine { Item = "A" });
            // EntitySaveType.Single writes only the order row, so its line stays unsaved until the
            // full save that follows.
            RepositoryFactory.Save(order, EntitySaveType.Single);
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM DT_ORDER_LINE WHERE ORDER_ID = " + order.Id));
            RF.Save(order);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM DT_ORDER_LINE WHERE ORDER_ID = " + order.Id));
        }

        [Fact]
        public void A_join_chain_passes_every_joined_entity_to_the_next_lambda()
        {
            var tag = Unique("C");
            var customer = NewCustomer(tag + "Cust");
            var order = new DtOrder { No = tag, CustomerId = customer.Id };
            order.Lines.Add(new DtOrderLine { Item = tag + "X" });
            RF.Save(order);
            // The second order has no lines, so the inner join from the line table leaves it out.
            RF.Save(new DtOrder { No = tag + "Other", CustomerId = customer.Id });

            // 位置：(l, o, c) 依次为主表与连接的表；Where 只取前两个
            var all = DB.Query<DtOrderLine>("l")
                .Join<DtOrder>("o", (l, o) => l.OrderId == o.Id)
                .Join<DtOrder, DtCustomer>("c", (o, c) => o.CustomerId == c.Id)
                .Where((l, o) => o.No == tag)
                .Select((l, o, c) => new { l.Item, o.No, c.Name })
                .ToList().ToList(); // ToList() 读出主实体；再 ToList() 得到选择的行
            Assert.Equal(new[] { tag + "X|" + tag + "|" + tag + "Cust" }, all.Select(r => r.Item + "|" + r.No + "|" + r.Name).ToArray());

            // 参数名与 Join 时给出的别名相同时对应该表：c 为客户表
            var byAlias = DB.Query<DtOrderLine>("l")
                .Join<DtOrder>("o", (l, o) => l.OrderId == o.Id)
                .Join<DtOrder, DtCustomer>("c", (o, c) => o.CustomerId == c.Id)
                .Where(l => l.Item == tag + "X")
                .Select((l, c) => new { CustomerId = c.Id })
                .ToList().ToList();
            Assert.Equal(customer.Id, byAlias.Single().CustomerId);

            // 显式给出类型：按类型对应连接的表
            var typed = DB.Query<DtOrderLine>(null)
                .Join<DtOrder>((l, o) => l.OrderId == o.Id)
                .Join<DtOrder, DtCustomer>((o, c) => o.CustomerId == c.Id)
                .Select<DtCustomer>((l, c) => new { OrderNo = l.Item, CustomerName = c.Name })
                .Where(l => l.Item == tag + "X")
                .ToList<OrderRow>();
            Assert.Equal(tag + "Cust", typed.Single().CustomerName);
        }

        [Fact]
        public void A_view_mapped_from_a_grouped_join_query_sums_per_group()
        {
            var tag = Unique("G");
            var a = NewCustomer(tag + "A");
            var b = NewCustomer(tag + "B");
            // Customer A has Qty 2 + 3 = 5 over 2 orders, and B has 4 over 1 order.
            RF.Save(new DtOrder { No = tag + "1", CustomerId = a.Id, Qty = 2 });
            RF.Save(new DtOrder { No = tag + "2", CustomerId = a.Id, Qty = 3 });
            RF.Save(new DtOrder { No = tag + "3", CustomerId = b.Id, Qty = 4 });

            var totals = RF.Query<DtCustomerTotal>().Where(t => t.CustomerName.StartsWith(tag)).OrderBy(t => t.CustomerName).ToList();
            // ToString("0") drops the decimal places, so the totals read 5 and 4.
            Assert.Equal(new[] { tag + "A:5:2", tag + "B:4:1" },
                totals.Select(t => t.CustomerName + ":" + t.TotalQty.ToString("0") + ":" + t.OrderCount).ToArray());
            // The view takes its Id from the customer, so A's total has A's Id.
            Assert.Equal(a.Id, totals[0].Id);
        }

        [Fact]
        public void Sql_counts_and_sections_are_written_into_a_grouped_projection()
        {
            var tag = Unique("Q");
            // Qty 6, 6 and 3 make two groups: 6 with two orders and 3 with one.
            RF.Save(new DtOrder { No = tag + "1", Qty = 6 });
            RF.Save(new DtOrder { No = tag + "2", Qty = 6 });
            RF.Save(new DtOrder { No = tag + "3", Qty = 3 });

            var rows = Db.From<DtOrder>().Where(o => o.No.StartsWith(tag))
                .GroupBy(o => o.Qty)
                .Select(o => new { o.Qty, N = Sql.Count(o.Id), Label = Sql.SqlSection("'fixed'").As<DtOrder>(x => x.No) })
                .Having(o => Sql.Count(o.Id) > 1)
                .ToList().ToList();

            var row = Assert.Single(rows);
            Assert.Equal(6m, row.Qty);
            Assert.Equal(2, row.N);
            Assert.Equal("fixed", row.Label);
            // 没有行时聚合为 NULL，取值类型时为类型的默认值
            Assert.Equal(0m, RF.Query<DtOrder>().Where(o => o.No == tag + "0").Select(o => o.Qty.MAX()).FirstOrDefault<decimal>());
        }

        [Fact]
        public void SplitContains_runs_the_query_per_batch_and_drops_each_batch_condition()
        {
            var tag = Unique("B");
            var nos = Enumerable.Range(1, 5).Select(i => tag + i).ToList();
            // Five orders, tag1 to tag5.
            foreach (var no in nos) RF.Save(new DtOrder { No = no });

            var query = RF.Query<DtOrder>();
            // Batches of 2 give runs of 2, 2 and 1 whose results are merged. The same query object
            // is reused for every batch, so all five can be found only if each batch's Contains
            // condition is removed before the next batch adds its own.
            var found = query.SplitContains(nos, batch => query.Where(o => batch.Contains(o.No)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty()), 2);
            Assert.Equal(nos, found.Select(o => o.No).OrderBy(x => x).ToArray());

            // The static form builds a fresh query per batch; size 3 gives runs of 3 and 2.
            var again = EntityQueryerExtension.SplitContains(nos, batch => RF.Query<DtOrder>().Where(o => batch.Contains(o.No)).ToList(eagerLoadOptions: null), 3);
            Assert.Equal(5, again.Count);
        }

        [Fact]
        public void A_DbAccesser_can_be_made_from_a_connection_string_and_provider()
        {
            var cs = DbSetting.FindOrCreate(DtDataProvider.ConnectionStringName).ConnectionString;
            // Built straight from a connection string and the provider name "MySql", without a
            // registered connection name; the connection is opened explicitly.
            using (var db = new DbAccesser(cs, "MySql"))
            {
                db.Connection.Open();
                // The database named in the connection string must be the one the server reports
                // as current.
                var expected = new MySqlConnector.MySqlConnectionStringBuilder(cs).Database;
                Assert.Equal(expected, Convert.ToString(db.ExecuteScalar("SELECT DATABASE()")));
            }
        }

        [Fact]
        public void EntityMetaRepository_reports_each_configured_entity_meta()
        {
            var seen = new List<Type>();
            // Records the entity type of every meta configured while the handler is attached;
            // GetMeta on the probe type makes that happen here.
            EventHandler<EntityMetaEventArgs> handler = (s, e) => seen.Add(e.Meta.EntityType);
            EntityMetaRepository.EntityMetaConfigured += handler;
            try { EntityConfig.GetMeta(typeof(DtMetaProbe<DtMetaProbeTag>)); }
            finally { EntityMetaRepository.EntityMetaConfigured -= handler; }
            Assert.Contains(typeof(DtMetaProbe<DtMetaProbeTag>), seen);
        }

        [Fact]
        public void A_controller_query_with_a_condition_and_a_page_gives_the_page_and_the_total_count()
        {
            var tag = Unique("P");
            for (int i = 1; i <= 23; i++) RF.Save(new DtOrder { No = tag + i.ToString("00"), Qty = i, State = i % 2 == 0 ? DtState.Closed : DtState.Open });

            // The controller is resolved from the service container, not created with new.
            var controller = AppRuntime.Service.Resolve<DtOrderController>();
            var paging = new PagingInfo(3, 4);
            var page = controller.GetPage(tag, DtState.Open, paging);

            // Odd quantities from 1 to 23 are Open, 12 in all; the total is reported on both the
            // PagingInfo and the returned list.
            Assert.Equal(12, paging.TotalCount);
            Assert.Equal(12, page.TotalCount);
            Assert.Equal(new decimal[] { 17, 19, 21, 23 }, page.Select(o => o.Qty));
        }

        [Fact]
        public void A_criteria_query_filters_by_the_filled_criteria_properties_and_pages()
        {
            var tag = Unique("C");
            // Qty 1 to 9, where 1 to 5 are Closed.
            for (int i = 1; i <= 9; i++) RF.Save(new DtOrder { No = tag + "-" + i, Qty = i, State = i <= 5 ? DtState.Closed : DtState.Open });

            var controller = AppRuntime.Service.Resolve<DtOrderController>();
            var criteria = new DtOrderCriteria { No = tag, State = DtState.Closed, PagingInfo = new PagingInfo(2, 2) };
            // Ordering is named by property string; descending Qty over the closed orders gives 5,
            // 4 | 3, 2, so page 2 of size 2 holds 3 and 2, with a total of 5.
            criteria.OrderInfoList.Add(new OrderInfo { Property = nameof(DtOrder.Qty), SortOrder = System.ComponentModel.ListSortDirection.Descending });
            var list = controller.GetByCriteria(criteria);

            Assert.Equal(5, list.TotalCount);
            Assert.Equal(new decimal[] { 3, 2 }, list.Cast<DtOrder>().Select(o => o.Qty));
        }

        [Fact]
        public void My_queries_find_by_id_single_and_run_an_action_per_match()
        {
            var tag = Unique("M");
            var a = new DtOrder { No = tag + "a", Qty = 1 };
            var b = new DtOrder { No = tag + "b", Qty = 2 };
            RF.Save(a); RF.Save(b);

            Assert.Equal(tag + "b", My.Query<DtOrder>().Find(b.Id).No);
            // Find also applies the query's Where, so b's Id under a's number filter gives null.
            Assert.Null(My.Query<DtOrder>().Where(o => o.No == tag + "a").Find(b.Id));
            Assert.Equal(a.Id, My.Query<DtOrder>().SingleOrDefault(o => o.No == tag + "a").Id);
            // SingleOrDefault throws when two rows match.
            Assert.Throws<InvalidOperationException>(() => My.Query<DtOrder>().SingleOrDefault(o => o.No.StartsWith(tag)));

            var seen = new List<string>();
            // Runs the action once for each matching order.
            My.QueryWhere<DtOrder>(o => o.No.StartsWith(tag), o => seen.Add(o.No));
            Assert.Equal(new[] { tag + "a", tag + "b" }, seen.OrderBy(x => x).ToArray());
        }

        [Fact]
        public void MigrateService_migrates_the_named_databases_and_wraps_total_failure()
        {
            var service = AppRuntime.Service.Resolve<MigrateService>();
            // InitMetadata is set; the result reports failures through FailedCount instead of
            // throwing.
            var result = service.Migrate(new MigratingOptions { Databases = new[] { DtDataProvider.ConnectionStringName }, InitMetadata = true });
            Assert.Equal(0, result.FailedCount);
            // At least 3, since the count may include tables beyond this test's entities.
            Assert.True(result.TableCount >= 3);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DT_ORDER'"));

            // Same server and database with a wrong password, so the connection cannot be opened.
            var bad = new MySqlConnector.MySqlConnectionStringBuilder(DbSetting.FindOrCreate(DtDataProvider.ConnectionStringName).ConnectionString) { Password = "wrong-password" };
            DbSetting.SetSetting("DataBad", bad.ConnectionString);
            // Execute throws DbMigrationException when the only named database cannot be migrated.
            Assert.Throws<DbMigrationException>(() => service.Execute(new MigratingOptions { Databases = new[] { "DataBad" } }));
        }

        [Fact]
        public void Migration_creates_the_database_named_in_the_connection_string_when_missing()
        {
            const string database = "cyvivo_check";
            using (var db = DbAccesserFactory.Create(DtDataProvider.ConnectionStringName))
                db.ExecuteNonQuery("DROP DATABASE IF EXISTS " + database);
            var builder = new MySqlConnector.MySqlConnectionStringBuilder(DbSetting.FindOrCreate(DtDataProvider.ConnectionStringName).ConnectionString) { Database = database };
            DbSetting.SetSetting("DataCheck", builder.ConnectionString);

            // No entity types are given, so only the missing database is created.
            DbMigrationRunner.MigrateTables("DataCheck", new Type[0]);

            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = '" + database + "'"));
        }
    }
}
