/*
 * Database tests of the query engine: joining another entity type and ordering by its column, and
 * reading a view entity mapped from two repository queries. The tests share the "DataTests"
 * collection fixture. Each test prefixes its rows with a random tag and filters on that tag, so
 * rows from other tests or earlier runs do not affect the results. The view's config reads column
 * names from the DtOrder and DtCustomer metadata rather than writing them out.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Tests.DataTestEntities;
using Xunit;

namespace CYVIVO.Tests.DataTestEntities
{
    /// <summary>订单与其客户合并成的视图（仓库查询 UnionAll 生成）</summary>
    [Serializable]
    public class QeOrderCustomer : DataEntity
    {
        public static readonly Property<string> NoProperty = P<QeOrderCustomer>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        public static readonly Property<string> NameProperty = P<QeOrderCustomer>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }

    internal class QeOrderCustomerConfig : EntityConfig<QeOrderCustomer>
    {
        protected override void ConfigMeta()
        {
            // Column names come from each entity's metadata, so the view's condition follows
            // whatever columns those configs map.
            var customerId = RepositoryFactory.Find<DtOrder>().EntityMeta.Property(DtOrder.CustomerIdProperty).ColumnMeta.ColumnName;
            var id = RepositoryFactory.Find<DtCustomer>().EntityMeta.Property(DtCustomer.IdProperty).ColumnMeta.ColumnName;
            // Order rows are aliased T and customer rows B. The condition pairs T's customer id
            // column with B's id column, and the tenant filter is switched off for the view.
            Meta.MapView(() => RF.Find<DtOrder>().Query.Alias("T")
                .UnionAll<DtCustomer>(RF.Find<DtCustomer>().Query.Alias("B"), SelectUnion.NotAll, x => x.Field("T", customerId) == x.Field("B", id))
                .IgnoreTenant(true)).MapAllProperties();
        }
    }
}

namespace CYVIVO.Tests
{
    [Collection("DataTests")]
    public class QueryEngineTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit share one DataTestDatabase across the collection. The
        /// parameter itself is not used.
        /// </summary>
        public QueryEngineTests(DataTestDatabase db) { }

        /// <summary>
        /// A prefix plus the first 8 hex characters of a new Guid.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static DtCustomer NewCustomer(string name)
        {
            var c = new DtCustomer { Name = name };
            RF.Save(c);
            return c;
        }

        [Fact]
        public void OrderBy_on_a_joined_type_orders_by_that_tables_column()
        {
            var tag = Unique("J");
            // Customers are created out of name order, so insertion order cannot pass for ordering
            // by name.
            var b = NewCustomer(tag + "B");
            var a = NewCustomer(tag + "A");
            var c = NewCustomer(tag + "C");
            RF.Save(new DtOrder { No = tag + "1", Qty = 1, CustomerId = c.Id });
            RF.Save(new DtOrder { No = tag + "2", Qty = 1, CustomerId = a.Id });
            RF.Save(new DtOrder { No = tag + "3", Qty = 2, CustomerId = b.Id });
            RF.Save(new DtOrder { No = tag + "4", Qty = 0, CustomerId = a.Id });

            var orders = RF.Query<DtOrder>().Where(o => o.No.StartsWith(tag))
                .Join<DtCustomer>((o, cu) => o.CustomerId == cu.Id)
                .OrderBy<DtCustomer>((o, cu) => cu.Name).OrderBy(o => o.Qty)
                .ToList();

            // Sorting is by customer name, then quantity. Customer A's orders come first (4 with
            // Qty 0, then 2 with Qty 1), then B's order 3, then C's order 1.
            Assert.Equal(new[] { tag + "4", tag + "2", tag + "3", tag + "1" }, orders.Select(o => o.No).ToArray());
        }

        [Fact]
        public void A_view_merged_from_two_repository_queries_reads_the_columns_of_both_tables()
        {
            var tag = Unique("U");
            var a = NewCustomer(tag + "A");
            var b = NewCustomer(tag + "B");
            RF.Save(new DtOrder { No = tag + "1", CustomerId = a.Id });
            RF.Save(new DtOrder { No = tag + "2", CustomerId = b.Id });
            // This order has no customer.
            RF.Save(new DtOrder { No = tag + "3" });

            var rows = RF.Query<QeOrderCustomer>().Where(v => v.No.StartsWith(tag)).OrderBy(v => v.No).ToList();

            // Only the two orders with a customer appear in the view, each paired with its
            // customer's name.
            Assert.Equal(new[] { tag + "1", tag + "2" }, rows.Select(r => r.No).ToArray());
            Assert.Equal(new[] { tag + "A", tag + "B" }, rows.Select(r => r.Name).ToArray());
        }
    }
}
