/*
 * Defines one field-mapping row of a sync configuration as a child data entity, plus the config
 * class that maps it to a database table. Each row pairs a source field name and type with a
 * target field name and type. A row can also carry a mapping rule, a transform function, a
 * required flag, a primary-key flag and a sort position. Rows belong to a parent
 * SmomFeishuSyncConfig through the ConfigId reference, and the parent reaches them through its
 * SmomFeishuFieldMappingList. Values live in framework-registered properties rather than backing
 * fields, so every getter and setter goes through its static registration.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.FeiShu.Trancefer.Category;
using System;


namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    #region Model Entity & Model Config
    /// <summary>
    /// SMOM回传飞书字段映射明细表
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label(@"SMOM回传飞书字段映射明细表")]
    public partial class SmomFeishuFieldMapping : DataEntity
    {
        #region Factory Methods
        #endregion
        #region Properties
        #region ConfigId

        /// <summary>
        /// Registers the parent link: ConfigId holds the key of the owning SmomFeishuSyncConfig as
        /// a double, and ReferenceType.Parent marks this row as belonging to that config.
        /// GetSmomFeishuFieldMappingList filters on this value to collect all rows of one
        /// configuration.
        /// </summary>
        [Label(@"属性名")]
        public static readonly IRefIdProperty ConfigIdProperty = P<SmomFeishuFieldMapping>.RegisterRefId<double>(
            e => e.ConfigId, ReferenceType.Parent);

        public Double ConfigId
        {
            // The stored reference id comes back untyped and is cast to double, matching the
            // double key type given at registration, so changing one without the other breaks this
            // cast.
            get { return (double)GetRefId(ConfigIdProperty); }
            set { SetRefId(ConfigIdProperty, value); }
        }
        /// <summary>
        /// Navigation property built on ConfigIdProperty, so the parent entity it reads or sets is
        /// the one whose key ConfigId holds.
        /// </summary>
        public static readonly RefEntityProperty<SmomFeishuSyncConfig> ConfigProperty =
            P<SmomFeishuFieldMapping>.RegisterRef<SmomFeishuSyncConfig>(
                e => e.Config, ConfigIdProperty);
        public SmomFeishuSyncConfig Config
        {
            get { return GetRefEntity(ConfigProperty); }
            set { SetRefEntity(ConfigProperty, value); }
        }
        #endregion

        #region SourceField

        [Label(@"SMOM系统字段名")]
        public static readonly Property<string> SourceFieldProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.SourceField);

        public string SourceField
        {
            get { return GetProperty(SourceFieldProperty); }
            set { this.SetProperty(SourceFieldProperty, value); }
        }
        #endregion

        #region SourceFieldType

        [Label(@"源字段类型")]
        public static readonly Property<string> SourceFieldTypeProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.SourceFieldType);

        public string SourceFieldType
        {
            get { return GetProperty(SourceFieldTypeProperty); }
            set { this.SetProperty(SourceFieldTypeProperty, value); }
        }
        #endregion

        #region TargetField

        [Label(@"飞书表格字段名")]
        public static readonly Property<string> TargetFieldProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.TargetField);

        public string TargetField
        {
            get { return GetProperty(TargetFieldProperty); }
            set { this.SetProperty(TargetFieldProperty, value); }
        }
        #endregion

        #region TargetFieldType

        [Label(@"目标字段类型")]
        public static readonly Property<string> TargetFieldTypeProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.TargetFieldType);

        public string TargetFieldType
        {
            get { return GetProperty(TargetFieldTypeProperty); }
            set { this.SetProperty(TargetFieldTypeProperty, value); }
        }
        #endregion

        #region FieldType

        /// <summary>
        /// Registered as a nullable category, so a row may leave it unset, unlike IsRequired below,
        /// which uses a non-nullable category type.
        /// </summary>
        [Label("字段类型")]
        public static readonly Property<FieldTypeCategory?> FieldTypeProperty =
            P<SmomFeishuFieldMapping>.Register<FieldTypeCategory?>(e => e.FieldType);

        public FieldTypeCategory? FieldType
        {
            get { return GetProperty(FieldTypeProperty); }
            set
            {
                this.SetProperty(FieldTypeProperty, value);
            }
        }
        #endregion

        #region MappingRule

        [Label(@"字段映射规则")]
        public static readonly Property<string> MappingRuleProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.MappingRule);

        public string MappingRule
        {
            get { return GetProperty(MappingRuleProperty); }
            set { this.SetProperty(MappingRuleProperty, value); }
        }
        #endregion

        #region TransformFunction

        [Label(@"转换函数")]
        public static readonly Property<string> TransformFunctionProperty =
            P<SmomFeishuFieldMapping>.Register<string>(e => e.TransformFunction);

        public string TransformFunction
        {
            get { return GetProperty(TransformFunctionProperty); }
            set { this.SetProperty(TransformFunctionProperty, value); }
        }
        #endregion

        #region IsRequired

        /// <summary>
        /// Non-nullable category, so this property has no unset state, in contrast to FieldType.
        /// </summary>
        [Label(@"是否必填")]
        public static readonly Property<IsRequiredCategory> IsRequiredProperty =
            P<SmomFeishuFieldMapping>.Register<IsRequiredCategory>(e => e.IsRequired);

        public IsRequiredCategory IsRequired
        {
            get { return GetProperty(IsRequiredProperty); }
            set
            {
                this.SetProperty(IsRequiredProperty, value);
            }
        }
        #endregion

        #region IsPrimaryKey

        /// <summary>
        /// Stored as a plain int rather than a category like IsRequired, so the property itself
        /// accepts any integer.
        /// </summary>
        [Label(@"是否主键")]
        public static readonly Property<int> IsPrimaryKeyProperty =
            P<SmomFeishuFieldMapping>.Register<int>(e => e.IsPrimaryKey);

        public int IsPrimaryKey
        {
            get { return GetProperty(IsPrimaryKeyProperty); }
            set { this.SetProperty(IsPrimaryKeyProperty, value); }
        }
        #endregion

        #region SortOrder

        /// <summary>
        /// GetSmomFeishuFieldMappingList applies no ordering, so callers that need the rows in this
        /// sequence sort on this value themselves.
        /// </summary>
        [Label(@"排序序号")]
        public static readonly Property<int> SortOrderProperty =
            P<SmomFeishuFieldMapping>.Register<int>(e => e.SortOrder);

        public int SortOrder
        {
            get { return GetProperty(SortOrderProperty); }
            set { this.SetProperty(SortOrderProperty, value); }
        }
        #endregion
        #endregion
    }


    /// <summary>
    /// SMOM回传飞书字段映射明细表配置
    /// </summary>
    internal partial class SmomFeishuFieldMappingConfig : EntityConfig<SmomFeishuFieldMapping>
    {
        #region Methods
        protected override void ConfigMeta()
        {
            // Maps the entity onto table SMOM_FEISHU_FIELD_MAPPING through MapAllProperties, so a
            // property registered above is mapped without an extra line here. EnablePhantoms is
            // applied to the same table.
            this.Meta.MapTable(@"SMOM_FEISHU_FIELD_MAPPING").MapAllProperties().EnablePhantoms();
        }
        #endregion

    }
    #endregion
}
