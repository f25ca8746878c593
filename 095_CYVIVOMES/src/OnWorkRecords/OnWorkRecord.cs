/*
 * Declares the persisted headcount row: for a date, factory, production department and staff
 * category, it stores the numbers on post, attending, borrowed in and lent out.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.OnWorkRecords
{
    /// <summary>
    /// Root entity that also carries CriteriaQuery; the four counts are independent stored values
    /// and none is derived from the others here.
    /// </summary>
    [RootEntity]
	[CriteriaQuery]
    [Serializable]
    [Label("在职/出勤人员记录表")]
    public class OnWorkRecord : DataEntity
    {
        /// <summary>
        /// Stored as a full DateTime; nothing here drops the time part, so callers decide whether
        /// it holds a bare date.
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> RecordDateProperty = P<OnWorkRecord>.Register(e => e.RecordDate);
        public DateTime RecordDate
        {
            get => GetProperty(RecordDateProperty);
            set => SetProperty(RecordDateProperty, value);
        }
        /// <summary>
        /// The factory is an OnWorkRecordEnum value held on the row itself; OnWorkRecordConfig
        /// disables InvOrg for this entity.
        /// </summary>
        [Label("工厂")]
        public static readonly Property<OnWorkRecordEnum> FactoryProperty = P<OnWorkRecord>.Register(e => e.Factory);
        public OnWorkRecordEnum Factory
        {
            get => GetProperty(FactoryProperty);
            set => SetProperty(FactoryProperty, value);
        }
        [Label("生产部门")]
        public static readonly Property<OnWorkProductDepart> ProductDepartProperty = P<OnWorkRecord>.Register(e => e.ProductDepart);
        public OnWorkProductDepart ProductDepart
        {
            get => GetProperty(ProductDepartProperty);
            set => SetProperty(ProductDepartProperty, value);
        }
        [Label("人员分类")]
        public static readonly Property<OnWorkUserType> UserTypeProperty = P<OnWorkRecord>.Register(e => e.UserType);
        public OnWorkUserType UserType
        {
            get => GetProperty(UserTypeProperty);
            set => SetProperty(UserTypeProperty, value);
        }
        /// <summary>
        /// Counts are decimal rather than integer, so fractional values are accepted.
        /// </summary>
        [Label("在职人数")]
        public static readonly Property<decimal> PostUserQtyProperty = P<OnWorkRecord>.Register(e => e.PostUserQty);
        public decimal PostUserQty
        {
            get => GetProperty(PostUserQtyProperty);
            set => SetProperty(PostUserQtyProperty, value);
        }

        [Label("出勤人数")]
        public static readonly Property<decimal> WorkUserQtyProperty = P<OnWorkRecord>.Register(e => e.WorkUserQty);
        public decimal WorkUserQty
        {
            get => GetProperty(WorkUserQtyProperty);
            set => SetProperty(WorkUserQtyProperty, value);
        }

        /// <summary>
        /// Borrowed-in and lent-out counts are kept apart from WorkUserQty and are not added to or
        /// subtracted from it here.
        /// </summary>
        [Label("借入人数")]
        public static readonly Property<decimal> InUserQtyProperty = P<OnWorkRecord>.Register(e => e.InUserQty);
        public decimal InUserQty
        {
            get => GetProperty(InUserQtyProperty);
            set => SetProperty(InUserQtyProperty, value);
        }
        [Label("借出人数")]
        public static readonly Property<decimal> OutUserQtyProperty = P<OnWorkRecord>.Register(e => e.OutUserQty);
        public decimal OutUserQty
        {
            get => GetProperty(OutUserQtyProperty);
            set => SetProperty(OutUserQtyProperty, value);
        }
    }
}
