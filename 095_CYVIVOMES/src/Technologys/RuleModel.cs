/*
 * Represents one link of a routing diagram and maps it to and from a Rule element. FromXml fills
 * only the two end Ids. ContainerModel.Deserialize then resolves them into BeginActivity and
 * EndActivity, and ToXml writes the linked nodes' Ids in preference to the stored ones.
 */
using System;
using System.Xml.Linq;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图连线
    /// </summary>
    [Serializable]
    public class RuleModel : IActivityRule
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string ParamResultType { get; set; }
        public string Expression { get; set; }
        public IActivity BeginActivity { get; set; }
        public IActivity EndActivity { get; set; }

        /// <summary>
        /// 开始节点Id（读取时用，关联后以 BeginActivity 为准）
        /// </summary>
        public string BeginActivityId { get; set; }

        /// <summary>
        /// 结束节点Id（读取时用，关联后以 EndActivity 为准）
        /// </summary>
        public string EndActivityId { get; set; }

        /// <summary>
        /// 序列化为 Rule 元素
        /// </summary>
        public virtual XElement ToXml()
        {
            var xe = new XElement("Rule");
            LayoutXml.Set(xe, "Id", this.Id);
            LayoutXml.Set(xe, "Text", this.Text);
            LayoutXml.Set(xe, "ParamResultType", this.ParamResultType);
            LayoutXml.Set(xe, "Expression", this.Expression);
            // A linked node's current Id wins over the stored Id, so a link keeps pointing at its
            // node even if that node's Id changes after loading. With no linked node the stored Id
            // is written, and a null value leaves the attribute out.
            LayoutXml.Set(xe, "BeginActivityId", this.BeginActivity?.Id ?? this.BeginActivityId);
            LayoutXml.Set(xe, "EndActivityId", this.EndActivity?.Id ?? this.EndActivityId);
            return xe;
        }

        /// <summary>
        /// 从 Rule 元素读取
        /// </summary>
        public virtual void FromXml(XElement xe)
        {
            // Each absent attribute becomes null, and BeginActivity and EndActivity are left
            // untouched, so a link read on its own stays unlinked until a caller resolves its Ids.
            this.Id = LayoutXml.Get(xe, "Id");
            this.Text = LayoutXml.Get(xe, "Text");
            this.ParamResultType = LayoutXml.Get(xe, "ParamResultType");
            this.Expression = LayoutXml.Get(xe, "Expression");
            this.BeginActivityId = LayoutXml.Get(xe, "BeginActivityId");
            this.EndActivityId = LayoutXml.Get(xe, "EndActivityId");
        }
    }
}
