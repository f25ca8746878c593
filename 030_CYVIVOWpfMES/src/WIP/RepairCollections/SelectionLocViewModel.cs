/*
 * Defines two entities with Double ids that support choosing a return location.
 * SelectionLocViewModel holds the work order and transaction ids that the location lookup filters
 * on, along with an optional reference to the chosen LocationViewModel. LocationViewModel holds
 * one location's code and name. Every value is a registered managed property read and written
 * through GetProperty and SetProperty, or through the reference accessors.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    [Serializable]
    [RootEntity]
    [Label("退料选择库位")]
    public class SelectionLocViewModel : CYVIVO.Domain.Entity<Double>
    {
        /// <summary>
        /// The id is nullable (GetRefNullableId), so "no location chosen yet" is representable
        /// before the user picks one.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty LocationViewModelIdProperty = P<SelectionLocViewModel>.RegisterRefId(e => e.LocationViewModelId  );
        public Double? LocationViewModelId { get { return GetRefNullableId(LocationViewModelIdProperty); } set { SetRefNullableId(LocationViewModelIdProperty, value); } }
        /// <summary>
        /// This entity property is registered against LocationViewModelIdProperty, so the id and
        /// the entity describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<LocationViewModel> LocationViewModelProperty = P<SelectionLocViewModel>.RegisterRef(e => e.LocationViewModel, LocationViewModelIdProperty);
        public LocationViewModel LocationViewModel { get { return GetRefEntity(LocationViewModelProperty); } set { SetRefEntity(LocationViewModelProperty, value); } }

        /// <summary>
        /// WorkOrderId and TransactionId are plain Double values and are the two keys passed to
        /// GetReturnLocList.
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<Double> WorkOrderIdProperty = P<SelectionLocViewModel>.Register(e => e.WorkOrderId  );
        public Double WorkOrderId { get { return GetProperty( WorkOrderIdProperty); } set { this.SetProperty( WorkOrderIdProperty, value); } }

        [Label("单据小类Id")]
        public static readonly Property<Double> TransactionIdProperty = P<SelectionLocViewModel>.Register(e => e.TransactionId);
        public Double TransactionId { get { return GetProperty(TransactionIdProperty); } set { this.SetProperty(TransactionIdProperty, value); } }



    }



    /// <summary>
    /// Instances are built in memory from lookup results, with Id, Code and Name copied from each
    /// returned location.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位")]
    public class LocationViewModel : CYVIVO.Domain.Entity<Double>
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<LocationViewModel>.Register(e => e.Code  );
        public String Code { get { return GetProperty( CodeProperty); } set { this.SetProperty( CodeProperty, value); } }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<LocationViewModel>.Register(e => e.Name  );
        public String Name { get { return GetProperty( NameProperty); } set { this.SetProperty( NameProperty, value); } }





    }
}
