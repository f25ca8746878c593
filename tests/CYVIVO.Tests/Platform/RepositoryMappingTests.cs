/*
 * Repository and mapping tests. Most run against a live database, while a few check only metadata,
 * the IApp event or SplitContains. The database tests cover detail loading, display values on view
 * loading, column selection into entities, id-list lookups, NoInsert and UseDbTime columns,
 * creator and updater names, phantom deletes and a unique group index. MappedBill is a root with
 * MappedBillDetail children. MappedNote keeps deleted rows as phantoms, and MappedTag shows the
 * type-argument-free registration form. Each database test starts with PrepareBills, which drops
 * and recreates the three tables so it sees only the rows it saves. The tests that do not call it
 * never open a connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Xunit;
using static CYVIVO.Domain.EntityPropertyRegistration;
using static CYVIVO.Domain.P<CYVIVO.Tests.RepositoryMapping.MappedTag>;

namespace CYVIVO.Tests.RepositoryMapping
{
    #region 测试用的实体与配置

    /// <summary>
    /// Names the "RepositoryMappingTest" setting, which PrepareBills fills before creating tables.
    /// </summary>
    public class MappedDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "RepositoryMappingTest";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }

    /// <summary>
    /// Repository base whose DataProvider attribute names MappedDataProvider.
    /// </summary>
    [DataProvider(typeof(MappedDataProvider))]
    public class MappedRepository<T> : EntityRepository<T> where T : Entity { }

    /// <summary>
    /// DisplayMember("No") is what the meta test reads as DisplayProperty and what view loading
    /// writes as the reference's display value.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    public class MappedBill : DataEntity
    {
        public static readonly Property<string> NoProperty = P<MappedBill>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        public static readonly Property<int> KindProperty = P<MappedBill>.Register(e => e.Kind);
        public int Kind { get => GetProperty(KindProperty); set => SetProperty(KindProperty, value); }

        public static readonly Property<DateTime?> CheckedTimeProperty = P<MappedBill>.Register(e => e.CheckedTime);
        public DateTime? CheckedTime { get => GetProperty(CheckedTimeProperty); set => SetProperty(CheckedTimeProperty, value); }

        /// <summary>
        /// A lazy list: it stays unloaded until asked for or eagerly loaded, which the detail tests
        /// check with IsListLoaded.
        /// </summary>
        public static readonly ListProperty<EntityList<MappedBillDetail>> DetailsProperty = P<MappedBill>.RegisterList(e => e.Details);
        public EntityList<MappedBillDetail> Details => GetLazyList(DetailsProperty);
    }

    [Serializable]
    [ChildEntity]
    public class MappedBillDetail : DataEntity
    {
        /// <summary>
        /// Registered as a Parent reference. The meta test expects the detail's aggregate root to
        /// be MappedBill.
        /// </summary>
        public static readonly IRefIdProperty BillIdProperty = P<MappedBillDetail>.RegisterRefId(e => e.BillId, ReferenceType.Parent);
        public double BillId { get => GetRefId(BillIdProperty); set => SetRefId(BillIdProperty, value); }
        public static readonly RefEntityProperty<MappedBill> BillProperty = P<MappedBillDetail>.RegisterRef(e => e.Bill, BillIdProperty);
        public MappedBill Bill { get => GetRefEntity(BillProperty); set => SetRefEntity(BillProperty, value); }

        /// <summary>
        /// The two-type-argument registration form, used alongside P&lt;T&gt;.Register.
        /// </summary>
        public static readonly Property<string> ItemProperty = RegisterProperty<MappedBillDetail, string>(e => e.Item);
        public string Item { get => GetProperty(ItemProperty); set => SetProperty(ItemProperty, value); }
    }

    internal class MappedBillConfig : EntityConfig<MappedBill>
    {
        protected override void ConfigMeta()
        {
            // HasIndex adds a plain index on Kind.
            Meta.MapTable("MAPPED_BILL").MapAllProperties().HasIndex(p => p.Kind);
            // NoInsert leaves the column out of inserts. UseDbTime makes saves write the
            // database's time instead of the entity's value, as the column test shows on update.
            Meta.Property(MappedBill.CheckedTimeProperty).MapColumn().UseDbTime().NoInsert();
            // A unique index over the pair (No, Kind). The same No is allowed if Kind differs.
            Meta.IndexUniqueGroupOnProperties(MappedBill.NoProperty, MappedBill.KindProperty);
        }
    }

    internal class MappedBillDetailConfig : EntityConfig<MappedBillDetail>
    {
        protected override void ConfigMeta() => Meta.MapTable("MAPPED_BILL_DTL").MapAllProperties();
    }

    [Serializable]
    [RootEntity]
    public class MappedNote : DataEntity
    {
        public static readonly Property<string> TextProperty = P<MappedNote>.Register(e => e.Text);
        public string Text { get => GetProperty(TextProperty); set => SetProperty(TextProperty, value); }
    }

    internal class MappedNoteConfig : EntityConfig<MappedNote>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MAPPED_NOTE").MapAllProperties();
            // Deleting now marks the row as a phantom instead of removing it, and normal queries
            // hide such rows.
            this.EnablePhantoms();
        }
    }

    /// <summary>以 using static P&lt;MappedTag&gt; 不写类型参数注册（与 RegisterProperty&lt;实体, 值&gt; 的写法并存）</summary>
    [Serializable]
    public class MappedTag : DataEntity
    {
        /// <summary>
        /// With using static P&lt;MappedTag&gt;, Register and RegisterRefId need no type arguments.
        /// </summary>
        public static readonly Property<string> NameProperty = Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        public static readonly IRefIdProperty BillIdProperty = RegisterRefId(e => e.BillId, ReferenceType.Normal);
        public double? BillId { get => GetRefNullableId(BillIdProperty); set => SetRefNullableId(BillIdProperty, value); }
    }

    public class TestApp : IApp
    {
        /// <summary>
        /// Only the modules list and events are needed, because the app test drives initialization
        /// by hand.
        /// </summary>
        public IList<CYVIVO.Modules.DomainModule> Modules { get; } = new List<CYVIVO.Modules.DomainModule>();
        public event EventHandler AllModulesIntialized;
        public event EventHandler StartupCompleted;
        /// <summary>
        /// MetaCompiled has no storage of its own: it adds and removes handlers on
        /// AllModulesIntialized. Its handlers therefore run from InitializeAll and not from
        /// Complete.
        /// </summary>
        public event EventHandler MetaCompiled { add => AllModulesIntialized += value; remove => AllModulesIntialized -= value; }
        public event EventHandler RuntimeStarting;
        public event EventHandler ModuleOperations;
        public event EventHandler AppMetaCompleted;
        public void InitializeAll() => this.AllModulesIntialized?.Invoke(this, EventArgs.Empty);
        public void Complete() => this.StartupCompleted?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    /// <summary>
    /// 仓库与映射：明细加载、按主键列表取、插入不写与数据库时间列、唯一组合索引、聚合类别、分批查询的委托形式
    /// </summary>
    public class RepositoryMappingTests
    {
        /// <summary>
        /// CYVIVO_TEST_DB, if set, replaces the local default connection string.
        /// </summary>
        private static void PrepareBills()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting(MappedDataProvider.ConnectionStringName, cs);
            // The detail table is listed before the bill table, and every run drops all three.
            using (var db = DbAccesserFactory.Create(MappedDataProvider.ConnectionStringName))
                foreach (var t in new[] { "MAPPED_BILL_DTL", "MAPPED_BILL", "MAPPED_NOTE" }) db.ExecuteNonQuery("DROP TABLE IF EXISTS " + t);
            // Recreates the tables, columns and indexes from the configs above.
            DbMigrationRunner.MigrateTables(MappedDataProvider.ConnectionStringName, new[] { typeof(MappedBill), typeof(MappedBillDetail), typeof(MappedNote) });
        }

        /// <summary>
        /// Details are added before the save, so a single save writes the bill and its rows.
        /// </summary>
        private static MappedBill SaveBill(string no, int kind, params string[] items)
        {
            var bill = new MappedBill { No = no, Kind = kind };
            foreach (var item in items) bill.Details.Add(new MappedBillDetail { Item = item });
            RF.Save(bill);
            return bill;
        }

        [Fact]
        public void Details_FirstOrDefaultWithDetailsAndLazyListWithOptionsLoadTheChildren()
        {
            PrepareBills();
            SaveBill("B-1", 1, "x", "y");
            SaveBill("B-2", 1);

            // Loads the bill with its Details list already filled.
            var bill = RF.Query<MappedBill>().Where(b => b.No == "B-1").FirstOrDefaultWithDetails();
            Assert.True(bill.IsListLoaded(MappedBill.DetailsProperty));
            Assert.Equal(new[] { "x", "y" }, bill.Details.Select(d => d.Item).OrderBy(i => i));

            var plain = RF.Query<MappedBill>().Where(b => b.No == "B-1").FirstOrDefault();
            Assert.False(plain.IsListLoaded(MappedBill.DetailsProperty));
            // Loading the lazy list with options also loads each detail's Bill reference.
            var details = plain.GetLazyList(MappedBill.DetailsProperty, new EagerLoadOptions().LoadWith(MappedBillDetail.BillProperty));
            Assert.Equal(2, details.Count);
            Assert.All(details.Cast<MappedBillDetail>(), d => Assert.True(d.IsRefLoaded(MappedBillDetail.BillProperty)));

            // A bill with no details still gets a loaded, empty list.
            var empty = RF.Query<MappedBill>().Where(b => b.No == "B-2").FirstOrDefaultWithDetails();
            Assert.Empty(empty.Details);
        }

        [Fact]
        public void ViewLoading_RecordsTheDisplayValueOfEachReferenceInExtValues()
        {
            PrepareBills();
            SaveBill("B-1", 1, "x");

            // LoadWithViewProperty stores the referenced bill's display value (its No) in
            // ExtValues, under the id property name plus DisplayValueSuffix.
            var detail = RF.Query<MappedBillDetail>().ToList(new EagerLoadOptions().LoadWithViewProperty()).Single();
            Assert.Equal("B-1", detail.ExtValues["BillId" + Entity.DisplayValueSuffix]);

            var plain = RF.Query<MappedBillDetail>().ToList().Single();
            // Without that option, no display value is stored and the reference stays unloaded.
            Assert.False(plain.ExtValues.ContainsKey("BillId_Display"));
            Assert.False(plain.IsRefLoaded(MappedBillDetail.BillProperty));

            // Include on a reference loads it. Include on a plain value property still returns the
            // row with that value.
            var included = RF.Query<MappedBillDetail>().Include(d => d.Bill).FirstOrDefault();
            Assert.True(included.IsRefLoaded(MappedBillDetail.BillProperty));
            Assert.Equal("x", RF.Query<MappedBillDetail>().Include(d => d.Item).FirstOrDefault().Item);
        }

        [Fact]
        public void Select_ToListReadsOnlyTheSelectedColumnsIntoEntitiesAndLoadsReferences()
        {
            PrepareBills();
            SaveBill("B-1", 7, "x");

            // Only BillId is read from the database. The options still load the Bill reference
            // from that id.
            var details = RF.Query<MappedBillDetail>().Where(d => d.Item == "x").Select(d => d.BillId)
                .ToList(null, new EagerLoadOptions().LoadWith(MappedBillDetail.BillProperty));
            var detail = Assert.Single(details);
            // Item was not selected, so it keeps its default.
            Assert.Null(detail.Item);
            Assert.True(detail.IsRefLoaded(MappedBillDetail.BillProperty));
            Assert.Equal("B-1", detail.Bill.No);

            // The anonymous aliases NO and KIND are matched to columns by name and fill a
            // MappedBill.
            var bills = RF.Query<MappedBill>().Select(b => new { NO = b.No, KIND = b.Kind }).ToList<MappedBill>(null, null);
            Assert.Equal(7, Assert.Single(bills).Kind);

            // 不给类型时读出主实体，别名按列名对应属性，未选择的列为默认值；当作值的列表用时读出选择的值
            var plain = RF.Query<MappedBill>().Select(b => new { NO = b.No }).ToList();
            Assert.Equal("B-1", Assert.Single(plain).No);
            Assert.Equal(0, plain[0].Kind);
            List<string> nos = RF.Query<MappedBill>().Select(b => b.No).ToList();
            Assert.Equal(new[] { "B-1" }, nos);
            // A single-column select still returns a MappedBill, here with only Kind filled.
            Assert.Equal(7, RF.Query<MappedBill>().Select(b => b.Kind).FirstOrDefault().Kind);

            // 选择器、转换函数在内存中执行（可含 ?.）
            Assert.Equal(new[] { "B-1" }, RF.Query<MappedBill>().ToList(b => b?.No));
            // The converter runs in memory on each anonymous row: "B-1" and 7 become "B-1/7".
            Assert.Equal(new[] { "B-1/7" }, RF.Query<MappedBill>().Select(b => new { b.No, b.Kind }).ToList(x => x.No + "/" + x.Kind));
        }

        [Fact]
        public void Repository_GetByIdListQueryFirstAndConditionsByPropertyAndValue()
        {
            PrepareBills();
            var a = SaveBill("B-1", 1);
            var b = SaveBill("B-2", 2);

            var repo = RF.Find<MappedBill>();
            // One id matches no row and one is repeated. The result holds each existing bill once.
            var list = repo.GetByIdList(a.Id.ToString(), b.Id.ToString(), "987654321", a.Id.ToString());
            Assert.Equal(new[] { "B-1", "B-2" }, list.Cast<MappedBill>().Select(x => x.No).OrderBy(x => x));
            // No ids gives an empty list.
            Assert.Empty(repo.GetByIdList());

            // A query with no condition returns the first bill as a MappedBill.
            var first = repo.QueryFirst(QueryFactory.Instance.Query(repo));
            Assert.IsType<MappedBill>(first);

            // 按属性表达式与值加的条件
            Assert.Equal("B-2", RF.Query<MappedBill>().GreaterThan(x => x.Kind, 1).FirstOrDefault().No);
            // Conditions added this way combine with AND. B-1 has Kind 1, so nothing passes Kind >
            // 1.
            Assert.Equal(0, RF.Query<MappedBill>().Equal(x => x.No, "B-1").GreaterThan(x => x.Kind, 1).Count());
            // Both saved bills have a non-null No, so an equality on null matches neither.
            Assert.Equal(0, RF.Query<MappedBill>().Equal(x => x.No, null).Count());
        }

        [Fact]
        public void Columns_NoInsertSkipsTheColumnAndUseDbTimeWritesTheDatabaseTime()
        {
            PrepareBills();
            var bill = new MappedBill { No = "B-1", Kind = 1, CheckedTime = new DateTime(2001, 1, 1) };
            RF.Save(bill);
            // The value set before the insert is not stored, because of NoInsert.
            Assert.Null(RF.Query<MappedBill>().Where(x => x.No == "B-1").FirstOrDefault().CheckedTime);

            // Read before the update, so the saved time can be checked against the server clock
            // and not the test machine's.
            var dbNow = RF.Find<MappedBill>().GetDbTime();
            bill.Kind = 2;
            bill.CheckedTime = new DateTime(2001, 1, 1);
            RF.Save(bill);
            var saved = RF.Query<MappedBill>().Where(x => x.No == "B-1").FirstOrDefault();
            Assert.Equal(2, saved.Kind);
            Assert.NotNull(saved.CheckedTime);
            // A five-minute window allows for the time between reading the clock and saving.
            Assert.True(Math.Abs((saved.CheckedTime.Value - dbNow).TotalMinutes) < 5);
        }

        [Fact]
        public void DataEntity_SavingRecordsTheNamesOfTheCreatorAndTheLastUpdater()
        {
            PrepareBills();
            // AppRuntime.Principal is global, so it is restored in finally even if an assertion
            // fails.
            var old = AppRuntime.Principal;
            try
            {
                // The test expects CreateBy to hold EmployeeId (1) and not Id (2), and
                // CreateByName to be Name followed by Code in brackets.
                AppRuntime.Principal = new CYVIVO.DataPortal.DataPortalPrincipal(new CYVIVO.Security.LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
                var bill = SaveBill("B-1", 1);
                // With this constructor, the first argument (3) becomes UpdateBy and the text is
                // stored as UpdateByName as given.
                AppRuntime.Principal = new CYVIVO.DataPortal.DataPortalPrincipal(3, 4, "李四[002]");
                bill.Kind = 2;
                RF.Save(bill);

                var saved = RF.Query<MappedBill>().Where(x => x.No == "B-1").FirstOrDefault();
                Assert.Equal("张三[001]", saved.CreateByName);
                Assert.Equal("李四[002]", saved.UpdateByName);
                Assert.Equal(1, saved.CreateBy);
                Assert.Equal(3, saved.UpdateBy);
            }
            finally { AppRuntime.Principal = old; }
        }

        [Fact]
        public void Config_EnablePhantomsKeepsDeletedRowsOnlyAsMarkedRows()
        {
            PrepareBills();
            Assert.True(EntityConfig.GetMeta(typeof(MappedNote)).IsPhantomEnabled);
            var note = new MappedNote { Text = "a" };
            RF.Save(note);
            RF.Delete(note);

            // The phantom row is hidden from queries, yet the raw SQL below still finds it marked
            // IS_PHANTOM = 1.
            Assert.Equal(0, RF.Query<MappedNote>().Count());
            using (var db = DbAccesserFactory.Create(MappedDataProvider.ConnectionStringName))
                Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM MAPPED_NOTE WHERE IS_PHANTOM = 1")));
        }

        [Fact]
        public void Indexes_UniqueGroupRejectsASecondRowWithTheSameValues()
        {
            PrepareBills();
            SaveBill("B-1", 1);
            // Same No, different Kind, so the unique pair allows it.
            SaveBill("B-1", 2);
            // This repeats the pair (B-1, 1) and is rejected. The row count stays at 2.
            Assert.ThrowsAny<Exception>(() => SaveBill("B-1", 1));
            Assert.Equal(2, RF.Query<MappedBill>().Count());
        }

        [Fact]
        public void Meta_CategoryAggregateRootAndDisplayProperty()
        {
            var detail = EntityConfig.GetMeta(typeof(MappedBillDetail));
            var bill = EntityConfig.GetMeta(typeof(MappedBill));

            Assert.Equal(EntityCategory.Child, detail.EntityCategory);
            Assert.Equal(EntityCategory.Root, bill.EntityCategory);
            // The child's aggregate root resolves to the bill's meta.
            Assert.Same(typeof(MappedBill), detail.AggtRoot.EntityType);
            Assert.Same(MappedBill.NoProperty, bill.DisplayProperty);
            // Without a DisplayMember, there is no display property.
            Assert.Null(detail.DisplayProperty);
        }

        [Fact]
        public void App_MetaCompiledHandlersRunWhenAllModulesAreInitialized()
        {
            var app = new TestApp();
            // Handlers are added through the interface so they go through the MetaCompiled
            // accessor.
            IApp asApp = app;
            var calls = 0;
            EventHandler handler = (s, e) => calls++;
            asApp.MetaCompiled += handler;
            // Complete raises only StartupCompleted, so the handler does not run yet.
            app.Complete();
            Assert.Equal(0, calls);
            app.InitializeAll();
            Assert.Equal(1, calls);
            asApp.MetaCompiled -= handler;
            // After removal through the same accessor, initializing again no longer calls the
            // handler.
            app.InitializeAll();
            Assert.Equal(1, calls);
        }

        [Fact]
        public void SplitContains_DelegatesDeclaringIEnumerableKeysAreBatched()
        {
            // 25 keys with batch size 10 give batches of 10, 10 and 5.
            var keys = Enumerable.Range(1, 25).Select(i => (double)i).ToList();
            var batches = new List<int>();

            // The delegate declares IEnumerable<double>, and the results of all batches are joined
            // into one list of 25.
            var typed = keys.SplitContains(delegate (IEnumerable<double> ids)
            {
                batches.Add(ids.Count());
                return ids.Select(i => i.ToString());
            }, 10);
            Assert.Equal(new[] { 10, 10, 5 }, batches);
            Assert.Equal(25, typed.Count);

            // 不写参数类型时两种形式都适用，取 List<TKey> 形式（不二义）
            List<string> implicitForm = keys.SplitContains(ids => ids.Take(1).Select(i => i.ToString()), 10);
            // Taking the first key of each batch gives 1, 11 and 21.
            Assert.Equal(new[] { "1", "11", "21" }, implicitForm);

            // Without a separator, Join uses a comma.
            var joined = keys.Take(3).Join();
            Assert.Equal("1,2,3", joined);
            Assert.Equal("1;2", new[] { "1", "2" }.Join(";"));
        }
    }
}
