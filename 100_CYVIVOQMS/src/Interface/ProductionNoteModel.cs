/*
 * Declares ProductionNoteModel, a lightweight read-only projection of production notes that
 * exposes only the number, type, contract number and customer name. Its values come from a view
 * configured in ProductionNodeModelEntityConfig rather than from its own table.
 */
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// The key is a Double to match the Id of the underlying ProductionNote, which the view
    /// projects unchanged.
    /// </summary>
    [Serializable, RootEntity, LabelAttribute("生产通知单(简单数据)")]
    public class ProductionNoteModel : Entity<Double>
    {
        /// <summary>
        /// Each static Property registers a managed property. The instance properties below read
        /// and write through these registrations instead of through backing fields.
        /// </summary>
        [LabelAttribute("通知单号")]
        [Required]
        public static readonly Property<string> NoProperty = P<ProductionNoteModel>.Register(e => e.No);
		[LabelAttribute("通知单类型")]
		public static readonly Property<ProdNoteType> NoteTypeProperty = P<ProductionNoteModel>.Register(e => e.NoteType);
		[LabelAttribute("合同号")]
		public static readonly Property<string> ContractNoProperty = P<ProductionNoteModel>.Register(e => e.ContractNo);
		[LabelAttribute("客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<ProductionNoteModel>.Register(e => e.CustomerName);


		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}

		public ProdNoteType NoteType
		{
			get { return GetProperty(NoteTypeProperty); }
			set { SetProperty(NoteTypeProperty, value); }
		}

		public string ContractNo
		{
			get { return GetProperty(ContractNoProperty); }
			set { SetProperty(ContractNoProperty, value); }
		}

		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
			set { SetProperty(CustomerNameProperty, value); }
		}
	}
	#region ProductionNodeModelEntityConfigg
	/// <summary>
	/// Binds ProductionNoteModel to a view of the ProductionNote table, so every note appears here
	/// without filtering.
	/// </summary>
	internal class ProductionNodeModelEntityConfig : EntityConfig<ProductionNoteModel>
	{
		protected override void ConfigMeta()
		{
			// The Customer_Name column comes from the note's CustShortName, not from a full
			// customer name. The underscored aliases are the view column names that
			// MapAllProperties maps to No, ContractNo, NoteType and CustomerName.
			this.Meta.MapView(() => DB.Query<MES.ProductionNotes.ProductionNote>(null)
					   .Select(x => new
					   {
						   x.Id,
						   No = x.No,
						   Contract_No = x.ContractNo,
						   Note_Type = x.NoteType,
						   Customer_Name = x.CustShortName,
					   })
			);
			// Runs after MapView so that the properties bind to the projected view columns.
			this.Meta.MapAllProperties();
			this.Meta.IsTreeEntity = false;
		}
	}
	#endregion
}
