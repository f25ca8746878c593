/*
 * Defines the process-tech quota record, a root entity holding a Sam value, priority, transfer
 * time and flags. It is tied to a required process tech and to an optional item and WIP resource,
 * and its config maps it to the APS_PROTECH_SAM table. Each value lives in a static registered
 * property that the instance accessors read and write through GetProperty/SetProperty or the
 * reference helpers. Attributes on that static field, such as labels, ranges and Required,
 * therefore belong to the property and not to the accessor. Name and specification fields are
 * read-only view properties resolved through the references, and dated detail rows hang off a
 * lazily loaded child list.
 */
using System;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Common;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechs
{
    
    [Serializable()]
    [RootEntity]
    [Label("制程工艺定额")]
    [ConditionQueryType(typeof(ProcessTechSamCriteria))]
    public class ProcessTechSam : DataEntity
    {
	    /// <summary>
	    /// Stamps creator and updater with the current identity and both dates with local
	    /// DateTime.Now. DateTime.Now is read twice, so the two timestamps can differ by a few
	    /// ticks.
	    /// </summary>
	    public ProcessTechSam()
        {
		    this.CreateBy = AppRuntime.IdentityId;
			this.CreateDate = DateTime.Now;
			this.UpdateBy = AppRuntime.IdentityId;
			this.UpdateDate = DateTime.Now;
        }

		#region 属性

		///<summary>
		///优先级
		///</summary>
	    public int Priority
	    {
		    get { return GetProperty(PriorityProperty); }
		    set { SetProperty(PriorityProperty, value); }
	    }
		/// <summary>
		/// Priority accepts 1 through 100 inclusive; 0, the int default of a new instance, lies
		/// outside that range.
		/// </summary>
		[Label("优先级")]
		[MinValue(1)]
		[MaxValue(100)]
	    public static readonly Property<int> PriorityProperty = P<ProcessTechSam>.Register(e => e.Priority);


		///<summary>
		///工艺定额
		///</summary>
	    public decimal Sam
	    {
		    get { return GetProperty(SamProperty); }
		    set { SetProperty(SamProperty, value); }
	    }
	    /// <summary>
	    /// Sam is required and bounded below by 0 here, while ProcessTechSamRule also rejects 0
	    /// itself.
	    /// </summary>
	    [Required]
		[Label("工艺定额")]
		[MinValue(0)]
	    public static readonly Property<decimal> SamProperty = P<ProcessTechSam>.Register(e => e.Sam);


		///<summary>
		///转款时间
		///</summary>
	    public decimal TransferTime
	    {
		    get { return GetProperty(TransferTimeProperty); }
		    set { SetProperty(TransferTimeProperty, value); }
	    }
	    /// <summary>
	    /// TransferTime is labeled in seconds and cannot go below 0.
	    /// </summary>
	    [Label("转款时间(秒)")]
		[MinValue(0)]
	    public static readonly Property<decimal> TransferTimeProperty = P<ProcessTechSam>.Register(e => e.TransferTime);

		///<summary>
		///制程工艺
		///</summary>
	    public double ProcessTechId
	    {
		    // GetRefId is cast straight to double, so this reference is non-nullable, unlike
		    // ItemId and WipResourceId, which use the nullable helpers.
		    get { return (double)GetRefId(ProcessTechIdProperty); }
		    set { SetRefId(ProcessTechIdProperty, value); }
	    }
	    [Label("制程工艺")]
	    public static readonly IRefIdProperty ProcessTechIdProperty = P<ProcessTechSam>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Default);

	    /// <summary>
	    /// Navigation to the referenced process tech, registered against ProcessTechIdProperty,
	    /// which holds its key.
	    /// </summary>
	    public ProcessTech ProcessTech
	    {
		    get { return GetRefEntity(ProcessTechProperty); }
		    set { SetRefEntity(ProcessTechProperty, value); }
	    }
	    public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProcessTechSam>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
	    
	    ///<summary>
	    ///制程工艺名称
	    ///</summary>
	    public string ProcessTechName
	    {
	        // Getter-only view value taken from ProcessTech.Name; GetProcessTechSamList(criteria)
	        // loads it in the same call through LoadWithViewProperty.
	        get { return GetProperty(ProcessTechNameProperty); }
	    }

	    [Label("制程工艺名称")]
	    public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechSam>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
		///<summary>
		///物料
		///</summary>
	    public double? ItemId
	    {
		    // A null ItemId leaves the quota without a specific item, and the criteria query lets
		    // such rows through its item filters.
		    get { return (double?)GetRefNullableId(ItemIdProperty); }
		    set { SetRefNullableId(ItemIdProperty, value); }
	    }
	    [Label("物料")]
	    public static readonly IRefIdProperty ItemIdProperty = P<ProcessTechSam>.RegisterRefId(e => e.ItemId, ReferenceType.Default);

	    public Item Item
	    {
		    get { return GetRefEntity(ItemProperty); }
		    set { SetRefEntity(ItemProperty, value); }
	    }
	    public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessTechSam>.RegisterRef(e => e.Item, ItemIdProperty);
	    
	    ///<summary>
	    ///物料名称
	    ///</summary>
	    public string ItemName
	    {
	        get { return GetProperty(ItemNameProperty); }
	    }

	    [Label("物料名称")]
	    public static readonly Property<string> ItemNameProperty = P<ProcessTechSam>.RegisterView(e => e.ItemName, p => p.Item.Name);
	    
	    ///<summary>
	    ///物料规格型号
	    ///</summary>
	    public string ItemSpecificationModel
	    {
	        // Like ItemName, a getter-only view resolved through the Item reference.
	        get { return GetProperty(ItemSpecificationModelProperty); }
	    }

	    [Label("物料规格型号")]
	    public static readonly Property<string> ItemSpecificationModelProperty = P<ProcessTechSam>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		///<summary>
		///资源
		///</summary>
	    public double? WipResourceId
	    {
		    // Nullable like ItemId, and a quota with no resource likewise passes the resource
		    // filters of the criteria query.
		    get { return (double?)GetRefNullableId(WipResourceIdProperty); }
		    set { SetRefNullableId(WipResourceIdProperty, value); }
	    }
	    [Label("资源")]
	    public static readonly IRefIdProperty WipResourceIdProperty = P<ProcessTechSam>.RegisterRefId(e => e.WipResourceId, ReferenceType.Default);

	    public WipResource WipResource
	    {
		    get { return GetRefEntity(WipResourceProperty); }
		    set { SetRefEntity(WipResourceProperty, value); }
	    }
	    public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ProcessTechSam>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
	    
	    ///<summary>
	    ///生产资源名称
	    ///</summary>
	    public string WipResourceName
	    {
	        get { return GetProperty(WipResourceNameProperty); }
	    }

	    [Label("生产资源名称")]
	    public static readonly Property<string> WipResourceNameProperty = P<ProcessTechSam>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
		///<summary>
		///资源类型
		///</summary>
	    public string ResourceType
	    {
		    // Free-text resource type that GetUniqueProcessTechSam compares exactly as part of its
		    // five-field key.
		    get { return GetProperty(ResourceTypeProperty); }
		    set { SetProperty(ResourceTypeProperty, value); }
	    }
	    [Label("资源类型")]
	    public static readonly Property<string> ResourceTypeProperty = P<ProcessTechSam>.Register(e => e.ResourceType);


		///<summary>
		///固定时长
		///</summary>
	    public bool FixDuration
	    {
		    get { return GetProperty(FixDurationProperty); }
		    set { SetProperty(FixDurationProperty, value); }
	    }
	    [Label("固定时长")]
	    public static readonly Property<bool> FixDurationProperty = P<ProcessTechSam>.Register(e => e.FixDuration);


		///<summary>
		///扩展属性
		///</summary>
	    public string ItemExtProp
	    {
		    get { return GetProperty(ItemExtPropProperty); }
		    set { SetProperty(ItemExtPropProperty, value); }
	    }
	    [Label("扩展属性")]
	    public static readonly Property<string> ItemExtPropProperty = P<ProcessTechSam>.Register(e => e.ItemExtProp);


			///<summary>
		///扩展属性值
		///</summary>		
	    public string ItemExtPropName
	    {
		    get { return GetProperty(ItemExtPropNameProperty); }
		    set { SetProperty(ItemExtPropNameProperty, value); }
	    }
		[Label("扩展属性值")]
	    public static readonly Property<string> ItemExtPropNameProperty = P<ProcessTechSam>.Register(e => e.ItemExtPropName);

		///<summary>
		///工艺参数分类
		///</summary>		
	    public string TechParamCategory
	    {
		    get { return GetProperty(TechParamCategoryProperty); }
		    set { SetProperty(TechParamCategoryProperty, value); }
	    }
		[Label("工艺参数分类")]
	    public static readonly Property<string> TechParamCategoryProperty = P<ProcessTechSam>.Register(e => e.TechParamCategory);

		/// <summary>
		/// Static and publicly settable, so one value is shared by every instance and a change
		/// applies to all of them; unlike the fields around it, it is not registered through
		/// P&lt;&gt;.
		/// </summary>
		public static string TechParamCategoryString { get; set; } = "TECH_PARAM_CATEGORY";
		#endregion
		#region 关联属性

		public EntityList<ProcessTechSamDetail> ProcessTechSamDetailList
	    {
		    // Detail rows come from GetLazyList on first access, not with the query that loads the
		    // parent.
		    get { return GetLazyList(ProcessTechSamDetailListProperty); }
	    }
	    public static readonly ListProperty<EntityList<ProcessTechSamDetail>> ProcessTechSamDetailListProperty = P<ProcessTechSam>.RegisterList(e => e.ProcessTechSamDetailList);

	    #endregion
	}
    
    internal class ProcessTechSamConfig : EntityConfig<ProcessTechSam>
    {
	    protected override void ConfigMeta()
	    {
		    // Binds the entity to table APS_PROTECH_SAM, maps all its properties and enables
		    // phantoms, as ProcessTechSamDetailConfig does for the detail table.
		    this.Meta.MapTable("APS_PROTECH_SAM").MapAllProperties().EnablePhantoms();
	    }
    }
}
