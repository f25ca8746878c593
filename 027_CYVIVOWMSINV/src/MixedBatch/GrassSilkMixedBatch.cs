/*
 * Persistent mixed-batch application entity holding a mixed batch number. Its EntityWithConfig
 * attribute ties it to the number-rule module config, which the controller reads by this entity
 * type.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.MixedBatch
{
    /// <summary>
    /// 草丝混批申请
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝混批申请")]
    [EntityWithConfig(typeof(GrassSilkMixedBatchNoConfig))]
    public class GrassSilkMixedBatch : DataEntity
    {
        /// <summary>
        /// 混批号
        /// </summary>
        [Label("混批号")]
        public static readonly Property<string> MixedBatchNoProperty = P<GrassSilkMixedBatch>.Register(e => e.MixedBatchNo);
        public string MixedBatchNo
        {
            get { return GetProperty(MixedBatchNoProperty); }
            set { SetProperty(MixedBatchNoProperty, value); }
        }
    }

    internal class GrassSilkMixedBatchConfig : EntityConfig<GrassSilkMixedBatch>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to its table with every registered property as a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
