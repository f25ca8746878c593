/*
 * Holds a flat set of text values labelled as lawn information: customer, contract number, product
 * code and name, lawn model, weaving way, an item group with its code, and an external group code
 * and name. Every property is a string with no backing field. Reads and writes go through the
 * inherited GetProperty and SetProperty, keyed by a static Property<string> registered with
 * P<LawnInfoViewModel>.Register from a lambda naming that property. No value is derived from or
 * validated against another, so callers may fill the properties in any order and leave any of them
 * unset.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Silks.ViewModels
{
    /// <summary>
    /// 草丝生产通知单-草坪信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝生产通知单-草坪信息")]
    public class LawnInfoViewModel : ViewModel
    {
        #region 构造

        /// <summary>
        /// Empty, so all ten properties start unset and are filled only by later assignments.
        /// </summary>
        public LawnInfoViewModel()
        {
        }
        #endregion

        #region 属性定义

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerNameProperty = P<LawnInfoViewModel>.Register(e => e.CustomerName);

        /// <summary>
        /// 客户
        /// </summary>
        public string CustomerName
        {
            // Only the customer's name is stored; this type keeps no separate customer identifier
            // beside it.
            get => GetProperty(CustomerNameProperty);
            set => SetProperty(CustomerNameProperty, value);
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<LawnInfoViewModel>.Register(e => e.ContractNo);

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // The contract number is kept as a string, so any leading zeros or letters in it are
            // preserved as given.
            get => GetProperty(ContractNoProperty);
            set => SetProperty(ContractNoProperty, value);
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<LawnInfoViewModel>.Register(e => e.ProductCode);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            // ProductCode and ProductName are independent strings. Nothing here keeps them
            // consistent, so a caller that changes one must update the other itself.
            get => GetProperty(ProductCodeProperty);
            set => SetProperty(ProductCodeProperty, value);
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<LawnInfoViewModel>.Register(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            // Reads the same registered key that the setter below writes, so a value set here is
            // the value read back.
            get => GetProperty(ProductNameProperty);
            set => SetProperty(ProductNameProperty, value);
        }

        /// <summary>
        /// 草坪型号
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<LawnInfoViewModel>.Register(e => e.LawnModel);

        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel
        {
            // Free text rather than an enum, so this type accepts any string as a lawn model.
            get => GetProperty(LawnModelProperty);
            set => SetProperty(LawnModelProperty, value);
        }

        /// <summary>
        /// 编织方式
        /// </summary>
        [Label("编织方式")]
        public static readonly Property<string> WeavingWayProperty = P<LawnInfoViewModel>.Register(e => e.WeavingWay);

        /// <summary>
        /// 编织方式
        /// </summary>
        public string WeavingWay
        {
            // Like LawnModel, free text with no fixed set of allowed values defined in this type.
            get => GetProperty(WeavingWayProperty);
            set => SetProperty(WeavingWayProperty, value);
        }

        /// <summary>
        /// 草坪物料组
        /// </summary>
        [Label("草坪物料组")]
        public static readonly Property<string> ItemGroupProperty = P<LawnInfoViewModel>.Register(e => e.ItemGroup);

        /// <summary>
        /// 草坪物料组
        /// </summary>
        public string ItemGroup
        {
            // ItemGroup and ItemGroupCode below are set separately; the type does not derive one
            // from the other.
            get => GetProperty(ItemGroupProperty);
            set => SetProperty(ItemGroupProperty, value);
        }

        /// <summary>
        /// 物料组编码
        /// </summary>
        [Label("物料组编码")]
        public static readonly Property<string> ItemGroupCodeProperty = P<LawnInfoViewModel>.Register(e => e.ItemGroupCode);

        /// <summary>
        /// 物料组编码
        /// </summary>
        public string ItemGroupCode
        {
            // Holds the group code that pairs with ItemGroup; both must be assigned for the pair
            // to be complete.
            get => GetProperty(ItemGroupCodeProperty);
            set => SetProperty(ItemGroupCodeProperty, value);
        }

        /// <summary>
        /// 外部物料组编码
        /// </summary>
        [Label("外部物料组编码")]
        public static readonly Property<string> ExternalCodeProperty = P<LawnInfoViewModel>.Register(e => e.ExternalCode);

        /// <summary>
        /// 外部物料组编码
        /// </summary>
        public string ExternalCode
        {
            // ExternalCode and ExternalName form a second code-and-name pair beside ItemGroupCode
            // and ItemGroup. The two pairs are not linked anywhere in this type.
            get => GetProperty(ExternalCodeProperty);
            set => SetProperty(ExternalCodeProperty, value);
        }

        /// <summary>
        /// 外部物料组名称
        /// </summary>
        [Label("外部物料组名称")]
        public static readonly Property<string> ExternalNameProperty = P<LawnInfoViewModel>.Register(e => e.ExternalName);

        /// <summary>
        /// 外部物料组名称
        /// </summary>
        public string ExternalName
        {
            // Its key, ExternalNameProperty, is the last static field, and static initializers run
            // in declaration order, so it is registered after every other key here.
            get => GetProperty(ExternalNameProperty);
            set => SetProperty(ExternalNameProperty, value);
        }

        #endregion
    }
}
