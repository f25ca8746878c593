/*
 * Holds the query conditions for lawn quality records: an optional date range, a nullable quality
 * type and a nullable team. It is a query entity whose Fetch hands the whole criteria object to
 * LawnQualityController.GetLawnQuality, so the filtering happens there.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Core.Processs;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.QMS.LawnQualitys.Enums;
using CYVIVO.Packages;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.Tech;
using CYVIVO.WMS.Shipment.Models;
using System.Runtime.CompilerServices;
using CYVIVO.ZENNOTIA.BaseData;

namespace CYVIVO.QMS.LawnQualitys
{
    /// <summary>
    /// 草坪异常信息查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class LawnQualityCriteria : Criteria
    {
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateRange> DateProperty = P<LawnQualityCriteria>.Register(e => e.Date);

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<QualityTypeEnum?> TypeProperty = P<LawnQualityCriteria>.Register(e => e.Type);

        /// <summary>
        /// 项目组
        /// </summary>
        [Label("项目组")]
        public static readonly Property<TeamEnum?> TeamProperty = P<LawnQualityCriteria>.Register(e => e.Team);

        public DateRange Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }

        /// <summary>
        /// Nullable, so the criteria can hold no type at all as well as a chosen quality type.
        /// </summary>
        public QualityTypeEnum? Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        public TeamEnum? Team
        {
            get { return GetProperty(TeamProperty); }
            set { SetProperty(TeamProperty, value); }
        }

        /// <summary>
        /// Each fetch resolves the controller from the service container and passes this criteria
        /// instance, with its current date, type and team values.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LawnQualityController>().GetLawnQuality(this);
        }
    }
}
