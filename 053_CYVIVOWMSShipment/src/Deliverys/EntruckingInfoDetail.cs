/*
 * Holds one loading record under a delivery note. It stores the vehicle plate, box number, seal
 * number, piece count, gross weight and volume, an abnormal-information note, and several
 * packing-material fields kept as free text. EntruckingInfoDetailConfig adds a rule that rejects
 * rows sharing the same delivery note, plate number and box number. The config also maps the
 * entity to its own table and enables inventory organization and phantoms. Because BoxNumber is
 * also marked Required, a box number must be present and must not repeat for the same plate within
 * one delivery note.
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
using CYVIVO.Domain.Validation;
using CYVIVO.Common;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    ///<summary>
    /// 装车信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("装车信息")]
    public class EntruckingInfoDetail : DataEntity
    {
		#region 属性定义
        
		///<summary>交货单</summary>
		[Label("交货单")] 
		public static readonly IRefIdProperty DeliveryNoteIdProperty = P<EntruckingInfoDetail>.RegisterRefId(e=>e.DeliveryNoteId,ReferenceType.Parent);
		/// <summary>
		/// This is the parent link to the delivery note, cast to a non-nullable double. It is the
		/// first of the three keys in the duplicate rule below, so rows under different delivery
		/// notes may reuse the same plate and box pair.
		/// </summary>
		public double DeliveryNoteId
		{
			get{return (double)GetRefId(DeliveryNoteIdProperty);}	
			set{SetRefId(DeliveryNoteIdProperty,value);}
		}
		public static readonly RefEntityProperty<DeliveryNote> DeliveryNoteProperty = P<EntruckingInfoDetail>.RegisterRef(e => e.DeliveryNote, DeliveryNoteIdProperty);
		public DeliveryNote DeliveryNote
		{
			get{return GetRefEntity(DeliveryNoteProperty);}
			set{SetRefEntity(DeliveryNoteProperty,value);}
		}
		///<summary>车牌号</summary>
		[Label("车牌号")] 
		public static readonly Property<string> CarNumberProperty = P<EntruckingInfoDetail>.Register(e => e.CarNumber);
		/// <summary>
		/// Unlike BoxNumber, CarNumber carries no Required attribute, yet it is still part of the
		/// uniqueness key declared in the config below.
		/// </summary>
		public string CarNumber
		{
			get{return GetProperty(CarNumberProperty);}
			set{SetProperty(CarNumberProperty,value);}
		}
		///<summary>箱号</summary>
		[Label("箱号")] 
		[Required]
		public static readonly Property<string> BoxNumberProperty = P<EntruckingInfoDetail>.Register(e => e.BoxNumber);
		public string BoxNumber
		{
			get{return GetProperty(BoxNumberProperty);}
			set{SetProperty(BoxNumberProperty,value);}
		}
		///<summary>封号</summary>
		[Label("封号")] 
		public static readonly Property<string> SealNumberProperty = P<EntruckingInfoDetail>.Register(e => e.SealNumber);
		public string SealNumber
		{
			get{return GetProperty(SealNumberProperty);}
			set{SetProperty(SealNumberProperty,value);}
		}
		///<summary>件数</summary>
		[Label("件数")] 
		public static readonly Property<decimal> NumberPiecesProperty = P<EntruckingInfoDetail>.Register(e => e.NumberPieces);
		/// <summary>
		/// Piece count, gross weight and volume are decimals, and AddValidations below declares no
		/// range rule for any of them.
		/// </summary>
		public decimal NumberPieces
		{
			get{return GetProperty(NumberPiecesProperty);}
			set{SetProperty(NumberPiecesProperty,value);}
		}
		///<summary>毛重</summary>
		[Label("毛重")] 
		public static readonly Property<decimal> WeightProperty = P<EntruckingInfoDetail>.Register(e => e.Weight);
		public decimal Weight
		{
			get{return GetProperty(WeightProperty);}
			set{SetProperty(WeightProperty,value);}
		}
		///<summary>体积</summary>
		[Label("体积")] 
		public static readonly Property<decimal> VolumeProperty = P<EntruckingInfoDetail>.Register(e => e.Volume);
		public decimal Volume
		{
			get{return GetProperty(VolumeProperty);}
			set{SetProperty(VolumeProperty,value);}
		}
		///<summary>异常信息</summary>
		[Label("异常信息")] 
		public static readonly Property<string> AbnormalInfoProperty = P<EntruckingInfoDetail>.Register(e => e.AbnormalInfo);
		public string AbnormalInfo
		{
			get{return GetProperty(AbnormalInfoProperty);}
			set{SetProperty(AbnormalInfoProperty,value);}
		}
		///<summary>纸格板</summary>
		[Label("纸格板")] 
		public static readonly Property<string> TympanProperty = P<EntruckingInfoDetail>.Register(e => e.Tympan);
		/// <summary>
		/// Tympan, Batten, Glue, SeamFabric and Other record packing materials as free text
		/// strings, not as numeric quantities.
		/// </summary>
		public string Tympan
		{
			get{return GetProperty(TympanProperty);}
			set{SetProperty(TympanProperty,value);}
		}
		///<summary>木方</summary>
		[Label("木方")] 
		public static readonly Property<string> BattenProperty = P<EntruckingInfoDetail>.Register(e => e.Batten);
		public string Batten
		{
			get{return GetProperty(BattenProperty);}
			set{SetProperty(BattenProperty,value);}
		}
		///<summary>胶水</summary>
		[Label("胶水")] 
		public static readonly Property<string> GlueProperty = P<EntruckingInfoDetail>.Register(e => e.Glue);
		public string Glue
		{
			get{return GetProperty(GlueProperty);}
			set{SetProperty(GlueProperty,value);}
		}
		///<summary>接缝布</summary>
		[Label("接缝布")] 
		public static readonly Property<string> SeamFabricProperty = P<EntruckingInfoDetail>.Register(e => e.SeamFabric);
		public string SeamFabric
		{
			get{return GetProperty(SeamFabricProperty);}
			set{SetProperty(SeamFabricProperty,value);}
		}
		///<summary>其他</summary>
		[Label("其他")] 
		public static readonly Property<string> OtherProperty = P<EntruckingInfoDetail>.Register(e => e.Other);
		public string Other
		{
			get{return GetProperty(OtherProperty);}
			set{SetProperty(OtherProperty,value);}
		}

		#endregion
    }

    internal class EntruckingInfoDetailConfig : EntityConfig<EntruckingInfoDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Calling the base first keeps the rules already declared for the entity, and the
            // uniqueness rule is then added on top of them.
            base.AddValidations(rules);

            // For example, two rows under delivery note 5 with plate A1 and box B7 break this
            // rule. The same plate with box B8 passes, and so does the same pair under delivery
            // note 6. The message builder ignores its argument, so every violation shows the same
            // localized text.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { EntruckingInfoDetail.DeliveryNoteIdProperty, EntruckingInfoDetail.CarNumberProperty, EntruckingInfoDetail.BoxNumberProperty },
                MessageBuilder = e => 
                        $"相同收货单不能有重复车牌号和箱号!".L10N()
            });
        }
        protected override void ConfigMeta()
        {
            // Unlike DeliveryNoteLogConfig, this config enables inventory organization and does
            // not call DisableDataSync.
            Meta.MapTable("ENTRUCKING_INFO_DTL").MapAllProperties();
            Meta.EnableInvOrg(); //启用库存组织
            Meta.EnablePhantoms();  //启用虚拟属性
        }
    }
}
