/*
 * Prints small item labels, falling back to a single blank SmallItemLabel as sample data when the
 * base class supplies none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;

namespace CYVIVO.Packages.ItemLabels
{
    [Serializable, DisplayName("小标签打印")]
    public class SmallItemLabelPrintable : LabelPrintable<SmallItemLabel>
    {
        //样板数据
        public override IEnumerable<object> GetSimpleDatas()
        {
            var result = base.GetSimpleDatas();
            // A null or an empty base result both lead to the one blank fallback row.
            if (result == null || result.Count() == 0)
                result = new EntityList<SmallItemLabel> { new SmallItemLabel() };
            return result;
        }
    }
}
