/*
 * Extends Item with a read-only Unit value, registered as a view of the item's Unit through
 * RegisterView; the model has no setter for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items.Models
{
    [Serializable]
    public class ItemOutputModel : Item
    {
        #region PropertyName
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> UnitProperty = P<ItemOutputModel>.RegisterView(e => e.Unit, p => p.Unit);
        /// <summary>
        /// 属性名
        /// </summary>
        public string Unit { get { return GetProperty(UnitProperty); } }
        #endregion
    }
}
