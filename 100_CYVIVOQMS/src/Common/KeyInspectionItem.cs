/*
 * Defines a root entity that records how many batches have been reported for inspection for one
 * combination of item, inspection mode and inspection item. The three ids are plain double
 * properties, and no entity reference is registered for them on this class. CumulativeQty is the
 * display member. Nothing here increments it, so whoever records a new inspection batch has to
 * update the count.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 重点检验项目
    /// </summary>
    [Serializable, DisplayMember(nameof(CumulativeQty)), RootEntity]
    [Label("重点检验项目")]
    public class KeyInspectionItem : DataEntity
    {
        /// <summary>
        /// Protected, so code outside this class and its subclasses cannot create instances with
        /// new.
        /// </summary>
        protected KeyInspectionItem() { }


        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<KeyInspectionItem>.Register(e => e.ItemId);
    
        /// <summary>
        /// A plain id value: unlike RegisterRefId properties, it has no paired entity reference on
        /// this class.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        

        /// <summary>
        /// 检验方式Id
        /// </summary>
        [Label("检验方式Id")]
        public static readonly Property<double> InspectionModeIdProperty = P<KeyInspectionItem>.Register(e => e.InspectionModeId);
    
        public double InspectionModeId
        {
            get { return GetProperty(InspectionModeIdProperty); }
            set { this.SetProperty(InspectionModeIdProperty, value); }
        }
        

        /// <summary>
        /// 检验项目Id
        /// </summary>
        [Label("检验项目Id")]
        public static readonly Property<double> InspectionItemIdProperty = P<KeyInspectionItem>.Register(e => e.InspectionItemId);
    
        public double InspectionItemId
        {
            get { return GetProperty(InspectionItemIdProperty); }
            set { this.SetProperty(InspectionItemIdProperty, value); }
        }
        

        /// <summary>
        /// 重点检验项目已报检批数
        /// </summary>
        [Label("重点检验项目已报检批数")]
        public static readonly Property<int> CumulativeQtyProperty = P<KeyInspectionItem>.Register(e => e.CumulativeQty);
    
        /// <summary>
        /// A stored running count of batches, not one computed from other data; every change to it
        /// must come from outside this class.
        /// </summary>
        public int CumulativeQty
        {
            get { return GetProperty(CumulativeQtyProperty); }
            set { this.SetProperty(CumulativeQtyProperty, value); }
        }
    }
}
