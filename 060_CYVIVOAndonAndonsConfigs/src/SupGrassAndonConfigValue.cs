/*
 * Holds three optional Andon references and a push mode as one serializable root config value.
 * Each reference is a nullable double id plus an entity property registered with that id property,
 * tying the entity accessor to the id. PushWay is a plain nullable enum property with no link to
 * the references.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [Serializable]
    [RootEntity]
    [Label("首件确认安灯维护项")]
    public partial class SupGrassAndonConfigValue : ConfigValue
    {
        public SupGrassAndonConfigValue()
        {
        }

        #region 工艺确认安灯维护

        /// <summary>
        /// Each id field must sit above its matching entity registration, because static
        /// initializers run in text order and RegisterRef receives the id field; a null id means no
        /// Andon is set for that role.
        /// </summary>
        [Label("工艺确认安灯维护")]
        public static readonly IRefIdProperty CraftAndonIdProperty = P<SupGrassAndonConfigValue>.RegisterRefId<double>(e => e.CraftAndonId);

        public Double? CraftAndonId
        {
            get { return this.GetRefNullableId(CraftAndonIdProperty); }
            set { this.SetRefNullableId(CraftAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> CraftAndonProperty = P<SupGrassAndonConfigValue>.RegisterRef(e => e.CraftAndon, CraftAndonIdProperty);

        public Andon CraftAndon
        {
            get { return this.GetRefEntity(CraftAndonProperty); }
            set { this.SetRefEntity(CraftAndonProperty, value); }
        }

        #endregion

        #region 保全确认安灯维护

        /// <summary>
        /// Same id-then-entity pair as the craft reference, stored under its own id so this role
        /// can point at a different Andon.
        /// </summary>
        [Label("保全确认安灯维护")]
        public static readonly IRefIdProperty PreservationAndonIdProperty = P<SupGrassAndonConfigValue>.RegisterRefId<double>(e => e.PreservationAndonId);

        public Double? PreservationAndonId
        {
            get { return this.GetRefNullableId(PreservationAndonIdProperty); }
            set { this.SetRefNullableId(PreservationAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> PreservationAndonProperty = P<SupGrassAndonConfigValue>.RegisterRef(e => e.PreservationAndon, PreservationAndonIdProperty);

        public Andon PreservationAndon
        {
            get { return this.GetRefEntity(PreservationAndonProperty); }
            set { this.SetRefEntity(PreservationAndonProperty, value); }
        }

        #endregion

        #region 质保确认安灯维护

        /// <summary>
        /// Third independent pair; all three ids may be null at once, which is the state of a
        /// freshly constructed instance.
        /// </summary>
        [Label("质保确认安灯维护")]
        public static readonly IRefIdProperty WarrantyAndonIdProperty = P<SupGrassAndonConfigValue>.RegisterRefId<double>(e => e.WarrantyAndonId);

        public Double? WarrantyAndonId
        {
            get { return this.GetRefNullableId(WarrantyAndonIdProperty); }
            set { this.SetRefNullableId(WarrantyAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> WarrantyAndonProperty = P<SupGrassAndonConfigValue>.RegisterRef(e => e.WarrantyAndon, WarrantyAndonIdProperty);

        public Andon WarrantyAndon
        {
            get { return this.GetRefEntity(WarrantyAndonProperty); }
            set { this.SetRefEntity(WarrantyAndonProperty, value); }
        }

        #endregion

        /// <summary>
        /// Nullable, so an unset push mode stays distinct from every PushWay member; a new instance
        /// leaves it null.
        /// </summary>
        [Label("推送方式")]
        public static readonly Property<PushWay?> PushWayProperty = P<SupGrassAndonConfigValue>.Register(e => e.PushWay);

        public PushWay? PushWay
        {
            get { return GetProperty(PushWayProperty); }
            set { SetProperty(PushWayProperty, value); }
        }
    }
}
