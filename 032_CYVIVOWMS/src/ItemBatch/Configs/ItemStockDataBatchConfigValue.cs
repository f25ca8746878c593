/*
 * Configuration value selecting two item batch programs, labelled for items without and with ERP
 * batch management. Each choice is a pair of managed properties, an id property of type double and
 * an entity property keyed on that id. The typed accessors read and write through the base
 * entity's ref helpers. Display shows the code of ItemBatchProgram only, or "NIL" when it is
 * unset.
 */
namespace CYVIVO.WMS.ItemBatch.configs
{
    using System;
    using CYVIVO.Common.Configs;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using TypeCode = System.TypeCode;

    [Serializable]
    [RootEntity]
    [Label("物料批次方案配置")]
    public class ItemStockDataBatchConfigValue : ConfigValue
    {
        [Label("ERP不启用批次管理-物料批次方案")]
        public static readonly IRefIdProperty ItemBatchProgramIdProperty = P<ItemStockDataBatchConfigValue>.RegisterRefId<double>(e => e.ItemBatchProgramId);
        /// <summary>
        /// Bound to ItemBatchProgramIdProperty, so the id and entity accessors refer to the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<ItemBatchProgram> ItemBatchProgramProperty = P<ItemStockDataBatchConfigValue>.RegisterRef(e => e.ItemBatchProgram, ItemBatchProgramIdProperty);
        [Label("ERP启用批次管理-物料批次方案")]
        public static readonly IRefIdProperty EnableItemBatchProgramIdProperty = P<ItemStockDataBatchConfigValue>.RegisterRefId<double>(e => e.EnableItemBatchProgramId);
        /// <summary>
        /// Bound to EnableItemBatchProgramIdProperty in the same way as the pair above.
        /// </summary>
        public static readonly RefEntityProperty<ItemBatchProgram> EnableItemBatchProgramProperty = P<ItemStockDataBatchConfigValue>.RegisterRef(e => e.EnableItemBatchProgram, EnableItemBatchProgramIdProperty);

        public double? ItemBatchProgramId
        {
            get
            {
                // Exposed as nullable so that an unset program reads as null.
                return (double?)GetRefNullableId(ItemBatchProgramIdProperty);
            }

            set
            {
                SetRefNullableId(ItemBatchProgramIdProperty, value);
            }
        }

        public ItemBatchProgram ItemBatchProgram
        {
            get
            {
                return GetRefEntity(ItemBatchProgramProperty);
            }

            set
            {
                SetRefEntity(ItemBatchProgramProperty, value);
            }
        }

        public double? EnableItemBatchProgramId
        {
            get
            {
                return (double?)GetRefNullableId(EnableItemBatchProgramIdProperty);
            }

            set
            {
                SetRefNullableId(EnableItemBatchProgramIdProperty, value);
            }
        }

        public ItemBatchProgram EnableItemBatchProgram
        {
            get
            {
                return GetRefEntity(EnableItemBatchProgramProperty);
            }

            set
            {
                SetRefEntity(EnableItemBatchProgramProperty, value);
            }
        }

        /// <summary>
        /// EnableItemBatchProgram never affects this text, so a value with only that program set
        /// still shows "NIL".
        /// </summary>
        public override string Display()
        {
            if (ItemBatchProgram == null)
                return "NIL";

            return ItemBatchProgram.Code;
        }
    }
}
