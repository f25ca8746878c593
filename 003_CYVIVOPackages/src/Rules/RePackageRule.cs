/*
 * Defines the root entity for re-check packing rules. Each rule has a code, a customer reference
 * and a lazily loaded list of RePackageRuleDetail children, which the summary describes as one per
 * box type. Code is the display member, and the config maps every property to the rule's table
 * with phantoms enabled. RePackageController finds a detail by matching this rule's CustomerId
 * together with the detail's own BoxType.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Rules
{
    /// <summary>
    /// 复核装箱规则：按客户维护，明细按箱型给出每箱的品种数、批次数和混放方式
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("复核装箱规则")]
    [DisplayMember(nameof(Code))]
    public class RePackageRule : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<RePackageRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// This is a normal, non-parent reference, and the customer id is held as a non-nullable
        /// double. RePackageController filters on this id through each detail's parent rule.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<RePackageRule>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// 客户
        /// </summary>
        public double CustomerId
        {
            get { return (double)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<RePackageRule>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// The list is fetched on first access through GetLazyList. It has no setter, so details
        /// are added to the returned list rather than assigned.
        /// </summary>
        public static readonly ListProperty<EntityList<RePackageRuleDetail>> RePackageRuleDetailListProperty = P<RePackageRule>.RegisterList(e => e.RePackageRuleDetailList);
        /// <summary>
        /// 规则明细（各箱型）
        /// </summary>
        public EntityList<RePackageRuleDetail> RePackageRuleDetailList
        {
            get { return GetLazyList(RePackageRuleDetailListProperty); }
        }
    }

    internal class RePackageRuleConfig : EntityConfig<RePackageRule>
    {
        protected override void ConfigMeta()
        {
            // Every property, including CustomerId, is mapped to the rule's table.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
