using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Tests.DataTestEntities;
using Xunit;

namespace CYVIVO.Tests.DataTestEntities
{
    public enum DtState { Open = 0, Closed = 1 }

    /// <summary>测试用的连接名</summary>
    public class DtDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "DataTest";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }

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

        public static readonly IRefIdProperty CustomerIdProperty = P<DtOrder>.RegisterRefId(e => e.CustomerId);
        public double? CustomerId { get => GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }
        public static readonly RefEntityProperty<DtCustomer> CustomerProperty = P<DtOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public DtCustomer Customer { get => GetRefEntity(CustomerProperty); set => SetRefEntity(CustomerProperty, value); }

        public static readonly Property<string> CustomerNameProperty = P<DtOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName => GetProperty(CustomerNameProperty);

        public static readonly ListProperty<EntityList<DtOrderLine>> LinesProperty = P<DtOrder>.RegisterList(e => e.Lines);
        public EntityList<DtOrderLine> Lines => (EntityList<DtOrderLine>)GetList(LinesProperty);
    }

    [Serializable]
    public class DtOrderLine : DataEntity
    {
        public static readonly IRefIdProperty OrderIdProperty = P<DtOrderLine>.RegisterRefId(e => e.OrderId, ReferenceType.Parent);
        public double OrderId { get => GetRefId(OrderIdProperty); set => SetRefId(OrderIdProperty, value); }
        public static readonly RefEntityProperty<DtOrder> OrderProperty = P<DtOrderLine>.RegisterRef(e => e.Order, OrderIdProperty);
        public DtOrder Order { get => GetRefEntity(OrderProperty); set => SetRefEntity(OrderProperty, value); }

        public static readonly Property<string> ItemProperty = P<DtOrderLine>.Register(e => e.Item);
        public string Item { get => GetProperty(ItemProperty); set => SetProperty(ItemProperty, value); }
    }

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
            Meta.MapTable("DT_ORDER").MapAllProperties();
            Meta.Property(DtOrder.NoProperty).ColumnMeta.HasLength(40).HasIndex();
            Meta.IsPhantomEnabled = true;
        }
    }

    internal class DtOrderLineConfig : EntityConfig<DtOrderLine>
    {
        protected override void ConfigMeta() => Meta.MapTable("DT_ORDER_LINE").MapAllProperties();
    }
}

namespace CYVIVO.Tests
{
    /// <summary>
    /// 建立测试库中的表（每次测试运行前清空）
    /// </summary>
    public class DataTestDatabase
    {
        public static readonly Type[] EntityTypes = { typeof(DtCustomer), typeof(DtOrder), typeof(DtOrderLine) };

        public DataTestDatabase()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting(DtDataProvider.ConnectionStringName, cs);
            using (var db = DbAccesserFactory.Create(DtDataProvider.ConnectionStringName))
            {
                foreach (var t in new[] { "DT_ORDER_LINE", "DT_ORDER", "DT_CUSTOMER" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + t);
            }
            this.CreatedTables = DbMigrationRunner.MigrateTables(DtDataProvider.ConnectionStringName, EntityTypes);
        }

        public int CreatedTables { get; }
    }

    [CollectionDefinition("DataTests")]
    public class DataTestCollection : ICollectionFixture<DataTestDatabase> { }

    [Collection("DataTests")]
    public class DataTests
    {
        private readonly DataTestDatabase _db;

        public DataTests(DataTestDatabase db) { _db = db; }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static DtCustomer NewCustomer(string name)
        {
            var c = new DtCustomer { Name = name };
            RF.Save(c);
            return c;
        }

        private static long Scalar(string sql)
        {
            using (var db = DbAccesserFactory.Create(DtDataProvider.ConnectionStringName))
                return Convert.ToInt64(db.ExecuteScalar(sql));
        }

