using CYVIVO.Resources.Items;
using CYVIVO.Resources.Barcodes;
using CYVIVO.Items.PartNos;
using CYVIVO.Items.PartTypes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.Reasons;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Operation;
using CYVIVO.Resources.Assets;
using CYVIVO.Items.Capacities;
using CYVIVO.Resources.PartNoUsedQualifies;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.PartFeederConfigs;
using CYVIVO.Items.BomTrees;
using CYVIVO.Items.Units;
using CYVIVO.Items.BomVariantGroups;
using CYVIVO.Items.Countries;
using CYVIVO.Items.EngineerCosts;
using CYVIVO.Items.Markets;
using CYVIVO.Items.Materials;
using CYVIVO.Items.ProductLines;
using CYVIVO.Items.PartTraits;
using CYVIVO.Items.ProductionStatuses;
using CYVIVO.Items.SteelReleases;
using CYVIVO.Resources.Bu;
using CYVIVO.APS.Kitting.KittingPartTraits;

namespace CYVIVO.APS.Scheduling
{
    using CYVIVO;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    /// <summary>
    /// ApsCoreEntityRepository的NEW对象仓库类
    /// </summary>
    [DataProvider(typeof(ApsCoreEntityDataProvider))]
    public class ApsCoreEntityRepository<T> : EntityRepository<T>
        where T : Entity
    {
        #region 构造函数
        
        /// <summary>
        /// The data provider attribute on this class makes every repository derived from it use the
        /// APS connection, so entities stored here share that database.
        /// </summary>
        public ApsCoreEntityRepository()
        {
        }
        #endregion
    }
}
