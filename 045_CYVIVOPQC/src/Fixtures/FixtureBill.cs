/*
 * FixtureBill is a root data entity holding one fixture pull-off test bill. Each field follows the
 * same pattern: a static descriptor registered through P<FixtureBill>, and a CLR property that
 * reads and writes through GetProperty/SetProperty, or through GetRefId/GetRefEntity for the
 * reference. The bill points to one GluePatrolInsp by a double id and keeps its own copies of
 * header text such as numbers, contract and customer. It also holds nullable result and status
 * enums and a lazily loaded list of FixtureBillDetail rows. The view region adds values read
 * through that reference, plus product fields that FixtureBillConfig keeps out of the table.
 */
namespace CYVIVO.PQC.Fixtures
{
  using System;
  using CYVIVO.Domain;
  using CYVIVO.ManagedProperty;
  using CYVIVO.MetaModel;
  using CYVIVO.Services;
  using CYVIVO.Data;
  using CYVIVO.EventMessages.PQC.Models;
  using CYVIVO.PQC.PatrolInspBills.Base;
  using CYVIVO.PQC.PatrolInspBills.Glue;
  using CYVIVO.ObjectModel;
  using CYVIVO.Common.Configs;
  using CYVIVO.Common;
  using CYVIVO.QMS.Common;
  using CYVIVO.EventMessages;
  
  /// <summary>
  /// Marks the bill as an aggregate root, ties condition queries to FixtureBillCriteria and
  /// attaches FixtureBillNumberConfig as its entity config.
  /// </summary>
  [Serializable][RootEntity]
  [CYVIVO.MetaModel.ConditionQueryType(typeof(FixtureBillCriteria))]
  [CYVIVO.Common.Configs.EntityWithConfig(typeof(FixtureBillNumberConfig))]
  [Label("工装拔脱力测试")]
  public class FixtureBill:DataEntity
  {
    /// <summary>
    /// The foreign key to the glue patrol inspection is typed double. GluePatrolInspProperty below
    /// is registered against this descriptor, so both describe one link.
    /// </summary>
    [Label("背胶巡检")]
    public static readonly IRefIdProperty GluePatrolInspIdProperty = P<FixtureBill>.RegisterRefId<double>(e =>  e.GluePatrolInspId, ReferenceType.Default);
    
    /// <summary>
    /// Entity-valued side of the same link, registered with GluePatrolInspIdProperty as its key
    /// property.
    /// </summary>
    public static readonly RefEntityProperty<GluePatrolInsp> GluePatrolInspProperty = P<FixtureBill>.RegisterRef<GluePatrolInsp>(e => e.GluePatrolInsp, GluePatrolInspIdProperty);
    
    public double GluePatrolInspId
    {
      // The cast to double matches the double type given to RegisterRefId above; changing one
      // without the other breaks this getter.
      get { return (double)GetRefId(GluePatrolInspIdProperty);}
  	  set { SetRefId(GluePatrolInspIdProperty,value);}
   	}
     
    public GluePatrolInsp GluePatrolInsp
    {
      // GetRefEntity resolves the GluePatrolInsp through GluePatrolInspProperty, whose key is
      // GluePatrolInspIdProperty.
      get { return GetRefEntity(GluePatrolInspProperty);}
  	  set { SetRefEntity(GluePatrolInspProperty, value);}
   	}
    
    [Label("检验单号")]
    public static readonly Property<string> NoProperty =  P<FixtureBill>.Register<string>(e =>e.No);
    public string No
    {
      get { return GetProperty(NoProperty);}
      set { this.SetProperty(NoProperty, value);}
    }
    
    /// <summary>
    /// Stored as a separate string beside GluePatrolInspId; nothing in this class copies it from
    /// the referenced GluePatrolInsp, so whoever sets the link must also set this.
    /// </summary>
    [Label("背胶巡检单号")]
    public static readonly Property<string> GluePatrolInspNoProperty =  P<FixtureBill>.Register<string>(e =>e.GluePatrolInspNo);
    public string GluePatrolInspNo
    {
      get { return GetProperty(GluePatrolInspNoProperty);}
      set { this.SetProperty(GluePatrolInspNoProperty, value);}
    }
    
    /// <summary>
    /// Reuses the GluePatrolInspType enum from the patrol inspection side. Unlike the status fields
    /// below, it is not nullable.
    /// </summary>
    [Label("单据类别")]
    public static readonly Property<GluePatrolInspType> InspTypeProperty =  P<FixtureBill>.Register<GluePatrolInspType>(e =>e.InspType);
    public GluePatrolInspType InspType
    {
      get { return GetProperty(InspTypeProperty);}
      set { this.SetProperty(InspTypeProperty, value);}
    }
    
    [Label("生产通知单号")]
    public static readonly Property<string> ProductionNoteNoProperty =  P<FixtureBill>.Register<string>(e =>e.ProductionNoteNo);
    public string ProductionNoteNo
    {
      get { return GetProperty(ProductionNoteNoProperty);}
      set { this.SetProperty(ProductionNoteNoProperty, value);}
    }
    
