/*
 * Defines the customer-supplied-material rule, one entity per customer stored in
 * PROCESS_TRADE_RULE. It holds three booleans, one for each of the material classes A, B and C,
 * whose comments describe whether that class may move into the finished-goods store. The customer
 * is linked by a numeric reference id marked NotDuplicate and by a reference entity registered
 * against that id. The customer code and name are getter-only view properties projected through
 * the reference. ProcessingTradeRuleController reads these flags together with CustomerCode to
 * build the store-code answer for a material class.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Core.ProcessingTradeRules
{
  /// <summary>
  /// 加工贸易规则
  /// </summary>
  [Serializable]
  [RootEntity]
  [CriteriaQuery]
  [Label("客供料规则")]
  public class ProcessingTradeRule : DataEntity
  {


    /// <summary>
    /// Entity对象配置类
    /// </summary>
    internal class ProcessingTradeRuleConfig : EntityConfig<ProcessingTradeRule>
    {
      /// <summary>
      /// MapAllProperties maps every registered property, including the three class flags and the
      /// customer reference id, onto PROCESS_TRADE_RULE.
      /// </summary>
      protected override void ConfigMeta()
      {
        Meta.MapTable("PROCESS_TRADE_RULE").MapAllProperties();
        Meta.EnablePhantoms();
      }
    }

    #region 属性
    /// <summary>
    /// A类物料是否可转入成品库
    /// </summary>
    [Label("是否允许A类物料")]
    public static readonly Property<bool> IsAllowATypeProperty = P<ProcessingTradeRule>.Register(e => e.IsAllowAType);
    /// <summary>
    /// This flag is read by the controller when the requested material class is A, and its value
    /// becomes the IsAllow of the result.
    /// </summary>
    [Label("是否允许A类物料")]
    public bool IsAllowAType
    {
      get { return GetProperty(IsAllowATypeProperty); }
      set { SetProperty(IsAllowATypeProperty, value); }
    }

    /// <summary>
    /// B类物料是否可转入成品库
    /// </summary>
    [Label("是否允许B类物料")]
    public static readonly Property<bool> IsAllowBTypeProperty = P<ProcessingTradeRule>.Register(e => e.IsAllowBType);
    /// <summary>
    /// Read by the controller for material class B in the same way as the A flag.
    /// </summary>
    [Label("是否允许B类物料")]
    public bool IsAllowBType
    {
      get { return GetProperty(IsAllowBTypeProperty); }
      set { SetProperty(IsAllowBTypeProperty, value); }
    }

    /// <summary>
    /// C类物料是否可转入成品库
    /// </summary>
    [Label("是否允许C类物料")]
    public static readonly Property<bool> IsAllowCTypeProperty = P<ProcessingTradeRule>.Register(e => e.IsAllowCType);
    /// <summary>
    /// Read by the controller for material class C; no other class has a flag of its own.
    /// </summary>
    [Label("是否允许C类物料")]
    public bool IsAllowCType
    {
      get { return GetProperty(IsAllowCTypeProperty); }
      set { SetProperty(IsAllowCTypeProperty, value); }
    }


    #region 客户相关
    /// <summary>
    /// 客户编号
    /// </summary>
    [Label("客户编码")]
    [NotDuplicate]
    public static readonly IRefIdProperty CustomerIdProperty = P<ProcessingTradeRule>.RegisterRefId(e => e.CustomerId);
    /// <summary>
    /// NotDuplicate on the id property means one rule per customer, which lets the controller take
    /// the first match for a customer id. The value is cast to double from GetRefId.
    /// </summary>
    public double CustomerId
    {
      get { return (double)GetRefId(CustomerIdProperty); }
      set { SetRefId(CustomerIdProperty, value); }
    }

    /// <summary>
    /// Tied to CustomerIdProperty, so assigning either the entity or the id changes the same link.
    /// </summary>
    public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProcessingTradeRule>.RegisterRef(e => e.Customer, CustomerIdProperty);
    public Customer Customer
    {
      get { return GetRefEntity(CustomerProperty); }
      set { SetRefEntity(CustomerProperty, value); }
    }

    /// <summary>
    /// 客户编码
    /// </summary>
    [Label("客户编码")]
    public static readonly Property<string> CustomerCodeProperty = P<ProcessingTradeRule>.RegisterView(e => e.CustomerCode, p => p.Customer.Code);
    /// <summary>
    /// Projected from Customer.Code. The controller copies this value into StorerCode, so it must
    /// be loaded, which is why the controller queries use LoadWithViewProperty.
    /// </summary>
    public string CustomerCode
    {
      get { return GetProperty(CustomerCodeProperty); }
    }

    /// <summary>
    /// 客户名称
    /// </summary>
    [Label("客户名称")]
    public static readonly Property<string> CustomerNameProperty = P<ProcessingTradeRule>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
    public string CustomerName
    {
      get { return GetProperty(CustomerNameProperty); }
    }
    #endregion
    #endregion

  }
}
