/*
 * Holds the editable diagram of a process tech route: activity nodes, the rules linking them and
 * notes, plus selection, canvas size, grid and zoom state. AddChild files a child in the matching
 * list and selects it through SelectedElement, which in turn adds children it does not know yet
 * and raises SelectedElementChanged through the SelectElement property. Serialize writes the
 * container and its lists as XML; Deserialize rebuilds activities and rules and reconnects rules
 * to the activity objects they join. ValidateSave and ValidateEnable check the link graph, and
 * SetProcessSeq copies the links into the NextRouteNodeId of the route's nodes.
 */
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [Serializable]
    public class TechContainerModel : ElementModel, ITechContainer
    {

        /// <summary>
        /// Raised by OnPropertyChanged below whenever a change named "SelectElement" is reported,
        /// with the new current element.
        /// </summary>
        public event Action<IProcessElement> SelectedElementChanged;
        /// <summary>
        /// Collections start empty; a new canvas is 1920 by 1080 with grid lines shown, while
        /// Deserialize takes these from the XML with 0 and false as fallbacks.
        /// </summary>
        public TechContainerModel()
        {
            this.Activitys =new ObservableCollection<IProcess>();
            this.Rules = new ObservableCollection<IProcessRule>();
            this.Notes = new ObservableCollection<IProcessNote>();
            this.SelectElements = new ObservableCollection<IProcessElement>();
            this.Width = 1920;
            this.Height = 1080;
            this.ShowGridLine = true;
        }

        /// <summary>
        /// Enumerated lazily from the three lists, activities first, then rules, then notes, so
        /// each use reflects their current content.
        /// </summary>
        public IEnumerable<IProcessChildElement> Children
        {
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

        public IList<IProcess> Activitys
        {
            get;set;
	    }

        
        public IList<IProcessRule> Rules
        {
            get;set;
        }

        public IList<IProcessNote> Notes
        {
            get;set;
        }

        /// <summary>
        /// Every selected element, for multi-selection; SelectElement is the one current element.
        /// </summary>
        public IList<IProcessElement> SelectElements
        {
            get;set;
        }

        /// <summary>
        /// Relies on the literal name used by the SelectElement setter; renaming either string
        /// silences SelectedElementChanged.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "SelectElement" && this.SelectedElementChanged != null)
                this.SelectedElementChanged(this.SelectElement);
        }
        public double Height
        {
            get
            {
                return this.GetProperty<double>("Height");
            }
            set
            {
                this.SetProperty<double>(value, "Height");
            }
        }

        public IProcessElement SelectElement
        {
            get
            {
                return this.GetProperty<IProcessElement>("SelectElement");
            }
            set
            {
                this.SetProperty<IProcessElement>(value, "SelectElement");
            }
        }

        public bool ShowGridLine
        {
            get
            {
                return this.GetProperty<bool>("ShowGridLine");
            }
            set
            {
                this.SetProperty<bool>(value, "ShowGridLine");
            }
        }

        public double Width
        {
            get
            {
                return this.GetProperty<double>("Width");
            }
            set
            {
                this.SetProperty<double>(value, "Width");
            }
        }

        public double ZoomDeep
        {
            get 
            {
                return this.GetProperty<double>("ZoomDeep");
            }
            set
            {
                this.SetProperty<double>(value, "ZoomDeep");
            }
        }

        public double ProcessTechRouteId
        {
            get
            {
                return this.GetProperty<double>("ProcessTechRouteId");
            }
            set
            {
                this.SetProperty<double>(value, "ProcessTechRouteId");
            }
        }

        /// <summary>
        /// 添加子元素
        /// </summary>
        /// <param name="child"></param>
        public void AddChild(IProcessChildElement child)
        {
            // Checks are independent, so an element implementing several child interfaces lands in
            // each matching list; each Add helper skips an element already present.
            if (child is IProcess)
                this.AddActivity(child as IProcess);
          
            if (child is IProcessNote)
                this.AddNote(child as IProcessNote);

            if (child is IProcessRule)
                this.AddRule(child as IProcessRule);

            // Once the child sits in one of the lists it is found in Children, so SelectedElement
            // takes its selecting branch instead of adding again.
            this.SelectedElement(child);
        }

        private void AddActivity(IProcess activity)
        {
            if (!this.Activitys.Contains(activity))
                this.Activitys.Add(activity);
        }

        private void AddRule(IProcessRule rule)
        {
            if (!this.Rules.Contains(rule))
                this.Rules.Add(rule);
        }

        private void AddNote(IProcessNote note)
        {
            if (!this.Notes.Contains(note))
                this.Notes.Add(note);
        }

        /// <summary>
        /// Nodes, links and notes are removed from their lists here, and Delete is still called.
        /// </summary>
        public void RemoveChild(IProcessChildElement child)
        {
            // Cleared first so the current element never points at a removed child.
            if (this.SelectElement == child)
                this.SelectElement = null;

            if (this.Activitys.Contains(child))
                this.Activitys.Remove(child as IProcess);

            if (this.Notes.Contains(child))
                this.Notes.Remove(child as IProcessNote);

            if (this.Rules.Contains(child))
                this.Rules.Remove(child as IProcessRule);

            // Delete lets the child detach itself from linked elements; for an activity that
            // unhooks its rules from the activities at their other ends.
            child.Delete();
        }


        /// <summary>
        /// 选择元素
        /// </summary>
        /// <param name="element">需要选择的元素</param>
        /// <param name="isMultiSelect">是否多选</param>
        /// <param name="isClear">是否清空选中</param>
        public void SelectedElement(IProcessElement element, bool isMultiSelect = false, bool isClear = true)
        {
            // A child not yet in the container is added instead, and AddChild calls back here, so
            // the actual selection happens on that nested call with default arguments.
            if (element is IProcessChildElement && !this.Children.Contains(element))
            {
                this.AddChild(element as IProcessChildElement);
            }
            else
            {
                // The earlier selection is kept only when isMultiSelect is true and isClear is
                // false; the defaults clear it.
                if (isClear || !isMultiSelect)
                {
                    this.Children.ForEach(p => p.IsSelected = false);
                    this.SelectElements.Clear();
                }

                // Passing null after clearing deselects everything.
                if (element == null)
                {
                    this.SelectElement = null;
                    return;
                }

                // Duplicates are judged by Id, not by reference.
                if (!this.SelectElements.Any(p => p.Id == element.Id))
                    this.SelectElements.Add(element);

                if (element is IProcessChildElement)
                {
                    element.IsSelected = true;
                    (element as IProcessChildElement).ZIndex = this.NextIndex();
                    // Each selected child takes the next counter value as ZIndex, so the latest
                    // one holds the highest ZIndex so far.
                    this.SelectElement = element;
                }
                else if (element is ITechContainer)
                {
                    element.IsSelected = true;
                    // The container itself can be current; it gets no ZIndex.
                    this.SelectElement = element;
                }
            }
        }

        /// <summary>
        /// Starts at 1 on each new instance and only grows; it is neither serialized nor restored.
        /// </summary>
        private int nextIndex = 1;
        public int NextIndex()
        {
            return this.nextIndex++;
        }

        /// <summary>
        /// SerializeContainer opens the Container element and appends the child sections; the
        /// closing tag is added here, so both must change together.
        /// </summary>
        public override string Serialize()
        {
            StringBuilder xml = new StringBuilder(@"<?xml version=""1.0"" encoding=""utf-8"" standalone=""yes"" ?>");
            xml.Append(Environment.NewLine);
            xml.Append("<!--工作流设计器描述文件-->");
            xml.Append(Environment.NewLine);

            this.SerializeContainer(xml);

            xml.Append(Environment.NewLine);
            xml.Append("</Container>");

            return xml.ToString();

        }
        /// <summary>
        /// 容器序列化
        /// </summary>
        /// <param name="xml"></param>
        private void SerializeContainer(StringBuilder xml)
        {
            // Deserialize reads back each of these seven attributes by the same names.
            xml.Append("<Container Id=\"{0}\" IsSelected=\"{1}\" ProcessTechRouteId=\"{2}\" Width=\"{3}\" Height=\"{4}\" ShowGridLine=\"{5}\" ZoomDeep=\"{6}\">".FormatArgs(
                this.Id,
                this.IsSelected,
                this.ProcessTechRouteId,
                this.Width,
                this.Height,
                this.ShowGridLine,
                this.ZoomDeep));

            // Sections follow in this order, but Deserialize searches Activity and Rule elements
            // by name and reads all activities before any rule, so document order does not matter
            // to it.
            this.SerializeActivitys(xml);
            this.SerializeRules(xml);
            this.SerializeNotes(xml);
        }

        /// <summary>
        /// 流程活动序列化
        /// </summary>
        /// <param name="xml"></param>
        private void SerializeActivitys(StringBuilder xml)
        {
            // An empty list writes no section at all; the same holds for rules and notes.
            if (this.Activitys.Count == 0) return;

            xml.Append(Environment.NewLine);
            xml.Append("    <Activitys>");

            foreach (var activity in this.Activitys)
            {
                xml.Append(Environment.NewLine);
                xml.Append(activity.Serialize());
            }

            xml.Append(Environment.NewLine);
            xml.Append("    </Activitys>");
        }

        /// <summary>
        /// 关联序列化
        /// </summary>
        /// <param name="xml"></param>
        private void SerializeRules(StringBuilder xml)
        {
            if (this.Rules.Count == 0) return;

            xml.Append(Environment.NewLine);
            xml.Append("    <Rules>");

            foreach (var rule in this.Rules)
            {
                xml.Append(Environment.NewLine);
                xml.Append(rule.Serialize());
            }

            xml.Append(Environment.NewLine);
            xml.Append("    </Rules>");
        }

        /// <summary>
        /// 描述序列化
        /// </summary>
        /// <param name="xml"></param>
        private void SerializeNotes(StringBuilder xml)
        {
            if (this.Notes.Count == 0) return;

            xml.Append(Environment.NewLine);
            xml.Append("    <Notes>");

            foreach (var note in this.Notes)
            {
                xml.Append(Environment.NewLine);
                xml.Append(note.Serialize());
            }

            xml.Append(Environment.NewLine);
            xml.Append("    </Notes>");
        }

        public override void Deserialize(string xml)
        {
            // Items are appended to the existing lists without clearing them, so calling this on a
            // populated model adds to what is there; Descendants matches elements at any depth.
            byte[] bXml = Encoding.UTF8.GetBytes(xml);

            XElement xe = XElement.Load(XmlReader.Create(new MemoryStream(bXml)));

            this.Id = xe.GetAttributeValue<string>("Id", string.Empty);
            this.IsSelected = xe.GetAttributeValue<bool>("IsSelected", false);
            this.ProcessTechRouteId = xe.GetAttributeValue<double>("ProcessTechRouteId", 0);
            this.Width = xe.GetAttributeValue<double>("Width", 0);
            this.Height = xe.GetAttributeValue<double>("Height", 0);
            this.ShowGridLine = xe.GetAttributeValue<bool>("ShowGridLine", false);
            this.ZoomDeep = xe.GetAttributeValue<double>("ZoomDeep", 0);

            //解析Activity
            var aNodeList= xe.Descendants("Activity");
            foreach (XElement node in aNodeList)
            {
                TechProcessModel activity = new TechProcessModel();
                activity.Deserialize(node.ToString());
                this.Activitys.Add(activity);
            }

            //解析Rule
            var rNodeList = xe.Descendants("Rule");
            foreach (XElement node in rNodeList)
            {
                ProcessRuleModel rule = new ProcessRuleModel();
                rule.Deserialize(node.ToString());
                // A rule whose SourceActivityId matches no loaded activity is dropped and appears
                // in no list.
                var sourceActivity = this.Activitys.FirstOrDefault(p => p.Id == rule.SourceActivityId);
                if (sourceActivity == null) continue;

                // It first goes into the source's plain Rules list and stays there unless both
                // ends resolve below.
                sourceActivity.Rules.Add(rule);
                this.Rules.Add(rule);

                // Only a rule that starts at its source and has both ends recorded is connected;
                // e.g. rule A→B moves from A.Rules to A.BeginRules, is added to B.EndRules, and
                // its ends are reset to this container's activity objects.
                if (rule.BeginActivity != null && rule.EndActivity != null && sourceActivity.Id == rule.BeginActivity.Id)
                {
                    var endActivity = this.Activitys.FirstOrDefault(p => p.Id == rule.EndActivity.Id);

                    if (endActivity != null)
                    {
                        sourceActivity.Rules.Remove(rule);
                        sourceActivity.BeginRules.Add(rule);
                        endActivity.EndRules.Add(rule);
                        rule.SetBeginActivity(sourceActivity);
                        rule.SetEndActivity(endActivity);
                    }
                    else
                    {
                        // The target is missing, so both ends are cleared and the rule stays in
                        // the source's Rules.
                        rule.BeginActivity = null;
                        rule.EndActivity = null;
                    }
                }

            }

        }

        public override void ValidateSave()
        {
            // Save and enable run the same checks and differ only in the message prefix.
            this.ValidateModel("保存失败");
        }

        public override void ValidateEnable()
        {
            this.ValidateModel("启用失败");
        }


        /// <summary>
        /// 验证模型
        /// </summary>
        private void ValidateModel(string operation)
        {
            // An empty diagram passes every check.
            if (this.Activitys.Count == 0) return;

            // With two or more nodes, a node with neither outgoing (BeginRules) nor incoming
            // (EndRules) links is rejected; a single lone node is allowed.
            if (this.Activitys.Count > 1 && this.Activitys.Any(p => p.BeginRules.Count == 0 && p.EndRules.Count == 0))
                throw new Domain.Validation.ValidationException("{0}！制程路线图存在未连接制程路线节点".L10nFormat(operation));

            // Some node must lack outgoing links and some node must lack incoming links; e.g.
            // A→B→A fails here.
            if (!this.Activitys.Any(p => p.BeginRules.Count == 0)
                || !this.Activitys.Any(p => p.EndRules.Count == 0))
                throw new Domain.Validation.ValidationException("{0}！制程路线图存在回路".L10nFormat(operation));

            // Only one node may lack outgoing links: A→C with B→C passes, while A→B with A→C
            // leaves B and C as two terminals and fails.
            if (this.Activitys.Count(p => p.BeginRules.Count == 0) > 1)
                throw new Domain.Validation.ValidationException("{0}！制程路线图存在多个终点制程路线节点".L10nFormat(operation));

            // If any outgoing link shares an Id with any incoming link, the node links to itself.
            if (this.Activitys.Any(p => p.BeginRules.Any(b => p.EndRules.Any(e => e.Id == b.Id))))
                throw new Domain.Validation.ValidationException("{0}！制程路线图存在自身连接自身的制程路线节点".L10nFormat(operation));

        }


        /// <summary>
        /// 启用时 设置制程工艺路线作业顺序 和 下一个制程工艺路线影响节点
        /// </summary>
        /// <param name="route"></param>
        public void SetTechModelingInfo(ProcessTechRoute route)
        {
            // It only sets the next-node links of the route's nodes.
            this.SetProcessSeq(route);
        }


        /// <summary>
        /// 设置制程顺序
        /// </summary>
        /// <param name="techRoute"></param>
        private void SetProcessSeq(ProcessTechRoute techRoute)
        {
            //暂时一个节点只关联一个制程
            //合并路线存在一个节点关联多个制程情况
            var routeNodes = techRoute.ProcessTechRouteNodeList;
            foreach (var item in this.Activitys)
            {
                // An activity's ProcessId holds the Id of its route node; activities without a
                // matching node are skipped.
                var currNode = routeNodes.FirstOrDefault(p => p.Id == item.ProcessId);

                //设置下一个节点
                if (item.BeginRules.Count > 0)
                {
                    // Only the first outgoing rule counts: its end activity's ProcessId becomes
                    // the node's NextRouteNodeId, which ProcessRouteCaculation follows; a node
                    // with no outgoing rule gets null and ends its chain.
                    var techRule = item.BeginRules.FirstOrDefault();
                    if (currNode != null)
                        currNode.NextRouteNodeId = techRule.EndActivity.ProcessId;
                }
                else
                {
                   if (currNode != null)
                        currNode.NextRouteNodeId = null;
                }

            }
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void MoveSelectItems(double x, double y)
        {
            // Only selected activities move; rules and notes are left as they are.
            List<IProcess> items = SelectElements.OfType<IProcess>().ToList();

            if (items.Count == 0) { return; }

            // All or nothing: if any item's new Left or Top would be zero or less, none moves;
            // e.g. Left 5 with x = -5 cancels the move.
            if (items.Any(p => (p.Left + x) <= 0 || (p.Top + y) <= 0)) { return; }

            foreach (IProcess item in items)
            {
                ProcessPoint point = item.GetPoint();

                // Moving through the center point lets SetPoint recompute Left and Top and raise
                // ActivityMove so connecting lines follow.
                item.SetPoint(new ProcessPoint(point.X + x, point.Y + y));
            }
        }
    }
}