        [Fact]
        public void Tables_are_created_from_the_mapping_for_the_connection_name()
        {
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
            var names = new[] { tag + "O'Brien", tag + "B", tag + "C" };
            foreach (var n in names) RF.Save(new DtOrder { No = n, Qty = n.EndsWith("B") ? 5 : 1, State = n.EndsWith("C") ? DtState.Closed : DtState.Open });

            var commands = new List<string>();
            EventHandler<DbEventArgs> handler = (s, e) => commands.Add(e.DbCommand.CommandText);
            DbAccesserFactory.CommandExecuted += handler;
            List<DtOrder> found;
            try
            {
                var wanted = new List<string> { names[0], names[1] };
                var excluded = new[] { tag + "none" };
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
            var select = commands.Last(c => c.StartsWith("SELECT"));
            Assert.DoesNotContain("O'Brien", select);
            Assert.Contains("@p", select);
            Assert.Equal(1, RF.Query<DtOrder>().Count(o => o.No == tag + "O'Brien"));
        }

        [Fact]
        public void Paging_and_ordering_return_the_requested_page_and_the_total()
        {
            var tag = Unique("G");
            for (int i = 1; i <= 25; i++) RF.Save(new DtOrder { No = tag + i.ToString("00"), Qty = i });

            var paging = new PagingInfo(2, 10);
            var page = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag)).OrderByDescending(o => o.Qty).ToList(paging);

            Assert.Equal(25, paging.TotalCount);
            Assert.Equal(Enumerable.Range(6, 10).Reverse().Select(i => (decimal)i), page.Select(o => o.Qty));
        }

        [Fact]
        public void Joins_filter_on_both_entities_and_project_into_another_type()
        {
            var tag = Unique("J");
            var a = NewCustomer(tag + "A");
            var b = NewCustomer(tag + "B");
            RF.Save(new DtOrder { No = tag + "1", CustomerId = a.Id });
            RF.Save(new DtOrder { No = tag + "2", CustomerId = b.Id });
            RF.Save(new DtOrder { No = tag + "3" });

            var joined = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .Join<DtCustomer>((o, c) => o.CustomerId == c.Id && c.Name == tag + "B")
                .ToList();
            Assert.Equal(new[] { tag + "2" }, joined.Select(o => o.No).ToArray());

            var rows = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .LeftJoin<DtCustomer>((o, c) => o.CustomerId == c.Id)
                .OrderBy(o => o.No)
                .Select<DtCustomer, object>((o, c) => new { OrderNo = o.No, CustomerName = c.Name })
                .ToList<OrderRow>();
            Assert.Equal(new[] { tag + "A", tag + "B", null }, rows.Select(r => r.CustomerName).ToArray());

            var byNavigation = RF.Query<DtOrder>().Where(o => o.Customer.Name == tag + "A").ToList();
            Assert.Equal(new[] { tag + "1" }, byNavigation.Select(o => o.No).ToArray());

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
            RF.Save(order);

            var loaded = RF.Query<DtOrder>().Where(o => o.No == tag)
                .ToList(null, new EagerLoadOptions().LoadWith(DtOrder.CustomerProperty).LoadWith(DtOrder.LinesProperty).LoadWithViewProperty())
                .Single();

            Assert.Equal(tag + "Cust", loaded.CustomerName);
            Assert.True(loaded.IsRefLoaded(DtOrder.CustomerProperty));
            Assert.Equal(tag + "Cust", loaded.Customer.Name);
            Assert.True(loaded.IsListLoaded(DtOrder.LinesProperty));
            Assert.Equal(new[] { "X", "Y" }, loaded.Lines.Select(l => l.Item).OrderBy(x => x).ToArray());
            Assert.All(loaded.Lines, l => Assert.Equal(loaded.Id, l.OrderId));
            Assert.False(loaded.IsDirty);
        }

        [Fact]
        public void A_transaction_commits_or_rolls_back_as_a_whole()
        {
            var tag = Unique("T");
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

        [Fact]
        public void Saved_entities_are_updated_read_by_id_and_deleted_as_phantoms()
        {
            var tag = Unique("S");
            var order = new DtOrder { No = tag, Qty = 1 };
            RF.Save(order);
            Assert.True(order.Id > 0);

            order.Qty = 7;
            RF.Save(order);
            Assert.Equal(7m, RF.GetById<DtOrder>(order.Id).Qty);

            DB.Update<DtOrder>().Set(o => o.Qty, o => o.Qty + 1).Where(o => o.Id == order.Id).Execute();
            Assert.Equal(8m, RF.GetById<DtOrder>(order.Id).Qty);

            RF.Delete(order);
            Assert.Null(RF.GetById<DtOrder>(order.Id));
            Assert.Equal(1, Scalar("SELECT IS_PHANTOM FROM DT_ORDER WHERE ID = " + order.Id));
        }
    }
}
