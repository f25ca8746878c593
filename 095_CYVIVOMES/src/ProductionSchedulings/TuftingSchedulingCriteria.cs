/*
 * Query entity for tufting scheduling searches that adds nothing to SchedulingCriteria, so its
 * filters and fetch behaviour are all inherited.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Configuration;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Core.Enums;
using CYVIVO.Core;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Core.Warehouses;
using CYVIVO.WMS.Receipt;
using CYVIVO.MES.ProductionSchedulings.Configs;

namespace CYVIVO.MES.ProductionSchedulings {
    [Serializable]
    [QueryEntity]
    [Label("簇绒排产查询")]
    public class TuftingSchedulingCriteria : SchedulingCriteria {
        /// <summary>
        /// Empty; construction is left to the base.
        /// </summary>
        public TuftingSchedulingCriteria() { }
    }


}
