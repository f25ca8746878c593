/*
 * Holds the filter values for a product batch craft search: notice number, machine, craft card (by
 * id or by entity), card name and a flag for history versions. Fetch passes the whole object to
 * the ProductBatchCraftController's GetProductBatCraftList. That controller decides how each
 * filter is applied, so these properties only carry values. Each value is read and written through
 * its registered static Property field rather than a backing field. Each reference pair shares one
 * id property: Machine is keyed by MachineIdProperty and StCraftCard by StCraftCardIdProperty.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.ProductionNotes
{
    [Serializable]
    [QueryEntity]
    [Label(@"产品批次工艺 查询实体")]
    public class ProductBatCraftCriteria : Criteria
    {
        #region ProductionNoteNo

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label(@"通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductBatCraftCriteria>.Register<string>(e => e.ProductionNoteNo);
        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty<string>(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        #endregion

        #region MachineId

        /// <summary>
        /// 机台号
        /// </summary>
        [Label(@"机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductBatCraftCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Association);
        /// <summary>
        /// 机台号
        /// </summary>
        public double? MachineId
        {
            // Nullable, so null stands for no machine chosen; the stored id comes back through
            // GetRefNullableId and is cast to double?.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        #endregion

        #region Machine

        /// <summary>
        /// 机台号
        /// </summary>
        [Label(@"机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductBatCraftCriteria>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            // Registered against MachineIdProperty, so this entity and MachineId describe the same
            // reference rather than two separate filters.
            get { return GetRefEntity<WipResource>(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        #endregion

        #region StCraftCardId

        /// <summary>
        /// 工艺卡
        /// </summary>
        [Label(@"工艺卡")]
        public static readonly IRefIdProperty StCraftCardIdProperty = P<ProductBatCraftCriteria>.RegisterRefId<double>(e => e.StCraftCardId, ReferenceType.Association);
        /// <summary>
        /// 工艺卡
        /// </summary>
        public double? StCraftCardId
        {
            // Nullable like MachineId, so a search can leave the craft card unset.
            get { return (double?)GetRefNullableId(StCraftCardIdProperty); }
            set { SetRefNullableId(StCraftCardIdProperty, value); }
        }

        #endregion

        #region StCraftCard

        /// <summary>
        /// 工艺卡
        /// </summary>
        [Label(@"工艺卡")]
        public static readonly RefEntityProperty<StandardCraftCard> StCraftCardProperty = P<ProductBatCraftCriteria>.RegisterRef<StandardCraftCard>(e => e.StCraftCard, StCraftCardIdProperty);
        /// <summary>
        /// 工艺卡
        /// </summary>
        public StandardCraftCard StCraftCard
        {
            // Keyed by StCraftCardIdProperty, so assigning a card and assigning StCraftCardId fill
            // the same slot.
            get { return GetRefEntity<StandardCraftCard>(StCraftCardProperty); }
            set { SetRefEntity(StCraftCardProperty, value); }
        }

        #endregion

        #region StCraftCardName

        /// <summary>
        /// 工艺卡名称
        /// </summary>
        [Label(@"工艺卡名称")]
        public static readonly Property<string> StCraftCardNameProperty = P<ProductBatCraftCriteria>.Register<string>(e => e.StCraftCardName);
        /// <summary>
        /// 工艺卡名称
        /// </summary>
        public string StCraftCardName
        {
            // A plain text filter kept apart from the StCraftCard reference, so a search can give
            // a card name without choosing a card entity.
            get { return GetProperty<string>(StCraftCardNameProperty); }
            set { SetProperty(StCraftCardNameProperty, value); }
        }

        #endregion

        #region IsContainHistoryVer

        /// <summary>
        /// 是否包含历史版本
        /// </summary>
        [Label(@"是否包含历史版本")]
        public static readonly Property<YesNo> IsContainHistoryVerProperty = P<ProductBatCraftCriteria>.Register<YesNo>(e => e.IsContainHistoryVer);
        /// <summary>
        /// 是否包含历史版本
        /// </summary>
        public YesNo IsContainHistoryVer
        {
           // Typed as the YesNo enum rather than bool, and stored through
           // IsContainHistoryVerProperty like the other filters.
           get { return GetProperty<YesNo>(IsContainHistoryVerProperty); }
           set { SetProperty(IsContainHistoryVerProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initialize an instance of <see cref="ProductBatCraftCriteria"/>.
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        public ProductBatCraftCriteria()
        {
            // Set here so that every new criteria object starts with No, whatever the enum's
            // default value is.
            this.IsContainHistoryVer = YesNo.No;
        }
       
        /// <summary>
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from AppRuntime.Service on each call and returns its
            // EntityList unchanged; no filtering happens in this class.
            return AppRuntime.Service.Resolve<ProductBatchCraftController>().GetProductBatCraftList(this);
        }        
    }
}
