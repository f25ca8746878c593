/*
 * Defines a child record of a delivery note that logs one change, using string fields for the line
 * number, the changed item and the values before and after. Each log row links to its parent
 * delivery note and to an Item. ItemCode and ItemName are view properties that are read through
 * that Item link rather than stored as their own fields. DeliveryNoteLogConfig maps every
 * registered property onto one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common;

namespace CYVIVO.WMS.Shipment.Deliverys
{   
    ///<summary>
    /// 交货单操作日志</summary>
    [Serializable]
    [ChildEntity]
    [Label("交货单操作日志")]
    public class DeliveryNoteLog : DataEntity
    {
		#region 属性定义

        ///<summary>交货单Id</summary>
		[Label("交货单Id")]
		public static readonly IRefIdProperty DeliveryNoteIdProperty = P<DeliveryNoteLog>.RegisterRefId(e => e.DeliveryNoteId, ReferenceType.Parent);
        /// <summary>
        /// This is the parent key, read through GetRefId and cast to a non-nullable double.
        /// DeliveryNoteProperty below pairs with it, so the same link is exposed both as the raw id
        /// and as the loaded DeliveryNote.
        /// </summary>
        public double DeliveryNoteId
        {
			get{return (double)GetRefId(DeliveryNoteIdProperty);}	
			set{SetRefId(DeliveryNoteIdProperty,value);}
		}
		public static readonly RefEntityProperty<DeliveryNote>  DeliveryNoteProperty = P<DeliveryNoteLog>.RegisterRef<DeliveryNote>(e => e.DeliveryNote , DeliveryNoteIdProperty);
		public DeliveryNote DeliveryNote
		{
			get{return GetRefEntity(DeliveryNoteProperty);}
			set{SetRefEntity(DeliveryNoteProperty,value);}
		}

        ///<summary>行号</summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<DeliveryNoteLog>.Register(e => e.LineNo);
        ///<summary>修改项</summary>
		[Label("修改项")]
		public static readonly Property<string> UpdateItemProperty = P<DeliveryNoteLog>.Register(e => e.UpdateItem);
        ///<summary>修改前数据</summary>
		[Label("修改前")]
		public static readonly Property<string> ModifyBeforeProperty = P<DeliveryNoteLog>.Register(e => e.ModifyBefore);
        ///<summary>修改后数据</summary>
		[Label("修改后")]
		public static readonly Property<string> ModifyAfterProperty = P<DeliveryNoteLog>.Register(e => e.ModifyAfter);
		/// <summary>
		/// All four log values are plain strings, so a before or after value of any type is stored
		/// as text and must be parsed before any numeric comparison.
		/// </summary>
		public string LineNo
        {
			get{return GetProperty(LineNoProperty);}	
			set{SetProperty(LineNoProperty,value);}
		}		
		public string UpdateItem
        {
			get{return GetProperty(UpdateItemProperty);}	
			set{SetProperty(UpdateItemProperty,value);}
		}		
		public string ModifyBefore
        {
			get{return GetProperty(ModifyBeforeProperty);}	
			set{SetProperty(ModifyBeforeProperty,value);}
		}		
		public string ModifyAfter
        {
			get{return GetProperty(ModifyAfterProperty);}	
			set{SetProperty(ModifyAfterProperty,value);}
		}
		#endregion
		#region 基础属性-物料
    	/// <summary>
    	/// The Item link is registered as ReferenceType.Association, unlike the Parent link to the
    	/// delivery note above.
    	/// </summary>
    	public static readonly IRefIdProperty ItemIdProperty = P<DeliveryNoteLog>.RegisterRefId(e=>e.ItemId,ReferenceType.Association);
		public double ItemId
		{
			get{return (double)GetRefId(ItemIdProperty);}	
			set{SetRefId(ItemIdProperty,value);}
		}
		public static readonly RefEntityProperty<Item> ItemProperty = P<DeliveryNoteLog>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get{return GetRefEntity(ItemProperty);}
			set{SetRefEntity(ItemProperty,value);}
		}
		#endregion

		#region 视图属性
        ///<summary>物料编码</summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<DeliveryNoteLog>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        ///<summary>物料名称</summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<DeliveryNoteLog>.RegisterView(e => e.ItemName, p => p.Item.Name);

		/// <summary>
		/// The value comes from Item.Code through the view registration, so it follows the linked
		/// Item and has no setter here.
		/// </summary>
		public string ItemCode
		{
			get{return GetProperty(ItemCodeProperty);}
		}
		public string ItemName
		{
			get{return GetProperty(ItemNameProperty);}
			set{ SetProperty(ItemNameProperty,value);}
		}
		#endregion
    }  
      
    ///<summary>交货单操作日志元数据配置</summary>
    internal class DeliveryNoteLogConfig : EntityConfig<DeliveryNoteLog>
    {
        ///<summary>覆写配置元数据</summary>
        protected override void ConfigMeta()
        {
            // Every registered property is mapped onto this one table, so renaming a property or
            // the table means changing the schema to match.
            Meta.MapTable("ZENNOTIA_DELIVERY_NOTE_LOG").MapAllProperties();
            Meta.DisableDataSync(); //禁用数据同步
            Meta.EnablePhantoms();  //启用虚拟属性
        }
    }
}
