/*
 * Defines a child detail row of a hybrid work share. Each row links one parent share to an item, a
 * production note and a work order, and holds a plan area, a required quantity, that quantity's
 * ratio, a batch number and a shared quantity. Every value is stored through the base entity's
 * property registry: a static descriptor is registered once per type, and the instance accessors
 * read and write through it. Each reference comes as a pair, a double key and an entity property
 * registered against that key. Read-only view properties pull contract, product, item and unit
 * data along those references, and the config class maps the entity to its table.
 */
#pragma warning disable
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
namespace CYVIVO.MES.HybridWorkShares
{
	/// <summary>
	///簇绒套产均摊明细 
	/// </summary>
	[Serializable]
	[ChildEntity]
	[ObjectModel.Label("簇绒套产均摊明细")]
	public class WorkShareDetail : CYVIVO.Domain.DataEntity
	{
		/// <summary>
		///簇绒套产均摊 
		/// </summary>
		[ObjectModel.Label("簇绒套产均摊")]
		public static readonly CYVIVO.Domain.IRefIdProperty HybridWorkShareIdProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRefId(e => e.HybridWorkShareId, CYVIVO.Domain.ReferenceType.Master);
		/// <summary>
		///簇绒套产均摊 
		/// </summary>
		public double HybridWorkShareId
		{
			// The registry returns the key untyped, so the getter casts it to double. Anything
			// that compares or stores the parent key must therefore use a double, not an integer
			// type.
			get 
			{
				return (double)GetRefId(HybridWorkShareIdProperty); 
			}
			set
			{
				SetRefId(HybridWorkShareIdProperty, value); 
			}
		}
		/// <summary>
		/// This property is registered against HybridWorkShareIdProperty. The key and the entity
		/// accessor below therefore name the same parent link and should be kept in step.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<HybridWorkShare> HybridWorkShareProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRef<HybridWorkShare>(e => e.HybridWorkShare, HybridWorkShareIdProperty);
		public HybridWorkShare HybridWorkShare
		{
			get 
			{
				// The entity comes from the base class through the reference descriptor. The key
				// getter above only returns the raw number.
				return GetRefEntity<HybridWorkShare>(HybridWorkShareProperty); 
			}
			set 
			{
				SetRefEntity(HybridWorkShareProperty, value);
			}
		}
		/// <summary>
		///套产编号 
		/// </summary>
		[ObjectModel.Label("套产编号")]
		public static readonly CYVIVO.Domain.Property<string> OverProductionNoProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.OverProductionNo);
		/// <summary>
		///套产编号 
		/// </summary>
		public string OverProductionNo
		{
			get 
			{
				return GetProperty<string>(OverProductionNoProperty); 
			}
			set
			{
				SetProperty(OverProductionNoProperty, value); 
			}
		}
		/// <summary>
		///组件 
		/// </summary>
		[ObjectModel.Label("组件")]
		public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRefId(e => e.ItemId, CYVIVO.Domain.ReferenceType.Logical);
		/// <summary>
		///组件 
		/// </summary>
		public double ItemId
		{
			// This key is registered as ReferenceType.Logical, while the parent key uses Master.
			// That is the one way this reference pair differs in how it is declared.
			get 
			{
				return (double)GetRefId(ItemIdProperty); 
			}
			set
			{
				SetRefId(ItemIdProperty, value); 
			}
		}
		/// <summary>
		/// This entity accessor is bound to ItemIdProperty. Item, ItemCode, ItemName and UnitName
		/// all depend on this reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<Item> ItemProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get 
			{
				return GetRefEntity<Item>(ItemProperty); 
			}
			set 
			{
				SetRefEntity(ItemProperty, value);
			}
		}
		/// <summary>
		///生产通知单 
		/// </summary>
		[ObjectModel.Label("生产通知单")]
		public static readonly CYVIVO.Domain.IRefIdProperty ProductionNoteIdProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRefId(e => e.ProductionNoteId, CYVIVO.Domain.ReferenceType.Logical);
		/// <summary>
		///生产通知单 
		/// </summary>
		public double ProductionNoteId
		{
			get 
			{
				return (double)GetRefId(ProductionNoteIdProperty); 
			}
			set
			{
				SetRefId(ProductionNoteIdProperty, value); 
			}
		}
		/// <summary>
		/// The ContractNo view reads its value through this production note reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<ProductionNote> ProductionNoteProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);
		public ProductionNote ProductionNote
		{
			get 
			{
				return GetRefEntity<ProductionNote>(ProductionNoteProperty); 
			}
			set 
			{
				SetRefEntity(ProductionNoteProperty, value);
			}
		}
		/// <summary>
		///工单 
		/// </summary>
		[ObjectModel.Label("工单")]
		public static readonly CYVIVO.Domain.IRefIdProperty WorkOrderIdProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRefId(e => e.WorkOrderId, CYVIVO.Domain.ReferenceType.Logical);
		/// <summary>
		///工单 
		/// </summary>
		public double WorkOrderId
		{
			get 
			{
				return (double)GetRefId(WorkOrderIdProperty); 
			}
			set
			{
				SetRefId(WorkOrderIdProperty, value); 
			}
		}
		/// <summary>
		/// The ProductCode and ProductName views read their values through this work order
		/// reference, and then through the work order's Product.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<WorkOrder> WorkOrderProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
		public WorkOrder WorkOrder
		{
			get 
			{
				return GetRefEntity<WorkOrder>(WorkOrderProperty); 
			}
			set 
			{
				SetRefEntity(WorkOrderProperty, value);
			}
		}
		/// <summary>
		///计划面积 
		/// </summary>
		[ObjectModel.Label("计划面积")]
		public static readonly CYVIVO.Domain.Property<decimal> PlanAreaProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.PlanArea);
		/// <summary>
		///计划面积 
		/// </summary>
		public decimal PlanArea
		{
			get 
			{
				return GetProperty<decimal>(PlanAreaProperty); 
			}
			set
			{
				SetProperty(PlanAreaProperty, value); 
			}
		}
		/// <summary>
		///需求数量 
		/// </summary>
		[Required]
		[ObjectModel.Label("需求数量")]
		public static readonly CYVIVO.Domain.Property<decimal> RequireQtyProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.RequireQty);
		/// <summary>
		///需求数量 
		/// </summary>
		public decimal RequireQty
		{
			// The [Required] attribute sits on the static descriptor, not on this accessor. Any
			// validation driven by it therefore applies to the registered property.
			get 
			{
				return GetProperty<decimal>(RequireQtyProperty); 
			}
			set
			{
				SetProperty(RequireQtyProperty, value); 
			}
		}
		/// <summary>
		///需求量占比 
		/// </summary>
		[ObjectModel.Label("需求量占比")]
		public static readonly CYVIVO.Domain.Property<decimal> RequireQtyPerProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.RequireQtyPer);
		/// <summary>
		///需求量占比 
		/// </summary>
		public decimal RequireQtyPer
		{
			// Nothing in this class computes the ratio from RequireQty. Callers must set it, and
			// it keeps its stored value when RequireQty changes.
			get 
			{
				return GetProperty<decimal>(RequireQtyPerProperty); 
			}
			set
			{
				SetProperty(RequireQtyPerProperty, value); 
			}
		}
		/// <summary>
		///批次号 
		/// </summary>
		[ObjectModel.Label("批次号")]
		public static readonly CYVIVO.Domain.Property<string> BatchNoProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.BatchNo);
		/// <summary>
		///批次号 
		/// </summary>
		public string BatchNo
		{
			get 
			{
				return GetProperty<string>(BatchNoProperty); 
			}
			set
			{
				SetProperty(BatchNoProperty, value); 
			}
		}
		/// <summary>
		///均摊数量 
		/// </summary>
		[ObjectModel.Label("均摊数量")]
		public static readonly CYVIVO.Domain.Property<decimal> ShareQtyProperty = CYVIVO.Domain.P<WorkShareDetail>.Register(e => e.ShareQty);
		/// <summary>
		///均摊数量 
		/// </summary>
		public decimal ShareQty
		{
			// Nothing in this class derives the shared quantity. It is stored exactly as it is
			// assigned.
			get 
			{
				return GetProperty<decimal>(ShareQtyProperty); 
			}
			set
			{
				SetProperty(ShareQtyProperty, value); 
			}
		}
		/// <summary>
		///合同号 
		/// </summary>
		[ObjectModel.Label("合同号")]
		public static readonly CYVIVO.Domain.Property<string> ContractNoProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);
		/// <summary>
		///合同号 
		/// </summary>
		public string ContractNo
		{
			// This property has a getter only. Its value is defined by the view path
			// ProductionNote.ContractNo given at registration, so it can't be assigned through
			// this class.
			get 
			{
				return GetProperty<string>(ContractNoProperty); 
			}
		}
		/// <summary>
		///产品编码 
		/// </summary>
		[ObjectModel.Label("产品编码")]
		public static readonly CYVIVO.Domain.Property<string> ProductCodeProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.ProductCode, e => e.WorkOrder.Product.Code);
		/// <summary>
		///产品编码 
		/// </summary>
		public string ProductCode
		{
			// The view path takes two hops, WorkOrder then Product, before it reaches Code.
			get 
			{
				return GetProperty<string>(ProductCodeProperty); 
			}
		}
		/// <summary>
		///产品名称 
		/// </summary>
		[ObjectModel.Label("产品名称")]
		public static readonly CYVIVO.Domain.Property<string> ProductNameProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.ProductName, e => e.WorkOrder.Product.Name);
		/// <summary>
		///产品名称 
		/// </summary>
		public string ProductName
		{
			// This view uses the same two-hop path as ProductCode but ends at Name.
			get 
			{
				return GetProperty<string>(ProductNameProperty); 
			}
		}
		/// <summary>
		///组件编码 
		/// </summary>
		[ObjectModel.Label("组件编码")]
		public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		/// <summary>
		///组件编码 
		/// </summary>
		public string ItemCode
		{
			// The view path runs through the Item reference, so its value depends on ItemId.
			get 
			{
				return GetProperty<string>(ItemCodeProperty); 
			}
		}
		/// <summary>
		///组件名称 
		/// </summary>
		[ObjectModel.Label("组件名称")]
		public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
		/// <summary>
		///组件名称 
		/// </summary>
		public string ItemName
		{
			// This view uses the same single hop through Item as ItemCode and ends at Name.
			get 
			{
				return GetProperty<string>(ItemNameProperty); 
			}
		}
		/// <summary>
		///单位 
		/// </summary>
		[ObjectModel.Label("单位")]
		public static readonly CYVIVO.Domain.Property<string> UnitNameProperty = CYVIVO.Domain.P<WorkShareDetail>.RegisterView(e => e.UnitName, p=>p.Item.Unit.Name);
		/// <summary>
		///单位 
		/// </summary>
		public string UnitName
		{
			// The view path takes three hops, Item then Unit then Name. It is the longest chain
			// declared on this entity.
			get 
			{
				return GetProperty<string>(UnitNameProperty); 
			}
		}
		#region 构造函数
		/// <summary>
		/// The constructor body is empty, so no property gets a value here. Every field keeps what
		/// the registry gives it until it is assigned.
		/// </summary>
		public WorkShareDetail()
		{
		}
		#endregion
	}
	
	/// <summary>
	/// This config class is internal, so only this assembly can see it. It sets up persistence
	/// metadata for WorkShareDetail and nothing else.
	/// </summary>
	internal class WorkShareDetailConfig : CYVIVO.MetaModel.EntityConfig<WorkShareDetail>
	{
		protected override void ConfigMeta()
		{
			// The table name is set first, and then every property is mapped by one call instead
			// of being listed here. A newly registered property is picked up without changing this
			// method.
			this.Meta.MapTable("WORK_SHARE_DTL").MapAllProperties();
			// This call is made on the same Meta object right after the table mapping, in the same
			// ConfigMeta override.
			this.Meta.EnablePhantoms();
		}
	}
}
