/*
 * Tells whether any of the given barcodes still has an open lawn exception detail, meaning one
 * that is neither Processed nor Cancel. A barcode matches either as the detail's own label or as
 * its parent packing label.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    public partial class LawnController
    {
        /// <summary>
        /// 条码（逗号分隔，含装箱父条码）下是否存在未处理完成（非已处理、非作废）的质量异常清单
        /// </summary>
        /// <param name="sns">条码，逗号分隔</param>
        public virtual bool ValidateExistsLawnDetail(string sns)
        {
            // Null input becomes an empty string, and blanks and duplicates are dropped. For
            // example, " A, ,B,A" yields A and B, and when no usable label remains the method
            // returns false without querying.
            var labels = (sns ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim()).Where(p => p.Length > 0).Distinct().ToList();
            if (labels.Count == 0) return false;
            return labels.SplitContains(part => Query<LawnDetail>()
                    .Where(p => (part.Contains(p.LabelNo) || part.Contains(p.ParentLabel))
                        && p.LawnDetailStatus != LawnDetailStatus.Processed && p.LawnDetailStatus != LawnDetailStatus.Cancel)
                    .ToList())
                .Any();
        }
    }
}
