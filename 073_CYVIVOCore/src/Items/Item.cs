/*
 * Holds the shared master data of one material and an optional link to a label print template. The
 * code is required, at most 80 characters, and is the class's display member. The name is required
 * and at most 200 characters. Specification, description and external code are optional. Each
 * value lives in a static registered property, and the instance getter and setter pass it to
 * GetProperty and SetProperty. ItemConfig maps every registered property to table ITEM.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Items
{
    /// <summary>
    /// 物料（各模块共用的物料基础信息：编码、名称、规格，表 ITEM）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料")]
    [DisplayMember(nameof(Code))]
    public class Item : DataEntity
    {
        #region Properties

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Item>.Register(e => e.Code);
        /// <summary>
        /// Required and capped at 80 characters. Unlike WorkOrder.No it has no NotDuplicate
        /// attribute, so this class does not forbid two items with the same code.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [MaxLength(200)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Item>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<Item>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<Item>.Register(e => e.Description);
        public string Description
        {
            get { return this.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 外部编码
        /// </summary>
        [Label("外部编码")]
        public static readonly Property<string> ExternalCodeProperty = P<Item>.Register(e => e.ExternalCode);
        public string ExternalCode
        {
            get { return this.GetProperty(ExternalCodeProperty); }
            set { this.SetProperty(ExternalCodeProperty, value); }
        }

        /// <summary>
        /// 标签打印模板Id
        /// </summary>
        public static readonly IRefIdProperty TemplateIdProperty = P<Item>.RegisterRefId(e => e.TemplateId, ReferenceType.Normal);
        /// <summary>
        /// Null means the item has no label print template. The id is the stored value, and
        /// Template below resolves the same reference.
        /// </summary>
        public double? TemplateId
        {
            get { return this.GetRefNullableId(TemplateIdProperty); }
            set { this.SetRefId(TemplateIdProperty, value); }
        }

        /// <summary>
        /// 标签打印模板
        /// </summary>
        [Label("标签打印模板")]
        public static readonly RefEntityProperty<LabelPrintTemplate> TemplateProperty = P<Item>.RegisterRef(e => e.Template, TemplateIdProperty);
        /// <summary>
        /// Registered over TemplateIdProperty, so the id and this entity are one reference seen two
        /// ways. The LabelPrintTemplate it resolves to holds the label template, the packing
        /// template and the number rule.
        /// </summary>
        public LabelPrintTemplate Template
        {
            get { return this.GetRefEntity(TemplateProperty); }
            set { this.SetRefEntity(TemplateProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 物料表映射
    /// </summary>
    internal class ItemConfig : EntityConfig<Item>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including TemplateId, to a column
            // of ITEM. Phantoms are enabled here as they are for the work order table.
            Meta.MapTable("ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
