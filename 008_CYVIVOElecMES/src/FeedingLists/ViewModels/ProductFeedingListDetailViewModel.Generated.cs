/*
 * Defines a serializable root view model for one detail row of a product feeding list import. Each
 * row holds station and slot position, material, quantity, verification flags and a reference to
 * an import solution. Every value sits behind a static registered property descriptor. The
 * instance properties only forward to the base ViewModel's GetProperty/SetProperty or
 * GetRefId/SetRefId/GetRefEntity/SetRefEntity, so the base class owns the storage. The constructor
 * sets the panel quantity to 1 before any caller touches the instance.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Runtime.Serialization;
using global::CYVIVO.ObjectModel;
using global::CYVIVO.Domain;
using global::CYVIVO.Elec.Core.Enums;
using global::CYVIVO.Elec.Core.Solutions;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
   /// <summary>
   /// Serializable lets the runtime serialize instances. RootEntity and Label come from the
   /// imported framework namespaces. Static field initializers run in textual order, so
   /// SolutionIdProperty must stay declared before SolutionProperty, which is built from it;
   /// reordering them would pass a null descriptor. Every descriptor is registered once per type
   /// from a lambda naming its instance property, and that property reads and writes through the
   /// same descriptor, so each pair must refer to each other.
   /// </summary>
   [Serializable]
   [RootEntity]
   [Label("产品料站导入明细信息")]
   public class ProductFeedingListDetailViewModel : ViewModel
   {

      	/// <summary>
      	/// Any non-default starting value belongs here, after the base constructor has run, so it
      	/// is stored through the registered descriptor like any later assignment.
      	/// </summary>
      	public ProductFeedingListDetailViewModel()
      	{
      		// Assigning through the property writes to PanelQtyProperty. Without this line a fresh
      		// row would report 0 panels, the int default, while other unset fields keep their type
      		// defaults: Qty 0, IsFeeding false, Angle null.
      		this.PanelQty = 1;
      	}

      /// <summary>
      /// 导入方案Id
      /// </summary>
      [Label("导入方案")]
      public static readonly IRefIdProperty SolutionIdProperty = P<ProductFeedingListDetailViewModel>.RegisterRefId(e => e.SolutionId, ReferenceType.Normal);
      /// <summary>
      /// 导入方案
      /// </summary>
      public static readonly RefEntityProperty<FeedingListImportSolution> SolutionProperty = P<ProductFeedingListDetailViewModel>.RegisterRef(e => e.Solution, SolutionIdProperty);

      /// <summary>
      /// 导入方案Id
      /// </summary>
      public double SolutionId
      {
          // The id is kept by the base class under SolutionIdProperty, not in a field of this
          // class.
          get
          {
              // The explicit cast turns GetRefId's result into the double this property exposes,
              // so the stored id must be convertible to double for the read to succeed.
              return (double)GetRefId(SolutionIdProperty);
          }
          // Setting the id is one way to repoint the solution reference, because SolutionProperty
          // is registered against SolutionIdProperty.
          set
          {
              // Writes the raw id only. Resolving it to a FeedingListImportSolution is left to
              // GetRefEntity in the Solution getter.
              this.SetRefId(SolutionIdProperty, value);
          }
      }
      /// <summary>
      /// 导入方案
      /// </summary>
      public FeedingListImportSolution Solution
      {
          // Reads the same reference as SolutionId, seen as an entity rather than an id.
          get
          {
              // GetRefEntity uses SolutionProperty, which was registered with SolutionIdProperty
              // as its id, so the entity returned corresponds to the id in SolutionId.
              return GetRefEntity(SolutionProperty);
          }
          // Assigning an entity goes through SetRefEntity on the same reference descriptor,
          // keeping the id and entity views of one reference together.
          set
          {
              // A null value is passed through to the base class as is; this setter does not check
              // it.
              SetRefEntity(SolutionProperty, value);
          }
      }

      /// <summary>
      /// 设备编码
      /// </summary>
      [Label("设备编码")]
      public static readonly Property<string>	EquipAccountCodeProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.EquipAccountCode);
      /// <summary>
      /// 设备台账Id
      /// </summary>
      [Label("设备台账Id")]
      public static readonly Property<double?>	EquipAccountIdProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.EquipAccountId);
      /// <summary>
      /// 分区
      /// </summary>
      [Label("分区")]
      public static readonly Property<string>	SubareaProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.Subarea);
      /// <summary>
      /// 大站位
      /// </summary>
      [Label("大站位")]
      public static readonly Property<string>	BigStanceProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.BigStance);
      /// <summary>
      /// 站位
      /// </summary>
      [Label("站位")]
      public static readonly Property<string>	StanceProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.Stance);
      /// <summary>
      /// 槽位
      /// </summary>
      [Label("槽位")]
      public static readonly Property<string>	SlotPositionProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.SlotPosition);
      /// <summary>
      /// 料站表模型型号
      /// </summary>
      [Label("Feeder")]
      public static readonly Property<string>	FeiModelProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.FeiModel);
      /// <summary>
      /// 物料Id
      /// </summary>
      [Label("物料Id")]
      public static readonly Property<double>	ItemIdProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ItemId);
      /// <summary>
      /// 物料编码
      /// </summary>
      [Label("物料编码")]
      public static readonly Property<string>	ItemCodeProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ItemCode);
      /// <summary>
      /// 物料名称
      /// </summary>
      [Label("物料名称")]
      public static readonly Property<string>	ItemNameProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ItemName);
      /// <summary>
      /// 规格型号
      /// </summary>
      [Label("规格型号")]
      public static readonly Property<string>	SpecificationModelProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.SpecificationModel);
      /// <summary>
      /// 物料属性值
      /// </summary>
      [Label("物料属性值")]
      public static readonly Property<string>	ItemPropertyValueProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ItemPropertyValue);
      /// <summary>
      /// 数量
      /// </summary>
      [Label("数量")]
      public static readonly Property<decimal>	QtyProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.Qty);
      /// <summary>
      /// 点位
      /// </summary>
      [Label("点位")]
      public static readonly Property<string>	TagNumberProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.TagNumber);
      /// <summary>
      /// 极性/角度
      /// </summary>
      [Label("极性/角度")]
      public static readonly Property<decimal?>	AngleProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.Angle);
      /// <summary>
      /// 是否主料
      /// </summary>
      [Label("是否主料")]
      public static readonly Property<bool>	IsMainMaterialProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.IsMainMaterial);
      /// <summary>
      /// 主料编码
      /// </summary>
      [Label("主料编码")]
      public static readonly Property<string>	MainMaterialCodeProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.MainMaterialCode);
      /// <summary>
      /// 差异信息
      /// </summary>
      [Label("差异信息")]
      public static readonly Property<string>	DiffInforProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.DiffInfor);
      /// <summary>
      /// 文件名称
      /// </summary>
      [Label("文件名称")]
      public static readonly Property<string>	FileNameProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.FileName);
      /// <summary>
      /// 拼版数
      /// </summary>
      [Label("拼版数")]
      public static readonly Property<int>	PanelQtyProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.PanelQty);
      /// <summary>
      /// 是否料站表信息
      /// </summary>
      [Label("是否料站表信息")]
      public static readonly Property<bool>	IsFeedingProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.IsFeeding);
      /// <summary>
      /// 是否强制校验通过
      /// </summary>
      [Label("是否强制校验通过")]
      public static readonly Property<bool>	IsVerifyPassProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.IsVerifyPass);
      /// <summary>
      /// 板面
      /// </summary>
      [Label("板面")]
      public static readonly Property<Deck?>	DeckProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.Deck);
      /// <summary>
      /// 产线Id
      /// </summary>
      [Label("产线Id")]
      public static readonly Property<double>	ResourceIdProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ResourceId);
      /// <summary>
      /// 产品Id
      /// </summary>
      public static readonly Property<double>	ProductIdProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ProductId);
      /// <summary>
      /// 是否组合替代料
      /// </summary>
      [Label("是否组合替代料")]
      public static readonly Property<bool>	IsCombinationProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.IsCombination);
      /// <summary>
      /// 是否不能强制校验
      /// </summary>
      [Label("是否不能强制校验")]
      public static readonly Property<bool>	IsNoPassProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.IsNoPass);
      /// <summary>
      /// 替代组
      /// </summary>
      [Label("替代组")]
      public static readonly Property<string>	ReplateGroupProperty = P<ProductFeedingListDetailViewModel>.Register(e => e.ReplateGroup);


      /// <summary>
      /// 设备编码
      /// </summary>
      public string EquipAccountCode
      {
          // Returns null until set, since string has no other default here.
          get
          {
              return GetProperty(EquipAccountCodeProperty);
          }
          // The code is stored independently of EquipAccountId; nothing in this class keeps the
          // two in step.
          set
          {
              this.SetProperty(EquipAccountCodeProperty,value);
          }
      }
      /// <summary>
      /// 设备台账Id
      /// </summary>
      public double? EquipAccountId
      {
          // Nullable, so an unset equipment id reads as null rather than 0, unlike ResourceId and
          // ProductId.
          get
          {
              return GetProperty(EquipAccountIdProperty);
          }
          set
          {
              this.SetProperty(EquipAccountIdProperty,value);
          }
      }
      /// <summary>
      /// 分区
      /// </summary>
      public string Subarea
      {
          // Subarea, BigStance, Stance and SlotPosition are four separate strings; the code does
          // not combine or check them against each other.
          get
          {
              return GetProperty(SubareaProperty);
          }
          set
          {
              this.SetProperty(SubareaProperty,value);
          }
      }
      /// <summary>
      /// 大站位
      /// </summary>
      public string BigStance
      {
          get
          {
              return GetProperty(BigStanceProperty);
          }
          set
          {
              this.SetProperty(BigStanceProperty,value);
          }
      }
      /// <summary>
      /// 站位
      /// </summary>
      public string Stance
      {
          get
          {
              return GetProperty(StanceProperty);
          }
          set
          {
              this.SetProperty(StanceProperty,value);
          }
      }
      /// <summary>
      /// 槽位
      /// </summary>
      public string SlotPosition
      {
          get
          {
              return GetProperty(SlotPositionProperty);
          }
          set
          {
              this.SetProperty(SlotPositionProperty,value);
          }
      }
      /// <summary>
      /// 料站表模型型号
      /// </summary>
      public string FeiModel
      {
          // Read and written through FeiModelProperty, whose Label is "Feeder" rather than a
          // Chinese caption like its neighbours.
          get
          {
              return GetProperty(FeiModelProperty);
          }
          set
          {
              this.SetProperty(FeiModelProperty,value);
          }
      }
      /// <summary>
      /// 物料Id
      /// </summary>
      public double ItemId
      {
          // A non-nullable double, so a row whose material was never set reads 0 rather than null.
          get
          {
              return GetProperty(ItemIdProperty);
          }
          set
          {
              this.SetProperty(ItemIdProperty,value);
          }
      }
      /// <summary>
      /// 物料编码
      /// </summary>
      public string ItemCode
      {
          // ItemCode, ItemName and ItemId are stored separately, and setting one does not fill in
          // the others.
          get
          {
              return GetProperty(ItemCodeProperty);
          }
          set
          {
              this.SetProperty(ItemCodeProperty,value);
          }
      }
      /// <summary>
      /// 物料名称
      /// </summary>
      public string ItemName
      {
          get
          {
              return GetProperty(ItemNameProperty);
          }
          set
          {
              this.SetProperty(ItemNameProperty,value);
          }
      }
      /// <summary>
      /// 规格型号
      /// </summary>
      public string SpecificationModel
      {
          get
          {
              return GetProperty(SpecificationModelProperty);
          }
          set
          {
              this.SetProperty(SpecificationModelProperty,value);
          }
      }
      /// <summary>
      /// 物料属性值
      /// </summary>
      public string ItemPropertyValue
      {
          get
          {
              return GetProperty(ItemPropertyValueProperty);
          }
          set
          {
              this.SetProperty(ItemPropertyValueProperty,value);
          }
      }
      /// <summary>
      /// 数量
      /// </summary>
      public decimal Qty
      {
          // A decimal with default 0, so an unset quantity cannot be told apart from an explicit
          // zero.
          get
          {
              return GetProperty(QtyProperty);
          }
          set
          {
              this.SetProperty(QtyProperty,value);
          }
      }
      /// <summary>
      /// 点位
      /// </summary>
      public string TagNumber
      {
          get
          {
              return GetProperty(TagNumberProperty);
          }
          set
          {
              this.SetProperty(TagNumberProperty,value);
          }
      }
      /// <summary>
      /// 极性/角度
      /// </summary>
      public decimal? Angle
      {
          // Nullable decimal, so null (no value given) stays distinct from an angle of 0.
          get
          {
              return GetProperty(AngleProperty);
          }
          set
          {
              this.SetProperty(AngleProperty,value);
          }
      }
      /// <summary>
      /// 是否主料
      /// </summary>
      public bool IsMainMaterial
      {
          // This flag and MainMaterialCode are stored independently; the code does not require a
          // code when the flag is true.
          get
          {
              return GetProperty(IsMainMaterialProperty);
          }
          set
          {
              // Calling SetProperty without "this." is the same base-class call as in the other
              // setters.
              SetProperty(IsMainMaterialProperty,value);
          }
      }
      /// <summary>
      /// 主料编码
      /// </summary>
      public string MainMaterialCode
      {
          get
          {
              return GetProperty(MainMaterialCodeProperty);
          }
          set
          {
              this.SetProperty(MainMaterialCodeProperty,value);
          }
      }
      /// <summary>
      /// 差异信息
      /// </summary>
      public string DiffInfor
      {
          // Plain string storage; this class never fills the value itself.
          get
          {
              return GetProperty(DiffInforProperty);
          }
          set
          {
              this.SetProperty(DiffInforProperty,value);
          }
      }
      /// <summary>
      /// 文件名称
      /// </summary>
      public string FileName
      {
          get
          {
              return GetProperty(FileNameProperty);
          }
          set
          {
              this.SetProperty(FileNameProperty,value);
          }
      }
      /// <summary>
      /// 拼版数
      /// </summary>
      public int PanelQty
      {
          // Reads 1 on a new instance because of the constructor, not because of the descriptor.
          get
          {
              return GetProperty(PanelQtyProperty);
          }
          set
          {
              // No range check is made here, so 0 or a negative panel count is stored as given.
              this.SetProperty(PanelQtyProperty,value);
          }
      }
      /// <summary>
      /// 是否料站表信息
      /// </summary>
      public bool IsFeeding
      {
          // A plain bool defaulting to false; nothing in this class sets it.
          get
          {
              return GetProperty(IsFeedingProperty);
          }
          set
          {
              SetProperty(IsFeedingProperty,value);
          }
      }
      /// <summary>
      /// 是否强制校验通过
      /// </summary>
      public bool IsVerifyPass
      {
          // IsVerifyPass and IsNoPass are separate booleans, and this class does not stop both
          // from being true at once.
          get
          {
              return GetProperty(IsVerifyPassProperty);
          }
          set
          {
              SetProperty(IsVerifyPassProperty,value);
          }
      }
      /// <summary>
      /// 板面
      /// </summary>
      public Deck? Deck
      {
          // A nullable enum, so a row with no board side reads null instead of the first Deck
          // member.
          get
          {
              return GetProperty(DeckProperty);
          }
          set
          {
              this.SetProperty(DeckProperty,value);
          }
      }
      /// <summary>
      /// 产线Id
      /// </summary>
      public double ResourceId
      {
          // Non-nullable, so an unset line id reads 0.
          get
          {
              return GetProperty(ResourceIdProperty);
          }
          set
          {
              this.SetProperty(ResourceIdProperty,value);
          }
      }
      /// <summary>
      /// 产品Id
      /// </summary>
      public double ProductId
      {
          // The descriptor behind this property carries no Label attribute, unlike the rest of the
          // class.
          get
          {
              return GetProperty(ProductIdProperty);
          }
          set
          {
              this.SetProperty(ProductIdProperty,value);
          }
      }
      /// <summary>
      /// 是否组合替代料
      /// </summary>
      public bool IsCombination
      {
          // Stored independently of ReplateGroup; the code does not link the flag to a group
          // value.
          get
          {
              return GetProperty(IsCombinationProperty);
          }
          set
          {
              SetProperty(IsCombinationProperty,value);
          }
      }
      /// <summary>
      /// 是否不能强制校验
      /// </summary>
      public bool IsNoPass
      {
          // Read from IsNoPassProperty and defaulting to false, as every bool property here does.
          get
          {
              return GetProperty(IsNoPassProperty);
          }
          set
          {
              SetProperty(IsNoPassProperty,value);
          }
      }
      /// <summary>
      /// 替代组
      /// </summary>
      public string ReplateGroup
      {
          // Returns null until a group is assigned.
          get
          {
              return GetProperty(ReplateGroupProperty);
          }
          set
          {
              // Writes through ReplateGroupProperty, the last descriptor registered above.
              this.SetProperty(ReplateGroupProperty,value);
          }
      }
   }
}
