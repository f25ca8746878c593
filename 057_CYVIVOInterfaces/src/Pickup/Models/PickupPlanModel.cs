/*
 * Defines a serializable root entity keyed by double that carries a plan number, an item id and
 * name, a supplier id and an optional arrival time. Each value is declared as a static Property
 * registered through P<PickupPlanModel>.Register from a lambda that names the matching CLR
 * property. That CLR property reads and writes through GetProperty and SetProperty with its
 * registered Property, so it has no backing field of its own. Adding a value means registering a
 * new Property and wrapping it the same way.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Interfaces.Pickup.Models
{
    [Serializable]
    [RootEntity]
    public class PickupPlanModel : Entity<double>
    {
        [Label("计划编号")]
        public static readonly Property<string> NoProperty =
            P<PickupPlanModel>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty =
            P<PickupPlanModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<PickupPlanModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }


        [Label("供应商Id")]
        public static readonly Property<double> SupplierIdProperty =
            P<PickupPlanModel>.Register(e => e.SupplierId);
        public double SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        [Label("到货时间")]
        public static readonly Property<DateTime?> ArriveDateProperty =
            P<PickupPlanModel>.Register(e => e.ArriveDate);
        /// <summary>
        /// Unlike the double ids, the arrival time is nullable, so a plan can carry no arrival
        /// date.
        /// </summary>
        public DateTime? ArriveDate
        {
            get { return GetProperty(ArriveDateProperty); }
            set { SetProperty(ArriveDateProperty, value); }
        }


    }
}
