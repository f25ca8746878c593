/*
 * Builds the 12-character GS1 prefix for UDI items and looks up stored items by that prefix.
 * BuildUdiItems changes each item in place. It throws a ValidationException at the first bad item,
 * and any earlier items stay updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Items
{
    /// <summary>
    /// UDI产品控制器
    /// </summary>
    public class UdiItemController : DomainController
    {
        /// <summary>
        /// GS1 编码前缀（组织代码 + 产品编号）的位数
        /// </summary>
        public const int GS1PrefixLength = 12;

        /// <summary>
        /// 为每个UDI产品生成 GS1 编码：组织代码后接左补零的产品编号，总长 12 位
        /// </summary>
        public virtual void BuildUdiItems(IEnumerable<UdiItem> udiItems)
        {
            if (udiItems == null) return;
            foreach (var item in udiItems)
            {
                var orgCode = item.OrgCode?.Trim() ?? string.Empty;
                if (orgCode.Length == 0) throw new ValidationException("UDI产品的组织代码不能为空".L10N());
                if (orgCode.Length >= GS1PrefixLength) throw new ValidationException("组织代码[{0}]过长".L10nFormat(orgCode));
                if (item.OrgSeqNumber < 0) throw new ValidationException("产品编号不能小于0".L10N());
                // PadLeft fills the width left after the code but never shortens the number. A
                // 9-character code with number 7 gives 007, a total of 12. A 9-character code with
                // number 12345 keeps all 5 digits, giving 14, which the next check rejects.
                var seq = item.OrgSeqNumber.ToString().PadLeft(GS1PrefixLength - orgCode.Length, '0');
                if (orgCode.Length + seq.Length > GS1PrefixLength)
                    throw new ValidationException("组织代码[{0}]与产品编号[{1}]超过{2}位".L10nFormat(orgCode, item.OrgSeqNumber, GS1PrefixLength));
                item.OrgCode = orgCode;
                item.OrgCodeSeq = orgCode + seq;
            }
        }

        /// <summary>
        /// 按 GS1 编码获取已有的UDI产品
        /// </summary>
        public virtual EntityList<UdiItem> GetExistsByGS1(IEnumerable<string> orgCodeSeqs)
        {
            // Blank entries and duplicates are dropped. A null argument, or nothing left after
            // filtering, returns an empty list without querying.
            var list = orgCodeSeqs?.Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList() ?? new List<string>();
            if (list.Count == 0) return new EntityList<UdiItem>();
            return Query<UdiItem>().Where(p => list.Contains(p.OrgCodeSeq)).ToList();
        }
    }
}
