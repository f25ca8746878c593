/*
 * Declares SilkProductionNoteModel, a read-only projection of production notes of type Silk. Each
 * row also carries the linked work order Id and the product batch.
 * SilkProductionNoteModelEntityConfig builds the view: it joins notes to their silk work-order
 * links, the work orders and the produced items. It then keeps only silk notes, and
 * MapAllProperties binds the properties to those columns.
 */
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using System;

namespace CYVIVO.QMS.Interface
{
	/// <summary>
	/// The Id holds the production note's Id, so it is a Double like the note key.
	/// </summary>
	[Serializable, RootEntity, LabelAttribute("草丝生产通知单(简单数据)")]
	public class SilkProductionNoteModel : Entity<Double>
	{
		/// <summary>
		/// This is nullable in the model even though the inner join in the view always supplies a
		/// work order Id.
		/// </summary>
		[LabelAttribute("工单Id")]
		public static readonly Property<double?> WorkOrderIdProperty = P<SilkProductionNoteModel>.Register(e => e.WorkOrderId);
		[LabelAttribute("生产批次")]
		public static readonly Property<string> ProductBatchProperty = P<SilkProductionNoteModel>.Register(e => e.ProductBatch);
		[LabelAttribute("客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<SilkProductionNoteModel>.Register(e => e.CustomerName);
		[LabelAttribute("通知单号")]
		[Required]
		public static readonly Property<string> NoProperty = P<SilkProductionNoteModel>.Register(e => e.No);
		[LabelAttribute("合同号")]
		public static readonly Property<string> ContractNoProperty = P<SilkProductionNoteModel>.Register(e => e.ContractNo);


		/// <summary>
		/// These accessors go through the registered managed properties rather than through backing
		/// fields.
		/// </summary>
		public double? WorkOrderId
		{
			get { return GetProperty(WorkOrderIdProperty); }
			set { SetProperty(WorkOrderIdProperty, value); }
		}

		public string ProductBatch
		{
			get { return GetProperty(ProductBatchProperty); }
			set { SetProperty(ProductBatchProperty, value); }
		}

		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
			set { SetProperty(CustomerNameProperty, value); }
		}

		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}

		public string ContractNo
		{
			get { return GetProperty(ContractNoProperty); }
			set { SetProperty(ContractNoProperty, value); }
		}
	}
	#region SilkProductionNoteModelEntityConfig
	internal class SilkProductionNoteModelEntityConfig : EntityConfig<SilkProductionNoteModel>
	{
		protected override void ConfigMeta()
		{
			// The joins run from note to SilkWOProdNote link, then to the work order, then to the
			// work order's product item. All are inner joins, so a note with no link, work order
			// or existing item is left out. A note linked to several work orders yields one row
			// per link, and every such row shares the note's Id. The item is joined only as a
			// filter, because none of its columns are selected. The Where keeps only rows whose
			// NoteType is ProdNoteType.Silk.
			this.Meta.MapView(() => DB.Query<MES.ProductionNotes.ProductionNote>(null)
					   .Join<MES.SilkWorkOrders.SilkWOProdNote>((p, wp) => p.Id == wp.ProductionNoteId)
					   .Join<MES.SilkWorkOrders.SilkWOProdNote, MES.WorkOrders.WorkOrder>((wp, w) => wp.WorkOrderId == w.Id)
					   .Join<MES.WorkOrders.WorkOrder, Items.Item>((w, i) => w.ProductId == i.Id)
					   .Select<MES.SilkWorkOrders.SilkWOProdNote, MES.WorkOrders.WorkOrder, Items.Item>((x, wp, w, i) => new
					   {
						   x.Id,
						   x.No,
						   Contract_No = x.ContractNo,
						   Work_Order_Id = w.Id,
						   Note_Type = x.NoteType,
						   Product_Batch = x.ProductBatch,
						   Customer_Name = x.CustShortName
					   })
					   .Where(p => p.NoteType == ProdNoteType.Silk)
			);
			// Runs after MapView so that WorkOrderId, ProductBatch, CustomerName, No and
			// ContractNo bind to the projected columns.
			this.Meta.MapAllProperties();
			this.Meta.IsTreeEntity = false;
		}
	}
	#endregion
}
