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

    [Serializable]
    public class P5Bill : Entity
    {
        public static readonly Property<string> CodeProperty = P<P5Bill>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }
    }

    [Serializable]
    public class P5SaleBill : P5Bill
    {
        public static readonly Property<string> CustomerProperty = P<P5SaleBill>.Register(e => e.Customer);
        public string Customer { get => GetProperty(CustomerProperty); set => SetProperty(CustomerProperty, value); }

        public static readonly Property<string> NoteProperty = P<P5SaleBill>.Register(e => e.Note);
        public string Note { get => GetProperty(NoteProperty); set => SetProperty(NoteProperty, value); }
    }

    internal class P5BillConfig : EntityConfig<P5Bill>
    {
        // 基类的配置也作用于派生类的元数据
        protected override void ConfigMeta()
        {
            Meta.MapTable("P5_BILL").MapAllProperties();
            Meta.MapColumn(p => p.Code).HasLength(500);
        }
    }

    internal class P5SaleBillConfig : EntityConfig<P5SaleBill>
    {
        protected override void ConfigMeta()
        {
            Meta.Property(p => p.Customer).MapColumn().HasLength(80);
            Meta.DontMapColumn(p => p.Note);
        }
    }

    public class P5DataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "Plat5Test";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }

    [DataProvider(typeof(P5DataProvider))]
    public class P5Repository<T> : EntityRepository<T> where T : Entity { }

    [Serializable]
    public class P5Customer : DataEntity
    {
        public static readonly Property<string> NameProperty = P<P5Customer>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }

    [Serializable]
    public class P5Order : DataEntity
    {
        public static readonly Property<string> NoProperty = P<P5Order>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        public static readonly IRefIdProperty CustomerIdProperty = P<P5Order>.RegisterRefId(e => e.CustomerId);
        public double? CustomerId { get => GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }
        public static readonly RefEntityProperty<P5Customer> CustomerProperty = P<P5Order>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public P5Customer Customer { get => GetRefEntity(CustomerProperty); set => SetRefEntity(CustomerProperty, value); }
    }

    internal class P5CustomerConfig : EntityConfig<P5Customer>
    {
        protected override void ConfigMeta() => Meta.MapTable("P5_CUSTOMER").MapAllProperties();
    }

    internal class P5OrderConfig : EntityConfig<P5Order>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("P5_ORDER").MapAllProperties();
            Meta.MapColumn(p => p.No).HasLength(40);
        }
    }

    public class P5ScopedPart { }

    public class P5PortalService
    {
        public virtual object[] ResolveTwice()
            => new object[] { AppRuntime.Service.Resolve<P5ScopedPart>(), AppRuntime.Service.Resolve<P5ScopedPart>() };
    }

    #endregion

    /// <summary>
    /// 平台补充：数据门户每次调用一个服务范围、带类型的实体元数据、日期范围类型
    /// </summary>
    public class Plat5Tests
    {
        private static object[] CallResolveTwice()
        {
            var request = new DataPortalRequest
            {
                ServiceName = typeof(P5PortalService).AssemblyQualifiedName,
                Method = nameof(P5PortalService.ResolveTwice),
                ArgumentDeclareTypes = new string[0],
                Arguments = new object[0],
                Context = new HybridDictionary(),
            };
            var response = DataPortalInvoker.ExecuteWithTimeout(request);
            Assert.True(response.Success, response.Data?.ToString());
            return (object[])response.Data;
        }

        [Fact]
        public void DataPortalCall_SharesScopedServicesInsideOneCallOnly()
        {
            AppRuntime.Service.Register<P5ScopedPart>(ServiceLifeStyle.Scoped);

            var first = CallResolveTwice();
            var second = CallResolveTwice();

            Assert.Same(first[0], first[1]);
            Assert.Same(second[0], second[1]);
            Assert.NotSame(first[0], second[0]);
        }

        [Fact]
        public void TypedMeta_LambdaMappingOfBaseAndOwnConfigApplyToDerivedEntity()
        {
            var meta = EntityConfig.GetMeta(typeof(P5SaleBill));

            Assert.IsType<EntityMeta<P5SaleBill>>(meta);
            Assert.Equal("P5_BILL", meta.TableMeta.TableName);
            Assert.Equal(500, meta.Property(P5Bill.CodeProperty).ColumnMeta.DataTypeLength);
            Assert.Equal(80, meta.Property(P5SaleBill.CustomerProperty).ColumnMeta.DataTypeLength);
            Assert.Null(meta.Property(P5SaleBill.NoteProperty).ColumnMeta);
            Assert.All(meta.EntityProperties, p => Assert.Same(meta, p.Owner));
        }

        [Fact]
        public void DateRange_NewRangeTypesComputeTheirBoundsAndSynonymsMatch()
        {
            var today = DateTime.Today;

            var nextWeek = new DateRange(DateRangeType.NextWeek);
            Assert.Equal(today, nextWeek.BeginValue);
            Assert.Equal(today.AddDays(7).AddSeconds(-1), nextWeek.EndValue);

            var untilToday = new DateRange(DateRangeType.IncludingTodayAndBefore);
            Assert.Null(untilToday.BeginValue);
            Assert.Equal(today.AddDays(1).AddSeconds(-1), untilToday.EndValue);

            var quarter = new DateRange(DateRangeType.本季度);
            Assert.Equal(new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1), quarter.BeginValue);
            Assert.Equal(quarter.BeginValue.Value.AddMonths(3).AddSeconds(-1), quarter.EndValue);

            var thisDay = new DateRange(DateRangeType.ThisDay);
            Assert.Equal(today, thisDay.BeginValue);
            Assert.True(DateRangeType.ReportDataRangeTypes.HasFlag(DateRangeType.Today));
        }
    
        private static void PrepareOrders()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting(P5DataProvider.ConnectionStringName, cs);
            using (var db = DbAccesserFactory.Create(P5DataProvider.ConnectionStringName))
                foreach (var t in new[] { "P5_ORDER", "P5_CUSTOMER" }) db.ExecuteNonQuery("DROP TABLE IF EXISTS " + t);
            DbMigrationRunner.MigrateTables(P5DataProvider.ConnectionStringName, new[] { typeof(P5Customer), typeof(P5Order) });

            var acme = new P5Customer { Name = "Acme" };
            RF.Save(acme);
            RF.Save(new P5Order { No = "A-1", CustomerId = acme.Id });
            RF.Save(new P5Order { No = "A-2" });
        }

        [Fact]
        public void Queries_FirstOrDefaultWithEagerLambdaAndNamedOptions_StaticFindSingle()
        {
            PrepareOrders();

            var order = RF.Query<P5Order>().FirstOrDefault(o => o.No == "A-1", o => o.Customer);
            Assert.Equal("A-1", order.No);
            Assert.True(order.IsRefLoaded(P5Order.CustomerProperty));
            Assert.Equal("Acme", order.Customer.Name);

            // 按名称给出的预加载属性
            var byName = RF.Query<P5Order>().Where(o => o.No == "A-1").FirstOrDefault(new EagerLoadOptions(true, "Customer"));
            Assert.True(byName.IsRefLoaded(P5Order.CustomerProperty));

            // 条件为空、按位置给出预加载选项
            Assert.NotNull(RF.Query<P5Order>().Where(o => o.No == "A-2").FirstOrDefault<P5Order>((EagerLoadOptions)null));
            var withOptions = RF.Query<P5Order>().Where(o => o.No == "A-1").FirstOrDefault(null, new EagerLoadOptions().LoadWith(P5Order.CustomerProperty));
            Assert.True(withOptions.IsRefLoaded(P5Order.CustomerProperty));

            Assert.Equal("Acme", EntityRepository.Find<P5Customer>().Single(c => c.Name == "Acme").Name);
            Assert.Throws<InvalidOperationException>(() => EntityRepository.Find<P5Order>().Single(o => o.No.StartsWith("A")));
        }
    }
}
