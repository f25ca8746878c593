/*
 * Bindable view models for choosing sub-resources for one item. The outer model holds the item,
 * the selected strategy name and id, the plan task time, Sam and a description. It also has a list
 * of sub-resource type rows and a dictionary of bar row lists keyed by double. Scalar properties
 * go through ObservableObject's parameterless GetProperty and SetProperty. The two collections are
 * get-only and created with each instance, so callers fill them in place.
 */
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.SubResources.ViewModel
{
    [Serializable]
    public class SpecifiedSubResourceViewModel : ObservableObject
    {
        public string ItemCode
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }

        public string ItemName
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }

        // variable for selected SubResStrategys Name
        public string SubResStrategysName
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }
        // variable for selected SubResStrategys Id
        public double SubResStrategysId
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Get-only and created once per instance, so it can be filled but not replaced.
        /// </summary>
        public List<SpecifiedSubResourceTypeViewModel> SubResourceTypeList { get; } = new List<SpecifiedSubResourceTypeViewModel>();

        /// <summary>
        /// The key type is double; Dictionary.Add throws if the key is already present, while the
        /// indexer overwrites the existing entry.
        /// </summary>
        public Dictionary<double, List<SpecifiedSubResourceBarViewModel>> SubResourceBarDic { get; } = new Dictionary<double, List<SpecifiedSubResourceBarViewModel>>();

        public string PlanTaskTime
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Sam is a double here, while MouldViewModel stores Sam as a decimal.
        /// </summary>
        public double Sam
        {
            get { return GetProperty<Double>(); }
            set { SetProperty(value); }
        }

        public string Description
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }
    }

    [Serializable]
    public class SpecifiedSubResourceTypeViewModel : ObservableObject
    {
        /// <summary>
        /// One row per sub-resource type; IsSelected holds the row's selection state.
        /// </summary>
        public bool IsSelected
        {
            get { return GetProperty<Boolean>(); }
            set { SetProperty(value); }
        }

        public string SubResourceTypeName
        {
            get { return GetProperty<String>(); }
            set { SetProperty(value); }
        }

        public double SubResourceTypeId
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }
    }
}
