/*
 * Defines a root entity for one row of prepared report data: the passed, failed and total
 * inspected batches for one inspection date, linked to an item and a quality category by
 * reference. The date is also held as separate year, month, day and week fields. The date parts
 * and the counts are separate stored values, and nothing in the class derives one from another, so
 * whoever fills a row must keep them consistent.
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
    /// 报表数据来源表
    /// </summary>
    [Serializable, RootEntity]
    [Label("报表数据来源表")]
    public class PrepareDataForReport : DataEntity
    {
        /// <summary>
        /// Protected, so code outside this class and its subclasses cannot create instances with
        /// new.
        /// </summary>
        protected PrepareDataForReport() { }


        /// <summary>
        /// 年
        /// </summary>
        [Label("年")]
        public static readonly Property<int> YearProperty = P<PrepareDataForReport>.Register(e => e.Year);
    
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }
        

        /// <summary>
        /// 月
        /// </summary>
        [Label("月")]
        public static readonly Property<int> MonthProperty = P<PrepareDataForReport>.Register(e => e.Month);
    
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { this.SetProperty(MonthProperty, value); }
        }
        

        /// <summary>
        /// 日
        /// </summary>
        [Label("日")]
        public static readonly Property<int> DayProperty = P<PrepareDataForReport>.Register(e => e.Day);
    
        public int Day
        {
            get { return GetProperty(DayProperty); }
            set { this.SetProperty(DayProperty, value); }
        }
        

        /// <summary>
        /// 周
        /// </summary>
        [Label("周")]
        public static readonly Property<int> WeekProperty = P<PrepareDataForReport>.Register(e => e.Week);
    
        /// <summary>
        /// Week is a plain int; this class fixes neither its numbering scheme nor its range.
        /// </summary>
        public int Week
        {
            get { return GetProperty(WeekProperty); }
            set { this.SetProperty(WeekProperty, value); }
        }
        

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> InspectionDateProperty =
			P<PrepareDataForReport>.Register(e => e.InspectionDate, new PropertyMetadata<DateTime>() { DateTimePart = ObjectModel.DateTimePart.DateOnly });
    
        /// <summary>
        /// Registered with DateTimePart.DateOnly metadata, which marks the value as a calendar date
        /// without a time of day.
        /// </summary>
        public DateTime InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { this.SetProperty(InspectionDateProperty, value); }
        }
        

        /// <summary>
        /// 合格批次
        /// </summary>
        [Label("合格批次")]
        public static readonly Property<int> PassQtyProperty = P<PrepareDataForReport>.Register(e => e.PassQty);
    
        /// <summary>
        /// The counts are numbers of batches, as the labels on PassQty, FailQty and TotalQty say,
        /// not piece quantities.
        /// </summary>
        public int PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { this.SetProperty(PassQtyProperty, value); }
        }
        

        /// <summary>
        /// 不合格批次
        /// </summary>
        [Label("不合格批次")]
        public static readonly Property<int> FailQtyProperty = P<PrepareDataForReport>.Register(e => e.FailQty);
    
        public int FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }
        

        /// <summary>
        /// 检验总批次
        /// </summary>
        [Label("检验总批次")]
        public static readonly Property<int> TotalQtyProperty = P<PrepareDataForReport>.Register(e => e.TotalQty);
    
        /// <summary>
        /// TotalQty is stored rather than computed from PassQty and FailQty, so changing one count
        /// leaves the others as they are.
        /// </summary>
        public int TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            set { this.SetProperty(TotalQtyProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PrepareDataForReport>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// Both references on this class are non-nullable: each getter casts the stored id directly
        /// to double.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<PrepareDataForReport>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }


        [Label("质量分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<PrepareDataForReport>.RegisterRefId(e => e.ItemCategoryId, ReferenceType.Normal);

        public double ItemCategoryId
        {
            get { return (double)GetRefId(ItemCategoryIdProperty); }
            set { this.SetRefId(ItemCategoryIdProperty, value); }
        }

        /// <summary>
        /// The ItemCategory reference is registered against ItemCategoryIdProperty, so the entity
        /// is looked up by that id.
        /// </summary>
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<PrepareDataForReport>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);

        public ItemCategory ItemCategory
        {
            get { return GetRefEntity(ItemCategoryProperty); }
            set { this.SetRefEntity(ItemCategoryProperty, value); }
        }
    }
}
