/*
 * Declares the persisted entity that, for each process, silk model, color and compare type, holds
 * an internal gram weight, two rate percentages, a type and a referenced item. Each property is
 * registered once as a static descriptor and read or written by that descriptor through the
 * base-class accessors. SilkBackItemConfig maps the entity to its table and adds a rule rejecting
 * a second entity with the same four key values. That rule matches the lookup the importer
 * performs before creating an entity.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Tech.Processs;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// A root entity, queried through SilkBackItemCriteria and displayed by its silk model.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SilkBackItemCriteria))]
    [DisplayMember(nameof(SilkModel))]
    [Label("草丝回料比例维护")]
    public class SilkBackItem : DataEntity
    {

        #region Properties
        /// <summary>
        /// Weak reference by id to a Process. The id is stored as a nullable double, and
        /// ProcessProperty resolves the Process from it.
        /// </summary>
        [Label("工序")]
        public readonly static IRefIdProperty ProcessIdProperty = P<SilkBackItem>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Weak);
        public double? ProcessId
        {
            get { return (double?)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }

        public readonly static RefEntityProperty<Process> ProcessProperty = P<SilkBackItem>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Required, so saving an entity without a model fails validation; the importer also
        /// rejects empty cells before that point.
        /// </summary>
        [Required]
        [Label("草丝型号")]
        public readonly static Property<string> SilkModelProperty = P<SilkBackItem>.Register(e => e.SilkModel);
        public string SilkModel
        {
            get { return this.GetProperty(SilkModelProperty); }
            set { this.SetProperty(SilkModelProperty, value); }
        }


        [Required]
        [Label("颜色")]
        public readonly static Property<string> ColorProperty = P<SilkBackItem>.Register(e => e.Color);
        public string Color
        {
            get { return this.GetProperty(ColorProperty); }
            set { this.SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// Nullable, and one of the four values checked by the duplicate rule.
        /// </summary>
        [Label("比对符号")]
        public readonly static Property<CompareType?> CompareTypeProperty = P<SilkBackItem>.Register(e => e.CompareType);
        public CompareType? CompareType
        {
            get { return this.GetProperty(CompareTypeProperty); }
            set { this.SetProperty(CompareTypeProperty, value); }
        }

        /// <summary>
        /// Nullable decimals; the importer always sets this and the two rates from validated cell
        /// text.
        /// </summary>
        [Label("内控克重")]
        public readonly static Property<decimal?> SilkWeightProperty = P<SilkBackItem>.Register(e => e.SilkWeight);
        public decimal? SilkWeight
        {
            get { return this.GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }

        [Label("回料比例%（正常）")]
        public readonly static Property<decimal?> BackItemRateProperty = P<SilkBackItem>.Register(e => e.BackItemRate);
        public decimal? BackItemRate
        {
            get { return this.GetProperty(BackItemRateProperty); }
            set { this.SetProperty(BackItemRateProperty, value); }
        }

        [Label("回料比例%（美加澳）")]
        public readonly static Property<decimal?> BackItemRateAProperty = P<SilkBackItem>.Register(e => e.BackItemRateA);
        public decimal? BackItemRateA
        {
            get { return this.GetProperty(BackItemRateAProperty); }
            set { this.SetProperty(BackItemRateAProperty, value); }
        }

        /// <summary>
        /// The importer leaves this unchanged when the sheet's type cell is blank.
        /// </summary>
        [Label("回料类型")]
        public readonly static Property<BackItemType?> BackItemTypeProperty = P<SilkBackItem>.Register(e => e.BackItemType);
        public BackItemType? BackItemType
        {
            get { return this.GetProperty(BackItemTypeProperty); }
            set { this.SetProperty(BackItemTypeProperty, value); }
        }

        /// <summary>
        /// Weak reference by id to an Item, paired with ItemProperty in the same way as the process
        /// reference.
        /// </summary>
        [Label("回料料号")]
        public readonly static IRefIdProperty ItemIdProperty = P<SilkBackItem>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Weak);
        public double? ItemId
        {
            get { return (double?)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public readonly static RefEntityProperty<Item> ItemProperty = P<SilkBackItem>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Read-only view property taken from the referenced item's Name. It has no setter and
        /// follows whichever Item the ItemId points to.
        /// </summary>
        [Label("回料名称")]
        public readonly static Property<string> ItemNameProperty = P<SilkBackItem>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        #endregion
    }
    class SilkBackItemConfig : EntityConfig<SilkBackItem>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Rejects saving an entity whose process, silk model, color and compare type all equal
            // those of an existing one. The importer's find-or-create lookup uses the same four
            // values, so imports stay within this rule.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { SilkBackItem.ProcessIdProperty, SilkBackItem.SilkModelProperty, SilkBackItem.ColorProperty, SilkBackItem.CompareTypeProperty },
                MessageBuilder = e => "工序+草丝型号+颜色+比对符号不能重复添加".L10N()
            });
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // Maps every registered property onto columns of the SILK_BACK_ITEM table.
            Meta.MapTable("SILK_BACK_ITEM")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
