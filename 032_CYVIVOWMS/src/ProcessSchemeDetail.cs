/*
 * Declares the processing scheme detail line, a child entity whose parent is a ProcessScheme. Each
 * line has an editable quantity, remarks, item reference and two item extension property fields,
 * plus read-only view properties that are read through the Item reference. The config class maps
 * every property to the PROCESS_SCHEME_DTL table and widens the Remarks column.
 */
using System;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS
{
    #region 实体

    /// <summary>
    /// 加工方案明细
    /// </summary>
    [Serializable]
	[ChildEntity]
	[Label("加工方案明细")]
    public class ProcessSchemeDetail : DataEntity
    {

		/// <summary>
		///单耗/产出
		/// </summary>
		[Label("单耗/产出")]
		[Required]
		public static readonly Property<decimal> OutPutProperty = P<ProcessSchemeDetail>.Register(e => e.OutPut);
		/// <summary>
		/// Required only means a value must be set; OutPutQtyRule additionally rejects zero and
		/// negative values.
		/// </summary>
		public decimal OutPut { get { return GetProperty(OutPutProperty); } set { this.SetProperty(OutPutProperty, value); } }
		

		/// <summary>
		///备注
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarksProperty = P<ProcessSchemeDetail>.Register(e => e.Remarks);
		public string Remarks { get { return GetProperty(RemarksProperty); } set { this.SetProperty(RemarksProperty, value); } }
		

		[Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<ProcessSchemeDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Association);
		/// <summary>
		/// The item link is an association reference stored as an id, and the stored id is cast to
		/// double on read.
		/// </summary>
		public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { this.SetRefId(ItemIdProperty, value); } }
		
		
		/// <summary>
		/// Item is the entity behind ItemIdProperty, and the view properties below read their
		/// values through it.
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessSchemeDetail>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item { get { return GetRefEntity(ItemProperty); } set { this.SetRefEntity(ItemProperty, value); } }
		
		
		/// <summary>
		/// This is the Parent reference that makes the line a child of ProcessScheme.
		/// GetProcessSchemeDetails filters on it, and NotItemRule uses it to limit duplicate checks
		/// to one scheme.
		/// </summary>
		public static readonly IRefIdProperty ProcessSchemeIdProperty = P<ProcessSchemeDetail>.RegisterRefId(e => e.ProcessSchemeId, ReferenceType.Parent);
		public double ProcessSchemeId { get { return (double)GetRefId(ProcessSchemeIdProperty); } set { this.SetRefId(ProcessSchemeIdProperty, value); } }
		
		
		public static readonly RefEntityProperty<ProcessScheme> ProcessSchemeProperty = P<ProcessSchemeDetail>.RegisterRef(e => e.ProcessScheme, ProcessSchemeIdProperty);
		public ProcessScheme ProcessScheme { get { return GetRefEntity(ProcessSchemeProperty); } set { this.SetRefEntity(ProcessSchemeProperty, value); } }
		
		
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ProcessSchemeDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View properties have only getters; their values come from Item and are filled when
        /// queries eager-load view properties.
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        
		
		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ProcessSchemeDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        
		
		/// <summary>
		/// 物料是否扩展
		/// </summary>
		[Label("物料是否扩展")]
		public static readonly Property<bool> ItemEnableExtendProperty = P<ProcessSchemeDetail>.RegisterView(e => e.ItemEnableExtend, p => p.Item.EnableExtendProperty);
        public bool ItemEnableExtend { get { return GetProperty(ItemEnableExtendProperty); } }
        
		
		/// <summary>
		///物料扩展属性
		/// </summary>
		[Label("物料扩展属性")]
		[MaxLength(500)]
		public static readonly Property<string> ItemExtPropNameProperty = P<ProcessSchemeDetail>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// ItemExtPropName allows up to 500 characters and is the field that ItemExtPropNotNullRule
		/// requires when the item enables extension properties.
		/// </summary>
		public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { this.SetProperty(ItemExtPropNameProperty, value); } }
		

		/// <summary>
		///物料扩展属性
		/// </summary>
		[Label("物料扩展属性")]
		[MaxLength(120)]
		public static readonly Property<string> ItemExtPropProperty = P<ProcessSchemeDetail>.Register(e => e.ItemExtProp);
		/// <summary>
		/// ItemExtProp allows up to 120 characters and is the extension field that NotItemRule uses
		/// in its duplicate check.
		/// </summary>
		public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { this.SetProperty(ItemExtPropProperty, value); } }
		

		/// <summary>
		/// 规格型号
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<ProcessSchemeDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } }
        
		/// <summary>
		/// 单位名称
		/// </summary>
		[Label("单位")]
		public static readonly Property<string> ItemUnitNameProperty = P<ProcessSchemeDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// The unit name is read through two references, Item and then Item.Unit.
        /// </summary>
        public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } }
    }

    #endregion

    #region 配置

    internal class ProcessSchemeDetailConfig : EntityConfig<ProcessSchemeDetail>
    {
        protected override void ConfigMeta()
        {
            // All registered properties are mapped to columns of this table.
            Meta.MapTable("PROCESS_SCHEME_DTL").MapAllProperties();
            // Overrides the mapped length of the Remarks column to 4000.
            Meta.Property(ProcessSchemeDetail.RemarksProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
	
    #endregion
}
