/*
 * Defines the machine row of a fixture encode: one FixtureMachineType per row plus a StrIsCheck
 * string capped at 240 characters. The controller fills this string with fifty comma-separated
 * zeros by default and overwrites it with the saved value. FixtureEncodeId and FixtureEncode are
 * paired registrations of one tight reference to the parent encode, and FixtureMachineConfig maps
 * every property to the FIXTURE_MACHINE table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Fixtures.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.Threading;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Core.FixtureAccounts;

namespace CYVIVO.Fixtures.Models
{
    /// <summary>
    /// 工治具适用机台
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("适用机台")]
    public class FixtureMachine : DataEntity
    {
        #region  属性
        /// <summary>
        /// 工治具编码内部Id
        /// </summary>
        [Label("工治具编码")]
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<FixtureMachine>.RegisterRefId(e => e.FixtureEncodeId, ReferenceType.Tight);
        /// <summary>
        /// 工治具编码
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> FixtureEncodeProperty = P<FixtureMachine>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);
        /// <summary>
        /// 机台代码:10(拉丝机)20(曲丝机)
        /// </summary>
        [Label("机台号")]
        public static readonly Property<FixtureMachineType> FixtureMachineTypeProperty = P<FixtureMachine>.Register(e => e.FixtureMachineType);
        /// <summary>
        /// 是否选中
        /// </summary>
        [Label("是否选中")]
        [MaxLength(240)]
        public static readonly Property<string> StrIsCheckProperty = P<FixtureMachine>.Register(e => e.StrIsCheck);

        /// <summary>
        /// 工治具编码内部Id
        /// </summary>
        public double FixtureEncodeId
        {
            // The id is read back as a double, the same type GetFixtureMachine filters on.
            get { return (double)GetRefId(FixtureEncodeIdProperty); }
            set { SetRefId(FixtureEncodeIdProperty, value); }
        }

        /// <summary>
        /// 工治具编码
        /// </summary>
        public FixtureEncode FixtureEncode
        {
            get { return GetRefEntity(FixtureEncodeProperty); }
            set { SetRefEntity(FixtureEncodeProperty, value); }
        }

        /// <summary>
        /// 机台代码:10（拉丝机）20（曲丝机）
        /// </summary>
        public FixtureMachineType FixtureMachineType
        {
            // Only WireDrawing (10) and Winding (20) are defined; GetFixtureMachine creates one
            // default row per value.
            get { return GetProperty(FixtureMachineTypeProperty); }
            set { this.SetProperty(FixtureMachineTypeProperty, value); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public string StrIsCheck
        {
            // StrIsCheck is the only field FixtureMachineSave copies onto stored rows; type and
            // encode id are left as loaded.
            get { return (string)GetProperty(StrIsCheckProperty); }
            set { this.SetProperty(StrIsCheckProperty, value); }
        }
        #endregion
    }
}

namespace CYVIVO.Fixtures.Models
{
    internal class FixtureMachineConfig : EntityConfig<FixtureMachine>
    {
        protected override void ConfigMeta()
        {
            //映射工治具适用机台
            this.Meta.MapTable("FIXTURE_MACHINE").MapAllProperties();
            // Called after MapAllProperties on the same Meta, as in
            // FixtureEncodeGrassDetailConfig.
            this.Meta.EnablePhantoms();
        }
    }
}
