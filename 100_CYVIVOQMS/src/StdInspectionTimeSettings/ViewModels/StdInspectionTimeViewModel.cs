/*
 * Read model for the standard inspection time screen. Each row holds one stored setting's time and
 * audit fields plus the code and name of its quality category. Rows are filled by the view mapping
 * in StdInspectionTimeViewModelConfig, which copies the stored setting's Id as the row Id;
 * SyncStdInspectionTimeData uses that Id to save edits back. ConditionQueryType ties this type to
 * StdInspTimeViewModelCriteria, whose Fetch returns lists of these rows. Unlike on
 * StandardInspectionTime, Code and Name here are plain settable properties filled by the join, not
 * view properties.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using CYVIVO.Resources.Employees;

namespace CYVIVO.QMS.StdInspectionTimeSettings.ViewModels
{
    /// <summary>
    /// 标准检验时间设置视图类
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StdInspTimeViewModelCriteria))]
    [Label("标准检验时间设置")]
    public class StdInspectionTimeViewModel:Entity<double>
    {

        #region 标准检验时间

        /// <summary>
        /// 质量分类记录的标准检验时间
        /// </summary>
        [Label("标准检验时间(小时)")]
        public static readonly Property<decimal?> ConfigInspetionTimeProperty = P<StdInspectionTimeViewModel>.Register(e => e.ConfigInspetionTime);

        /// <summary>
        /// 质量分类记录的标准检验时间
        /// </summary>
        public decimal? ConfigInspetionTime
        {
            get { return GetProperty(ConfigInspetionTimeProperty); }
            set { SetProperty(ConfigInspetionTimeProperty, value); }
        }
        #endregion

        #region 质量分类编码
        /// <summary>
        /// 质量分类属性
        /// </summary>
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<StdInspectionTimeViewModel>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Weak);
        
        /// <summary>
        /// Same pattern as on the entity: the object and QualityCategoryId share one stored
        /// reference. The view mapping fills both from the stored setting and the joined category.
        /// </summary>
        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<StdInspectionTimeViewModel>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);
        /// <summary>
        /// 质量分类编码
        /// </summary>
        [Label("质量分类编码")]
        public static readonly Property<string> CodeProperty = P<StdInspectionTimeViewModel>.Register(e => e.Code);


        /// <summary>
        /// 分类属性。
        /// </summary>
        public double QualityCategoryId
        {
            // Cast to double. Both the cleanup and the save path in the controller treat category
            // ids as double.
            get { return (double)GetRefId(QualityCategoryIdProperty); }
            set { SetRefId(QualityCategoryIdProperty, value); }
        }

        /// <summary>
        /// 分类属性。
        /// </summary>
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }

        /// <summary>
        /// 质量分类编码
        /// </summary>
        public string Code
        {
            // Filled from the joined category's Code by the view mapping. A value set here is not
            // saved, because SyncStdInspectionTimeData copies only the time and the category id.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        #endregion

        #region 质量分类名称
        /// <summary>
        /// 质量分类名称
        /// </summary>
        [Label("质量分类名称")]
        public static readonly Property<string> NameProperty = P<StdInspectionTimeViewModel>.Register(e => e.Name);

        /// <summary>
        /// 质量分类名称
        /// </summary>
        public string Name
        {
            // Like Code: taken from the joined category's Name and ignored when rows are saved.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

        #region 创建人、创建时间

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<double> CreatedByProperty = P<StdInspectionTimeViewModel>.Register(e => e.CreatedBy);

        /// <summary>
        /// 创建人
        /// </summary>
        public double CreatedBy
        {
            // Filled from the stored setting's CreateBy. It is a plain double, with no Employee
            // reference, unlike UpdateBy below.
            get { return GetProperty(CreatedByProperty); }
            set { SetProperty(CreatedByProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime?> CreateDateProperty = P<StdInspectionTimeViewModel>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        #endregion

        #region 修改人

        /// <summary>
        /// 操作人属性。
        /// </summary>
         [Label("修改人")]
        public static readonly IRefIdProperty UpdateByProperty = P<StdInspectionTimeViewModel>.RegisterRefId(e => e.UpdateBy, ReferenceType.Weak);
        /// <summary>
        /// Bound to UpdateByProperty, so UpdateUser is the Employee whose id is UpdateBy.
        /// </summary>
        public static readonly RefEntityProperty<Employee> UpdateUserProperty = P<StdInspectionTimeViewModel>.RegisterRef(e => e.UpdateUser, UpdateByProperty);

        /// <summary>
        /// 操作人属性。
        /// </summary>
        public double UpdateBy
        {
            // The stored reference id is cast to double.
            get { return (double)GetRefId(UpdateByProperty); }
            set { SetRefId(UpdateByProperty, value); }
        }
        
        /// <summary>
        /// 操作人属性
        /// </summary>
        public Employee UpdateUser
        {
            get { return GetRefEntity(UpdateUserProperty); }
            set { SetRefEntity(UpdateUserProperty, value); }
        }

        #endregion

        #region 修改时间

        /// <summary>
        /// 修改时间的属性定义。
        /// </summary>
         [Label("修改时间")]

        public static readonly Property<DateTime?> UpdateDateProperty = P<StdInspectionTimeViewModel>.Register(e => e.UpdateDate);

        /// <summary>
        /// 修改时间。
        /// </summary>
        public DateTime? UpdateDate
        {
            // The controller adds a descending sort on this value to every listing, after any
            // ordering the criteria request.
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        
        #endregion

    }
}
