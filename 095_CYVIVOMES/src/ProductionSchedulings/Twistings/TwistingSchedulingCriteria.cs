/*
 * Query entity for twisting scheduling searches, named by TwistingScheduling as its condition
 * query type; it adds nothing to SchedulingCriteria.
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

namespace CYVIVO.MES.ProductionSchedulings.Twistings {
    [Serializable]
    [QueryEntity]
    [Label("排产查询")]
    public class TwistingSchedulingCriteria : SchedulingCriteria {
        /// <summary>
        /// Empty; construction is left to the base.
        /// </summary>
        public TwistingSchedulingCriteria() { }
    }
}
