/*
 * Carries two string values, an item extension attribute value and the attribute's name, as a view
 * model built on registered managed properties rather than as a stored entity.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 物料扩展属性(ItemExtValue)<br />
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ItemExtValueViewModel : ViewModel
    {
        /// <summary>
        /// 物料扩展属性
        /// </summary>

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtValueProperty = P<ItemExtValueViewModel>.Register(e => e.ItemExtValue);

        public string ItemExtValue
        {
            get { return GetProperty(ItemExtValueProperty); }
            set { SetProperty(ItemExtValueProperty, value); }
        }

        /// <summary>
        /// 扩展属性名
        /// </summary>

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ItemExtValueViewModel>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// Both properties use the same label, so any display built from labels shows the two with
        /// one caption.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

    }
}
