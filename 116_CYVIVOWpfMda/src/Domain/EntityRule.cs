/*
 * View model that wraps an EntityRule for the details view and translates between the rule's JSON
 * Script and typed editor fields. For MaxLength and MinLength, Script is a one-key JSON object
 * mapping the rule type to an integer, which is read into LengthValue. For Regular, MaxValue and
 * MinValue, the value is read into the string Value. Changing either field calls AcceptChanges,
 * which rewrites Script. Read-only visibility flags derived from RuleType make the view config
 * show only the matching editor. Any property change on the wrapped rule marks the view model
 * modified, and the config attaches RuleSaveCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ManagedProperty;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Editors;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.Mda.Domain
{
    [Serializable]
    [RootEntity]
    public class EntityRuleViewModel : ViewModel
    {
        [Label("实体验证规则")]
        public static readonly IRefIdProperty EntityRuleIdProperty
            = P<EntityRuleViewModel>.RegisterRefId<double>(e => e.EntityRuleId);

        public static readonly RefEntityProperty<EntityRule> EntityRuleProperty
            = P<EntityRuleViewModel>.RegisterRef(e => e.EntityRule, EntityRuleIdProperty);

        public static readonly Property<int> LengthValueProperty =
          P<EntityRuleViewModel>.Register(e => e.LengthValue, (o, e) => (o as EntityRuleViewModel).OnValuePropertyChanged(e));

        public static readonly Property<string> ValueProperty =
          P<EntityRuleViewModel>.Register(e => e.Value, (o, e) => (o as EntityRuleViewModel).OnValuePropertyChanged(e));

        public static readonly Property<bool> IsScriptVisibleProperty =
         P<EntityRuleViewModel>.RegisterReadOnly(e => e.IsScriptVisible,
            e => e.GetIsScriptVisible(), EntityRuleProperty, EntityRule.RuleTypeProperty
              );

        public static readonly Property<bool> IsLengthValueVisibleProperty =
    P<EntityRuleViewModel>.RegisterReadOnly(e => e.IsLengthValueVisible,
               e => e.GetIsLengthValueVisible(), EntityRuleProperty
         );

        public static readonly Property<bool> IsValueVisibleProperty =
P<EntityRuleViewModel>.RegisterReadOnly(e => e.IsValueVisible,
              e => e.GetIsValueVisible(), EntityRuleProperty
        );

        public EntityRuleViewModel(EntityRule rule, bool isCreating)
        {
            IsCreating = isCreating;
            EntityRule = rule;
            // From here on, every property change on the rule raises EntityRule_PropertyChanged on
            // this wrapper.
            EntityRule.PropertyChanged += EntityRule_PropertyChanged;
            if (EntityRule.RuleType =="MaxLength"||EntityRule.RuleType=="MinLength")
            {
                // Example: a Script of {"MaxLength":20} gives LengthValue 20. Setting it fires the
                // change callback, so Script is rewritten from LengthValue. If parsing or
                // conversion throws, the field gets 0.
                LengthValue = GetValue<int>(this.EntityRule.Script, this.EntityRule.RuleType);
            }
            if (EntityRule.RuleType == "Regular" || EntityRule.RuleType == "MaxValue" || EntityRule.RuleType == "MinValue")
            {
                Value = GetValue<string>(this.EntityRule.Script, this.EntityRule.RuleType);
            }
        }
        private T GetValue<T>(string script, string key)
        {
            try
            {
                // The JSON is read as a HybridDictionary and looked up by the rule type name, so
                // the key must equal RuleType exactly.
                T data = JsonConvert.DeserializeObject<HybridDictionary>(script)[key].ConvertTo<T>();
                return data;
            }
            catch
            {
                // Every exception falls back to default(T): 0 for int and null for string. A null
                // Script makes DeserializeObject throw and ends up here.
                return default(T);
            }
        }

        /// <summary>
        /// Set only by the constructor. The details config makes RuleType editable only while this
        /// is true.
        /// </summary>
        public bool IsCreating { get; set; }
        public void AcceptChanges()
        {
            // Only these five rule types have Script rebuilt. Example: RuleType MinLength with
            // LengthValue 3 produces {"MinLength":3}. For Required, NotDuplicate and Script, the
            // Script text is left as edited directly.
            if (EntityRule.RuleType == "MaxLength" || EntityRule.RuleType == "MinLength")
            {
                EntityRule.Script= JsonConvert.SerializeObject(new HybridDictionary { { EntityRule.RuleType, LengthValue } });
            }
            if (EntityRule.RuleType == "Regular" || EntityRule.RuleType == "MaxValue" || EntityRule.RuleType == "MinValue")
            {
                EntityRule.Script = JsonConvert.SerializeObject(new HybridDictionary { { EntityRule.RuleType, Value } });
            }
        }
        private void EntityRule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A RuleType change raises all three flags so the visible editor swaps immediately.
            if (e.PropertyName == "RuleType")
            {
                NotifyPropertyChanged(IsScriptVisibleProperty, ManagedPropertyChangedSource.FromInternal);
                NotifyPropertyChanged(IsLengthValueVisibleProperty, ManagedPropertyChangedSource.FromInternal);
                NotifyPropertyChanged(IsValueVisibleProperty, ManagedPropertyChangedSource.FromInternal);
            }
            // Runs for every property change on the rule, marking the wrapper modified only if it
            // is currently unchanged.
            this.MarkModifiedIfUnchanged();
        }

        #region Properties

        public double? EntityRuleId
        {
            get { return GetRefNullableId(EntityRuleIdProperty) as double?; }
            set { SetRefNullableId(EntityRuleIdProperty, value); }
        }

        public EntityRule EntityRule
        {
            get { return GetRefEntity(EntityRuleProperty); }
            set { SetRefEntity(EntityRuleProperty, value); }
        }
        public int LengthValue
        {
            get
            {
                return GetProperty(LengthValueProperty);
            }
            set
            {
                SetProperty(LengthValueProperty, value);
            }
        }

        public string Value
        {
            get
            {
                return GetProperty(ValueProperty);
            }
            set
            {
                SetProperty(ValueProperty, value);
            }
        }

        public bool IsScriptVisible
        {
            get { return GetProperty(IsScriptVisibleProperty); }
        }
        private bool GetIsScriptVisible()
        {
            // Null-conditional access means every visibility flag is false when no rule is
            // attached.
            return EntityRule?.RuleType == "Script";
        }

        public bool IsLengthValueVisible
        {
            get { return GetProperty(IsLengthValueVisibleProperty); }
        }
        private bool GetIsLengthValueVisible()
        {
            return this.EntityRule?.RuleType == "MaxLength"||this.EntityRule?.RuleType=="MinLength";
        }

        public bool IsValueVisible
        {
            get { return GetProperty(IsValueVisibleProperty); }
        }
        private bool GetIsValueVisible()
        {
            return this.EntityRule?.RuleType == "Regular"||this.EntityRule?.RuleType=="MaxValue"||this.EntityRule?.RuleType=="MinValue";
        }

        /// <summary>
        /// This fixed list feeds the RuleType drop-down and the Delete and Edit CanExecute checks.
        /// The iterator yields a fresh sequence on each enumeration.
        /// </summary>
        public static IEnumerable<string> RuleTypes
        {
            get
            {
                yield return "Required";
                yield return "NotDuplicate";
                yield return "Regular";
                yield return "MaxLength";
                yield return "MinLength";
                yield return "MaxValue";
                yield return "MinValue";
                yield return "Script";
            }
        }
        #endregion

        #region ManagedProperty

        protected virtual void OnValuePropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // Both typed fields route here, so editing either one rewrites Script straight away
            // rather than at save time.
            AcceptChanges();
        }
        #endregion
    }
    #region ViewConfig
    class EntityRuleViewModelViewConfig : WPFViewConfig<EntityRuleViewModel>
    {
        protected override void ConfigView()
        {
            View.DomainName("实体验证规则");
            // Attaches RuleSaveCommand to this view model's views.
            View.UseCommands(typeof(Command.RuleSaveCommand));
        }
        protected override void ConfigDetailsView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.EntityRule.Name).HasLabel("名称").Show(ShowInWhere.Both).Readonly(false);
                View.Property(p => p.EntityRule.Description).HasLabel("描述").Show(ShowInWhere.Both).Readonly(false);
                // The property drop-down lists the property metadata of the rule's entity
                // metadata. If the wrapper, rule or metadata is null, the data source is null.
                View.Property(p => p.EntityRule.Property).HasLabel("属性").Show(ShowInWhere.Both).Readonly(false)
                    .UseEditor("Platform_EntitySelection_DropDown")
                .UseSelectionViewMeta(new SelectionViewMeta
                {
                    SelectionEntityType = typeof(EntityPropertyMetadata),
                    SelectedValuePath = EntityPropertyMetadata.PropertyProperty,
                    DataSourceProvider = (e, p, c) => (e as EntityRuleViewModel)?.EntityRule?.EntityMetadata?.EntityPropertyMetadataList
                });
                // The predicate keeps RuleType read-only unless IsCreating is set, so an existing
                // rule's type stays fixed and its Script key keeps matching.
                View.Property(p => p.EntityRule.RuleType)
              .HasLabel("规则类型").Show(ShowInWhere.Both).Readonly(false)
              .UseDropDownEditor(() => EntityRuleViewModel.RuleTypes)
              .Readonly(p => !p.IsCreating);

                // LengthValue and Value share the label "值" and are toggled by their flags. The
                // two rule-type sets are disjoint, so at most one of them is visible.
                View.Property(p => p.LengthValue)
                   .HasLabel("值").Show(ShowInWhere.Both)
                   .Visibility(EntityRuleViewModel.IsLengthValueVisibleProperty);

                View.Property(p => p.Value)
                   .HasLabel("值").Show(ShowInWhere.Both)
                   .Visibility(EntityRuleViewModel.IsValueVisibleProperty);

                // The raw script editor appears only for the Script rule type. For the other
                // types, Script is maintained through the typed fields.
                View.Property(p => p.EntityRule.Script)
                   .HasLabel("脚本").Show(ShowInWhere.Both).Readonly(false)
                   .Visibility(EntityRuleViewModel.IsScriptVisibleProperty);

                View.Property(p => p.EntityRule.State)
                .HasLabel("状态").Show(ShowInWhere.Both)
                .UseEditor("Platform_Enum").Readonly(false);
            }
        }
    }
    #endregion

}
