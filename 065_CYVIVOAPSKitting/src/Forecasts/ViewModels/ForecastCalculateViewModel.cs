/*
 * Holds the input of a forecast offset run: a forecast project referenced by id, the project's
 * name as a view-only value, and the start and end times of the run.
 */
using CYVIVO.APS.Kitting.ForecastProjects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.APS.Kitting.Forecasts.ViewModels
{
    /// <summary>
    /// 预测冲销
    /// </summary>
    [Serializable, RootEntity, Label("预测冲销")]
    public class ForecastCalculateViewModel : ViewModel
    {
        #region Property
        /// <summary>
        /// 预测冲销方案
        /// </summary>
        [Label("预测冲销方案")]
        public static readonly IRefIdProperty ForecastProjectIdProperty = P<ForecastCalculateViewModel>.RegisterRefId(e => e.ForecastProjectId, ReferenceType.Default);
        /// <summary>
        /// The id is stored as the reference key, and the ForecastProject reference below is
        /// registered against this same property, so both point to one project.
        /// </summary>
        public double ForecastProjectId
        {
            get { return (double)GetRefId(ForecastProjectIdProperty); }
            set { SetRefId(ForecastProjectIdProperty, value); }
        }
        /// <summary>
        /// The entity is resolved through ForecastProjectIdProperty rather than stored separately
        /// from the id.
        /// </summary>
        public static readonly RefEntityProperty<ForecastProject> ForecastProjectProperty = P<ForecastCalculateViewModel>.RegisterRef(e => e.ForecastProject, ForecastProjectIdProperty);
        public ForecastProject ForecastProject
        {
            get { return GetRefEntity(ForecastProjectProperty); }
            set { SetRefEntity(ForecastProjectProperty, value); }
        }
        /// <summary>
        /// 预测冲销方案名称
        /// </summary>
        [Label("预测冲销方案名称")]
        public static readonly Property<string> ForecastProjectNameProperty = P<ForecastCalculateViewModel>.RegisterView(e => e.ForecastProjectName, p => p.ForecastProject.Name);
        public string ForecastProjectName
        {
            get { return GetProperty(ForecastProjectNameProperty); }
            set { SetProperty(ForecastProjectNameProperty, value); }
        }

        /// <summary>
        /// 冲销开始时间
        /// </summary>
        [Label("冲销开始时间")]
        public static readonly Property<DateTime> CalculateStartTimeProperty = P<ForecastCalculateViewModel>.Register(e => e.CalculateStartTime);
        public DateTime CalculateStartTime
        {
            get { return GetProperty(CalculateStartTimeProperty); }
            set { SetProperty(CalculateStartTimeProperty, value); }
        }

        /// <summary>
        /// 冲销结束时间
        /// </summary>
        [Label("冲销结束时间")]
        public static readonly Property<DateTime> CalculateEndTimeProperty = P<ForecastCalculateViewModel>.Register(e => e.CalculateEndTime);
        public DateTime CalculateEndTime
        {
            get { return GetProperty(CalculateEndTimeProperty); }
            set { SetProperty(CalculateEndTimeProperty, value); }
        }
        #endregion
    }

}
