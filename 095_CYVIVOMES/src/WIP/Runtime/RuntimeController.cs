/*
 * Keeps products that are being collected in a process-wide map keyed by their unique Puid.
 * AddProduct and RemoveProduct maintain the map, and the two FindProduct methods read it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;

namespace CYVIVO.MES.WIP.Runtime
{
    /// <summary>
    /// 运行时产品：采集中的产品按唯一号保存在内存里，可按唯一号或条码查找
    /// </summary>
    public class RuntimeController : DomainController
    {
        /// <summary>
        /// Static, so every controller instance and thread sees the same products for the life of
        /// the process. Products are stored by reference, so changes made to a found product show
        /// in the map.
        /// </summary>
        private static readonly ConcurrentDictionary<string, product> _products = new ConcurrentDictionary<string, product>();

        /// <summary>
        /// 加入（或替换）运行时产品
        /// </summary>
        public static void AddProduct(product product)
        {
            if (product == null || string.IsNullOrEmpty(product.Puid)) return;
            _products[product.Puid] = product;
        }

        /// <summary>
        /// 移除运行时产品
        /// </summary>
        public static void RemoveProduct(product product)
        {
            if (product == null || string.IsNullOrEmpty(product.Puid)) return;
            _products.TryRemove(product.Puid, out _);
        }

        /// <summary>
        /// 按条码类型与条码查找运行时产品：返回 条码 -> 产品（没有的条码不在结果里）
        /// </summary>
        public static Dictionary<string, product> FindProduct(IEnumerable<string> barcodes, BarcodeType type)
        {
            var codes = new HashSet<string>(barcodes ?? Enumerable.Empty<string>());
            var result = new Dictionary<string, product>();
            foreach (var p in _products.Values)
            {
                // Linear scan of all products. For requested barcodes {"A","B"} and one product
                // whose barcode of this type is "A", the result is {"A": product} and "B" is left
                // out. If two products share a code, the last one scanned wins.
                if (p.Barcodes.TryGetValue(type, out var code) && code != null && codes.Contains(code))
                    result[code] = p;
            }
            return result;
        }

        /// <summary>
        /// 按产品唯一号查找运行时产品，没有时返回 null
        /// </summary>
        public virtual product FindProduct(string puid)
        {
            if (string.IsNullOrEmpty(puid)) return null;
            _products.TryGetValue(puid, out var product);
            return product;
        }
    }
}
