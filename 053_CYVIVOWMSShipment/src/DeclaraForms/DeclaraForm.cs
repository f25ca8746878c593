/*
 * Defines the customs declaration draft as a root entity. It stores its own number, customer,
 * sales order and status, a reference to a packing plan, and two child lists: header info rows and
 * detail rows. Three read-only view properties (PI number, salesman and packing plan number) are
 * reached through the referenced packing plan. DeclaraFormController moves Status between Create,
 * Audit and Archive and toggles the children's IsReadonly flags to match. The same controller
 * reads InterPackingPlanNo when deleting forms.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Shipment.DeclaraForms.Enums;
using CYVIVO.WMS.Shipment.InterPackingPlans;

namespace CYVIVO.WMS.Shipment.DeclaraForms
{
    /// <summary>
    /// 报关单
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(DeclaraFormNoConfig))]
    [BillPrintable(typeof(DeclaraFormPrintable))]
    [CriteriaQuery]
    [DisplayMember("No")]
    [Label("报关草单")]
    public class DeclaraForm : DataEntity
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DeclaraForm()
        {
            // Every new form starts in Status.Create, the same state CancelAuditDeclaraForms
            // returns a form to.
            this.Status = Status.Create;
        }

        #region 属性
        #region No
        /// <summary>
        /// 编号属性
        /// </summary>
        [Required,NotDuplicate]
        [Label("报关单编号")]
        public static readonly Property<string> NoProperty = P<DeclaraForm>.Register<string>(e => e.No);
        /// <summary>
        /// 获取或设置编号
        /// </summary>
        public string No
        {
            // The number is required and may not repeat across forms, per the Required and
            // NotDuplicate attributes on NoProperty.
            get { return this.GetProperty<string>(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        #endregion
        #region InterPackingPlan

        /// <summary>
        /// InterPackingPlan所属的外键属性
        /// </summary>
        [Label("装箱计划")]
        public static readonly IRefIdProperty InterPackingPlanIdProperty = P<DeclaraForm>.RegisterRefId<double>(e => e.InterPackingPlanId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置此属性的引用标识。
        /// </summary>
        public double InterPackingPlanId
        {
            // The reference id is held as a double and cast back here, so it matches the double
            // Ids the controller queries by.
            get { return (double)this.GetRefId(InterPackingPlanIdProperty); }
            set { this.SetRefId(InterPackingPlanIdProperty, value); }
        }

        /// <summary>
        /// <see cref="InterPackingPlan" />属性定义
        /// </summary>
        public static readonly RefEntityProperty<InterPackingPlan> InterPackingPlanProperty = P<DeclaraForm>.RegisterRef<InterPackingPlan>(e => e.InterPackingPlan, InterPackingPlanIdProperty);

        /// <summary>
        /// 获取或设置装箱计划
        /// </summary>
        public InterPackingPlan InterPackingPlan
        {
            // This entity reference is registered over InterPackingPlanIdProperty, so it and
            // InterPackingPlanId describe the same link.
            get { return this.GetRefEntity(InterPackingPlanProperty); }
            set { this.SetRefEntity(InterPackingPlanProperty, value); }
        }

        #endregion
        #region ShippingticePlanNo
        /// <summary>
        /// 发货通知单号属性
        /// </summary>
        [Label("发货通知单号")]
        public static readonly Property<string> ShippingticePlanNoProperty = P<DeclaraForm>.Register<string>(e => e.ShippingticePlanNo);
        /// <summary>
        /// 获取或设置发货通知单号
        /// </summary>
        public string ShippingticePlanNo
        {
            // Stored directly on the form, not derived from the packing plan like the view
            // properties below.
            get { return this.GetProperty<string>(ShippingticePlanNoProperty); }
            set { this.SetProperty(ShippingticePlanNoProperty, value); }
        }
        #endregion
        #region SaleOrderNo
        /// <summary>
        /// 销售订单号属性
        /// </summary>
        [MaxLength(800)]
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<DeclaraForm>.Register<string>(e => e.SaleOrderNo);
        /// <summary>
        /// 获取或设置销售订单号
        /// </summary>
        public string SaleOrderNo
        {
            // Limited to 800 characters by MaxLength.
            get { return this.GetProperty<string>(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }
        #endregion
        #region CustomerCode
        /// <summary>
        /// 客户编码属性
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerCodeProperty = P<DeclaraForm>.Register<string>(e => e.CustomerCode);
        /// <summary>
        /// 获取或设置客户编码
        /// </summary>
        public string CustomerCode
        {
            get
            {
                // A plain string code; no reference entity is registered for the customer here.
                return GetProperty(CustomerCodeProperty);
            }
            set
            {
                SetProperty(CustomerCodeProperty, value);
            }
        }
        #endregion
        #region Status
        /// <summary>
        /// 状态属性
        /// </summary>
        [Label("状态")]
        public static readonly Property<Status> StatusProperty = P<DeclaraForm>.Register<Status>(e => e.Status);
        /// <summary>
        /// 获取或设置状态
        /// </summary>
        public Status Status
        {
            get
            {
                // DeclaraFormController sets Create on cancel-audit, Audit after the
                // required-field check, and Archive on archive.
                return GetProperty(StatusProperty);
            }
            set
            {
                SetProperty(StatusProperty, value);
            }
        }
        #endregion


        #region DeclaraFormInfoList
        /// <summary>
        /// <see cref="DeclaraFormInfoList" />属性定义
        /// </summary>
        [Label("报关单表头信息列表")]
        public static readonly ListProperty<EntityList<DeclaraFormInfo>> DeclaraFormInfoListProperty = P<DeclaraForm>.RegisterList<EntityList<DeclaraFormInfo>>(e => e.DeclaraFormInfoList);
        /// <summary>
        /// 获取报关单表头信息列表
        /// </summary>
        public EntityList<DeclaraFormInfo> DeclaraFormInfoList
        {
            // Header info rows; AuditDeclaraForms refuses a form if any row with IsRequired == Yes
            // has an empty Value.
            get { return GetLazyList(DeclaraFormInfoListProperty); }
        }
        #endregion
        #region DeclaraFormDetailList
        /// <summary>
        /// <see cref="DeclaraFormDetailList" />属性定义
        /// </summary>
        [Label("报关单明细列表")]
        public static readonly ListProperty<EntityList<DeclaraFormDetail>> DeclaraFormDetailListProperty = P<DeclaraForm>.RegisterList<EntityList<DeclaraFormDetail>>(e => e.DeclaraFormDetailList);
        /// <summary>
        /// 获取报关单明细列表
        /// </summary>
        public EntityList<DeclaraFormDetail> DeclaraFormDetailList
        {
            // Detail rows; the controller sets each row's IsReadonly to true on audit or archive
            // and back to false on cancel-audit.
            get { return GetLazyList(DeclaraFormDetailListProperty); }
        }
        #endregion

        #region 衍生属性
        #region F_evtatro_PIHAO
        /// <summary>
        /// PIHAOProperty属性定义
        /// </summary>
        [Label("PI号")]
        public static readonly Property<string> F_evtatro_PIHAOProperty = P<DeclaraForm>.RegisterView(e => e.F_evtatro_PIHAO, p => p.InterPackingPlan.ShippingNoticePlan.F_evtatro_PIHAO);
        /// <summary>
        /// 获取PI号
        /// </summary>
        public string F_evtatro_PIHAO
        {
            // Read through the path InterPackingPlan.ShippingNoticePlan.F_evtatro_PIHAO, so it
            // follows whatever plan the form references.
            get { return this.GetProperty(F_evtatro_PIHAOProperty); }
        }
        #endregion
        #region Salesman
        /// <summary>
        /// 业务员
        /// </summary>
        [Label("业务员")]
        public static readonly Property<string> SalesmanProperty = P<DeclaraForm>.RegisterView(e => e.Salesman, p => p.InterPackingPlan.ShippingNoticePlan.Customer.Salesman);
        /// <summary>
        /// 获取业务员
        /// </summary>
        public string Salesman
        {
            // Read through the packing plan's shipping notice plan and its customer.
            get { return this.GetProperty(SalesmanProperty); }
        }
        #endregion
        #region InterPackingPlanNo
        /// <summary>
        /// 装箱计划单号
        /// </summary>
        [Label("装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<DeclaraForm>.RegisterView(e => e.InterPackingPlanNo, p => p.InterPackingPlan.No);
        /// <summary>
        /// 获取或设置装箱计划单号
        /// </summary>
        public string InterPackingPlanNo
        {
            // A view of InterPackingPlan.No; DeleteDeclaraForm loads forms with
            // LoadWithViewProperty so this value is filled before it is used to find plans.
            get { return this.GetProperty(InterPackingPlanNoProperty); }    
            // The setter writes to the view property registration.
            set { this.SetProperty(InterPackingPlanNoProperty, value); }    
        }
        #endregion
        #endregion
        #endregion
    }
}