    [Label("合同号")]
    public static readonly Property<string> ContractNoProperty =  P<FixtureBill>.Register<string>(e =>e.ContractNo);
    public string ContractNo
    {
      get { return GetProperty(ContractNoProperty);}
      set { this.SetProperty(ContractNoProperty, value);}
    }
    
    [Label("客户编码")]
    public static readonly Property<string> CustomerCodeProperty =  P<FixtureBill>.Register<string>(e =>e.CustomerCode);
    public string CustomerCode
    {
      get { return GetProperty(CustomerCodeProperty);}
      set { this.SetProperty(CustomerCodeProperty, value);}
    }
    
    [Label("客户名称")]
    public static readonly Property<string> CustomerNameProperty =  P<FixtureBill>.Register<string>(e =>e.CustomerName);
    public string CustomerName
    {
      get { return GetProperty(CustomerNameProperty);}
      set { this.SetProperty(CustomerNameProperty, value);}
    }
    
    [Label("样块编码")]
    public static readonly Property<string> SampleBlockNoProperty =  P<FixtureBill>.Register<string>(e =>e.SampleBlockNo);
    public string SampleBlockNo
    {
      get { return GetProperty(SampleBlockNoProperty);}
      set { this.SetProperty(SampleBlockNoProperty, value);}
    }
    
    /// <summary>
    /// Nullable, so a bill can exist with no sample block timestamp.
    /// </summary>
    [Label("样块编码生成时间")]
    public static readonly Property<Nullable<DateTime>> SampleBlockNoDateProperty =  P<FixtureBill>.Register<Nullable<DateTime>>(e =>e.SampleBlockNoDate);
    public Nullable<DateTime> SampleBlockNoDate
    {
      get { return GetProperty(SampleBlockNoDateProperty);}
      set { this.SetProperty(SampleBlockNoDateProperty, value);}
    }
    
    /// <summary>
    /// The result, handling mode, order status, bill status and release flag are all nullable, so
    /// null is a valid state for each alongside their enum or bool values.
    /// </summary>
    [Label("综合判定")]
    public static readonly Property<Nullable<InspectionResult>> InspectionResultProperty =  P<FixtureBill>.Register<Nullable<InspectionResult>>(e =>e.InspectionResult);
    public Nullable<InspectionResult> InspectionResult
    {
      get { return GetProperty(InspectionResultProperty);}
      set { this.SetProperty(InspectionResultProperty, value);}
    }
    
    [Label("处理方案")]
    public static readonly Property<Nullable<ZENNOTIAProcessMode>> SolutionTypeProperty =  P<FixtureBill>.Register<Nullable<ZENNOTIAProcessMode>>(e =>e.SolutionType);
    public Nullable<ZENNOTIAProcessMode> SolutionType
    {
      get { return GetProperty(SolutionTypeProperty);}
      set { this.SetProperty(SolutionTypeProperty, value);}
    }
    
    [Label("处理人")]
    public static readonly Property<string> ResponsibleProperty =  P<FixtureBill>.Register<string>(e =>e.Responsible);
    public string Responsible
    {
      get { return GetProperty(ResponsibleProperty);}
      set { this.SetProperty(ResponsibleProperty, value);}
    }
    
    /// <summary>
    /// Carries the same label text as Responsible, but it is a separate stored string with its own
    /// column.
    /// </summary>
    [Label("处理人")]
    public static readonly Property<string> JoinResponsibleProperty =  P<FixtureBill>.Register<string>(e =>e.JoinResponsible);
    public string JoinResponsible
    {
      get { return GetProperty(JoinResponsibleProperty);}
      set { this.SetProperty(JoinResponsibleProperty, value);}
    }
    
    [Label("订单状态")]
    public static readonly Property<Nullable<OrderStateEnum>> OrderStatusProperty =  P<FixtureBill>.Register<Nullable<OrderStateEnum>>(e =>e.OrderStatus);
    public Nullable<OrderStateEnum> OrderStatus
    {
      get { return GetProperty(OrderStatusProperty);}
      set { this.SetProperty(OrderStatusProperty, value);}
    }
    
    [Label("单据状态")]
    public static readonly Property<Nullable<InspectionStatus>> BillStatusProperty =  P<FixtureBill>.Register<Nullable<InspectionStatus>>(e =>e.BillStatus);
    public Nullable<InspectionStatus> BillStatus
    {
      get { return GetProperty(BillStatusProperty);}
      set { this.SetProperty(BillStatusProperty, value);}
    }
    
    [Label("放行")]
    public static readonly Property<Nullable<bool>> IsReleaseProperty =  P<FixtureBill>.Register<Nullable<bool>>(e =>e.IsRelease);
    public Nullable<bool> IsRelease
    {
      get { return GetProperty(IsReleaseProperty);}
      set { this.SetProperty(IsReleaseProperty, value);}
    }
    
