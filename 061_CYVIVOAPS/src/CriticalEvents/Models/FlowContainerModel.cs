/*
 * Models the design surface of a critical-event flow chart. A container keeps activities (steps),
 * rules (connections) and notes in three separate lists and tracks which of them are selected. It
 * writes itself to XML by hand and rebuilds itself from XML. It checks the shape of the graph
 * before save or enable, and writes each step's next-node link back into a CriticalEventFlow.
 * AddChild and SelectedElement call each other: selecting an element that is not yet in the chart
 * adds it first, and adding an element then selects it. Deserialize loads every activity before
 * any rule, because each rule is attached to its source activity, found by Id. FlowItem and
 * ProcessItem are plain serializable holders with no logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CYVIVO.APS.CriticalEvents.Interfaces;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.CriticalEvents.Models
{
    /// <summary>
    /// 工作流设计区域模型
    /// </summary>
    [Serializable]
    public class FlowContainerModel : ElementModel, IFlowContainer
    {
        /// <summary>
        /// Z-order counter handed out by NextIndex; it starts at 1, grows on every call and is
        /// never reset.
        /// </summary>
        private int nextIndex = 1;

        public FlowContainerModel()
            : base()
        {
            // Deserialize appends to these lists without clearing them, so loading XML into a
            // container that already holds elements adds to what is there.
            Activitys = new ObservableCollection<IProcess>();
            Rules = new ObservableCollection<IProcessRule>();
            Notes = new ObservableCollection<IProcessNote>();
            SelectElements = new ObservableCollection<IProcessElement>();
            Width = 1920;
            Height = 1080;
            ShowGridLine = true;
        }

        /// <summary>
        /// 取得流程图所有子元素
        /// </summary>
        public IEnumerable<IProcessChildElement> Children
        {
            // Enumerated lazily in the fixed order activities, rules, notes; each enumeration
            // walks all three lists again, so Children.Contains costs a scan of every element.
            get
            {
                foreach (var activity in Activitys)
                {
                    yield return activity;
                }

                foreach (var rule in Rules)
                {
                    yield return rule;
                }

                foreach (var note in Notes)
                {
                    yield return note;
                }
            }
        }

        /// <summary>
        /// 活动列表
        /// </summary>
        public IList<IProcess> Activitys { get; set; }

        /// <summary>
        /// 规则列表
        /// </summary>
        public IList<IProcessRule> Rules { get; set; }

        /// <summary>
        /// 注释列表
        /// </summary>
        public IList<IProcessNote> Notes { get; set; }

        /// <summary>
        /// 当前选中的元素集合
        /// </summary>
        public IList<IProcessElement> SelectElements { get; set; }

        /// <summary>
        /// select element property changed evnet
        /// </summary>
        public event Action<IProcessElement> SelectedElementChanged;

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Only a change of SelectElement raises SelectedElementChanged, after the base
            // notification, and it passes the new value, which can be null.
            if (propertyName == "SelectElement" && SelectedElementChanged != null)
            {
                SelectedElementChanged(SelectElement);
            }
        }

        /// <summary>
        /// 容器高度
        /// </summary>
        public double Height
        {
            get { return GetProperty<double>("Height"); }
            set { SetProperty<double>(value, "Height"); }
        }

        /// <summary>
        /// 当前选中的元素
        /// </summary>
        public IProcessElement SelectElement
        {
            get { return GetProperty<IProcessElement>("SelectElement"); }
            set { SetProperty<IProcessElement>(value, "SelectElement"); }
        }

        /// <summary>
        /// 是否显示网格线
        /// </summary>
        public bool ShowGridLine
        {
            get { return GetProperty<bool>("ShowGridLine"); }
            set { SetProperty<bool>(value, "ShowGridLine"); }
        }

        /// <summary>
        /// 容器宽度
        /// </summary>
        public double Width
        {
            get { return GetProperty<double>("Width"); }
            set { SetProperty<double>(value, "Width"); }
        }

        /// <summary>
        /// 缩放深度
        /// </summary>
        public double ZoomDeep
        {
            get { return GetProperty<double>("ZoomDeep"); }
            set { SetProperty<double>(value, "ZoomDeep"); }
        }

        /// <summary>
        /// 流程ID
        /// </summary>
        public double FlowId
        {
            get { return GetProperty<double>("FlowId"); }
            set { SetProperty<double>(value, "FlowId"); }
        }

        /// <summary>
        /// 往流程图中添加新的工作流元素
        /// </summary>
        public void AddChild(IProcessChildElement child)
        {
            // The type checks are independent ifs, not else-ifs, so an object implementing several
            // of these interfaces is put in each matching list.
            if (child is IProcess)
            {
                AddActivity((child as IProcess));
            }

            if (child is IProcessNote)
            {
                AddNote((child as IProcessNote));
            }

            if (child is IProcessRule)
            {
                AddRule((child as IProcessRule));
            }

            // Because the child is now in Children, this call skips the add branch and clears the
            // previous selection before selecting the child alone.
            SelectedElement(child, false);
        }

        /// <summary>
        /// 为当前工作流添加一个活动
        /// </summary>
        /// <param name="activity">活动</param>
        private void AddActivity(IProcess activity)
        {
            // A second add of the same instance changes nothing, as judged by the collection's
            // equality check.
            if (!Activitys.Contains(activity))
            {
                Activitys.Add(activity);
            }
        }

        /// <summary>
        /// 为当前工作流添加一条规则
        /// </summary>
        /// <param name="rule">规则</param>
        private void AddRule(IProcessRule rule)
        {
            if (!Rules.Contains(rule))
            {
                Rules.Add(rule);
            }
        }

        /// <summary>
        /// 为当前工作流添加一个注释
        /// </summary>
        /// <param name="note">注释</param>
        private void AddNote(IProcessNote note)
        {
            if (!Notes.Contains(note))
            {
                Notes.Add(note);
            }
        }

        /// <summary>
        /// 从流程图中移除一个工作流元素
        /// </summary>
        public void RemoveChild(IProcessChildElement child)
        {
            // Clearing SelectElement first raises SelectedElementChanged with null while the child
            // is still in its list.
            if (SelectElement == child)
            {
                SelectElement = null;
            }

            // Steps, rules and notes are each removed from their own list.
            if (Activitys.Contains(child))
            {
                Activitys.Remove((child as IProcess));
            }

            if (Rules.Contains(child))
            {
                Rules.Remove((child as IProcessRule));
            }

            if (Notes.Contains(child))
            {
                Notes.Remove((child as IProcessNote));
            }

            // Delete runs even when the child was in none of the three lists. RemoveChild does not
            // touch SelectElements.
            child.Delete();
        }

        /// <summary>
        /// 删除当前选中的元素
        /// </summary>
        public void DeleteSelectedElement()
        {
            // ToList copies the selection, so the loop does not enumerate SelectElements while
            // RemoveChild runs. Selected entries that are not child elements, such as the
            // container, are not removed.
            foreach (var element in SelectElements.OfType<IProcessChildElement>().ToList())
            {
                RemoveChild(element);
            }
            // With null, SelectedElement clears IsSelected on the remaining children, empties
            // SelectElements and sets SelectElement to null.
            SelectedElement(null);
        }

        /// <summary>
        /// 选择流程图中的一个元素
        /// </summary>
        /// <param name="element">要选中的元素如果为NULL时直接清除所有当前选中的元素</param>
        public void SelectedElement(IProcessElement element, bool isMultiSelect = false, bool isClear = true)
        {
            // An element not yet in the chart is added and selected through AddChild, which always
            // single-selects. The isMultiSelect and isClear values passed here are therefore
            // dropped on that path.
            if (element is IProcessChildElement && !Children.Contains(element))
            {
                AddChild(element as IProcessChildElement);
                return;
            }

            // The old selection is kept only when isClear is false and isMultiSelect is true. With
            // the defaults (isMultiSelect false, isClear true) it is cleared.
            if ((isClear) || (!isMultiSelect))
            {
                Children.ForEach(p => p.IsSelected = false);
                SelectElements.Clear();
            }

            // A null element only clears the selection.
            if (element == null)
            {
                SelectElement = null;
                return;
            }

            // Duplicates are detected by Id, not by reference.
            if (!SelectElements.Any(p => p.Id == element.Id))
            {
                SelectElements.Add(element);
            }

            if (element is IProcessChildElement)
            {
                // Each selection takes a new, higher ZIndex from NextIndex, so the most recently
                // selected child is drawn above earlier ones.
                element.IsSelected = true;
                (element as IProcessChildElement).ZIndex = NextIndex();
                SelectElement = element;
            }
            else if (element is IFlowContainer)
            {
                element.IsSelected = true;
                SelectElement = element;
            }
        }

        public int NextIndex()
        {
            // Post-increment: the first call returns 1, the next returns 2, and so on.
            return nextIndex++;
        }

        public override string Serialize()
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\" ?>");
            xml.Append(Environment.NewLine);
            xml.Append("<!--工作流设计器描述文件-->");
            xml.Append(Environment.NewLine);
            // Placeholders 0 to 6 map in order to Id, IsSelected, FlowId, Width, Height,
            // ShowGridLine and ZoomDeep. The numbers and booleans go in with their default text
            // form.
            string begin = "<Container Id=\"{0}\" IsSelected=\"{1}\" FlowId=\"{2}\" Width=\"{3}\" Height=\"{4}\" ShowGridLine=\"{5}\" ZoomDeep=\"{6}\">"
                .FormatArgs(Id, IsSelected, FlowId,
                            Width, Height,
                            ShowGridLine, ZoomDeep);
            xml.Append(begin);
            // Sections are written in the order activities, rules, notes. Deserialize reads them
            // back by element name, not by position.
            SerializeActivitys(xml);
            SerializeRules(xml);
            SerializeNotes(xml);
            xml.Append(Environment.NewLine);
            xml.Append("</Container>");
            return xml.ToString();
        }

        void SerializeActivitys(StringBuilder xml)
        {
            // An empty list writes no section at all rather than an empty element. Each item's XML
            // comes from its own Serialize.
            if (Activitys.Count == 0) return;

            xml.Append(Environment.NewLine);
            xml.Append("    <Activitys>");
            foreach (var activity in Activitys)
            {
                xml.Append(Environment.NewLine);
                xml.Append(activity.Serialize());
            }
            xml.Append(Environment.NewLine);
            xml.Append("    </Activitys>");
        }

        void SerializeRules(StringBuilder xml)
        {
            if (Rules.Count == 0) return;
            xml.Append(Environment.NewLine);
            xml.Append("    <Rules>");
            foreach (var rule in Rules)
            {
                xml.Append(Environment.NewLine);
                xml.Append(rule.Serialize());
            }
            xml.Append(Environment.NewLine);
            xml.Append("    </Rules>");
        }

        void SerializeNotes(StringBuilder xml)
        {
            if (Notes.Count == 0) return;
            xml.Append(Environment.NewLine);
            xml.Append("    <Notes>");
            foreach (var note in Notes)
            {
                xml.Append(Environment.NewLine);
                xml.Append(note.Serialize());
            }
            xml.Append(Environment.NewLine);
            xml.Append("    </Notes>");
        }

        public override void Deserialize(string xml)
        {
            // The text is turned into UTF-8 bytes before reading, which matches the encoding that
            // Serialize declares.
            Byte[] byteArray = Encoding.UTF8.GetBytes(xml);
            XElement descendants = XElement.Load(XmlReader.Create(new MemoryStream(byteArray)));
            // Missing attributes fall back to the defaults given here. Width and Height become 0,
            // not the constructor's 1920 by 1080.
            Id = descendants.GetAttributeValue<String>("Id", String.Empty);
            IsSelected = descendants.GetAttributeValue<Boolean>("IsSelected", false);
            FlowId = descendants.GetAttributeValue<Double>("FlowId", 0);
            Width = descendants.GetAttributeValue<Double>("Width", 0);
            Height = descendants.GetAttributeValue<Double>("Height", 0);
            ShowGridLine = descendants.GetAttributeValue<Boolean>("ShowGridLine", false);
            ZoomDeep = descendants.GetAttributeValue<Double>("ZoomDeep", 0);

            // Descendants matches Activity elements at any depth, not only those inside an
            // Activitys section.
            var activityElements = descendants.Descendants("Activity");
            foreach (var activityElement in activityElements)
            {
                var activity = new FlowProcessModel();
                activity.Deserialize(activityElement.ToString());
                Activitys.Add(activity);
            }

            // Rules are read only after all activities, because each rule must find its source
            // activity among them.
            var ruleElements = descendants.Descendants("Rule");
            foreach (var ruleElement in ruleElements)
            {
                var rule = new ProcessRuleModel();
                rule.Deserialize(ruleElement.ToString());
                // A rule whose SourceActivityId matches no loaded activity is skipped entirely and
                // is not added to Rules.
                var activity = Activitys.FirstOrDefault(p => p.Id == rule.SourceActivityId);
                if (activity == null) continue;
                // The rule first goes into the source activity's plain Rules list and stays there
                // unless both ends resolve below.
                activity.Rules.Add(rule);
                Rules.Add(rule);
                // When the begin Id equals the source and the end activity is found, the rule
                // moves from Rules to the source's BeginRules and the target's EndRules. Its ends
                // are then relinked to the loaded instances. When the begin Id differs from the
                // source, the rule keeps its ends as read.
                if (rule.BeginActivity != null && rule.EndActivity != null)
                {
                    if (activity.Id == rule.BeginActivity.Id)
                    {
                        var endActivity = Activitys.FirstOrDefault(p => p.Id == rule.EndActivity.Id);
                        if (endActivity != null)
                        {
                            activity.Rules.Remove(rule);
                            activity.BeginRules.Add(rule);
                            endActivity.EndRules.Add(rule);
                            rule.SetBeginActivity(activity);
                            rule.SetEndActivity(endActivity);
                        }
                        else
                        {
                            // When the end activity is not found, both ends are cleared and the
                            // rule remains only in the source's Rules.
                            rule.BeginActivity = null;
                            rule.EndActivity = null;
                        }
                    }
                }
            }
        }

        public override void ValidateSave()
        {
            // Save and enable run the same checks and differ only in the prefix of the error
            // message.
            ValidateModel("保存失败");
        }

        public override void ValidateEnable()
        {
            ValidateModel("启用失败");
        }

        private void ValidateModel(string operation)
        {
            // An empty chart passes all checks.
            if (Activitys.Count == 0) return;
            // With two or more steps, any step with neither incoming nor outgoing rules is
            // isolated and fails. A single unconnected step is allowed.
            if (Activitys.Count > 1 && Activitys.Any(p => p.BeginRules.Count == 0 && p.EndRules.Count == 0))
            {
                throw new ValidationException("{0}！关键事件流程图存在未连接关键事件流节点".L10nFormat(operation));
            }
            // At least one step with no outgoing rules and one with no incoming rules must exist.
            // In A→B→A, both steps have both kinds, so the check fails.
            if (!Activitys.Any(p => p.BeginRules.Count == 0) || !Activitys.Any(p => p.EndRules.Count == 0))
            {
                throw new ValidationException("{0}！关键事件流程图存在回路".L10nFormat(operation));
            }
            // More than one step without outgoing rules fails. A→B plus A→C fails because B and C
            // both lack BeginRules. Several starts are allowed, since incoming rules are not
            // counted here.
            if (Activitys.Count(p => p.BeginRules.Count == 0) > 1)
            {
                throw new ValidationException("{0}！关键事件流程图存在多个终点".L10nFormat(operation));
            }
            // If any outgoing rule shares an Id with any incoming rule, the step links to itself.
            if (Activitys.Any(p => p.BeginRules.Any(b => p.EndRules.Any(e => e.Id == b.Id))))
            {
                throw new ValidationException("{0}！关键事件流程图存在自身连接自身的关键事件流节点".L10nFormat(operation));
            }
        }
        public void SetFlowModelingInfo(CriticalEventFlow flow)
        {
            // The only step is writing the next-node links.
            SetProcessSeq(flow);
        }

        private void SetProcessSeq(CriticalEventFlow flow)
        {
            // Each activity is matched to a flow node by ProcessId. Activities with no matching
            // node are left alone.
            var nodes = flow.CriticalEventFlowNodeList;
            foreach (var info in this.Activitys)
            {
                var node = nodes.FirstOrDefault(p => p.Id == info.ProcessId);
                // Only the first outgoing rule is used, so each node gets at most one next node.
                if (info.BeginRules.Count > 0)
                {
                    var rule = info.BeginRules.FirstOrDefault();
                    // The rule must be a ProcessRuleModel, and its EndActivity supplies the next
                    // node's ProcessId.
                    if (node != null && rule is ProcessRuleModel)
                    {
                        node.NextEventFlowNodeId = rule.EndActivity.ProcessId;
                    }
                }
                else
                {
                    // A step with no outgoing rules ends the chain, so its node's next id is
                    // cleared.
                    if (node != null) node.NextEventFlowNodeId = null;
                }
            }
        }

        /// <summary>
        /// 移动当前选中流程
        /// </summary>
        /// <param name="x">x轴</param>
        /// <param name="y">y轴</param>
        public void MoveSelectItems(double x, double y)
        {
            // Only selected activities move; selected rules and notes stay where they are.
            var processElements = SelectElements.OfType<IProcess>().ToList();
            if (processElements.Count == 0) return;
            // The move is all or nothing. If any step would end with Left or Top at or below 0,
            // none move. For example, Left 5 with x of -5 gives 0 and cancels the move.
            if (processElements.Any(p => p.Left + x <= 0 || p.Top + y <= 0)) return;
            foreach (IProcess item in processElements)
            {
                var point = item.GetPoint();
                item.SetPoint(new ProcessPoint(point.X + x, point.Y + y));
            }
        }
    }

    /// <summary>
    /// 流程建模 自定义切片流程模型
    /// </summary>
    [Serializable]
    public class FlowItem
    {
        /// <summary>
        /// The ProcessItems list starts empty, so it is never null after construction.
        /// </summary>
        public FlowItem()
        {
            ProcessItems = new List<ProcessItem>();
        }

        public List<ProcessItem> ProcessItems
        {
            get;
            set;
        }

        /// <summary>
        /// 流程模型
        /// </summary>
        public CriticalEventFlow CriticalEventFlow { get; set; }

    }

    /// <summary>
    /// 流程元素
    /// </summary>
    [Serializable]
    public class ProcessItem
    {
        public DisplayModel DisplayModel
        {
            get;
            set;
        }

        public double ProcessId
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }
    }
}
