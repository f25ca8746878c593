/*
 * Models one activity box on the route diagram: its size, position, linked rules, the route node
 * it stands for and its display data. Position is kept as Left and Top, while SetPoint and
 * GetPoint work with the center of the box plus the rule area below it; SetPoint raises
 * ActivityMove so listeners can redraw connecting lines. Links sit in three lists that
 * TechContainerModel.Deserialize and Delete keep in step with the activities at the other ends.
 * Serialize and Deserialize turn the box into and back from an Activity XML element.
 */
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 任务流图中 流程活动符号模型
    /// </summary>
    [Serializable]
    public class TechProcessModel : ChildElementModel, IProcess
    {

        /// <summary>
        /// Stored in the XML as a JSON string attribute.
        /// </summary>
        public DisplayModel DisplayModel
        {
            get
            {
                return this.GetProperty<DisplayModel>("DisplayModel");
            }
            set
            {
                this.SetProperty<DisplayModel>(value, "DisplayModel");
            }
        }

        /// <summary>
        /// Holds the Id of the route node this box represents; SetProcessSeq matches on it.
        /// </summary>
        public double ProcessId
        {
            get
            {
                return this.GetProperty<double>("ProcessId");
            }
            set
            {
                this.SetProperty<double>(value, "ProcessId");
            }
        }

        /// <summary>
        /// 是否已排产，即是否已生成加工批
        /// </summary>
        public bool IsScheduling
        {
            get
            {
                return this.GetProperty<bool>("IsScheduling");
            }
            set
            {
                this.SetProperty<bool>(value, "IsScheduling");
            }
        }

        public event Action<IProcess> ActivityMove;


        /// <summary>
        /// 需要调用改方法 用于重新计算连接线
        /// </summary>
        public void Move()
        {
            // SetPoint calls this after each repositioning; setting Left or Top directly raises no
            // ActivityMove.
            ActivityMove?.Invoke(this);
        }

        /// <summary>
        /// Extra height below the box reserved for rule connectors: the default ContainerHeight is
        /// 102 + 50 = 152.
        /// </summary>
        private double ruleHeight = 50;

        public TechProcessModel()
        {
            this.EndRules = new ObservableCollection<IProcessRule>();
            this.Rules = new ObservableCollection<IProcessRule>();
            this.BeginRules = new ObservableCollection<IProcessRule>();
            this.Width = 160;
            this.Height = 102;
            this.ContainerHeight = this.Height + this.ruleHeight;
            this.Index = -1;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
          
        }

        /// <summary>
        /// Rules holds rules attached here but not connected, BeginRules the links leaving this
        /// activity and EndRules those arriving at it; Deserialize and Delete move rules between
        /// these lists.
        /// </summary>
        public IList<IProcessRule> Rules { get; set; }
        public IList<IProcessRule> BeginRules { get; set; }
        public IList<IProcessRule> EndRules { get; set; }

       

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

        public double ContainerHeight
        {
            get
            {
                return this.GetProperty<double>("ContainerHeight");
            }
            set
            {
                this.SetProperty<double>(value, "ContainerHeight");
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

        public double Left
        {
            get
            {
                return this.GetProperty<double>("Left");
            }
            set
            {
                this.SetProperty<double>(value, "Left");
            }
        }

        public Object ToolTip
        {
            get
            {
                return this.GetProperty<Object>("ToolTip");
            }
            set
            {
                this.SetProperty<Object>(value, "ToolTip");
            }
        }


        public double Top
        {
            get
            {
                return this.GetProperty<double>("Top");
            }
            set
            {
                this.SetProperty<double>(value, "Top");
            }
        }
            public int Index
        {
            get { return this.GetProperty<int>("Index"); }
            set { this.SetProperty<int>(value, "Index"); }
        }

        string color;
        /// <summary>
        /// Backed by a plain field rather than GetProperty, so the change is reported by hand; it
        /// is not serialized.
        /// </summary>
        public string Color
        {
            get { return color; }
            set {
                   color = value;
                    OnPropertyChanged("Color");
                }
        }

        public void SetPoint(ProcessPoint point)
        {
            // The point is the center of box plus rule area: with 160 by 152, point (300, 200)
            // gives Left 220 and Top 124.
            this.Left = point.X - (this.Width / 2);
            this.Top = point.Y - (this.ContainerHeight / 2);

            this.Move();
        }

        public ProcessPoint GetPoint()
        {
            // Inverse of SetPoint, so GetPoint after SetPoint returns the same point.
            return new ProcessPoint(this.Left + (this.Width / 2), this.Top + (this.ContainerHeight / 2));
        }

        public ProcessPoint GetRulePoint()
        {
            // With no incoming rule the anchor is the top center, 25 below Top; otherwise it sits
            // 4 to the right of the end of the last incoming rule.
            var endRule = this.EndRules.LastOrDefault();
            if (endRule == null)
                return new ProcessPoint(this.Left + (this.Width / 2), this.Top + 25);

            return new ProcessPoint(endRule.EndLeft + 4, endRule.EndTop);
        }


        public ProcessPoint GetBottomPoint()
        {
            // Uses Height, not ContainerHeight, so this is the bottom edge of the box above the
            // rule area.
            return new ProcessPoint(this.Left + (this.Width / 2), this.Top +this.Height);
        }


        public bool PointIsInside(ProcessPoint point)
        {
            // Strict comparisons leave points on the border outside; the area covers the full
            // ContainerHeight.
            if (this.Left < point.X
                && point.X < (this.Left + this.Width)
                && this.Top < point.Y
                && point.Y < (this.Top + this.ContainerHeight))
            {
                return true;
            }

            return false;
        }

        public override void Delete()
        {
            // Self-links are skipped; outgoing rules are removed from their targets' EndRules.
            foreach (var rule in this.BeginRules)
            {
                if (rule.EndActivity != null && rule.EndActivity != this)
                {
                    rule.EndActivity.EndRules.Remove(rule);
                }
            }

            foreach (var rule in this.EndRules)
            {
                if (rule.BeginActivity != null && rule.BeginActivity != this)
                {
                    // An incoming rule leaves the source's BeginRules and returns to its plain
                    // Rules, so the source keeps it as unconnected; this node's own lists stay
                    // unchanged.
                    rule.BeginActivity.BeginRules.Remove(rule);
                    rule.BeginActivity.Rules.Add(rule);
                }
            }
        }

        public override string Serialize()
        {
            XElement xe = new XElement("Activity");
            xe.SetAttributeValue("Id", this.Id);
            xe.SetAttributeValue("IsSelected", this.IsSelected);
            // IsSelected and ZIndex are written but Deserialize below does not read them.
            xe.SetAttributeValue("ZIndex", this.ZIndex);
            xe.SetAttributeValue("Width", this.Width);
            xe.SetAttributeValue("Height", this.Height);
            xe.SetAttributeValue("ContainerHeight", this.ContainerHeight);
            xe.SetAttributeValue("Left", this.Left);
            xe.SetAttributeValue("Top", this.Top);
            xe.SetAttributeValue("ProcessId", this.ProcessId);

            xe.SetAttributeValue("DisplayModel", JsonConvert.SerializeObject(this.DisplayModel));

            return xe.ToString();
        }


        public override void Deserialize(string xml)
        {
            byte[] bXml = Encoding.UTF8.GetBytes(xml);

            XElement xe = XElement.Load(XmlReader.Create(new MemoryStream(bXml)));

            this.Id = xe.GetAttributeValue<string>("Id", string.Empty);
            // Missing attributes become 0, so a box without Width or Height loads with zero size
            // rather than the constructor defaults.
            this.Width = xe.GetAttributeValue<double>("Width", 0);
            this.Height = xe.GetAttributeValue<double>("Height", 0);
            this.ContainerHeight = xe.GetAttributeValue<double>("ContainerHeight", 0);
            this.Left = xe.GetAttributeValue<double>("Left", 0);
            this.Top = xe.GetAttributeValue<double>("Top", 0);
            this.ProcessId = xe.GetAttributeValue<double>("ProcessId", 0);

             var dataStr = xe.GetAttributeValue<string>("DisplayModel", string.Empty);
            // An absent or empty attribute leaves DisplayModel as it was.
            if (!dataStr.IsNullOrEmpty())
                this.DisplayModel = JsonConvert.DeserializeObject<DisplayModel>(dataStr);

        }

    }




}