    /// <summary>
    /// Child collection of detail rows, registered as a list property rather than a column.
    /// </summary>
    [Label("明细")]
    public static readonly ListProperty<EntityList<FixtureBillDetail>> FixtureBillDetailListProperty =  P<FixtureBill>.RegisterList<EntityList<FixtureBillDetail>>(e =>e.FixtureBillDetailList);
  
    public EntityList<FixtureBillDetail> FixtureBillDetailList
    {
      // GetLazyList fetches the details on first access instead of with the bill. There is no
      // setter, so callers change the contents of the returned list.
      get { return GetLazyList(FixtureBillDetailListProperty);}
    }

    #region 视图属性

    /// <summary>
    /// RegisterView derives the value from the path GluePatrolInsp.ProductionNoteId, so it depends
    /// on the reference being set.
    /// </summary>
    [Label("生产通知单Id")]
    public static readonly Property<double> ProductionNoteIdProperty =  P<FixtureBill>.RegisterView<double>(e =>e.ProductionNoteId, p => p.GluePatrolInsp.ProductionNoteId);
    public double ProductionNoteId
    {
      get { return GetProperty(ProductionNoteIdProperty);}
      set { this.SetProperty(ProductionNoteIdProperty, value);}
    }

    /// <summary>
    /// Follows two hops, GluePatrolInsp then ProductionNote, to read Qty. The label gives the unit
    /// as square metres.
    /// </summary>
    [Label("订单批量(㎡)")]
    public static readonly Property<decimal> ProdNoteQtyProperty =  P<FixtureBill>.RegisterView<decimal>(e => e.ProdNoteQty, p => p.GluePatrolInsp.ProductionNote.Qty);
    public decimal ProdNoteQty
    {
      get { return GetProperty(ProdNoteQtyProperty); }
      set { this.SetProperty(ProdNoteQtyProperty, value); }
    }

    /// <summary>
    /// Registered with Register, not RegisterView, so despite sitting in this region it is an
    /// ordinary stored field. FixtureBillConfig does not exclude it.
    /// </summary>
    [Label("是否推送质量异常单")]
    public static readonly Property<Nullable<bool>> IsExceptionProperty =  P<FixtureBill>.Register<Nullable<bool>>(e =>e.IsException);
    public Nullable<bool> IsException
    {
      get { return GetProperty(IsExceptionProperty);}
      set { this.SetProperty(IsExceptionProperty, value);}
    }

    /// <summary>
    /// This and the six *All properties after it are plain registrations. FixtureBillConfig marks
    /// each DontMapColumn, so their values live only on the object in memory and are never saved to
    /// or loaded from the bill table.
    /// </summary>
    [Label("产品型号")]
    public static readonly Property<string> ModelAllProperty = P<FixtureBill>.Register<string>(e => e.ModelAll);
    public string ModelAll
    {
      get { return GetProperty(ModelAllProperty); }
      set { this.SetProperty(ModelAllProperty, value); }
    }

    [Label("产品名称")]
    public static readonly Property<string> ItemNameAllProperty = P<FixtureBill>.Register<string>(e => e.ItemNameAll);
    public string ItemNameAll
    {
      get { return GetProperty(ItemNameAllProperty); }
      set { this.SetProperty(ItemNameAllProperty, value); }
    }

    [Label("针距")]
    public static readonly Property<string> ItemStitchRateAllProperty = P<FixtureBill>.Register<string>(e => e.ItemStitchRateAll);
    public string ItemStitchRateAll
    {
      get { return GetProperty(ItemStitchRateAllProperty); }
      set { this.SetProperty(ItemStitchRateAllProperty, value); }
    }

    [Label("行距")]
    public static readonly Property<string> ItemGaugeAllProperty = P<FixtureBill>.Register<string>(e => e.ItemGaugeAll);
    public string ItemGaugeAll
    {
      get { return GetProperty(ItemGaugeAllProperty); }
      set { this.SetProperty(ItemGaugeAllProperty, value); }
    }

    [Label("草丝颜色")]
    public static readonly Property<string> SilkColorAllProperty = P<FixtureBill>.Register<string>(e => e.SilkColorAll);
    public string SilkColorAll
    {
      get { return GetProperty(SilkColorAllProperty); }
      set { this.SetProperty(SilkColorAllProperty, value); }
    }

    [Label("卷号")]
    public static readonly Property<string> VolumeNoAllProperty = P<FixtureBill>.Register<string>(e => e.VolumeNoAll);
    public string VolumeNoAll
    {
      get { return GetProperty(VolumeNoAllProperty); }
      set { this.SetProperty(VolumeNoAllProperty, value); }
    }

    [Label("产品编码")]
    public static readonly Property<string> ItemCodeAllProperty = P<FixtureBill>.Register<string>(e => e.ItemCodeAll);
    public string ItemCodeAll
    {
      get { return GetProperty(ItemCodeAllProperty); }
      set { this.SetProperty(ItemCodeAllProperty, value); }
    }

    #endregion

  }  
}
