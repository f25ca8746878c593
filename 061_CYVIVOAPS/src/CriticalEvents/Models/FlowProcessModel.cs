/*
 * Models one node of a critical-event flow diagram: it is tied to a process by id and keeps its
 * size, position and three lists of connecting rules. Left and Top are the top-left corner of a
 * box Width wide and ContainerHeight tall; SetPoint and GetPoint convert to and from that box's
 * centre. SetPoint raises ActivityMove so that subscribed rules re-clip their ends. Delete
 * detaches rules from the nodes at their other ends. Serialize and Deserialize round-trip the node
 * through an "Activity" XML element, with DisplayModel embedded as JSON text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using CYVIVO.APS.CriticalEvents.Interfaces;
using CYVIVO.Utils;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace CYVIVO.APS.CriticalEvents.Models
{
    [Serializable]
    public class FlowProcessModel : ChildElementModel, IProcess
    {
        /// <summary>
        /// 创建活动对象。
        /// </summary>
        public FlowProcessModel()
        {
            EndRules = new ObservableCollection<IProcessRule>();
            Rules = new ObservableCollection<IProcessRule>();
            BeginRules = new ObservableCollection<IProcessRule>();
            Width = 160;
            Height = 102;
            // Field initializers run before the constructor body, so ruleHeight is already 50 here
            // and the container starts 102 + 50 = 152 tall.
            ContainerHeight = Height + this.ruleHeight;
            Index = -1;
        }

        /// <summary>
        /// Extra space below the node body that makes up the container height; it is read only in
        /// the constructor, so later changes to Height do not update ContainerHeight.
        /// </summary>
        private double ruleHeight = 50;

        public DisplayModel DisplayModel { 
            get => GetProperty<DisplayModel>();
            set => SetProperty(value); 
        }

        /// <summary>
        /// 关联的工序Id
        /// </summary>
        public double ProcessId { 
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 工序编码
        /// </summary>
        public string Text { 
            get => GetProperty<string>() ;
            set => SetProperty(value);
        }

        /// <summary>
        /// 活动移动行为。
        /// </summary>
        public event Action<IProcess> ActivityMove;
        /// <summary>
        /// 活动移后行为。
        /// </summary>
        public void Move()
        {
            // Fires only when a handler is attached; each rule that has subscribed receives this
            // node.
            if (ActivityMove != null) ActivityMove(this);
        }

        /// <summary>
        /// 属性的更新行为。
        /// </summary>
        /// <param name="propertyName">更新的属性。</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 出线规则
        /// </summary>
        public IList<IProcessRule> Rules { get; set; }


        /// <summary>
        /// 起始节点关联的规则
        /// </summary>
        public IList<IProcessRule> BeginRules { get; set; }

        /// <summary>
        /// 结束节点关联的规则
        /// </summary>
        public IList<IProcessRule> EndRules { get; set; }
        /// <summary>
        /// 节点的高度
        /// </summary>
        public double Height { 
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 节点容器的高度
        /// </summary>
        public double ContainerHeight
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 节点的宽度
        /// </summary>
        public double Width { 
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 节点的横坐标
        /// </summary>
        public double Left
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 节点的提示文本
        /// </summary>
        public object ToolTip { 
            get => GetProperty<object>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 节点的纵坐标
        /// </summary>
        public double Top {
            get => GetProperty<double>();
            set => SetProperty(value);
         }

        public int Index { 
            get => GetProperty<int>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Color uses a plain backing field instead of GetProperty/SetProperty, so its setter
        /// raises the change notification itself; Serialize does not write it.
        /// </summary>
        private string color;
        public string Color
        {
            get => color; 
            set 
            {
                color = value;
                this.OnPropertyChanged(nameof(Color));
            }
        }
        /// <summary>
        /// 设置活动的位置。
        /// </summary>
        /// <param name="point">活动位置。</param>
        public void SetPoint(ProcessPoint point)
        {
            // Centres the container box on the point: with Width 160 and ContainerHeight 152,
            // point (300,200) gives Left 220 and Top 124; Move then lets attached rules follow.
            Left = point.X - Width / 2;
            Top = point.Y - ContainerHeight / 2;
            Move();
        }
        /// <summary>
        /// 获取活动位置。
        /// </summary>
        /// <returns></returns>
        public ProcessPoint GetPoint()
        {
            // Inverse of SetPoint: with Left 220, Top 124, Width 160 and ContainerHeight 152 it
            // returns (300,200).
            return new ProcessPoint(Left + Width / 2, Top + ContainerHeight / 2);
        }
        /// <summary>
        /// 获取规则的起始位置
        /// </summary>
        /// <returns></returns>
        public ProcessPoint GetRulePoint()
        {
            // The last rule ending at this node sets the anchor; adding 4 to EndLeft cancels the
            // 4-unit shift that ProcessRuleModel.SetPointOfIntersection applies to the end point.
            var rule = EndRules.LastOrDefault();
            if (rule == null)
                return new ProcessPoint(Left + Width / 2, Top + 25);
            else
                return new ProcessPoint(rule.EndLeft+4, rule.EndTop);
        }

        /// <summary>
        /// 获取活动底部位置。
        /// </summary>
        /// <returns></returns>
        public ProcessPoint GetBottomPoint()
        {
            // Bottom centre of the node body, using Height rather than ContainerHeight.
            return new ProcessPoint(Left + Width / 2, Top + Height);
        }
        /// <summary>
        /// 获取点是否在流程节点的范围内
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool PointIsInside(ProcessPoint point)
        {
            // The comparisons are strict, so a point on the border counts as outside; the test
            // uses ContainerHeight, so the rule strip below the body counts as inside.
            if (Left < point.X && point.X < Left + Width && Top < point.Y && point.Y < Top + ContainerHeight)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 将流程节点删除
        /// </summary>
        public override void Delete()
        {
            // Rules that start here are removed from their end node's EndRules; a rule looping
            // back to this node is skipped.
            foreach (IProcessRule item in BeginRules)
            {
                if (item.EndActivity != null && item.EndActivity != this)
                {
                    item.EndActivity.EndRules.Remove(item);
                }
            }
            // For rules ending here, the start node keeps the rule but moves it from BeginRules
            // into Rules, the same move ProcessRuleModel.Delete makes; this node's own lists are
            // left as they are.
            foreach (IProcessRule item in EndRules)
            {
                if (item.BeginActivity != null && item.BeginActivity != this)
                {
                    item.BeginActivity.BeginRules.Remove(item);
                    item.BeginActivity.Rules.Add(item);
                }
            }
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override string Serialize()
        {
            XElement xelement = new XElement("Activity");
            xelement.SetAttributeValue("Id", Id);
            xelement.SetAttributeValue("IsSelected", IsSelected);
            xelement.SetAttributeValue("ZIndex", ZIndex);
            xelement.SetAttributeValue("Width", Width);
            xelement.SetAttributeValue("Height", Height);
            xelement.SetAttributeValue("ContainerHeight", ContainerHeight);
            xelement.SetAttributeValue("Left", Left);
            xelement.SetAttributeValue("Top", Top);
            xelement.SetAttributeValue("ProcessId", ProcessId);
            xelement.SetAttributeValue("Text", Text);
            // DisplayModel is stored as a JSON string inside an attribute; a null model is written
            // as "null", which Deserialize turns back into null.
            xelement.SetAttributeValue("DisplayModel", JsonConvert.SerializeObject(this.DisplayModel));
            return xelement.ToString();
        }

        /// <summary>
        /// 反序列
        /// </summary>
        public override void Deserialize(string xml)
        {
            // The text is encoded to UTF-8 bytes and parsed through an XmlReader over a memory
            // stream.
            byte[] byteArray = Encoding.UTF8.GetBytes(xml);
            XElement xelement = XElement.Load(XmlReader.Create(new MemoryStream(byteArray)));
            // Each missing attribute falls back to the default given here; for example, a node
            // saved without Width comes back 0 wide.
            this.Id = xelement.GetAttributeValue("Id", string.Empty);
            this.Width = xelement.GetAttributeValue("Width", 0D);
            this.Height = xelement.GetAttributeValue("Height", 0D);
            this.ContainerHeight = xelement.GetAttributeValue("ContainerHeight", 0D);
            this.Left = xelement.GetAttributeValue("Left", 0D);
            this.Top = xelement.GetAttributeValue("Top", 0D);
            this.ProcessId = xelement.GetAttributeValue("ProcessId", 0D);
            this.Text = xelement.GetAttributeValue("Text", string.Empty);
            var displayModel = xelement.GetAttributeValue("DisplayModel", string.Empty);
            // An empty or absent attribute leaves the current DisplayModel in place instead of
            // clearing it.
            if (!displayModel.IsNullOrEmpty()) 
            {
                this.DisplayModel = JsonConvert.DeserializeObject<DisplayModel>(displayModel);
            }
        }

        public override void ValidateSave()
        {
        }
    }
}
