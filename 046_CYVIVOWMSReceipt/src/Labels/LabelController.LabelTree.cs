/*
 * Looks up packing labels by label number in batches and returns either the serial numbers on
 * those labels, each paired with its label's id, number and package number, or the labels plus
 * every label nested below them, level by level. Both public methods go through GetLabelsByField,
 * which drops empty and duplicate keys and sends at most LabelBatchSize keys per query. The tree
 * walk asks it to match on PackageNo, so a child is a label whose PackageNo equals a parent's No,
 * and scrapped children are left out.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using PackingLabelData = CYVIVO.EventMessages.WMS.Receipt.PackingLabelData;
using PackingLabelSnData = CYVIVO.EventMessages.WMS.Receipt.PackingLabelSnData;

namespace CYVIVO.WMS.Receipt.Labels
{
    public partial class LabelController
    {
        /// <summary>
        /// Largest key list per query; for example, 1,200 keys are sent as three queries of 500,
        /// 500 and 200.
        /// </summary>
        private const int LabelBatchSize = 500;

        /// <summary>
        /// 取标签号对应标签上的序列号（带所在标签）
        /// </summary>
        public virtual List<PackingLabelSnData> GetPackingLabelSnList(List<string> labelNos)
        {
            var result = new List<PackingLabelSnData>();
            var labels = GetLabelsByField(labelNos, false);
            if (labels.Count == 0)
                return result;
            // Grouping by Id keeps one PackingLabelData per label; the lookup by sn.PackingLabelId
            // below can't miss, because serials are only queried for these ids.
            var labelDic = labels.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => ToLabelData(p.First()));
            var labelIds = labelDic.Keys.ToList();
            for (int i = 0; i < labelIds.Count; i += LabelBatchSize)
            {
                var temp = labelIds.Skip(i).Take(LabelBatchSize).ToList();
                var sns = RF.Query<PackingLabelSn>().Where(p => temp.Contains(p.PackingLabelId)).ToList();
                foreach (var sn in sns)
                {
                    result.Add(new PackingLabelSnData
                    {
                        Id = sn.Id,
                        Sn = sn.Sn,
                        SNState = (int)sn.SNState,
                        PackingLabel = labelDic[sn.PackingLabelId],
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 取标签及逐层装在其中的未报废标签，按标签号
        /// </summary>
        public virtual Dictionary<string, PackingLabelData> GetPackingLabelDatasTree(List<string> labelNos)
        {
            var result = new Dictionary<string, PackingLabelData>();
            var labels = GetLabelsByField(labelNos, false);
            while (labels.Count > 0)
            {
                var next = new List<string>();
                foreach (var label in labels)
                {
                    // Skipping numbers already in the result stops the walk from looping: if two
                    // labels named each other as PackageNo, the second visit adds nothing and the
                    // loop ends. Labels without a No are dropped and so can't act as parents.
                    if (label.No == null || result.ContainsKey(label.No))
                        continue;
                    result.Add(label.No, ToLabelData(label));
                    next.Add(label.No);
                }
                // An empty level ends the loop without a query; otherwise the next level is every
                // non-scrapped label packed into one just added.
                labels = next.Count == 0 ? new List<PackingLabel>() : GetLabelsByField(next, true);
            }
            return result;
        }

        private static PackingLabelData ToLabelData(PackingLabel label)
        {
            return new PackingLabelData { Id = label.Id, No = label.No, PackageNo = label.PackageNo };
        }

        /// <summary>
        /// 按标签号（byPackageNo 时按所在外箱号，且不含已报废）分批查标签
        /// </summary>
        private static List<PackingLabel> GetLabelsByField(List<string> nos, bool byPackageNo)
        {
            var result = new List<PackingLabel>();
            if (nos == null)
                return result;
            // Null, empty and repeated numbers are removed first, so null input or an all-empty
            // list returns an empty result without querying.
            var keys = nos.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += LabelBatchSize)
            {
                var temp = keys.Skip(i).Take(LabelBatchSize).ToList();
                var list = byPackageNo
                    ? RF.Query<PackingLabel>().Where(p => temp.Contains(p.PackageNo) && !p.IsScrapped).ToList()
                    : RF.Query<PackingLabel>().Where(p => temp.Contains(p.No)).ToList();
                result.AddRange(list);
            }
            return result;
        }
    }
}
