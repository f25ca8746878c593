/*
 * Attaches a PcbItemProperty to Item as an extension property named PcbItemProperty, with static
 * get and set helpers over Item's property store. The nested config keeps this property out of
 * Item's table columns.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.Core.Items
{
    [CompiledPropertyDeclarer]
    public class PcbDetailProperty
    {
        /// <summary>
        /// 扩展属性注册
        /// </summary>
        public static readonly Property<PcbItemProperty> PcbItemPropertyProperty = P<Item>.RegisterExtension<PcbItemProperty>("PcbItemProperty", typeof(PcbDetailProperty));
        /// <summary>
        /// PcbItemProperty
        /// </summary>
        public static PcbItemProperty GetPcbItemProperty(Item me)
        {
            return me.GetProperty(PcbItemPropertyProperty);
        }

        /// <summary>
        /// PcbItemProperty设值方法
        /// </summary>
        public static void SetPcbItemProperty(Item me, PcbItemProperty value)
        {
            me.SetProperty(PcbItemPropertyProperty, value);
        }

        /// <summary>
        /// 扩展属性配置
        /// </summary>
        internal class PcbDetailPropertyConfig : EntityConfig<Item>
        {
            /// <summary>
            /// 元数据配置
            /// </summary>
            protected override void ConfigMeta()
            {
                // DontMapColumn means no column of Item's table backs this value; the PCB data
                // itself is mapped to PcbItemProperty's own table.
                this.Meta.Property(PcbDetailProperty.PcbItemPropertyProperty).DontMapColumn();
            }
        }
    }
}
