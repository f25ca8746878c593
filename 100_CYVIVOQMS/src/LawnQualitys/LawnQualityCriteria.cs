using CYVIVO.Core.Lots.Enums;
using CYVIVO.Items.Enums;
using CYVIVO.MES.ProductionNotes.Enums;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MetaModel.Interfaces;
using CYVIVO.ObjectModel;
using CYVIVO.Alert.Enums;
using CYVIVO.ManagedProperty.Interfaces;
using CYVIVO.ManagedProperty;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.DataService;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.Meta;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.ManagedProperty.Json;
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
using CYVIVO.Inventory.Accounts;
using CYVIVO.EMS.Model;
using CYVIVO.Tech;
using CYVIVO.Inventory.Lots;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.EventMessages.MES.Conditions;
using CYVIVO.WMS.Receipt.OnlineDeliverys;
using CYVIVO.Common.Notices;
using System.Runtime.CompilerServices;
using CYVIVO.ProductUnits;
using CYVIVO.WMS.Shipment.ShipmentOrders;
using CYVIVO.EMS.EMSRelations;
using CYVIVO.EMS.OutBoundNote;
using CYVIVO.EMS.InBoundNotes;
using CYVIVO.EMS.ReturnBoundNote;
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

        /// <summary>
        /// Date range for the query; a null range is passed on to the controller as is.
        /// </summary>
        public DateRange Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }

        /// <summary>
        /// Nullable so a query can leave the quality type unset.
        /// </summary>
        public QualityTypeEnum? Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Nullable so a query can leave the project team unset.
        /// </summary>
        public TeamEnum? Team
        {
            get { return GetProperty(TeamProperty); }
            set { SetProperty(TeamProperty, value); }
        }

        /// <summary>
        /// Runs when the criteria are queried; the controller builds the result list from Date,
        /// Type and Team, so a null Type or Team reaches it unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LawnQualityController>().GetLawnQuality(this);
        }
    }
}
