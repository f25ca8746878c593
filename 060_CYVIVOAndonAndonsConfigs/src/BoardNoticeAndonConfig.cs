/*
 * Holds a global setting, with no ConfigForEntity target, that names one Andon record for each of
 * five notice boards: quality, warehouse, grass yarn, lawn and equipment. BoardNoticeAndonConfig
 * derives from GlobalConfig, whereas the other configs in these files derive from ModuleConfig. It
 * exposes a default BoardNoticeAndonConfigValue. Each board has two registered properties. The
 * first is an id property registered with ReferenceType.Strong and no explicit key type. The
 * second is an Andon reference property registered against that id. Typed wrappers reach both
 * through GetRefNullableId/SetRefNullableId and GetRefEntity/SetRefEntity.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    /// 看板配置安灯
    /// </summary>
    [DisplayName("看板消息通知安灯维护项")]
    [Description("看板消息通知安灯维护项")]
    public class BoardNoticeAndonConfig : GlobalConfig<BoardNoticeAndonConfigValue>
    {
        /// <summary>
        /// A single instance is kept per config object, and DefaultValue returns it on every read.
        /// Edits to it therefore persist for later readers of the default.
        /// </summary>
        private readonly BoardNoticeAndonConfigValue defaultValue = new BoardNoticeAndonConfigValue();

        public override BoardNoticeAndonConfigValue DefaultValue => defaultValue;
    }

    /// <summary>
    /// All five references follow the same layout. Adding a board means registering an id property
    /// and an Andon reference property bound to it, then adding both wrappers.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("看板消息通知安灯维护项")]
    public class BoardNoticeAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 质量看板安灯维护
        /// </summary>
        [Label("质量看板安灯维护")] public static readonly IRefIdProperty QmsBoardAndonIdProperty = P<BoardNoticeAndonConfigValue>.RegisterRefId(e => e.QmsBoardAndonId, ReferenceType.Strong);

        /// <summary>
        /// 质量看板安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> QmsBoardAndonProperty = P<BoardNoticeAndonConfigValue>.RegisterRef(e => e.QmsBoardAndon, QmsBoardAndonIdProperty);

        /// <summary>
        /// 质量看板安灯维护
        /// </summary>
        public double? QmsBoardAndonId
        {
            // The stored key comes back cast to double?. QmsBoardAndon reads the same reference as
            // an Andon entity.
            get => (double?) GetRefNullableId(QmsBoardAndonIdProperty);
            set => SetRefNullableId(QmsBoardAndonIdProperty, value);
        }

        /// <summary>
        /// 质量看板安灯维护
        /// </summary>
        public Andon QmsBoardAndon
        {
            // Resolves through QmsBoardAndonProperty, which is bound to QmsBoardAndonIdProperty,
            // so it stays paired with QmsBoardAndonId.
            get => GetRefEntity(QmsBoardAndonProperty);
            set => SetRefEntity(QmsBoardAndonProperty, value);
        }

        /// <summary>
        /// 仓库看板安灯维护
        /// </summary>
        [Label("仓库看板安灯维护")] public static readonly IRefIdProperty WmsBoardAndonIdProperty = P<BoardNoticeAndonConfigValue>.RegisterRefId(e => e.WmsBoardAndonId, ReferenceType.Strong);

        /// <summary>
        /// 仓库看板安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> WmsBoardAndonProperty = P<BoardNoticeAndonConfigValue>.RegisterRef(e => e.WmsBoardAndon, WmsBoardAndonIdProperty);

        /// <summary>
        /// 仓库看板安灯维护
        /// </summary>
        public double? WmsBoardAndonId
        {
            // Key of the Andon for the warehouse board, read and written through
            // WmsBoardAndonIdProperty.
            get => (double?) GetRefNullableId(WmsBoardAndonIdProperty);
            set => SetRefNullableId(WmsBoardAndonIdProperty, value);
        }

        /// <summary>
        /// 仓库看板安灯维护
        /// </summary>
        public Andon WmsBoardAndon
        {
            get => GetRefEntity(WmsBoardAndonProperty);
            set => SetRefEntity(WmsBoardAndonProperty, value);
        }

        /// <summary>
        /// 草丝看板安灯维护
        /// </summary>
        [Label("草丝看板安灯维护")] public static readonly IRefIdProperty GrassBoardAndonIdProperty = P<BoardNoticeAndonConfigValue>.RegisterRefId(e => e.GrassBoardAndonId, ReferenceType.Strong);

        /// <summary>
        /// 草丝看板安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> GrassBoardAndonProperty = P<BoardNoticeAndonConfigValue>.RegisterRef(e => e.GrassBoardAndon, GrassBoardAndonIdProperty);

        /// <summary>
        /// 草丝看板安灯维护
        /// </summary>
        public double? GrassBoardAndonId
        {
            // Key of the Andon for the grass-yarn board. It uses the same cast and setter pattern
            // as the other boards.
            get => (double?) GetRefNullableId(GrassBoardAndonIdProperty);
            set => SetRefNullableId(GrassBoardAndonIdProperty, value);
        }

        /// <summary>
        /// 草丝看板安灯维护
        /// </summary>
        public Andon GrassBoardAndon
        {
            get => GetRefEntity(GrassBoardAndonProperty);
            set => SetRefEntity(GrassBoardAndonProperty, value);
        }

        /// <summary>
        /// 草坪看板安灯维护
        /// </summary>
        [Label("草坪看板安灯维护")] public static readonly IRefIdProperty LawnBoardAndonIdProperty = P<BoardNoticeAndonConfigValue>.RegisterRefId(e => e.LawnBoardAndonId, ReferenceType.Strong);

        /// <summary>
        /// 草坪看板安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> LawnBoardAndonProperty = P<BoardNoticeAndonConfigValue>.RegisterRef(e => e.LawnBoardAndon, LawnBoardAndonIdProperty);

        /// <summary>
        /// 草坪看板安灯维护
        /// </summary>
        public double? LawnBoardAndonId
        {
            // Key of the Andon for the lawn board, stored under LawnBoardAndonIdProperty.
            get => (double?) GetRefNullableId(LawnBoardAndonIdProperty);
            set => SetRefNullableId(LawnBoardAndonIdProperty, value);
        }

        /// <summary>
        /// 草坪看板安灯维护
        /// </summary>
        public Andon LawnBoardAndon
        {
            get => GetRefEntity(LawnBoardAndonProperty);
            set => SetRefEntity(LawnBoardAndonProperty, value);
        }

        /// <summary>
        /// 设备看板安灯维护
        /// </summary>
        [Label("设备看板安灯维护")] public static readonly IRefIdProperty EdoBoardAndonIdProperty = P<BoardNoticeAndonConfigValue>.RegisterRefId(e => e.EdoBoardAndonId, ReferenceType.Strong);

        /// <summary>
        /// 设备看板安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> EdoBoardAndonProperty = P<BoardNoticeAndonConfigValue>.RegisterRef(e => e.EdoBoardAndon, EdoBoardAndonIdProperty);

        /// <summary>
        /// 设备看板
        /// </summary>
        public double? EdoBoardAndonId
        {
            // Key of the Andon for the equipment board, stored under EdoBoardAndonIdProperty.
            get => (double?) GetRefNullableId(EdoBoardAndonIdProperty);
            set => SetRefNullableId(EdoBoardAndonIdProperty, value);
        }

        /// <summary>
        /// 设备看板安灯维护
        /// </summary>
        public Andon EdoBoardAndon
        {
            // Entity side of the equipment-board reference, bound to EdoBoardAndonIdProperty.
            get => GetRefEntity(EdoBoardAndonProperty);
            set => SetRefEntity(EdoBoardAndonProperty, value);
        }
    }
}
