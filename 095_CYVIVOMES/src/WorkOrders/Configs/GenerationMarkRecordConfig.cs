/*
 * Defines a module config naming the default station used when mark records are generated. The
 * value object stores the station as a nullable double foreign key. A reference-entity property is
 * registered on top of that key, so Station and StationId read and write the same reference slot.
 * The default value starts with no station.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Stations;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 生成刻标记录默认工位
    /// </summary>
    [DisplayName("生成刻标记录默认工位")]
    [Description("生成刻标记录默认工位")]
    public class GenerationMarkRecordConfig : ModuleConfig<GenerationMarkRecordConfigValue>
    {
        /// <summary>
        /// StationId is set to null explicitly, so the default config points at no station until
        /// one is configured.
        /// </summary>
        private readonly GenerationMarkRecordConfigValue defaultValue = new GenerationMarkRecordConfigValue
        {
            StationId = null
        };
        public override GenerationMarkRecordConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("默认工位")]
    public class GenerationMarkRecordConfigValue : ConfigValue
    {
        #region 属性

        /// <summary>
        /// 工位
        /// </summary>
        [Label("默认工位")]

        public static readonly IRefIdProperty StationIdProperty =
            P<GenerationMarkRecordConfigValue>.RegisterRefId<double>(e => e.StationId, ReferenceType.Physical);
        /// <summary>
        /// Nullable because the reference is optional; the id is registered with a double key and
        /// cast back from the framework's nullable id value.
        /// </summary>
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        /// <summary>
        /// Bound to StationIdProperty, so assigning a Station updates StationId and a loaded
        /// Station always matches the stored id.
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty =
          P<GenerationMarkRecordConfigValue>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }



        #endregion
    }
}
