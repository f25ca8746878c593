using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Kitting.KittingPartTraits;
using CYVIVO.APS.PartFeederConfigs;
using CYVIVO.Domain.ORM;
using CYVIVO.Items.BomTrees;
using CYVIVO.Items.BomVariantGroups;
using CYVIVO.Items.Capacities;
using CYVIVO.Items.Countries;
using CYVIVO.Items.EngineerCosts;
using CYVIVO.Items.Markets;
using CYVIVO.Items.Materials;
using CYVIVO.Items.PartNos;
using CYVIVO.Items.PartTraits;
using CYVIVO.Items.PartTypes;
using CYVIVO.Items.ProductionStatuses;
using CYVIVO.Items.ProductLines;
using CYVIVO.Items.SteelReleases;
using CYVIVO.Items.Units;
using CYVIVO.Resources.Assets;
using CYVIVO.Resources.Barcodes;
using CYVIVO.Resources.Bu;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Items;
using CYVIVO.Resources.Operation;
using CYVIVO.Resources.PartNoUsedQualifies;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.Reasons;

namespace CYVIVO.APS.Scheduling
{
	using CYVIVO;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    /// <summary>
    /// ApsCoreEntityRepository的NEW数据提供器
    /// </summary>
    public class ApsCoreEntityDataProvider : RdbDataProvider
    {

        /// <summary>
        /// 数据库连接字符串名
        /// </summary>
        public static string ConnectionStringName { get { return "APS"; } }
        /// <summary>
        /// The framework reads this setting name to pick the connection string; changing
        /// ConnectionStringName moves every repository bound to this provider to another database.
        /// </summary>
        protected override string ConnectionStringSettingName { get { return ConnectionStringName; } }

        #region 构造函数

        /// <summary>
        /// Kept parameterless so the framework can create the provider through the DataProvider
        /// attribute.
        /// </summary>
        public ApsCoreEntityDataProvider()
        {
        }
        #endregion

    }
}
