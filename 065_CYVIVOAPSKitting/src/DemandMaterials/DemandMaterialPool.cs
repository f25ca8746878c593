/*
 * An in-memory index of DemandMaterial rows, registered as a singleton, used to find the
 * best-matching record for a demand type, product and item. Load reads every row through
 * DemandMaterialDao. It sorts each row into one of five dictionaries according to which of the
 * three fields are set. GetDemandMaterial then tries them from most to least specific. Load must
 * run before any lookup, because the dictionaries are null until then. Later database changes are
 * not seen until Load runs again.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.DemandMaterials.Daos;
using CYVIVO.Data;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.DemandMaterials
{    
    /// <summary>
    /// Registered as a singleton, so every resolver shares one instance and one set of loaded
    /// dictionaries.
    /// </summary>
    [Service(FallbackType = typeof(DemandMaterialPool), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class DemandMaterialPool
    {
        #region properties
        /// <summary>
        /// 需求类型 - 产品 - 物料字典
        /// </summary>
        protected Dictionary<DemandType, Dictionary<double, Dictionary<double, DemandMaterial>>> DicT_P_IMaterial { get; set; }
        /// <summary>
        /// 需求类型 - 产品 - 字典
        /// </summary>
        protected Dictionary<DemandType, Dictionary<double, DemandMaterial>> DicT_PMaterial { get; set; }
        /// <summary>
        /// 产品 - 物料字典
        /// </summary>
        protected Dictionary<double, Dictionary<double, DemandMaterial>> DicP_IMaterial { get; set; }
        /// <summary>
        /// 产品字典
        /// </summary>
        protected Dictionary<double, DemandMaterial> DicPMaterial { get; set; }
        /// <summary>
        /// 需求类型字典
        /// </summary>
        protected Dictionary<DemandType, DemandMaterial> DicTMaterial { get; set; }

        /// <summary>
        /// 需求类型－料号快码组维护控制器
        /// </summary>
        protected  DemandMaterialDao _demandMaterialCtrl { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DemandMaterialPool()
        {
            // Creates its own DAO directly, so this object does not take one through its
            // constructor.
            _demandMaterialCtrl = new DemandMaterialDao();
        }
        public void Load()
        {
            var demandMaterials = _demandMaterialCtrl.GetDemandMaterials();
            // Each dictionary takes only rows with exactly its combination of set fields, and
            // keeps the first row for duplicate keys. Rows with only an item, or with a type and
            // an item but no product, go into no dictionary and can never be returned.
            DicT_P_IMaterial = demandMaterials.Where(p => p.DemandType != null && p.ProductId != null && p.ItemId != null).GroupBy(x => x.DemandType.Value).ToDictionary(x => x.Key, x => x.GroupBy(y => y.ProductId.Value).ToDictionary(y => y.Key, y => y.GroupBy(z => z.ItemId.Value).ToDictionary(z => z.Key, z => z.First())));
            DicT_PMaterial = demandMaterials.Where(p => p.DemandType != null && p.ProductId != null && p.ItemId == null).GroupBy(x => x.DemandType.Value).ToDictionary(x => x.Key, x => x.GroupBy(y => y.ProductId.Value).ToDictionary(y => y.Key, y => y.First()));
            DicP_IMaterial = demandMaterials.Where(p => p.ProductId != null && p.ItemId != null && p.DemandType == null).GroupBy(x => x.ProductId.Value).ToDictionary(x => x.Key, x => x.GroupBy(y => y.ItemId.Value).ToDictionary(y => y.Key, y => y.First()));
            DicPMaterial = demandMaterials.Where(p => p.ProductId != null && p.DemandType == null && p.ItemId == null).GroupBy(x => x.ProductId.Value).ToDictionary(x => x.Key, x => x.First());
            DicTMaterial = demandMaterials.Where(p => p.DemandType != null && p.ProductId == null && p.ItemId == null).GroupBy(x => x.DemandType.Value).ToDictionary(x => x.Key, x => x.First());
        }
        /// <summary>
        /// 获取需求物料快码信息
        /// </summary>
        /// <returns></returns>
        public virtual DemandMaterial GetDemandMaterial(DemandType? type, double? productId, double? itemId)
        {
            var t_p_i = DicT_P_IMaterial;
            var t_p = DicT_PMaterial;
            var p_i = DicP_IMaterial;
            var p = DicPMaterial;
            var t = DicTMaterial;

            Dictionary<double, Dictionary<double, DemandMaterial>> p_iDic = null;
            Dictionary<double, DemandMaterial> iDic = null;
            DemandMaterial material = null;
            // Each condition stops at the first missing key, so a lookup that fails partway falls
            // through to the next, broader level.
            if (type != null && productId != null && itemId != null && t_p_i.TryGetValue(type.Value, out p_iDic) && p_iDic.TryGetValue(productId.Value, out iDic) && iDic.TryGetValue(itemId.Value, out material)) 
            {
                return material;
            }
            if (type != null && productId != null && t_p.TryGetValue(type.Value, out iDic) && iDic.TryGetValue(productId.Value, out material))
            {
                return material;
            }
            if (productId != null && itemId != null && p_i.TryGetValue(productId.Value, out iDic) && iDic.TryGetValue(itemId.Value, out material))
            {
                return material;
            }
            if (productId != null && p.TryGetValue(productId.Value, out material))
            {
                return material;
            }
            if (type != null && t.TryGetValue(type.Value, out material))
            {
                return material;
            }            
            return null;
        }
    }
}
