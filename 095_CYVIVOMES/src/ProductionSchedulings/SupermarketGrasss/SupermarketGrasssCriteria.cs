/*
 * Query entity for scheduling searches in the SupermarketGrasss namespace; it adds no filters or
 * fetch logic, so all query behaviour comes from SchedulingCriteria.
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
using CYVIVO.MES.ProductionSchedulings.Configs;

namespace CYVIVO.MES.ProductionSchedulings.SupermarketGrasss {
    [Serializable]
    [QueryEntity]
    [Label("排产查询")]
    public class SupermarketGrasssCriteria : SchedulingCriteria {
        /// <summary>
        /// Empty; construction is left to the base.
        /// </summary>
        public SupermarketGrasssCriteria() { }
    }
}
