/*
 * Exercises the entity model without a database. The test entity types declare managed properties
 * with defaults, an id/entity reference pair, a child list, computed and view properties, metadata
 * ranges with change callbacks, and rules. The tests check change tracking, reference syncing,
 * parent links, validation, serialization, criteria predicates and reflection helpers. Each test
 * instance opens a DataHookScope with every data hook set to null and disposes it afterwards, so a
 * test that needs loading assigns only the hook it uses. Tests that change static state, such as
 * the rules-initialized event, undo the change in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// The labels on these members are what ToLabel and EnumToLabel return.
    /// </summary>
    public enum EntTestKind
    {
        [Label("普通")]
        Normal,
        [Label("加急")]
        Urgent,
    }

    [RootEntity, Label("测试客户")]
    public class EntTestCustomer : DataEntity
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EntTestCustomer>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    [RootEntity, Label("测试订单")]
    public class EntTestOrder : DataEntity
    {
        /// <summary>
        /// During validation MaxLength(5) becomes a StringLengthRangeRule and NotDuplicate becomes
        /// a NotDuplicateRule. Required is not turned into a save rule, as the validation test
        /// shows.
        /// </summary>
        [Label("单号"), Required, MaxLength(5), NotDuplicate]
        public static readonly Property<string> NoProperty = P<EntTestOrder>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("数量"), MinValue(0)]
        public static readonly Property<decimal> QtyProperty = P<EntTestOrder>.Register(e => e.Qty, new PropertyMetadata<decimal> { DefaultValue = 1m });
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        public static readonly Property<EntTestKind> KindProperty = P<EntTestOrder>.Register(e => e.Kind);
        public EntTestKind Kind
        {
            get { return GetProperty(KindProperty); }
            set { SetProperty(KindProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<EntTestOrder>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<EntTestCustomer> CustomerProperty = P<EntTestOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public EntTestCustomer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// A view property that reads Customer.Name through the reference, so it is null whenever
        /// the reference is empty.
        /// </summary>
        public static readonly Property<string> CustomerNameProperty = P<EntTestOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// A computed property declared as dependent on QtyProperty. With Qty at 5 it reads 10.
        /// </summary>
        public static readonly Property<decimal> DoubleQtyProperty = P<EntTestOrder>.RegisterReadOnly(e => e.DoubleQty, e => e.Qty * 2, QtyProperty);
        public decimal DoubleQty
        {
            get { return GetProperty(DoubleQtyProperty); }
        }

        /// <summary>
        /// The child list is created lazily, and lines added to it get this order as their parent.
        /// </summary>
        public static readonly ListProperty<EntityList<EntTestOrderLine>> LinesProperty = P<EntTestOrder>.RegisterList(e => e.Lines);
        public EntityList<EntTestOrderLine> Lines
        {
            get { return GetLazyList(LinesProperty); }
        }

        /// <summary>
        /// Filled with each changed property's name by the override below, so tests can check that
        /// a change was announced.
        /// </summary>
        public List<string> Changes = new List<string>();

        /// <summary>
        /// Calls the base first so the framework's own change handling runs before the name is
        /// recorded.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Changes.Add(e.Property.Name);
        }
    }

    [ChildEntity, Label("测试订单行")]
    public class EntTestOrderLine : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent marks this id as the link to the owning order, which lets a line
        /// added to Lines read the order's id.
        /// </summary>
        public static readonly IRefIdProperty OrderIdProperty = P<EntTestOrderLine>.RegisterRefId<double>(e => e.OrderId, ReferenceType.Parent);
        public double OrderId
        {
            get { return (double)GetRefId(OrderIdProperty); }
            set { SetRefId(OrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<EntTestOrder> OrderProperty = P<EntTestOrderLine>.RegisterRef(e => e.Order, OrderIdProperty);
        public EntTestOrder Order
        {
            get { return GetRefEntity(OrderProperty); }
            set { SetRefEntity(OrderProperty, value); }
        }

        [Label("物料")]
        public static readonly Property<string> ItemProperty = P<EntTestOrderLine>.Register(e => e.Item);
        public string Item
        {
            get { return GetProperty(ItemProperty); }
            set { SetProperty(ItemProperty, value); }
        }
    }

    /// <summary>带自己 Label 的派生实体（基类也有 Label）</summary>
    [Label("测试加急订单")]
    public class EntTestUrgentOrder : EntTestOrder
    {
    }

    /// <summary>评分实体：元数据中给出取值范围与变更回调</summary>
    public class EntTestRated : DataEntity
    {
        public static int CallbackCount;

        [Label("评分")]
        public static readonly Property<int> RatingProperty = P<EntTestRated>.Register(e => e.Rating, new PropertyMetadata<int>
        {
            MinValue = 0,
            MaxValue = 5,
            PropertyChangedCallBack = (o, e) => (o as EntTestRated).OnRatingChanged(e),
        });
        public int Rating
        {
            get { return GetProperty(RatingProperty); }
            set { SetProperty(RatingProperty, value); }
        }

        /// <summary>
        /// -1 shows that the callback has not run yet. The first change away from the default sets
        /// it to 0.
        /// </summary>
        public int LastOldRating = -1;

        /// <summary>
        /// The callback stores the old owner id. On the first assignment the old value it records
        /// is null, not 0.
        /// </summary>
        public static readonly IRefIdProperty OwnerIdProperty = P<EntTestRated>.RegisterRefId(e => e.OwnerId, new RegisterRefIdArgs<double>
        {
            PropertyChangedCallBack = (o, e) => (o as EntTestRated).LastOldOwner = e.OldValue,
        });
        public double OwnerId
        {
            get { return GetRefId<double>(OwnerIdProperty); }
            set { SetRefId(OwnerIdProperty, value); }
        }

        /// <summary>
        /// A non-null starting value, so the null recorded by the first callback can be told apart
        /// from "not yet called".
        /// </summary>
        public object LastOldOwner = "none";

        private void OnRatingChanged(ManagedPropertyChangedEventArgs e)
        {
            LastOldRating = (int)e.OldValue;
        }
    }

    /// <summary>评分为 4 时违反；违反记在 Rating 属性上</summary>
    public class EntTestRatedRule : EntityRule<EntTestRated>
    {
        /// <summary>
        /// Setting Property ties this rule's broken results to RatingProperty.
        /// </summary>
        public EntTestRatedRule()
        {
            Property = EntTestRated.RatingProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Leaving BrokenDescription unset means the rule passes.
            if (((EntTestRated)entity).Rating == 4) e.BrokenDescription = "评分不能为4";
        }
    }

    /// <summary>加急订单的数量不能超过 100（用于验证 EntityRule 自动运行）</summary>
    public class EntTestUrgentQtyRule : EntityRule<EntTestOrder>
    {
        /// <summary>
        /// Breaks only when both conditions hold. Urgent with Qty 500 breaks it, while Normal with
        /// Qty 500 does not.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var order = (EntTestOrder)entity;
            if (order.Kind == EntTestKind.Urgent && order.Qty > 100) e.BrokenDescription = "加急订单数量不能超过100";
        }
    }

    /// <summary>只用于验证规则生成事件的实体</summary>
    public class EntTestNoted : DataEntity
    {
        public static readonly Property<string> NoteProperty = P<EntTestNoted>.Register(e => e.Note);
        public string Note
        {
            get { return this.GetProperty(NoteProperty); }
            set { this.SetProperty(NoteProperty, value); }
        }
    }

    /// <summary>
    /// 实体模型的测试：不接数据库。每个测试在自己的 DataHookScope 中运行，数据层的接入点只在本测试的异步流程中被替换。
    /// </summary>
    public class EntityTests : IDisposable
    {
        /// <summary>
        /// With every hook null, nothing is loaded, generated or checked for duplicates unless a
        /// test assigns that hook itself.
        /// </summary>
        private readonly DataHookScope _hooks = new DataHookScope
        {
            LoadById = null, LoadChildren = null, GenerateId = null, GetRepository = null,
            ExistsDuplicate = null, CountReferences = null, DeclareRules = null,
        };

        /// <summary>
        /// xUnit disposes the test class after each test, which ends the scope so the hooks revert.
        /// </summary>
        public void Dispose() { _hooks.Dispose(); }

        [Fact]
        public void PropertyHoldsDefaultThenValueAndTellsOfChange()
        {
            var order = new EntTestOrder();
            Assert.Equal(1m, order.Qty);
            order.Qty = 5;
            Assert.Equal(5m, order.Qty);
            // Changes is filled by OnPropertyChanged, so this proves the setter raised a change.
            Assert.Contains("Qty", order.Changes);
            Assert.Equal(10m, order.DoubleQty);
        }

        [Fact]
        public void LoadedEntityBecomesModifiedWhenAPropertyChanges()
        {
            var order = new EntTestOrder();
            order.Id = 7;
            // MarkSaved gives the status Unchanged, the baseline against which modification is
            // detected.
            order.MarkSaved();
            Assert.Equal(PersistenceStatus.Unchanged, order.PersistenceStatus);
            order.No = "A1";
            Assert.Equal(PersistenceStatus.Modified, order.PersistenceStatus);
        }

        [Fact]
        public void ReferenceKeepsIdAndEntityTogether()
        {
            var customer = new EntTestCustomer { Name = "ACME" };
            customer.Id = 42;
            var order = new EntTestOrder { Customer = customer };
            Assert.Equal(42d, order.CustomerId);
            Assert.Equal("ACME", order.CustomerName);

            order.CustomerId = 43;
            Assert.Null(order.Customer); // 与新 Id 不符的实体被清除，且没有数据层可加载
            // CustomerName follows the reference, so it turns null together with Customer.
            Assert.Null(order.CustomerName);
        }

        [Fact]
        public void ReferenceLoadsByIdThroughTheDataHook()
        {
            // The hook answers only for customers and builds one named "C" plus the id, so id 9
            // gives C9.
            _hooks.LoadById = (type, id) => type == typeof(EntTestCustomer) ? new EntTestCustomer { Id = (double)id, Name = "C" + id } : null;
            var order = new EntTestOrder { CustomerId = 9 };
            Assert.Equal("C9", order.Customer.Name);
            Assert.Equal("C9", order.CustomerName);
        }

        [Fact]
        public void ListHoldsChildrenAndKnowsItsParent()
        {
            var order = new EntTestOrder();
            order.Id = 1;
            var line = new EntTestOrderLine { Item = "X" };
            // Adding the line to the list sets its parent, its Order reference and its OrderId
            // from the order.
            order.Lines.Add(line);
            Assert.Same(order, order.Lines.Parent);
            Assert.Same(order, line.ParentEntity);
            Assert.Same(order, line.Order);
            Assert.Equal(order.Id, line.OrderId);

            // The line is marked saved first, so removing it marks it Deleted and keeps it in
            // DeletedList.
            line.MarkSaved();
            order.Lines.Remove(line);
            Assert.Equal(PersistenceStatus.Deleted, line.PersistenceStatus);
            Assert.Contains(line, order.Lines.DeletedList);
        }

        [Fact]
        public void ChildOfANewParentReadsTheParentIdOnceTheParentHasOne()
        {
            var order = new EntTestOrder();
            var line = new EntTestOrderLine();
            order.Lines.Add(line);
            // Before the parent has an id the line reads 0. After order.Id is set to 5 the line
            // reads 5 without being touched, so its id follows the parent's id.
            Assert.Equal(0d, line.OrderId);
            order.Id = 5;
            Assert.Equal(5d, line.OrderId);
        }

        [Fact]
        public void DeclaredRulesRunOnValidateAndNameWhatIsBroken()
        {
            // "TOO-LONG" has 8 characters, more than MaxLength(5), and -1 is below MinValue(0), so
            // both properties report broken rules.
            var order = new EntTestOrder { No = "TOO-LONG", Qty = -1 };
            var broken = order.Validate();
            Assert.Contains(broken, b => b.Property == EntTestOrder.NoProperty && b.Rule is StringLengthRangeRule);
            Assert.Contains(broken, b => b.Property == EntTestOrder.QtyProperty);

            var empty = new EntTestOrder { Kind = EntTestKind.Urgent, Qty = 500 };
            broken = empty.Validate();
            // [Required] 不成为保存规则（要校验的实体显式声明 RequiredRule）
            Assert.DoesNotContain(broken, b => b.Property == EntTestOrder.NoProperty);
            // EntTestUrgentQtyRule runs without the test registering it: Urgent with Qty 500
            // breaks it.
            Assert.Contains(broken, b => b.Description == "加急订单数量不能超过100");
            // ValidateAndThrow carries the same broken set, so its count matches the count from
            // Validate.
            var ex = Assert.Throws<ValidationException>(() => empty.ValidateAndThrow());
            Assert.Equal(broken.Count, ex.BrokenRules.Count);
        }

        [Fact]
        public void NotDuplicateFindsTheSameValueAmongSiblings()
        {
            var customer = new EntTestCustomer();
            // Both orders in one list share No "A1", so the first order finds its sibling as a
            // duplicate.
            var list = new EntityList<EntTestOrder> { new EntTestOrder { No = "A1" }, new EntTestOrder { No = "A1" } };
            var broken = list[0].Validate();
            Assert.Contains(broken, b => b.Rule is NotDuplicateRule);
        }

        [Fact]
        public void EntityRoundTripsThroughSerializationWithoutLazyLoading()
        {
            {
                var loads = 0;
                // The hook counts calls so the test can prove that the round trip never triggered
                // a lazy reference load.
                _hooks.LoadById = (type, id) => { loads++; return null; };
                var order = new EntTestOrder { No = "S1", Qty = 3, CustomerId = 77 };
                order.Id = 12;
                order.Lines.Add(new EntTestOrderLine { Item = "L1" });
                // The order is saved and then changed, so the copy must keep the status Modified
                // along with the new Qty of 4.
                order.MarkSaved();
                order.Qty = 4;

                var copy = (EntTestOrder)CYVIVO.Serialization.SerializationExtension.Deserialize(CYVIVO.Serialization.SerializationExtension.Serialize(order));

                Assert.Equal(0, loads);
                Assert.Equal(12d, copy.Id);
                Assert.Equal(77d, copy.CustomerId);
                Assert.Equal(4m, copy.Qty);
                Assert.Equal(PersistenceStatus.Modified, copy.PersistenceStatus);
                Assert.Equal("L1", Assert.Single(copy.Lines).Item);
                // The copied line's parent is the copied order, so parent links are rebuilt in the
                // copy.
                Assert.Same(copy, copy.Lines[0].ParentEntity);
            }
        }

        [Fact]
        public void EnumLabelComesFromTheLabelAttribute()
        {
            Assert.Equal("加急", EntTestKind.Urgent.ToLabel());
            // State is a framework enum, and its label comes from the same kind of attribute.
            Assert.Equal("禁用", State.Disabled.ToLabel());
        }

        [Fact]
        public void CriteriaQueryBecomesAPredicateOnTheEntity()
        {
            var query = new CriteriaQuery(typeof(EntTestOrder));
            query["No"] = "A";                                   // 字符串：包含
            query["Qty"] = "5";                                  // 按属性类型转换后相等
            query["Kind"] = new[] { EntTestKind.Urgent };        // 集合：In
            query["NoSuchProperty"] = 1;                         // 实体上没有的属性略过
            query["Kind"] = null;                                // 设为 null 即去掉条件
            query["Kind"] = new List<EntTestKind> { EntTestKind.Urgent };
            Assert.Equal(4, query.Criteria.Count);

            // Each later order breaks exactly one criterion in turn: "B1" lacks "A", then Qty is
            // 6, then Kind is Normal. "BA1" passes because it contains "A".
            var predicate = query.Criteria.ToExpression<EntTestOrder>().Compile();
            Assert.True(predicate(new EntTestOrder { No = "BA1", Qty = 5, Kind = EntTestKind.Urgent }));
            Assert.False(predicate(new EntTestOrder { No = "B1", Qty = 5, Kind = EntTestKind.Urgent }));
            Assert.False(predicate(new EntTestOrder { No = "A1", Qty = 6, Kind = EntTestKind.Urgent }));
            Assert.False(predicate(new EntTestOrder { No = "A1", Qty = 5, Kind = EntTestKind.Normal }));

            // After every key is cleared, ToExpression returns null.
            query["No"] = null; query["Qty"] = null; query["Kind"] = null; query["NoSuchProperty"] = null;
            Assert.Null(query.Criteria.ToExpression<EntTestOrder>());
        }

        [Fact]
        public void CriteriaDateRangeKeepsTheWholeLastDay()
        {
            var query = new CriteriaQuery(typeof(EntTestOrder));
            // The range ends on 31 January, yet 23:00 that day passes and midnight on 1 February
            // fails, so the upper bound covers the whole end day.
            query["CreateDate"] = new DateRange(new DateTime(2026, 1, 1), new DateTime(2026, 1, 31));
            var predicate = query.Criteria.ToExpression<EntTestOrder>().Compile();
            Assert.True(predicate(new EntTestOrder { CreateDate = new DateTime(2026, 1, 31, 23, 0, 0) }));
            Assert.False(predicate(new EntTestOrder { CreateDate = new DateTime(2026, 2, 1) }));
            Assert.False(predicate(new EntTestOrder { CreateDate = new DateTime(2025, 12, 31) }));
        }

        [Fact]
        public void IdIsFoundWithoutAmbiguityAndLabelsOfBaseAndDerivedDoNotClash()
        {
            // Id resolves to a single double property. With true passed, lower-case "id" is found
            // as well.
            var id = EntityReflection.FindProperty(typeof(EntTestOrder), "Id");
            Assert.Equal(typeof(double), id.PropertyType);
            Assert.Equal(typeof(double), EntityReflection.FindProperty(typeof(EntTestOrder), "id", true).PropertyType);
            Assert.Null(EntityReflection.FindProperty(typeof(EntTestOrder), "Nothing"));

            // The derived type's own label is returned, while the base type keeps its own label.
            var label = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<LabelAttribute>(typeof(EntTestUrgentOrder), true);
            Assert.Equal("测试加急订单", label.Label);
            Assert.Equal("测试订单", EntityReflection.GetLabelAttribute(typeof(EntTestOrder)).Label);
        }

        [Fact]
        public void TotalCountIsAnIntAndALongCountIsCapped()
        {
            var list = new EntityList<EntTestOrder>();
            // 5,000,000,000 is above int.MaxValue (2,147,483,647), so TotalCount is capped at
            // int.MaxValue.
            list.SetTotalCount(5_000_000_000L);
            int total = list.TotalCount;
            Assert.Equal(int.MaxValue, total);
        }

        [Fact]
        public void PropertyContainerListsWritablePropertiesAndTheirLabels()
        {
            var order = new EntTestOrder();
            // DoubleQty is computed, so it appears among all properties but not among the writable
            // ones.
            var writable = order.PropertyContainer.GetNonReadOnlyProperties();
            Assert.Contains(EntTestOrder.NoProperty, writable);
            Assert.DoesNotContain(EntTestOrder.DoubleQtyProperty, writable);
            Assert.Contains(EntTestOrder.DoubleQtyProperty, order.PropertyContainer.GetProperties());
            Assert.Equal("单号", EntTestOrder.NoProperty.Display());
            // Kind has no Label, so Display falls back to the property name.
            Assert.Equal("Kind", EntTestOrder.KindProperty.Display());
        }

        [Fact]
        public void EnumToLabelAndSetTreePIdWorkAsExtensionAndMethod()
        {
            Assert.Equal("加急", EntTestKind.Urgent.EnumToLabel());
            EntTestKind? none = null;
            // A null nullable enum gives an empty string.
            Assert.Equal(string.Empty, none.EnumToLabel());

            var order = new EntTestOrder();
            order.SetTreePId(3d);
            Assert.Equal(3d, order.TreePId);
        }

        [Fact]
        public void MetadataCallbackRangeAndEntityRulePropertyAreUsed()
        {
            var rated = new EntTestRated();
            rated.Rating = 2;
            // On the first change the old value is the default, 0.
            Assert.Equal(0, rated.LastOldRating);
            rated.Rating = 4;
            Assert.Equal(2, rated.LastOldRating);
            rated.OwnerId = 7;
            // The first owner change reports null as the old value, unlike the rating's 0.
            Assert.Null(rated.LastOldOwner);
            rated.OwnerId = 8;
            Assert.Equal(7d, rated.LastOldOwner);

            // The rating is 4 at this point, so the custom rule breaks and reports RatingProperty.
            var broken = rated.Validate();
            Assert.Contains(broken, b => b.Description == "评分不能为4" && b.Property == EntTestRated.RatingProperty);

            rated.Rating = 9;
            Assert.Contains(rated.Validate(), b => b.Property == EntTestRated.RatingProperty && b.Rule is NumberRangeRule);

            Assert.Same(EntTestRated.RatingProperty, P<EntTestRated>.GetProperty(e => e.Rating));
            // The cast to Entity resolves to the shared Entity.IdProperty.
            Assert.Same(Entity.IdProperty, P<EntTestRated>.GetProperty(e => ((Entity)e).Id));
        }

        [Fact]
        public void GetAllChildDataLoadsTheChildListsThroughTheDataHook()
        {
            var loads = 0;
            // The hook counts calls and returns one line named from the owner's id, so owner 8
            // gives L8.
            _hooks.LoadChildren = (owner, property) =>
            {
                loads++;
                return new EntityList<EntTestOrderLine> { new EntTestOrderLine { Item = "L" + owner.Id } };
            };
            var order = new EntTestOrder();
            order.Id = 8;
            order.MarkSaved();
            // A saved order's list stays unloaded until it is asked for.
            Assert.False(order.IsListLoaded(EntTestOrder.LinesProperty));
            order.GetAllChildData(false);
            Assert.True(order.IsListLoaded(EntTestOrder.LinesProperty));
            Assert.Equal("L8", Assert.Single(order.Lines).Item);

            var other = new EntTestOrder();
            other.Id = 9;
            other.MarkSaved();
            other.GetAllChildData(o => o.Lines, false);
            Assert.True(other.IsListLoaded(EntTestOrder.LinesProperty));

            var third = new EntTestOrder();
            third.Id = 10;
            third.MarkSaved();
            third.GetAllChildData<EntTestOrder, EntTestOrderLine>(false);
            Assert.True(third.IsListLoaded(EntTestOrder.LinesProperty));
            // Three overloads are used: all lists, a selected list, and lists of a given child
            // type. Each loads once, which gives three hook calls.
            Assert.Equal(3, loads);
        }

        [Fact]
        public void GenericRefIdAccessorsConvertAndClear()
        {
            var order = new EntTestOrder();
            // With no customer, the nullable getter gives null while the plain getter gives 0.
            Assert.Null(order.GetRefNullableId<double>(EntTestOrder.CustomerIdProperty));
            Assert.Equal(0d, order.GetRefId<double>(EntTestOrder.CustomerIdProperty));
            order.SetRefNullableId<double>(EntTestOrder.CustomerIdProperty, 12d);
            Assert.Equal(12d, order.GetRefNullableId<double>(EntTestOrder.CustomerIdProperty));
            // GetRefId<string> converts the stored 12 to the text "12".
            Assert.Equal("12", order.GetRefId<string>(EntTestOrder.CustomerIdProperty));
            order.SetRefNullableId<double>(EntTestOrder.CustomerIdProperty, null);
            Assert.Null(order.GetRefNullableId<double>(EntTestOrder.CustomerIdProperty));
        }

        [Fact]
        public void RulesInitializedHandlerAddsRulesAndRuleVersionRebuildsThem()
        {
            // Read by the handler when rules are built. An empty value means no rule is added.
            var required = "";
            EventHandler<ValidationRulesInitializedEventArgs> handler = (s, d) =>
            {
                if (d.EntityType != typeof(EntTestNoted)) return;
                // The value is copied so the rule keeps what was seen when the rules were built,
                // not later edits.
                var needed = required;
                if (needed.Length == 0) return;
                // Adds a handler rule on Note, with priority 100, that requires Note to equal the
                // captured value.
                d.Declarer.Add(EntTestNoted.NoteProperty, new HandlerRule((t, e) =>
                {
                    if (((EntTestNoted)t).Note != needed) e.BrokenDescription = "备注必须为" + needed;
                }), new RuleMeta { Priority = 100 });
            };
            ValidationRulesManager.Initialized += handler;
            try
            {
                var noted = new EntTestNoted { Note = "x" };
                // Bumping the rule version makes the rules rebuild while required is still empty,
                // so no rule is added.
                ValidationHelper.UpdateRuleVersion(typeof(EntTestNoted));
                Assert.Empty(noted.Validate());

                required = "ok"; // 规则缓存未更新前仍用旧规则
                Assert.Empty(noted.Validate());
                ValidationHelper.UpdateRuleVersion(typeof(EntTestNoted));
                Assert.Equal("备注必须为ok", Assert.Single(noted.Validate()).Description);
                // This test updated the version twice, so it is at least 2.
                Assert.True(ValidationHelper.GetRuleVersion(typeof(EntTestNoted)) >= 2);
            }
            finally
            {
                ValidationRulesManager.Initialized -= handler;
                // After unhooking, one more update rebuilds the rules without the handler, so
                // later tests do not inherit it.
                ValidationHelper.UpdateRuleVersion(typeof(EntTestNoted));
            }
        }

        [Fact]
        public void ManagedPropertyListGivesOnlyWritableProperties()
        {
            // ManagedPropertyList works from the type alone, with no instance. Both the computed
            // property and the view property count as read-only.
            var names = new ManagedPropertyList(typeof(EntTestOrder)).GetNonReadOnlyProperties().Select(p => p.Name).ToList();
            Assert.Contains("Qty", names);
            Assert.DoesNotContain("DoubleQty", names);
            Assert.DoesNotContain("CustomerName", names);
        }
    }
}
