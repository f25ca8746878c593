/*
 * Defines the customer inspection check items as a root entity based on CheckItemBase, adding an
 * index and an item name. Both are required and must not repeat, and the index has a minimum of 0.
 * CustomerCheckItemConfig maps all properties to the OQC_CUSTOMER_CHK_ITEM table.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.OQC.CustomerBills;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 检验项目
    /// </summary>
    [Serializable]
    [Label("检验项目")]
    [RootEntity]
    [CriteriaQuery]
    public class CustomerCheckItem : CheckItemBase
    {
        #region 属性

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        [Required, NotDuplicate, MinValue(0)]
        public static readonly Property<int> IndexProperty = P<CustomerCheckItem>.Register(e => e.Index);

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            // The NotDuplicate rule on IndexProperty means two items cannot share an index.
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        [Required, NotDuplicate]
        public static readonly Property<string> CheckItemProperty = P<CustomerCheckItem>.Register(e => e.CheckItem);

        /// <summary>
        /// 检验项目
        /// </summary>
        public string CheckItem
        {
            // The NotDuplicate rule on CheckItemProperty means two items cannot share a name.
            get { return GetProperty(CheckItemProperty); }
            set { SetProperty(CheckItemProperty, value); }
        }
        #endregion


        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public CustomerCheckItem()
        {
        }
        #endregion
    }

    internal class CustomerCheckItemConfig : EntityConfig<CustomerCheckItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OQC_CUSTOMER_CHK_ITEM").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
