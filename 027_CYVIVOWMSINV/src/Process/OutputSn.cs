/*
 * Defines the output serial-number child entity, which inherits every serial field from
 * ProcessBaseSn and adds only a link to its OutputDetail. That link is an id property paired with
 * an entity reference registered on that id. OutputSNConfig stores the type in table INV_OUTPUT_SN
 * with all properties mapped and phantom support on.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 产出序列号（子表）
    /// </summary>
    [ChildEntity, Serializable]
    [Label("产出序列号")]
    public class OutputSn : ProcessBaseSn
    {
        /// <summary>
        /// 产出明细
        /// </summary>
        [Label("产出明细")]
        public static readonly IRefIdProperty OutputDetailIdProperty = P<OutputSn>.RegisterRefId(e => e.OutputDetailId);
        /// <summary>
        /// 产出明细
        /// </summary>
        public double OutputDetailId
        {
            // Reads the id half of the pair; OutputDetailProperty is registered on this id, so
            // both members describe the same link.
            get { return GetRefId(OutputDetailIdProperty); }
            set { SetRefId(OutputDetailIdProperty, value); }
        }
        /// <summary>
        /// 产出明细
        /// </summary>
        public static readonly RefEntityProperty<OutputDetail> OutputDetailProperty = P<OutputSn>.RegisterRef(e => e.OutputDetail, OutputDetailIdProperty);
        /// <summary>
        /// 产出明细
        /// </summary>
        public OutputDetail OutputDetail
        {
            get { return GetRefEntity(OutputDetailProperty); }
            set { SetRefEntity(OutputDetailProperty, value); }
        }
    }

    internal class OutputSNConfig : EntityConfig<OutputSn>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_OUTPUT_SN").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
