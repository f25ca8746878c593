/*
 * Tests that each data portal call gets its own service scope, that typed entity metadata merges a
 * base config with a derived config, that the newer DateRange kinds compute their bounds, and that
 * the eager-loading query overloads work against a live database. The entities, configs and
 * services at the top exist only for these tests. The TypedMeta types feed the metadata test. The
 * EagerLoad types, with TestDataProvider, feed the database test. ScopedPart and its service feed
 * the portal test. The database test reads its connection string from the CYVIVO_TEST_DB
 * environment variable or a local default, drops and migrates its two tables, then seeds its rows.
 */
using System;
using System.Collections.Specialized;
using App.DataPortal.Invocation;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using Xunit;

namespace CYVIVO.Tests
{
    #region 测试用的实体、配置与服务

    /// <summary>
    /// Base entity whose config maps the table and Code's length. The test reads those settings
    /// back through the derived type's meta.
    /// </summary>
    [Serializable]
    public class TypedMetaBill : Entity
    {
        /// <summary>
        /// The static Property object is the key used by GetProperty/SetProperty and by
        /// meta.Property(...) in the test.
        /// </summary>
        public static readonly Property<string> CodeProperty = P<TypedMetaBill>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }
    }

    /// <summary>
    /// Adds one mapped property (Customer) and one deliberately unmapped property (Note) on top of
    /// the base.
    /// </summary>
    [Serializable]
    public class TypedMetaSaleBill : TypedMetaBill
    {
        public static readonly Property<string> CustomerProperty = P<TypedMetaSaleBill>.Register(e => e.Customer);
        public string Customer { get => GetProperty(CustomerProperty); set => SetProperty(CustomerProperty, value); }

        public static readonly Property<string> NoteProperty = P<TypedMetaSaleBill>.Register(e => e.Note);
        public string Note { get => GetProperty(NoteProperty); set => SetProperty(NoteProperty, value); }
    }

    internal class TypedMetaBillConfig : EntityConfig<TypedMetaBill>
    {
        // 基类的配置也作用于派生类的元数据
        protected override void ConfigMeta()
        {
            // The table name and length 500 set here are what the test reads from
            // TypedMetaSaleBill's meta.
            Meta.MapTable("TYPED_META_BILL").MapAllProperties();
            Meta.MapColumn(p => p.Code).HasLength(500);
        }
    }

    internal class TypedMetaSaleBillConfig : EntityConfig<TypedMetaSaleBill>
    {
        protected override void ConfigMeta()
        {
            // Customer gets its own column length of 80.
            Meta.Property(p => p.Customer).MapColumn().HasLength(80);
            // Note is excluded, so its ColumnMeta is null in the test.
            Meta.DontMapColumn(p => p.Note);
        }
    }

    /// <summary>
    /// Names the connection setting "CYVIVOTest", which PrepareOrders fills through
    /// DbSetting.SetSetting before any table is touched.
    /// </summary>
    public class TestDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "CYVIVOTest";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }

    /// <summary>
    /// Repository base whose DataProvider attribute names TestDataProvider.
    /// </summary>
    [DataProvider(typeof(TestDataProvider))]
    public class TestRepository<T> : EntityRepository<T> where T : Entity { }

    [Serializable]
    public class EagerLoadCustomer : DataEntity
    {
        public static readonly Property<string> NameProperty = P<EagerLoadCustomer>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }

    [Serializable]
    public class EagerLoadOrder : DataEntity
    {
        public static readonly Property<string> NoProperty = P<EagerLoadOrder>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        /// <summary>
        /// The nullable id lets an order be saved with no customer, as order A-2 is. The Customer
        /// reference below is tied to this id.
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<EagerLoadOrder>.RegisterRefId(e => e.CustomerId);
        public double? CustomerId { get => GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }
        public static readonly RefEntityProperty<EagerLoadCustomer> CustomerProperty = P<EagerLoadOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public EagerLoadCustomer Customer { get => GetRefEntity(CustomerProperty); set => SetRefEntity(CustomerProperty, value); }
    }

    internal class EagerLoadCustomerConfig : EntityConfig<EagerLoadCustomer>
    {
        protected override void ConfigMeta() => Meta.MapTable("EAGER_LOAD_CUSTOMER").MapAllProperties();
    }

    internal class EagerLoadOrderConfig : EntityConfig<EagerLoadOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EAGER_LOAD_ORDER").MapAllProperties();
            Meta.MapColumn(p => p.No).HasLength(40);
        }
    }

    /// <summary>
    /// Has no members, because only object identity is compared.
    /// </summary>
    public class ScopedPart { }

    public class ScopedPartPortalService
    {
        /// <summary>
        /// Resolves twice inside one portal call and returns both objects, so the test can compare
        /// identities within a call and across calls.
        /// </summary>
        public virtual object[] ResolveTwice()
            => new object[] { AppRuntime.Service.Resolve<ScopedPart>(), AppRuntime.Service.Resolve<ScopedPart>() };
    }

    #endregion

    /// <summary>
    /// 平台：数据门户每次调用一个服务范围、带类型的实体元数据、日期范围类型
    /// </summary>
    public class PortalScopeAndTypedMetaTests
    {
        /// <summary>
        /// Builds a request that names the service by its assembly-qualified name and the method by
        /// name, with no arguments and an empty context, then runs it through the invoker.
        /// </summary>
        private static object[] CallResolveTwice()
        {
            var request = new DataPortalRequest
            {
                ServiceName = typeof(ScopedPartPortalService).AssemblyQualifiedName,
                Method = nameof(ScopedPartPortalService.ResolveTwice),
                ArgumentDeclareTypes = new string[0],
                Arguments = new object[0],
                Context = new HybridDictionary(),
            };
            var response = DataPortalInvoker.ExecuteWithTimeout(request);
            // On failure, Data is shown as the assertion message. On success it holds the method's
            // returned object[].
            Assert.True(response.Success, response.Data?.ToString());
            return (object[])response.Data;
        }

        [Fact]
        public void DataPortalCall_SharesScopedServicesInsideOneCallOnly()
        {
            // Registers on the global container as Scoped. The portal is then expected to open a
            // scope per call: the same object within a call, a different one across calls.
            AppRuntime.Service.Register<ScopedPart>(ServiceLifeStyle.Scoped);

            var first = CallResolveTwice();
            var second = CallResolveTwice();

            Assert.Same(first[0], first[1]);
            Assert.Same(second[0], second[1]);
            Assert.NotSame(first[0], second[0]);
        }

        [Fact]
        public void TypedMeta_LambdaMappingOfBaseAndOwnConfigApplyToDerivedEntity()
        {
            // GetMeta returns the generic EntityMeta for the derived type, built from both
            // configs.
            var meta = EntityConfig.GetMeta(typeof(TypedMetaSaleBill));

            Assert.IsType<EntityMeta<TypedMetaSaleBill>>(meta);
            Assert.Equal("TYPED_META_BILL", meta.TableMeta.TableName);
            // The base's Code length is seen through the derived meta.
            Assert.Equal(500, meta.Property(TypedMetaBill.CodeProperty).ColumnMeta.DataTypeLength);
            Assert.Equal(80, meta.Property(TypedMetaSaleBill.CustomerProperty).ColumnMeta.DataTypeLength);
            Assert.Null(meta.Property(TypedMetaSaleBill.NoteProperty).ColumnMeta);
            // Every property, inherited ones included, is owned by the derived meta and not by a
            // separate base meta.
            Assert.All(meta.EntityProperties, p => Assert.Same(meta, p.Owner));
        }

        [Fact]
        public void DateRange_NewRangeTypesComputeTheirBoundsAndSynonymsMatch()
        {
            // All bounds are computed from midnight today, so the assertions hold whenever the
            // test runs.
            var today = DateTime.Today;

            var nextWeek = new DateRange(DateRangeType.NextWeek);
            Assert.Equal(today, nextWeek.BeginValue);
            // The end is the last second of the seventh day. From Monday 00:00 the range ends
            // Sunday 23:59:59.
            Assert.Equal(today.AddDays(7).AddSeconds(-1), nextWeek.EndValue);

            var untilToday = new DateRange(DateRangeType.IncludingTodayAndBefore);
            // No lower bound. The upper bound is 23:59:59 today.
            Assert.Null(untilToday.BeginValue);
            Assert.Equal(today.AddDays(1).AddSeconds(-1), untilToday.EndValue);

            var quarter = new DateRange(DateRangeType.本季度);
            // Quarter start month is (Month − 1) / 3 * 3 + 1. For August: 7 / 3 = 2, times 3 = 6,
            // plus 1 = July.
            Assert.Equal(new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1), quarter.BeginValue);
            Assert.Equal(quarter.BeginValue.Value.AddMonths(3).AddSeconds(-1), quarter.EndValue);

            var thisDay = new DateRange(DateRangeType.ThisDay);
            Assert.Equal(today, thisDay.BeginValue);
            // ReportDataRangeTypes is a flag combination, and the test expects Today to be among
            // its flags.
            Assert.True(DateRangeType.ReportDataRangeTypes.HasFlag(DateRangeType.Today));
        }
    
        private static void PrepareOrders()
        {
            // A non-empty CYVIVO_TEST_DB overrides the local default connection string.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting(TestDataProvider.ConnectionStringName, cs);
            // Both tables are dropped so every run starts empty. The migration then recreates them
            // from the entity metadata.
            using (var db = DbAccesserFactory.Create(TestDataProvider.ConnectionStringName))
                foreach (var t in new[] { "EAGER_LOAD_ORDER", "EAGER_LOAD_CUSTOMER" }) db.ExecuteNonQuery("DROP TABLE IF EXISTS " + t);
            DbMigrationRunner.MigrateTables(TestDataProvider.ConnectionStringName, new[] { typeof(EagerLoadCustomer), typeof(EagerLoadOrder) });

            // Saving the customer first gives it an Id, which the first order references. The
            // second order has no customer.
            var acme = new EagerLoadCustomer { Name = "Acme" };
            RF.Save(acme);
            RF.Save(new EagerLoadOrder { No = "A-1", CustomerId = acme.Id });
            RF.Save(new EagerLoadOrder { No = "A-2" });
        }

        [Fact]
        public void Queries_FirstOrDefaultWithEagerLambdaAndNamedOptions_StaticFindSingle()
        {
            PrepareOrders();

            // The second lambda names the reference to load in the same call, so Customer is
            // already loaded when the order returns.
            var order = RF.Query<EagerLoadOrder>().FirstOrDefault(o => o.No == "A-1", o => o.Customer);
            Assert.Equal("A-1", order.No);
            Assert.True(order.IsRefLoaded(EagerLoadOrder.CustomerProperty));
            Assert.Equal("Acme", order.Customer.Name);

            // 按名称给出的预加载属性
            var byName = RF.Query<EagerLoadOrder>().Where(o => o.No == "A-1").FirstOrDefault(new EagerLoadOptions(true, "Customer"));
            // The property name "Customer" in EagerLoadOptions has the same effect as the lambda
            // form.
            Assert.True(byName.IsRefLoaded(EagerLoadOrder.CustomerProperty));

            // 条件为空、按位置给出预加载选项
            Assert.NotNull(RF.Query<EagerLoadOrder>().Where(o => o.No == "A-2").FirstOrDefault<EagerLoadOrder>((EagerLoadOptions)null));
            // A null condition leaves the Where above in force. The options are passed by
            // position.
            var withOptions = RF.Query<EagerLoadOrder>().Where(o => o.No == "A-1").FirstOrDefault(null, new EagerLoadOptions().LoadWith(EagerLoadOrder.CustomerProperty));
            Assert.True(withOptions.IsRefLoaded(EagerLoadOrder.CustomerProperty));

            Assert.Equal("Acme", EntityRepository.Find<EagerLoadCustomer>().Single(c => c.Name == "Acme").Name);
            // Single throws when more than one row matches. Both A-1 and A-2 start with "A".
            Assert.Throws<InvalidOperationException>(() => EntityRepository.Find<EagerLoadOrder>().Single(o => o.No.StartsWith("A")));
        }
    }
}
