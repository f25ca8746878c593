/*
 * Defines the query criteria for capacity freeze validity settings, along with two validation
 * rules for CapacityFreezeValidity entities. The criteria holds order type, customer code and
 * name, and item code and name as registered properties, and fetches by handing itself to
 * CapacityFreezeValidityController.QueryDatas. CapacityFreezeValidityRule runs on add and update
 * and demands at least one of freeze days or term of validity. CapacityFreezeValidityNotDuplicate
 * looks up an existing setting with the same order type, customer and item, and flags a dirty
 * entity that collides with a different record.
 */
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.APS.Kitting.CapacityFreezeValiditys.Enums;

namespace CYVIVO.APS.Kitting.CapacityFreezeValiditys
{
    /// <summary>
    /// 产能冻结时效设置查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("产能冻结时效设置查询条件")]
    public class CapacityFreezeValidityCriteria : Criteria
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<FrozenOrderType?> OrderTypeProperty = P<CapacityFreezeValidityCriteria>.Register(e => e.OrderType);
        /// <summary>
        /// The order type is nullable, so the criteria can be left without an order type.
        /// </summary>
        public FrozenOrderType? OrderType
        {
            get => GetProperty(OrderTypeProperty);
            set => SetProperty(OrderTypeProperty, value);
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<CapacityFreezeValidityCriteria>.Register(e => e.CustomerCode);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CapacityFreezeValidityCriteria>.Register(p => p.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CapacityFreezeValidityCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CapacityFreezeValidityCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// All filtering is done by the controller, which receives this criteria object with its
        /// current property values.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CapacityFreezeValidityController>().QueryDatas(this);
        }
    }

    [DisplayName("产能冻结时效设置的验证规则")]
    [Description("产能冻结时效设置的验证规则")]
    public class CapacityFreezeValidityRule : EntityRule<CapacityFreezeValidity>
    {
        public CapacityFreezeValidityRule() : base()
        {
            // The rule is limited to adds and updates, so it is not applied on delete.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var freezeValidity = entity as CapacityFreezeValidity;

            // The rule breaks only when both values are missing. For example, FreezeDay 3 with
            // TermOfValidity null passes.
            if (!freezeValidity.FreezeDay.HasValue && !freezeValidity.TermOfValidity.HasValue)
            {
                e.BrokenDescription = "【冻结天数】或【失效时间(H)】必须选填一项".L10N();
            } 
        }
    }

    [DisplayName("产能冻结时效设置的订单类型、客户、物料都相同时，冻结天数或失效时间不可重复")]
    [Description("产能冻结时效设置的订单类型、客户、物料都相同时，冻结天数或失效时间不可重复")]
    public class CapacityFreezeValidityNotDuplicate : EntityRule<CapacityFreezeValidity>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var freezeValidity = entity as CapacityFreezeValidity;

            // Only the first match is checked. The controller is given whether each of the two
            // values is present, not the values themselves.
            CapacityFreezeValidity freezeValidities = AppRuntime.Service.Resolve<CapacityFreezeValidityController>().GetCapacityFreezeValidityList(freezeValidity.OrderType, freezeValidity.CustomerId, freezeValidity.ItemId, freezeValidity.FreezeDay.HasValue, freezeValidity.TermOfValidity.HasValue).FirstOrDefault();
            if (freezeValidities != null)
            {
                // When the match is the entity itself, which happens when a saved record is
                // updated, there is no conflict.
                if (freezeValidity.Id == freezeValidities.Id)
                    return;

                // A matching entity that has no unsaved changes is not reported.
                if (freezeValidity.IsDirty)
                {
                    e.BrokenDescription = "产能冻结时效设置的订单类型、客户、物料都相同时，冻结天数或失效时间不可重复".L10N();
                }
            }
        }
    }
}
