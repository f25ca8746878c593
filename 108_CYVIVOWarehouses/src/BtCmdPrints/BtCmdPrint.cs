/*
 * Defines a persisted PDA Bluetooth print setting, listed by Code: a code, a name, a label type, a
 * command template text, a default flag and a state. BtCmdPrintConfig maps all of it to table
 * BT_CMD_PT, widens the template column and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses.BtCmdPrints
{
    /// <summary>
    /// PDA蓝牙指令打印配置：按标签类型保存的蓝牙打印指令模板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("PDA蓝牙指令打印配置")]
    [DisplayMember(nameof(Code))]
    public class BtCmdPrint : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<BtCmdPrint>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<BtCmdPrint>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 标签类型
        /// </summary>
        [Label("标签类型")]
        public static readonly Property<LabelType> LabelTypeProperty = P<BtCmdPrint>.Register(e => e.LabelType);
        public LabelType LabelType
        {
            get { return GetProperty(LabelTypeProperty); }
            set { SetProperty(LabelTypeProperty, value); }
        }

        /// <summary>
        /// 蓝牙指令模板
        /// </summary>
        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtCmdModelProperty = P<BtCmdPrint>.Register(e => e.BtCmdModel);
        /// <summary>
        /// Free text whose column BtCmdPrintConfig declares with length 4000, so a longer template
        /// does not fit the column.
        /// </summary>
        public string BtCmdModel
        {
            get { return GetProperty(BtCmdModelProperty); }
            set { SetProperty(BtCmdModelProperty, value); }
        }

        /// <summary>
        /// 是否缺省
        /// </summary>
        [Label("是否缺省")]
        public static readonly Property<bool> IsDefaultProperty = P<BtCmdPrint>.Register(e => e.IsDefault);
        /// <summary>
        /// A plain stored flag; nothing in this class relates it to other records with the same
        /// LabelType.
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<BtCmdPrint>.Register(e => e.State);
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }

    /// <summary>
    /// PDA蓝牙指令打印配置映射到表 BT_CMD_PT
    /// </summary>
    internal class BtCmdPrintConfig : EntityConfig<BtCmdPrint>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("BT_CMD_PT").MapAllProperties();
            // Overrides the column length for the template only, after MapAllProperties has mapped
            // it; the other columns stay as mapped.
            Meta.Property(BtCmdPrint.BtCmdModelProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
