/*
 * Records one link between an inspection bill's item detail and a defect code, together with the
 * material and the inspection time. The time is also held as separate year, month, day and week
 * integers. The material and the defect each use an id property with a reference property
 * registered on that id. The bill and the detail are plain double ids with no navigable entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Defects;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验项目明细与缺陷代码关系表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系表")]
    public class DefectsInBillDetails : DataEntity
    {
        /// <summary>
        /// Protected, so instances come only from derived types or the framework.
        /// </summary>
        protected DefectsInBillDetails()
        {
        }

        #region 属性
        /// <summary>
        /// Year, Month, Day and Week are independent stored integers; nothing in this class fills
        /// them from InspectionDate, so they hold whatever the caller sets.
        /// </summary>
        [Label("年")]
        public static readonly Property<int> YearProperty = P<DefectsInBillDetails>.Register(e => e.Year);
        /// <summary>
        /// 年
        /// </summary>
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        [Label("月")]
        public static readonly Property<int> MonthProperty = P<DefectsInBillDetails>.Register(e => e.Month);
        /// <summary>
        /// 月
        /// </summary>
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        [Label("日")]
        public static readonly Property<int> DayProperty = P<DefectsInBillDetails>.Register(e => e.Day);
        /// <summary>
        /// 日
        /// </summary>
        public int Day
        {
            get { return GetProperty(DayProperty); }
            set { SetProperty(DayProperty, value); }
        }

        [Label("周")]
        public static readonly Property<int> WeekProperty = P<DefectsInBillDetails>.Register(e => e.Week);
        /// <summary>
        /// 周
        /// </summary>
        public int Week
        {
            get { return GetProperty(WeekProperty); }
            set { SetProperty(WeekProperty, value); }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue and not as null.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> InspectionDateProperty = P<DefectsInBillDetails>.Register(e => e.InspectionDate);
        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// BillId and BillDetailId are stored as plain values and not as reference ids, so no
        /// entity is loaded from them and no link to the bill is enforced here.
        /// </summary>
        [Label("检验单据Id")]
        public static readonly Property<double> BillIdProperty = P<DefectsInBillDetails>.Register(e => e.BillId);
        /// <summary>
        /// 检验单据Id
        /// </summary>
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        [Label("检验项目明细Id")]
        public static readonly Property<double> BillDetailIdProperty = P<DefectsInBillDetails>.Register(e => e.BillDetailId);
        /// <summary>
        /// 检验项目明细Id
        /// </summary>
        public double BillDetailId
        {
            get { return GetProperty(BillDetailIdProperty); }
            set { SetProperty(BillDetailIdProperty, value); }
        }

        /// <summary>
        /// Uses GetRefId with a non-nullable cast, unlike the nullable ids in BillDetailCore, so
        /// every row is expected to carry a material.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<DefectsInBillDetails>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return (double) GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Item is loaded through ItemIdProperty, so setting Item or ItemId affects the same stored
        /// key.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<DefectsInBillDetails>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Non-nullable like ItemId: each link names exactly one defect code.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty =
            P<DefectsInBillDetails>.RegisterRefId(e => e.DefectId);
        public double DefectId
        {
            get { return (double)GetRefId(DefectIdProperty); }
            set { SetRefId(DefectIdProperty, value); }
        }

        /// <summary>
        /// Defect is loaded through DefectIdProperty, the same pairing that ItemProperty uses.
        /// </summary>
        public static readonly RefEntityProperty<Defect> DefectProperty =
            P<DefectsInBillDetails>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }

        #endregion
    }
}
