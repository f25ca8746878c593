/*
 * Models one node of a routing graph as a flat set of settings, with lists for rules and BOM rows,
 * and converts it to and from an "Activity" XML element through the LayoutXml helpers. ToXml
 * writes every scalar property, then adds "Boms" and "ProcessBoms" child elements only when those
 * lists are non-empty. FromXml reads the same names back, with a fallback of false, 0 or
 * ActivityType.Process where the property is not nullable, and rebuilds both BOM lists. BeginRules
 * and EndRules are not written or read by either method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图节点（开始、结束、工序或工序分组）
    /// </summary>
    [Serializable]
    public class ActivityModel : IActivity
    {
        /// <summary>
        /// Id, ParentNodeId and GroupId are strings and are written and read as they are.
        /// </summary>
        public string Id { get; set; }
        public string Text { get; set; }
        public ActivityType Type { get; set; }
        public double ProcessId { get; set; }
        public int Index { get; set; }
        public string ParentNodeId { get; set; }
        public bool IsOptional { get; set; }
        public bool IsRepeat { get; set; }
        public bool CreateSku { get; set; }
        public bool IsCalculate { get; set; }
        public bool IsGenerateTask { get; set; }
        public bool IsBuckleMaterial { get; set; }
        public bool StartProcess { get; set; }
        public double? NormalVictory { get; set; }
        public double? RepairVictory { get; set; }
        public bool IsStricter { get; set; }
        public decimal? Overtime { get; set; }
        public bool IsPassRate { get; set; }
        public bool IsBinding { get; set; }
        public bool IsUnBinding { get; set; }
        public int? MaxPassNum { get; set; }
        public bool? EnableMoveInControl { get; set; }
        public string TransferType { get; set; }

        /// <summary>
        /// 是否分组节点（分组节点本身可无工序）
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// 所属分组Id
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// The four lists are get-only and created with the object, so callers change their
        /// contents but cannot replace them; BeginRules and EndRules are left out of ToXml and
        /// FromXml.
        /// </summary>
        public IList<IActivityRule> BeginRules { get; } = new List<IActivityRule>();
        public IList<IActivityRule> EndRules { get; } = new List<IActivityRule>();
        public IList<ActivityBom> Bom { get; } = new List<ActivityBom>();
        public IList<ProcessBom> ProcessBoms { get; } = new List<ProcessBom>();

        /// <summary>
        /// 序列化为 Activity 元素
        /// </summary>
        public virtual XElement ToXml()
        {
            var xe = new XElement("Activity");
            LayoutXml.Set(xe, "Id", this.Id);
            LayoutXml.Set(xe, "Text", this.Text);
            // Type is written as its enum name, which FromXml parses back with GetEnum.
            LayoutXml.Set(xe, "Type", this.Type.ToString());
            LayoutXml.Set(xe, "ProcessId", this.ProcessId);
            LayoutXml.Set(xe, "Index", this.Index);
            LayoutXml.Set(xe, "ParentNodeId", this.ParentNodeId);
            LayoutXml.Set(xe, "IsOptional", this.IsOptional);
            LayoutXml.Set(xe, "IsRepeat", this.IsRepeat);
            LayoutXml.Set(xe, "CreateSku", this.CreateSku);
            LayoutXml.Set(xe, "IsCalculate", this.IsCalculate);
            LayoutXml.Set(xe, "IsGenerateTask", this.IsGenerateTask);
            LayoutXml.Set(xe, "IsBuckleMaterial", this.IsBuckleMaterial);
            LayoutXml.Set(xe, "StartProcess", this.StartProcess);
            LayoutXml.Set(xe, "NormalVictory", this.NormalVictory);
            LayoutXml.Set(xe, "RepairVictory", this.RepairVictory);
            LayoutXml.Set(xe, "IsStricter", this.IsStricter);
            LayoutXml.Set(xe, "Overtime", this.Overtime);
            LayoutXml.Set(xe, "IsPassRate", this.IsPassRate);
            LayoutXml.Set(xe, "IsBinding", this.IsBinding);
            LayoutXml.Set(xe, "IsUnBinding", this.IsUnBinding);
            LayoutXml.Set(xe, "MaxPassNum", this.MaxPassNum);
            LayoutXml.Set(xe, "EnableMoveInControl", this.EnableMoveInControl);
            LayoutXml.Set(xe, "TransferType", this.TransferType);
            LayoutXml.Set(xe, "IsGroup", this.IsGroup);
            LayoutXml.Set(xe, "GroupId", this.GroupId);

            // An empty list writes no wrapper element at all; FromXml then finds no "Bom" children
            // and leaves the list empty, so empty lists survive a round trip.
            if (this.Bom.Count > 0)
                xe.Add(new XElement("Boms", this.Bom.Select(b => LayoutXml.Set(new XElement("Bom"), "Id", b.Id))));
            if (this.ProcessBoms.Count > 0)
                xe.Add(new XElement("ProcessBoms", this.ProcessBoms.Select(b =>
                {
                    // Each ProcessBom keeps ItemId, Qty and IsBuckleMaterial as values of its own
                    // "ProcessBom" element.
                    var pb = new XElement("ProcessBom");
                    LayoutXml.Set(pb, "ItemId", b.ItemId);
                    LayoutXml.Set(pb, "Qty", b.Qty);
                    LayoutXml.Set(pb, "IsBuckleMaterial", b.IsBuckleMaterial);
                    return pb;
                })));
            return xe;
        }

        /// <summary>
        /// 从 Activity 元素读取（连线由容器关联）
        /// </summary>
        public virtual void FromXml(XElement xe)
        {
            this.Id = LayoutXml.Get(xe, "Id");
            this.Text = LayoutXml.Get(xe, "Text");
            // When Type cannot be read, the node falls back to ActivityType.Process.
            this.Type = LayoutXml.GetEnum(xe, "Type", ActivityType.Process);
            // A missing ProcessId reads back as 0.
            this.ProcessId = LayoutXml.GetDouble(xe, "ProcessId") ?? 0;
            this.Index = LayoutXml.GetInt(xe, "Index") ?? 0;
            this.ParentNodeId = LayoutXml.Get(xe, "ParentNodeId");
            this.IsOptional = LayoutXml.GetBool(xe, "IsOptional") ?? false;
            this.IsRepeat = LayoutXml.GetBool(xe, "IsRepeat") ?? false;
            this.CreateSku = LayoutXml.GetBool(xe, "CreateSku") ?? false;
            this.IsCalculate = LayoutXml.GetBool(xe, "IsCalculate") ?? false;
            this.IsGenerateTask = LayoutXml.GetBool(xe, "IsGenerateTask") ?? false;
            this.IsBuckleMaterial = LayoutXml.GetBool(xe, "IsBuckleMaterial") ?? false;
            this.StartProcess = LayoutXml.GetBool(xe, "StartProcess") ?? false;
            // Nullable properties such as NormalVictory, RepairVictory, Overtime, MaxPassNum and
            // EnableMoveInControl stay null when absent. Bools collapse to false, so for them
            // "absent" and "false" cannot be told apart after reading.
            this.NormalVictory = LayoutXml.GetDouble(xe, "NormalVictory");
            this.RepairVictory = LayoutXml.GetDouble(xe, "RepairVictory");
            this.IsStricter = LayoutXml.GetBool(xe, "IsStricter") ?? false;
            this.Overtime = LayoutXml.GetDecimal(xe, "Overtime");
            this.IsPassRate = LayoutXml.GetBool(xe, "IsPassRate") ?? false;
            this.IsBinding = LayoutXml.GetBool(xe, "IsBinding") ?? false;
            this.IsUnBinding = LayoutXml.GetBool(xe, "IsUnBinding") ?? false;
            this.MaxPassNum = LayoutXml.GetInt(xe, "MaxPassNum");
            this.EnableMoveInControl = LayoutXml.GetBool(xe, "EnableMoveInControl");
            this.TransferType = LayoutXml.Get(xe, "TransferType");
            this.IsGroup = LayoutXml.GetBool(xe, "IsGroup") ?? false;
            this.GroupId = LayoutXml.Get(xe, "GroupId");

            // Each list is cleared before it is filled, so calling FromXml on a reused instance
            // replaces the rows instead of appending to them.
            this.Bom.Clear();
            foreach (var b in xe.Elements("Boms").Elements("Bom"))
                this.Bom.Add(new ActivityBom { Id = LayoutXml.GetDouble(b, "Id") ?? 0 });
            this.ProcessBoms.Clear();
            foreach (var b in xe.Elements("ProcessBoms").Elements("ProcessBom"))
                this.ProcessBoms.Add(new ProcessBom
                {
                    ItemId = LayoutXml.GetDouble(b, "ItemId") ?? 0,
                    Qty = LayoutXml.GetDecimal(b, "Qty") ?? 0,
                    IsBuckleMaterial = LayoutXml.GetBool(b, "IsBuckleMaterial") ?? false,
                });
        }
    }
}
