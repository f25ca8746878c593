/*
 * Defines the packing requirement bill as a root data entity. Every field is a statically
 * registered property, and its accessor reads and writes through the entity's
 * GetProperty/SetProperty store rather than a backing field. The customer link is held twice: as a
 * Double id and as a reference entity registered against that id. The customer name and short name
 * are read-only view properties drawn through that reference. Three child collections (requirement
 * details, box details and outbound packing lists) hang off the bill as list properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.PackingRequireBills.Configs;
namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
   /// <summary>
   /// The attributes tie the entity to its criteria type and to four extra configuration types,
   /// alongside the table mapping in PackingRequireBillConfig.
   /// </summary>
   [Serializable]
   [RootEntity]
   [ConditionQueryType(typeof(PackingRequireBillCriteria))]
   [EntityWithConfig(typeof(PackingRequireBillNoConfig))]
   [EntityWithConfig(typeof(PackingRequireBoxDetailNoConfig))]
   [EntityWithConfig(typeof(PackingRequireBoxMarkConfig))]
   [EntityWithConfig(typeof(ValidateScanAllBoxConfig))]
   [Label("装箱需求单")]
   public class PackingRequireBill : DataEntity
   {
      /// <summary>
      /// Required and NotDuplicate attach the framework's validation to the bill number, so a save
      /// can be rejected on this field alone.
      /// </summary>
      [Required,NotDuplicate]
      [Label("装箱单号")]
      public static readonly Property<String> NoProperty = P<PackingRequireBill>.Register(e=>e.No);

      public String No
      {
         get { return this.GetProperty(NoProperty); }
         set { this.SetProperty(NoProperty, value); }
      }

      [Label("装箱状态")]
      public static readonly Property<PackingState> PackingStateProperty = P<PackingRequireBill>.Register(e=>e.PackingState);

      public PackingState PackingState
      {
         get { return this.GetProperty(PackingStateProperty); }
         set { this.SetProperty(PackingStateProperty, value); }
      }

      /// <summary>
      /// The upload flag uses the YesNo type rather than Boolean, so code that compares it must use
      /// YesNo values.
      /// </summary>
      [Label("上传TMS状态")]
      public static readonly Property<YesNo> UploadStateProperty = P<PackingRequireBill>.Register(e=>e.UploadState);

      public YesNo UploadState
      {
         get { return this.GetProperty(UploadStateProperty); }
         set { this.SetProperty(UploadStateProperty, value); }
      }

      [Label("发货装箱单")]
      public static readonly Property<String> TmsNoProperty = P<PackingRequireBill>.Register(e=>e.TmsNo);

      public String TmsNo
      {
         get { return this.GetProperty(TmsNoProperty); }
         set { this.SetProperty(TmsNoProperty, value); }
      }

      [Label("客户")]
      public static readonly IRefIdProperty CustomerIdProperty = P<PackingRequireBill>.RegisterRefId<Double>(e=>e.CustomerId,ReferenceType.Normal);

      public Double CustomerId
      {
         get { return (Double)this.GetRefId(CustomerIdProperty); }
         set { this.SetRefId(CustomerIdProperty, value); }
      }

      /// <summary>
      /// Registered against CustomerIdProperty, so this entity reference and the Double id above
      /// describe the same customer link.
      /// </summary>
      public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<PackingRequireBill>.RegisterRef<CSM.Customers.Customer>(e=>e.Customer ,CustomerIdProperty);

      public CSM.Customers.Customer Customer
      {
         get { return this.GetRefEntity(CustomerProperty); }
         set { this.SetRefEntity(CustomerProperty, value); }
      }

      /// <summary>
      /// The totals are nullable Decimals, so an unset total reads as null rather than 0. Sums over
      /// them must handle null.
      /// </summary>
      [Label("总箱数")]
      public static readonly Property<Decimal?> PackingNumProperty = P<PackingRequireBill>.Register(e=>e.PackingNum);

      public Decimal? PackingNum
      {
         get { return this.GetProperty(PackingNumProperty); }
         set { this.SetProperty(PackingNumProperty, value); }
      }

      [Label("总重量")]
      public static readonly Property<Decimal?> WeightProperty = P<PackingRequireBill>.Register(e=>e.Weight);

      public Decimal? Weight
      {
         get { return this.GetProperty(WeightProperty); }
         set { this.SetProperty(WeightProperty, value); }
      }

      [Label("总泡重")]
      public static readonly Property<Decimal?> BubbleWeightProperty = P<PackingRequireBill>.Register(e=>e.BubbleWeight);

      public Decimal? BubbleWeight
      {
         get { return this.GetProperty(BubbleWeightProperty); }
         set { this.SetProperty(BubbleWeightProperty, value); }
      }

      /// <summary>
      /// A non-nullable Int32, so a new bill starts with a print count of 0.
      /// </summary>
      [Label("打印次数")]
      public static readonly Property<Int32> PrintTimeProperty = P<PackingRequireBill>.Register(e=>e.PrintTime);

      public Int32 PrintTime
      {
         get { return this.GetProperty(PrintTimeProperty); }
         set { this.SetProperty(PrintTimeProperty, value); }
      }

      /// <summary>
      /// Both flags are non-nullable Booleans and read false until set.
      /// </summary>
      [Label("条码生成")]
      public static readonly Property<Boolean> IsCreateProperty = P<PackingRequireBill>.Register(e=>e.IsCreate);

      public Boolean IsCreate
      {
         get { return this.GetProperty(IsCreateProperty); }
         set { this.SetProperty(IsCreateProperty, value); }
      }

      [Label("下推销售出库")]
      public static readonly Property<Boolean> IsCreateSoProperty = P<PackingRequireBill>.Register(e=>e.IsCreateSo);

      public Boolean IsCreateSo
      {
         get { return this.GetProperty(IsCreateSoProperty); }
         set { this.SetProperty(IsCreateSoProperty, value); }
      }

      [Label("装箱计划单号")]
      public static readonly Property<String> InterPackingPlanNoProperty = P<PackingRequireBill>.Register(e=>e.InterPackingPlanNo);

      public String InterPackingPlanNo
      {
         get { return this.GetProperty(InterPackingPlanNoProperty); }
         set { this.SetProperty(InterPackingPlanNoProperty, value); }
      }

      [Label("来源")]
      public static readonly Property<String> SourceCodeProperty = P<PackingRequireBill>.Register(e=>e.SourceCode);

      public String SourceCode
      {
         get { return this.GetProperty(SourceCodeProperty); }
         set { this.SetProperty(SourceCodeProperty, value); }
      }

      [Label("备注1")]
      public static readonly Property<String> Remark1Property = P<PackingRequireBill>.Register(e=>e.Remark1);

      public String Remark1
      {
         get { return this.GetProperty(Remark1Property); }
         set { this.SetProperty(Remark1Property, value); }
      }

      [Label("备注2")]
      public static readonly Property<String> Remark2Property = P<PackingRequireBill>.Register(e=>e.Remark2);

      public String Remark2
      {
         get { return this.GetProperty(Remark2Property); }
         set { this.SetProperty(Remark2Property, value); }
      }

      [Label("备注3")]
      public static readonly Property<String> Remark3Property = P<PackingRequireBill>.Register(e=>e.Remark3);

      public String Remark3
      {
         get { return this.GetProperty(Remark3Property); }
         set { this.SetProperty(Remark3Property, value); }
      }

      /// <summary>
      /// A view property with no setter. Its value comes through the Customer reference's Name, so
      /// it can only change by pointing the bill at another customer.
      /// </summary>
      [Label("客户名称")]
      public static readonly Property<String> CustomerNameProperty = P<PackingRequireBill>.RegisterView(e=>e.CustomerName,p=>p.Customer.Name);

      public String CustomerName
      {
         get { return this.GetProperty(CustomerNameProperty); }
      }

      /// <summary>
      /// Read-only like CustomerName, taken from the referenced customer's ShortName.
      /// </summary>
      [Label("客户简称")]
      public static readonly Property<String> CustomerShortNameProperty = P<PackingRequireBill>.RegisterView(e=>e.CustomerShortName,p=>p.Customer.ShortName);

      public String CustomerShortName
      {
         get { return this.GetProperty(CustomerShortNameProperty); }
      }

      /// <summary>
      /// The child lists have getters only and are read through GetLazyList. Callers add to or
      /// remove from the returned list rather than replacing it.
      /// </summary>
      public static readonly ListProperty<EntityList<PackingRequireDetail>> DetailListProperty = P<PackingRequireBill>.RegisterList(e=>e.DetailList);

      public EntityList<PackingRequireDetail> DetailList
      {
         get { return this.GetLazyList(DetailListProperty); }
      }

      public static readonly ListProperty<EntityList<PackingRequireBoxDetail>> BoxDetailListProperty = P<PackingRequireBill>.RegisterList(e=>e.BoxDetailList);

      public EntityList<PackingRequireBoxDetail> BoxDetailList
      {
         get { return this.GetLazyList(BoxDetailListProperty); }
      }

      /// <summary>
      /// Unlike the other two lists, this one holds OutboundPackingList items, even though the
      /// property is named PackingDetailList.
      /// </summary>
      public static readonly ListProperty<EntityList<OutboundPackingList>> PackingDetailListProperty = P<PackingRequireBill>.RegisterList(e=>e.PackingDetailList);

      public EntityList<OutboundPackingList> PackingDetailList
      {
         get { return this.GetLazyList(PackingDetailListProperty); }
      }
   }
}
