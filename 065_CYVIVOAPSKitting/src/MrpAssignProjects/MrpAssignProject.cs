/*
 * Defines a stored MRP allocation scheme, its lazily loaded detail rows, the table mapping for it,
 * and a criteria object used to look schemes up. Values are not kept in fields: each one is read
 * and written through a static Property registration that the base class uses as its storage key.
 * The ConditionQueryType attribute links the entity to MrpAssignProjectCriteria. That criteria
 * object's Fetch passes itself to MrpAssignProjectService.QueryDatas to get the result list, while
 * MrpAssignProjectConfig supplies the table and column metadata.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{

    /// <summary>
    /// MRP分配方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MrpAssignProjectCriteria))]
    [DisplayMember(nameof(Code))]
    [Label("MRP分配方案")]
    public class MrpAssignProject : DataEntity
    {
        /// <summary>
        /// A new scheme starts with DeleteReplenish and KeepRelated switched on. ProductReplenish
        /// and PurchaseReplenish are not set here, so they stay at whatever the base class returns
        /// for a property that was never set.
        /// </summary>
        public MrpAssignProject()
        {
            this.DeleteReplenish = true;
            this.KeepRelated = true;
        }

        /// <summary>
        /// 编号
        /// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty =
            P<MrpAssignProject>.Register(e => e.Code);
        /// <summary>
        /// The getter and setter pass CodeProperty to GetProperty and SetProperty, so the value
        /// lives in the base class's property store. The DisplayMember attribute on the class names
        /// this property as the one used to show the scheme.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty =
            P<MrpAssignProject>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<Enums.ProjectType> ProjectTypeProperty =
            P<MrpAssignProject>.Register(e => e.ProjectType);
        /// <summary>
        /// In this entity the type is a non-nullable enum, so every scheme carries some ProjectType
        /// value. The criteria class uses a nullable version of the same enum.
        /// </summary>
        public Enums.ProjectType ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }

        /// <summary>
        /// 显示顺序
        /// </summary>
        [Label("显示顺序")]
        public static readonly Property<int> DisplayNoProperty =
            P<MrpAssignProject>.Register(e => e.DisplayNo);
        /// <summary>
        /// This is a plain int with no range check in this class, so negative values and duplicates
        /// across schemes are accepted here.
        /// </summary>
        public int DisplayNo
        {
            get { return GetProperty(DisplayNoProperty); }
            set { this.SetProperty(DisplayNoProperty, value); }
        }

        /// <summary>
        /// 生产建议补充
        /// </summary>
        [Label("生产建议补充")]
        public static readonly Property<bool> ProductReplenishProperty =
            P<MrpAssignProject>.Register(e => e.ProductReplenish);
        /// <summary>
        /// This flag and PurchaseReplenish are independent booleans, and nothing in this class
        /// stops both from being on or both from being off.
        /// </summary>
        public bool ProductReplenish
        {
            get { return GetProperty(ProductReplenishProperty); }
            set { this.SetProperty(ProductReplenishProperty, value); }
        }

        /// <summary>
        /// 采购建议补充
        /// </summary>
        [Label("采购建议补充")]
        public static readonly Property<bool> PurchaseReplenishProperty =
            P<MrpAssignProject>.Register(e => e.PurchaseReplenish);
        public bool PurchaseReplenish
        {
            get { return GetProperty(PurchaseReplenishProperty); }
            set { this.SetProperty(PurchaseReplenishProperty, value); }
        }

        /// <summary>
        /// 是否维持关联
        /// </summary>
        [Label("是否维持关联")]
        public static readonly Property<bool> KeepRelatedProperty =
            P<MrpAssignProject>.Register(e => e.KeepRelated);
        /// <summary>
        /// The constructor sets this to true for new instances.
        /// </summary>
        public bool KeepRelated
        {
            get { return GetProperty(KeepRelatedProperty); }
            set { this.SetProperty(KeepRelatedProperty, value); }
        }

        /// <summary>
        /// 是否删除补充
        /// </summary>
        [Label("是否删除补充")]
        public static readonly Property<bool> DeleteReplenishProperty =
            P<MrpAssignProject>.Register(e => e.DeleteReplenish);
        /// <summary>
        /// The constructor sets this to true for new instances.
        /// </summary>
        public bool DeleteReplenish
        {
            get { return GetProperty(DeleteReplenishProperty); }
            set { this.SetProperty(DeleteReplenishProperty, value); }
        }

        /// <summary>
        /// 预处理配置编码(后续扩展)
        /// </summary>
        [Label("预处理配置编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> PreProcessFullCodeProperty =
            P<MrpAssignProject>.Register(e => e.PreProcessFullCode);
        /// <summary>
        /// The MaxLength(200) attribute sits on the property, while MrpAssignProjectConfig sets the
        /// database column for it to 400. The same holds for PreProcessCaption, OutputFullCode and
        /// OutputCaption.
        /// </summary>
        public string PreProcessFullCode
        {
            get { return GetProperty(PreProcessFullCodeProperty); }
            set { this.SetProperty(PreProcessFullCodeProperty, value); }
        }

        /// <summary>
        /// 预处理配置名称(后续扩展)
        /// </summary>
        [Label("预处理配置名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> PreProcessCaptionProperty =
            P<MrpAssignProject>.Register(e => e.PreProcessCaption);
        public string PreProcessCaption
        {
            get { return GetProperty(PreProcessCaptionProperty); }
            set { this.SetProperty(PreProcessCaptionProperty, value); }
        }

        /// <summary>
        /// 输出配置编码(后续扩展)
        /// </summary>
        [Label("输出配置编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> OutputFullCodeProperty =
            P<MrpAssignProject>.Register(e => e.OutputFullCode);
        public string OutputFullCode
        {
            get { return GetProperty(OutputFullCodeProperty); }
            set { this.SetProperty(OutputFullCodeProperty, value); }
        }

        /// <summary>
        /// 输出配置名称(后续扩展)
        /// </summary>
        [Label("输出配置名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> OutputCaptionProperty =
            P<MrpAssignProject>.Register(e => e.OutputCaption);
        public string OutputCaption
        {
            get { return GetProperty(OutputCaptionProperty); }
            set { this.SetProperty(OutputCaptionProperty, value); }
        }

        /// <summary>
        /// 分配项明细
        /// </summary>
        public static readonly ListProperty<EntityList<MrpAssignProjectDetail>> MrpAssignProjectDetailListProperty = P<MrpAssignProject>.RegisterList(e => e.MrpAssignProjectDetailList);
		/// <summary>
		/// The list has no setter and comes from GetLazyList, so callers change the detail rows by
		/// editing the returned EntityList rather than by replacing it.
		/// </summary>
		public EntityList<MrpAssignProjectDetail> MrpAssignProjectDetailList { get { return GetLazyList(MrpAssignProjectDetailListProperty); } }

    }

    /// <summary>
    /// Read by the framework when it maps MrpAssignProject to storage. It is internal because only
    /// the mapping machinery uses it.
    /// </summary>
    internal class MrpAssignProjectConfig : EntityConfig<MrpAssignProject>
    {
        protected override void ConfigMeta()
        {
            // Every property of the entity is stored in the APS_MRP_PROJECT table.
            var tableMeta = Meta.MapTable("APS_MRP_PROJECT");
            // All registered properties are mapped first. The four lines after this one then
            // override the column length of specific properties, so they must stay after this
            // call.
            tableMeta.MapAllProperties();
            // The column length is set to 400 here. The same override is repeated on the next
            // three lines for the caption and output columns.
            Meta.Property(e => e.PreProcessFullCode).ColumnMeta.HasLength(400);
            Meta.Property(e => e.PreProcessCaption).ColumnMeta.HasLength(400);
            Meta.Property(e => e.OutputFullCode).ColumnMeta.HasLength(400);
            Meta.Property(e => e.OutputCaption).ColumnMeta.HasLength(400);
            // Turns on the framework's phantom handling for this entity.
            Meta.EnablePhantoms();
        }
    }


    /// <summary>
    /// mrp分配方案查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("mrp分配方案查询条件")]
    public class MrpAssignProjectCriteria : Criteria
    {
        /// <summary>
        /// 分配方案编码
        /// </summary>
        [Label("分配方案编码")]
        public static readonly Property<string> CodeProperty =
            P<MrpAssignProjectCriteria>.Register(e => e.Code);
        /// <summary>
        /// This criteria property holds the code used to search for schemes and is stored the same
        /// way as the entity's properties.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 分配方案名称
        /// </summary>
        [Label("分配方案名称")]
        public static readonly Property<string> NameProperty =
            P<MrpAssignProjectCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 分配方案类型
        /// </summary>
        [Label("分配方案类型")]
        public static readonly Property<Enums.ProjectType?> ProjectTypeProperty =
            P<MrpAssignProjectCriteria>.Register(e => e.ProjectType);
        /// <summary>
        /// The type is nullable so a query can leave it unset, unlike the entity's ProjectType,
        /// which always has a value.
        /// </summary>
        public Enums.ProjectType? ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }
        /// <summary>
        /// The query is run by MrpAssignProjectService. It receives this criteria object whole,
        /// including Code, Name and ProjectType, and its returned list becomes the fetch result.
        /// </summary>
        protected override EntityList Fetch()
        {
           // The service is resolved from AppRuntime.Service each time Fetch runs, not held in a
           // field, so the criteria object carries no reference to the service.
           return AppRuntime.Service.Resolve<MrpAssignProjectService>().QueryDatas(this);
        }
    }

}
