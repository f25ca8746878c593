/*
 * Defines a view model for loading shipping plans, carrying a plan number and description plus
 * creator and updater names and timestamps. It derives from ViewModel rather than DataEntity, and
 * its attributes register ShippingPlanViewModelCriteria as the condition query type.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment.Kittings;

namespace CYVIVO.WMS.Shipment.Kittings
{
    #region CL01~02: ShippingPlanViewModel
    [Serializable]
    [ObjectModel.Label("计划加载视图")]
    [ConditionQueryType(typeof(ShippingPlanViewModelCriteria))]
    [RootEntity]
    public class ShippingPlanViewModel : ViewModel
    {
        #region 字段属性
        /// <summary>
        /// Plan number and description use the same labels as on ShippingPlanAnalysis, but they are
        /// separate properties registered on this view model.
        /// </summary>
        [Label("方案编号")]
        public static readonly Property<string> NoProperty = P<ShippingPlanViewModel>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("方案描述")]
        public static readonly Property<string> ProjectDescProperty = P<ShippingPlanViewModel>.Register(e => e.ProjectDesc);
        public string ProjectDesc
        {
            get { return GetProperty(ProjectDescProperty); }
            set { SetProperty(ProjectDescProperty, value); }
        }

        /// <summary>
        /// Creator and updater are held as name strings, not user references, so nothing here links
        /// them to user records.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<ShippingPlanViewModel>.Register(e => e.CreateByName);
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>
        /// Both timestamps are non-nullable DateTime, so there is no null state for a missing time.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<ShippingPlanViewModel>.Register(e => e.CreateDate);
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<ShippingPlanViewModel>.Register(e => e.UpdateByName);
        public string UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { SetProperty(UpdateByNameProperty, value); }
        }

        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<ShippingPlanViewModel>.Register(e => e.UpdateDate);
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        #endregion
      
    }
    #endregion
}
