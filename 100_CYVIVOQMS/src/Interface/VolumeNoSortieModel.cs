/*
 * Defines view entities for volume-number data and the criteria that loads the main one, plus
 * string helpers that pack a volume number, contract number and production notice number into one
 * key and back. VolumeNoSortieModel names VolumeNoSortieModelCriteria as its condition query type,
 * and that criteria's Fetch hands itself to InterfaceController.GetVolumeNoSorties.
 * VolumeNoSortieSnModel and VolumeNoSortiesSelectModel are separate root views with smaller field
 * sets. CreateKey and GetCriteria share the KeySplitStr separator, so a key parses back correctly
 * only while that separator is unchanged and no value contains it.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Senders.WxWorkSender;
using CYVIVO.Services;
using System;

namespace CYVIVO.QMS.Interface
{
    #region 卷号视图实体
    /// <summary>
    /// 卷号视图实体
    /// </summary>
    [Serializable]
    [LabelAttribute("卷号")]
    [RootEntity]
    [ConditionQueryType(typeof(QMS.Interface.VolumeNoSortieModelCriteria))]
    public class VolumeNoSortieModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// ContractNo, ProductionNoteNo and VolumeNoSortie are the three values that CreateKey
        /// joins and GetCriteria splits back into a criteria.
        /// </summary>
        [LabelAttribute("合同号")]
        public static readonly Property<string> ContractNoProperty = P<VolumeNoSortieModel>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [LabelAttribute("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<VolumeNoSortieModel>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }


        [LabelAttribute("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<VolumeNoSortieModel>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        [LabelAttribute("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<VolumeNoSortieModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        [LabelAttribute("簇绒机台")]
        public static readonly Property<string> TuftingMachineProperty = P<VolumeNoSortieModel>.Register(e => e.TuftingMachine);
        public string TuftingMachine
        {
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }

        [LabelAttribute("机台号")]
        public static readonly Property<string> MachineNoProperty = P<VolumeNoSortieModel>.Register(e => e.MachineNo);
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }

        /// <summary>
        /// Stored as an int, unlike the string identifiers around it.
        /// </summary>
        [LabelAttribute("行号")]
        public static readonly Property<int> LineNoProperty = P<VolumeNoSortieModel>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        [LabelAttribute("仓库编码")]
        public static readonly Property<string> WhCodeProperty = P<VolumeNoSortieModel>.Register(e => e.WhCode);
        public string WhCode
        {
            get { return GetProperty(WhCodeProperty); }
            set { SetProperty(WhCodeProperty, value); }
        }

        [LabelAttribute("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<VolumeNoSortieModel>.Register(e => e.StorageLocationCode);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// Held as a single string, as are Sns and ParentSns below; how several codes or barcodes
        /// are packed into it is not set here.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodesProperty = P<VolumeNoSortieModel>.Register(e => e.ItemCodes);
        public string ItemCodes
        {
            get { return GetProperty(ItemCodesProperty); }
            set { SetProperty(ItemCodesProperty, value); }
        }

        [LabelAttribute("条码")]
        public static readonly Property<string> SnsProperty = P<VolumeNoSortieModel>.Register(e => e.Sns);
        public string Sns
        {
            get { return GetProperty(SnsProperty); }
            set { SetProperty(SnsProperty, value); }
        }

        [LabelAttribute("父标签")]
        public static readonly Property<string> ParentSnsProperty = P<VolumeNoSortieModel>.Register(e => e.ParentSns);
        public string ParentSns
        {
            get { return GetProperty(ParentSnsProperty); }
            set { SetProperty(ParentSnsProperty, value); }
        }


        /// <summary>
        /// Quantity is a decimal, so fractional amounts are kept without binary rounding.
        /// </summary>
        [LabelAttribute("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<VolumeNoSortieModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [LabelAttribute("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<VolumeNoSortieModel>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// Holds serialized detail data as a plain string; nothing in this class parses or builds
        /// it.
        /// </summary>
        [LabelAttribute("明细Json")]
        public static readonly Property<string> DetailJsonProperty = P<VolumeNoSortieModel>.Register(e => e.DetailJson);
        public string DetailJson
        {
            get { return GetProperty(DetailJsonProperty); }
            set { SetProperty(DetailJsonProperty, value); }
        }
        #endregion






    }
    #endregion

    #region 卷号视图查询实体
    /// <summary>
    /// 卷号视图查询实体
    /// </summary>
    [LabelAttribute("卷号查询实体")]
    [Serializable]
    [QueryEntity]
    public class VolumeNoSortieModelCriteria : Criteria
    {
        /// <summary>
        /// Carries the same three key values as the model plus InventoryInspNo, which the model
        /// does not have.
        /// </summary>
        [LabelAttribute("合同号")]
        public static readonly Property<string> ContractNoProperty = P<VolumeNoSortieModelCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [LabelAttribute("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<VolumeNoSortieModelCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }


        [LabelAttribute("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<VolumeNoSortieModelCriteria>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// GetCriteria never sets this field, so a criteria rebuilt from a key always leaves it
        /// unset.
        /// </summary>
        [LabelAttribute("库存报检单号")]
        public static readonly Property<string> InventoryInspNoProperty = P<VolumeNoSortieModelCriteria>.Register(e => e.InventoryInspNo);
        public string InventoryInspNo
        {
            get { return GetProperty(InventoryInspNoProperty); }
            set { SetProperty(InventoryInspNoProperty, value); }
        }
        /// <summary>
        /// Loading is delegated to InterfaceController resolved at call time, which receives this
        /// criteria object with all four filter values; the entity list it returns is the query
        /// result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InterfaceController>().GetVolumeNoSorties(this);
        }

    }
    #endregion


  
    #region 卷号转条码视图实体
    /// <summary>
    /// 卷号转条码视图实体
    /// </summary>
    [Serializable]
    [LabelAttribute("卷号明细(条码)")]
    [RootEntity]
    public class VolumeNoSortieSnModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// Holds a single ItemCode and Sn rather than the plural ItemCodes and Sns strings of
        /// VolumeNoSortieModel, together with its LineNo, ItemSpecificationModel and VolumeNoSortie
        /// fields.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<VolumeNoSortieSnModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [LabelAttribute("条码")]
        public static readonly Property<string> SnProperty = P<VolumeNoSortieSnModel>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        [LabelAttribute("行号")]
        public static readonly Property<int> LineNoProperty = P<VolumeNoSortieSnModel>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        [LabelAttribute("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<VolumeNoSortieSnModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [LabelAttribute("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<VolumeNoSortieSnModel>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        #endregion






    }
    #endregion

    #region 下拉加载卷号
    /// <summary>
    /// 下拉加载卷号
    /// </summary>
    [Serializable]
    [LabelAttribute("下拉卷号")]
    [RootEntity]
    public class VolumeNoSortiesSelectModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// Carries only three strings and has no criteria type of its own.
        /// </summary>
        [LabelAttribute("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<VolumeNoSortiesSelectModel>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// A separate string from VolumeNoSortie; this class does not derive either value from the
        /// other.
        /// </summary>
        [LabelAttribute("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<VolumeNoSortiesSelectModel>.Register(e => e.VolumeNo);
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        [LabelAttribute("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<VolumeNoSortiesSelectModel>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        #endregion






    }
    #endregion



    /// <summary>
    /// Key format is volume number, contract number, production notice number, in that order,
    /// joined by KeySplitStr.
    /// </summary>
    public static class VolumeNoSortieExtension
    {
        /// <summary>
        /// Public static and not readonly, so reassigning it changes both CreateKey and
        /// GetCriteria; keys built before such a change no longer split at the same points.
        /// </summary>
        public static string KeySplitStr = "####";

        /// <summary>
        /// Example: "V01".CreateKey("C7", "N3") gives "V01####C7####N3". A null argument becomes an
        /// empty segment in the interpolation, so "V01".CreateKey(null, "N3") gives
        /// "V01########N3", which GetCriteria reads back with ContractNo null.
        /// </summary>
        public static string CreateKey(this string volumeNoSortie, string contractNo, string productionNoteNo)
        {
            return $"{volumeNoSortie}{KeySplitStr}{contractNo}{KeySplitStr}{productionNoteNo}";
        }

        /// <summary>
        /// Builds a fresh VolumeNoSortieModelCriteria from a key made by CreateKey, filling only
        /// the three key fields.
        /// </summary>
        public static VolumeNoSortieModelCriteria GetCriteria(this string key)
        {
            // Empty parts are kept, so each value stays at its position: "V01########N3" splits
            // into ["V01", "", "N3"]. A value containing "####" also splits into extra parts. A
            // null key throws here.
            var strs = key.Split(new string[] { KeySplitStr }, StringSplitOptions.None);
            // A new criteria each call; InventoryInspNo and any other criteria fields stay at
            // their defaults.
            var criteria = new VolumeNoSortieModelCriteria();
            // Absent or empty parts become null rather than empty strings, so the criteria leaves
            // those fields unset.
            criteria.ContractNo = strs.Length > 1 && !string.IsNullOrEmpty(strs[1]) ? strs[1] : null;
            // Index 2 is the production notice number. Any parts past index 2, such as those made
            // when a value contains the separator, are ignored.
            criteria.ProductionNoteNo = strs.Length > 2 && !string.IsNullOrEmpty(strs[2]) ? strs[2] : null;
            // The volume number is index 0, the first segment of the key. It is assigned last
            // here, but that order has no effect because each field reads its own index. A key
            // with no separator at all yields only this field.
            criteria.VolumeNoSortie = strs.Length > 0 && !string.IsNullOrEmpty(strs[0]) ? strs[0] : null;

            return criteria;
        }
    }
}
