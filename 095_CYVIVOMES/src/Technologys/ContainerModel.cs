/*
 * Holds a routing diagram as a list of nodes and a list of links, and converts it to and from
 * layout XML. Deserialize reads every Activity element first and builds an Id lookup. It then
 * reads the Rule elements and wires each kept link into Rules and into its end nodes' BeginRules
 * and EndRules. Serialize writes both lists back through the private ToXml helpers, which send any
 * IActivity or IActivityRule through ActivityModel or RuleModel. ValidateSave reads those link
 * lists, so it expects them filled in the way Deserialize leaves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图：节点（Activitys）与连线（Rules），与布局文本（XML）互转
    /// </summary>
    [Serializable]
    public class ContainerModel
    {
        /// <summary>
        /// 路线图Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 节点
        /// </summary>
        public IList<IActivity> Activitys { get; } = new List<IActivity>();

        /// <summary>
        /// 连线
        /// </summary>
        public IList<IActivityRule> Rules { get; } = new List<IActivityRule>();

        /// <summary>
        /// 读取布局：先读节点，再读连线并挂到两端节点上（开始节点的 BeginRules、结束节点的 EndRules）；
        /// 两端节点不全的连线丢弃。空布局得到空路线图。
        /// </summary>
        public virtual void Deserialize(string layout)
        {
            // Both lists are cleared before the blank check, so a blank layout empties a diagram
            // that was already loaded, while Id keeps its old value.
            this.Activitys.Clear();
            this.Rules.Clear();
            if (string.IsNullOrWhiteSpace(layout)) return;

            // XElement.Parse throws on malformed XML, and by then the lists are already empty.
            var root = XElement.Parse(layout);
            this.Id = LayoutXml.Get(root, "Id");

            // Descendants finds Activity elements at any depth, not only under an Activitys
            // wrapper like the one Serialize writes.
            foreach (var node in root.Descendants("Activity"))
            {
                var activity = new ActivityModel();
                activity.FromXml(node);
                this.Activitys.Add(activity);
            }

            // Nodes with a null Id are left out of the lookup, and for a duplicate Id only the
            // first node in document order is used. For example, two nodes with Id "A" both stay
            // in Activitys, but every link to "A" attaches to the first one.
            var activities = this.Activitys.Where(p => p.Id != null).GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First());
            foreach (var node in root.Descendants("Rule"))
            {
                var rule = new RuleModel();
                rule.FromXml(node);
                if (rule.BeginActivityId == null || rule.EndActivityId == null) continue;
                // A link missing either end Id, or naming a node not in the lookup, is skipped and
                // never reaches Rules, so a loaded diagram holds no link with an unresolved end.
                if (!activities.TryGetValue(rule.BeginActivityId, out var begin) || !activities.TryGetValue(rule.EndActivityId, out var end)) continue;

                // Linking both ends here is what ValidateSave later relies on when it counts
                // BeginRules and EndRules.
                rule.BeginActivity = begin;
                rule.EndActivity = end;
                begin.BeginRules.Add(rule);
                end.EndRules.Add(rule);
                this.Rules.Add(rule);
            }
        }

        /// <summary>
        /// 生成布局文本
        /// </summary>
        public virtual string Serialize()
        {
            var root = new XElement("Container");
            LayoutXml.Set(root, "Id", this.Id);
            root.Add(new XElement("Activitys", this.Activitys.Select(p => ToXml(p))));
            root.Add(new XElement("Rules", this.Rules.Select(p => ToXml(p))));
            // The declaration and the root are joined by hand because XElement.ToString writes no
            // XML declaration.
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Declaration + Environment.NewLine + root.ToString();
        }

        /// <summary>
        /// 保存前验证：须有工序节点；多于一个节点时，不在分组内的工序节点都须有连线；连线不能首尾相同
        /// </summary>
        public virtual void ValidateSave()
        {
            // The checks run in this order and the first failure throws, so a diagram with no
            // process node reports that, even if it also has unlinked or self-linked nodes.
            if (!this.Activitys.Any(p => p.Type == ActivityType.Process))
                throw new ValidationException("保存失败！工艺路线图没有工序节点".L10N());

            // A one-node diagram skips the link check. A lone process node with no links passes,
            // while the same node placed next to a start node fails.
            if (this.Activitys.Count > 1)
            {
                // Only process nodes with neither incoming nor outgoing links count. A node that
                // is a group, or that has a GroupId, is exempt, and only the first offender is
                // named in the message.
                var unlinked = this.Activitys.FirstOrDefault(p => p.Type == ActivityType.Process
                    && p.BeginRules.Count == 0 && p.EndRules.Count == 0
                    && !(p is ActivityModel m && (m.IsGroup || !string.IsNullOrEmpty(m.GroupId))));
                if (unlinked != null)
                    throw new ValidationException("保存失败！工艺路线图存在未连接的工序节点[{0}]".L10nFormat(unlinked.Text));
            }

            // This compares node references, and Deserialize hands out the same object for equal
            // Ids, so a link between two nodes sharing an Id also counts as a self link.
            if (this.Rules.Any(p => p.BeginActivity == p.EndActivity))
                throw new ValidationException("保存失败！工艺路线图存在自身连接自身的节点".L10N());
        }

        private static XElement ToXml(IActivity activity)
        {
            // Any other IActivity is copied into an ActivityModel so every node is written by the
            // same ToXml. BeginRules and EndRules are not copied because links are written
            // separately under Rules.
            if (activity is ActivityModel model) return model.ToXml();
            var copy = new ActivityModel
            {
                Id = activity.Id, Text = activity.Text, Type = activity.Type, ProcessId = activity.ProcessId, Index = activity.Index,
                ParentNodeId = activity.ParentNodeId, IsOptional = activity.IsOptional, IsRepeat = activity.IsRepeat, CreateSku = activity.CreateSku,
                IsCalculate = activity.IsCalculate, IsGenerateTask = activity.IsGenerateTask, IsBuckleMaterial = activity.IsBuckleMaterial,
                StartProcess = activity.StartProcess, NormalVictory = activity.NormalVictory, RepairVictory = activity.RepairVictory,
                IsStricter = activity.IsStricter, Overtime = activity.Overtime, IsPassRate = activity.IsPassRate, IsBinding = activity.IsBinding,
                IsUnBinding = activity.IsUnBinding, MaxPassNum = activity.MaxPassNum, EnableMoveInControl = activity.EnableMoveInControl,
                TransferType = activity.TransferType,
            };
            // Bom and ProcessBoms entries are added by reference, not cloned.
            foreach (var b in activity.Bom) copy.Bom.Add(b);
            foreach (var b in activity.ProcessBoms) copy.ProcessBoms.Add(b);
            return copy.ToXml();
        }

        private static XElement ToXml(IActivityRule rule)
        {
            // BeginActivity and EndActivity are copied so RuleModel.ToXml can write the end node
            // Ids.
            if (rule is RuleModel model) return model.ToXml();
            return new RuleModel
            {
                Id = rule.Id, Text = rule.Text, ParamResultType = rule.ParamResultType, Expression = rule.Expression,
                BeginActivity = rule.BeginActivity, EndActivity = rule.EndActivity,
            }.ToXml();
        }
    }
}
