/*
 * Declares the quality-improvement record as a root entity that can be searched through a criteria
 * query. The date, the time option and the project category are marked `[Required]`. The date is a
 * non-nullable `DateTime` and both options are non-nullable enums, so unset values fall back to
 * their type defaults instead of null. `QuantifyQty` is a non-nullable decimal that defaults to 0.
 * `IsPercent` is a `YesNo` value labelled as marking the quantity as a percentage. Nothing in this
 * class scales or validates `QuantifyQty` by it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.Warehouses;
using CYVIVO.Alert;
using CYVIVO.Senders;
using CYVIVO.Equipments;
using CYVIVO.Rbac;
using CYVIVO.EMS.Maintains;
using CYVIVO.CSM.Customers;
using CYVIVO.EMS.Checks;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.DataAuth;

namespace CYVIVO.QMS.QualityImproves
{
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("质量改善维护")]
    public class QualityImprove:DataEntity
    {
        /// <summary>
        ///日期
        /// </summary>
        [Label("日期")]
        [Required]
        public static readonly Property<DateTime> QualityDateProperty = P<QualityImprove>.Register(e => e.QualityDate);
        public DateTime QualityDate
        {
           get { return GetProperty(QualityDateProperty); }
           set { SetProperty(QualityDateProperty, value); }
        }
		/// <summary>
        ///时间选项
        /// </summary>
        [Label("时间选项")]
        [Required]
        public static readonly Property<QualityDateSource> QualityDateSourceProperty = P<QualityImprove>.Register(e => e.QualityDateSource);
        public QualityDateSource QualityDateSource
        {
           get { return GetProperty(QualityDateSourceProperty); }
           set { SetProperty(QualityDateSourceProperty, value); }
        }
		/// <summary>
        ///项目分类
        /// </summary>
        [Label("项目分类")]
        [Required]
        public static readonly Property<ProjectTypeSource> ProjectTypeSourceProperty = P<QualityImprove>.Register(e => e.ProjectTypeSource);
        public ProjectTypeSource ProjectTypeSource
        {
           get { return GetProperty(ProjectTypeSourceProperty); }
           set { SetProperty(ProjectTypeSourceProperty, value); }
        }
		/// <summary>
        ///量化值
        /// </summary>
        [Label("量化值")]
        public static readonly Property<decimal> QuantifyQtyProperty = P<QualityImprove>.Register(e => e.QuantifyQty);
        /// <summary>
        /// A non-nullable decimal, so a record saved without a value stores 0, not "no value".
        /// </summary>
        public decimal QuantifyQty
        {
           get { return GetProperty(QuantifyQtyProperty); }
           set { SetProperty(QuantifyQtyProperty, value); }
        }
		/// <summary>
        ///是否百分比%
        /// </summary>
        [Label("是否百分比%")]
        public static readonly Property<YesNo> IsPercentProperty = P<QualityImprove>.Register(e => e.IsPercent);
        public YesNo IsPercent
        {
           get { return GetProperty(IsPercentProperty); }
           set { SetProperty(IsPercentProperty, value); }
        }
    }
}
