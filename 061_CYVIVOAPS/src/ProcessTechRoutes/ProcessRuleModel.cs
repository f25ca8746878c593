/*
 * A connecting line between two process nodes on a route diagram, holding start and end points,
 * two Bézier control points, a label position and a colour. SetBeginActivity and SetEndActivity
 * hook OnActivityMove to each node's ActivityMove event, and OnActivityMove uses
 * SetPointOfIntersection to clip the line to each node's box and to place control points.
 * OnPropertyChanged copies each point change into plain coordinate numbers and moves the label.
 * Serialize and Deserialize round-trip the line as one XML Rule element, with the linked nodes
 * reduced to their Ids.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图中两个节点之间的连线；起止点同时保存为坐标数值。
    /// </summary>
    [Serializable]
    public class ProcessRuleModel : ChildElementModel, IProcessRule
    {
        /// <summary>
        /// 创建规则对象。
        /// </summary>
        public ProcessRuleModel()
        {
            // Default ARGB hex colour string; Deserialize replaces it, with an empty string when
            // the Color attribute is missing.
            Color = "#FF33BCBA";
        }

        #region 属性声明
        /// <summary>
        /// Node the line leaves from; SetBeginActivity also hooks this node's ActivityMove event so
        /// the line follows the node's moves.
        /// </summary>
        public IProcess BeginActivity {
            get => GetProperty<IProcess>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 规则的起始位置。
        /// </summary>
        public ProcessPoint StartPoint {
            get => GetProperty<ProcessPoint>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 规则的终点活动。
        /// </summary>
        public IProcess EndActivity
        {
            get => GetProperty<IProcess>();
            set => SetProperty(value);
        }
        /// <summary>
        /// Control point beside the start; SetPointOfIntersection places it 50 units out from the
        /// begin node's edge, and OnPropertyChanged copies it into Left1 and Top1.
        /// </summary>
        public ProcessPoint Point1 {
            get => GetProperty<ProcessPoint>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 获取或设置规则的类型。
        /// </summary>
        public ProcessRuleType Type { 
            get => GetProperty<ProcessRuleType>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 规则的贝塞尔控制点。
        /// </summary>
        public ProcessPoint Point2 {
            get => GetProperty<ProcessPoint>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 箭头位置。
        /// </summary>
        public ProcessPoint EndPoint {
            get => GetProperty<ProcessPoint>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 获取或设置规则的横坐标。
        /// </summary>
        public double BeginLeft {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 获取或设置规则的纵坐标。
        /// </summary>
        public double BeginTop {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 获取或设置规则的横坐标。
        /// </summary>
        public double EndLeft {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// 获取或设置规则的纵坐标。
        /// </summary>
        public double EndTop {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Label position, recomputed by SetTextPonit whenever a StartPoint or EndPoint change is
        /// reported.
        /// </summary>
        public double TextLeft
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double TextTop
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        /// <summary>
        /// Only stored here and written and read back by Serialize and Deserialize.
        /// </summary>
        public string SourceActivityId {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        /// <summary>
        /// Left1, Top1, Left2 and Top2 mirror Point1 and Point2 as numbers; Deserialize reads them
        /// after the points, so the stored numbers win.
        /// </summary>
        public double Left1 {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Top1 {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Left2 {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Top2 {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public string Color
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        #endregion
        /// <summary>
        /// 属性的更新行为。
        /// </summary>
        /// <param name="propertyName">更新的属性。</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification runs first; each branch below then copies one point into its
            // number pair, so the point and number forms agree after any point change.
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(StartPoint) )
            {
                BeginLeft = StartPoint.X;
                BeginTop = StartPoint.Y;
                SetTextPonit();
            }
            if (propertyName == nameof(EndPoint))
            {
                EndLeft = EndPoint.X;
                EndTop = EndPoint.Y;
                SetTextPonit();
            }
            if (propertyName == nameof(Point1))
            {
                Left1 = Point1.X;
                Top1 = Point1.Y;
            }
            if (propertyName == nameof(Point2))
            {
                Left2 = Point2.X;
                Top2 = Point2.Y;
            }
            // Changing the type redraws the line from the begin node: OnActivityMove recomputes
            // all points for the new type, then a Self change is raised; with no begin node
            // nothing is recomputed.
            if (propertyName == nameof(Type) && this.BeginActivity != null)
            {
                this.OnActivityMove(BeginActivity);
                base.OnPropertyChanged("Self");
            }
        }

        private void SetTextPonit()
        {
            // A self-loop (both ends the same node, or both unset) puts the label between the
            // control points, 10 left of their middle and 5 above Point1: Point1 (100,50) and
            // Point2 (160,50) give (120,45). Otherwise it sits at the midpoint of StartPoint and
            // EndPoint: (0,0) and (100,40) give (50,20).
            if (BeginActivity == EndActivity)
            {
                TextLeft = (Point1.X + Point2.X) / 2 - 10;
                TextTop = Point1.Y - 5;
            }
            else
            {
                TextLeft = (StartPoint.X + EndPoint.X) / 2;
                TextTop = (StartPoint.Y + EndPoint.Y) / 2;
            }
        }

        /// <summary>
        /// 活动对象移动行为。
        /// </summary>
        /// <param name="activity">活动对象。</param>
        public void OnActivityMove(IProcess activity)
        {
            // 把规则的连接线变更为活动中心到活动中心的连接线
            if (activity == null || activity != EndActivity && activity != BeginActivity) return;
            // The end branch is tested first, so a self-loop is handled here. Each branch first
            // clips the moved node's side against the line from the other end's current point,
            // then clips the other node's side along the centre-to-centre line.
            if (EndActivity == activity)
            {
                SetPointOfIntersection(StartPoint, EndActivity.GetPoint(), ProcessMoveType.End, EndActivity);
                if (BeginActivity != null)
                {
                    SetPointOfIntersection(EndActivity.GetPoint(), BeginActivity.GetPoint(), ProcessMoveType.Begin, BeginActivity);
                }
            }
            else if (BeginActivity == activity)
            {
                SetPointOfIntersection(EndPoint, BeginActivity.GetPoint(), ProcessMoveType.Begin, BeginActivity);
                if (EndActivity != null)
                {
                    SetPointOfIntersection(BeginActivity.GetPoint(), EndActivity.GetPoint(), ProcessMoveType.End, EndActivity);
                }
            }
        }

        /// <summary>
        /// 获取点到线上的垂直相关的点。
        /// </summary>
        /// <param name="beginPoint">线的起始点。</param>
        /// <param name="endPoint">线的终点。</param>
        /// <param name="type">垂直距离的类型。</param>
        public void SetPointOfIntersection(ProcessPoint beginPoint, ProcessPoint endPoint, ProcessMoveType type, IProcess activity)
        {
            // point2 becomes the point where the line meets the node's box and point1 the control
            // point; when the first branch below runs, point1 stays a fresh ProcessPoint.
            var point1 = new ProcessPoint();
            var point2 = new ProcessPoint();
            // degree is the line's angle from the vertical and degree1 the angle of the box
            // diagonal from the vertical, both as absolute values; comparing them decides between
            // a top/bottom edge and a side. A horizontal line divides by zero and gives 90
            // degrees; two equal points give NaN, but they fall into the first branch below.
            double degree = Math.Atan((endPoint.X - beginPoint.X) / (endPoint.Y - beginPoint.Y)) * 180 / Math.PI;
            double degree1 = Math.Atan(activity.Width / activity.Height) * 180 / Math.PI;
            degree = Math.Abs(degree);
            degree1 = Math.Abs(degree1);

            // When the other point lies within half a width and half a height of the centre, the
            // line starts inside the box and the centre itself is used.
            if (Math.Abs(endPoint.X - beginPoint.X) <= activity.Width / 2 && Math.Abs(endPoint.Y - beginPoint.Y) <= activity.Height / 2)
            {
                point2 = endPoint;
            }
            else
            {
                // The edge offset is tan(angle) times half the box's smaller side. Example: box
                // 100 by 60 centred at (200,200), other point (230,80): degree is about 14.04 and
                // degree1 about 59.04, so the top/bottom branch runs with height 30 and gives
                // point2 (207.5,170) and point1 (207.5,120).
                double height = activity.Height < activity.Width ? activity.Height / 2 : activity.Width / 2;
                if (degree <= degree1)
                {
                    // The other point has the larger Y, so the line crosses at centre Y plus half
                    // the height and the control point sits 50 further along Y; the else branch
                    // mirrors this with minus.
                    if (endPoint.Y < beginPoint.Y)
                    {
                        if (endPoint.X < beginPoint.X)
                            point2.X = endPoint.X + Math.Tan(Math.PI * degree / 180) * height;
                        else
                            point2.X = endPoint.X - Math.Tan(Math.PI * degree / 180) * height;
                        point2.Y = endPoint.Y + activity.Height / 2;
                        point1 = new ProcessPoint(point2.X, point2.Y + 50);
                    }
                    else
                    {
                        if (endPoint.X < beginPoint.X)
                            point2.X = endPoint.X + Math.Tan(Math.PI * degree / 180) * height;
                        else
                            point2.X = endPoint.X - Math.Tan(Math.PI * degree / 180) * height;
                        point2.Y = endPoint.Y - activity.Height / 2;
                        point1 = new ProcessPoint(point2.X, point2.Y - 50);
                    }
                }
                else
                {
                    // Side exit: the right edge when the other point has the larger X, else the
                    // left edge, with the control point 50 further out along X and the Y offset
                    // taken from the complementary angle.
                    if (endPoint.X < beginPoint.X)
                    {
                        point2.X = endPoint.X + activity.Width / 2;
                        if (endPoint.Y < beginPoint.Y)
                            point2.Y = endPoint.Y + Math.Tan(Math.PI * (90 - degree) / 180) * height;
                        else
                            point2.Y = endPoint.Y - Math.Tan(Math.PI * (90 - degree) / 180) * height;
                        point1 = new ProcessPoint(point2.X + 50, point2.Y);
                    }
                    else
                    {
                        point2.X = endPoint.X - activity.Width / 2;
                        if (endPoint.Y < beginPoint.Y)
                            point2.Y = endPoint.Y + Math.Tan(Math.PI * (90 - degree) / 180) * height;
                        else
                            point2.Y = endPoint.Y - Math.Tan(Math.PI * (90 - degree) / 180) * height;
                        point1 = new ProcessPoint(point2.X - 50, point2.Y);
                    }
                }
            }
            // A self-loop ignores the clipped points: start and end share one point at the node's
            // horizontal centre and at Top plus half of ContainerHeight minus Height. The control
            // points sit the square root of 1250 (about 35.36) left or right and up, each exactly
            // 50 from that point.
            if (BeginActivity != null && BeginActivity == this.EndActivity)
            {
                var point = new ProcessPoint(BeginActivity.Left + BeginActivity.Width / 2, BeginActivity.Top + (BeginActivity.ContainerHeight - BeginActivity.Height) / 2);
                this.EndPoint = point;
                this.StartPoint = point;
                var div = Math.Sqrt(1250);
                this.Point1 = new ProcessPoint(this.StartPoint.X - div, this.StartPoint.Y - div);
                this.Point2 = new ProcessPoint(this.StartPoint.X + div, this.StartPoint.Y - div);
            }
            else if (type == ProcessMoveType.End)
            {
                // The clipped point moves by -4 on both axes before becoming EndPoint, and the
                // control point becomes Point2; the Begin branch does the same for StartPoint and
                // Point1.
                point2.X -= 4;
                point2.Y -= 4;
                EndPoint = point2;
                Point2 = point1;
            }
            else if (type == ProcessMoveType.Begin)
            {
                point2.X -= 4;
                point2.Y -= 4;
                StartPoint = point2;
                Point1 = point1;
            }
            // A Line type puts both control points on StartPoint after whichever branch ran above,
            // so neither control point sits off the line's start.
            if (Type == ProcessRuleType.Line)
            {
                Point2 = this.StartPoint;
                Point1 = this.StartPoint;
            }
        }

        /// <summary>
        /// 设置起始活动对象。
        /// </summary>
        /// <param name="activity">活动对象。</param>
        public void SetBeginActivity(IProcess activity)
        {
            // The old node's handler is removed before reassigning, so the previous begin node no
            // longer calls this line; the new node needs to be non-null because its event is
            // subscribed at once.
            if (BeginActivity != null) BeginActivity.ActivityMove -= OnActivityMove;
            BeginActivity = activity;
            BeginActivity.ActivityMove += OnActivityMove;
        }

        /// <summary>
        /// 设置终点活动对象。
        /// </summary>
        /// <param name="activity">活动对象。</param>
        public void SetEndActivity(IProcess activity)
        {
            // Same handover as SetBeginActivity, applied to the end node.
            if (EndActivity != null) EndActivity.ActivityMove -= OnActivityMove;
            EndActivity = activity;
            EndActivity.ActivityMove += OnActivityMove;
        }

        public override void Delete()
        {
            // The type is switched to Line while both nodes are still attached.
            Type = ProcessRuleType.Line;
            // The begin node moves this line from BeginRules to Rules and is then cleared; if its
            // Rules already holds the line, BeginActivity is left in place.
            if (BeginActivity != null && !BeginActivity.Rules.Contains(this))
            {
                BeginActivity.BeginRules.Remove(this);
                BeginActivity.Rules.Add(this);
                BeginActivity = null;
            }
            if (EndActivity != null)
            {
                // The end node only drops the line from EndRules before being cleared.
                EndActivity.EndRules.Remove(this);
                EndActivity = null;
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override string Serialize()
        {
            // Points and the enum are written through SetAttributeValue using their string form; a
            // null activity Id removes that attribute, which Deserialize then reads as blank.
            XElement xelement = new XElement("Rule");
            xelement.SetAttributeValue("Id", this.Id);
            xelement.SetAttributeValue("IsSelected", this.IsSelected);
            xelement.SetAttributeValue("ZIndex", this.ZIndex);
            xelement.SetAttributeValue("SourceActivityId", this.SourceActivityId);
            xelement.SetAttributeValue("Text", this.Text);
            xelement.SetAttributeValue("StartPoint", this.StartPoint);
            xelement.SetAttributeValue("Point1", this.Point1);
            xelement.SetAttributeValue("Point2", this.Point2);
            xelement.SetAttributeValue("EndPoint", this.EndPoint);
            xelement.SetAttributeValue("BeginActivityId", this.BeginActivity?.Id);
            xelement.SetAttributeValue("EndActivityId", this.EndActivity?.Id);
            xelement.SetAttributeValue("Type", this.Type);
            xelement.SetAttributeValue("BeginLeft", this.BeginLeft);
            xelement.SetAttributeValue("BeginTop", this.BeginTop);
            xelement.SetAttributeValue("EndLeft", this.EndLeft);
            xelement.SetAttributeValue("EndTop", this.EndTop);
            xelement.SetAttributeValue("TextLeft", this.TextLeft);
            xelement.SetAttributeValue("TextTop", this.TextTop);
            xelement.SetAttributeValue("Left1", this.Left1);
            xelement.SetAttributeValue("Left2", this.Left2);
            xelement.SetAttributeValue("Top1", this.Top1);
            xelement.SetAttributeValue("Top2", this.Top2);
            xelement.SetAttributeValue("Color", this.Color);
            return xelement.ToString();

        }

        /// <summary>
        /// 反序列
        /// </summary>
        public override void Deserialize(string xml)
        {
            // The XML string is loaded through UTF-8 bytes and an XmlReader into a single element;
            // text that is not well-formed XML makes the load throw.
            byte[] byteArray = Encoding.UTF8.GetBytes(xml);
            XElement xelement = XElement.Load(XmlReader.Create(new MemoryStream(byteArray)));
            this.Id = xelement.GetAttributeValue("Id", string.Empty);
            this.Text = xelement.GetAttributeValue("Text", string.Empty);
            var startPoint = xelement.GetAttributeValue("StartPoint", string.Empty);
            // Each point is applied only when its attribute is non-blank and splits on commas into
            // at least two parts, read as X and Y, so "30,40" gives X 30 and Y 40; otherwise the
            // current point is kept.
            if (!startPoint.IsNullOrWhiteSpace() && startPoint.Split(',').Length > 1)
            {
                StartPoint = new ProcessPoint(startPoint.Split(',')[0].ConvertTo<double>(), startPoint.Split(',')[1].ConvertTo<double>());
            }
            var point = xelement.GetAttributeValue("Point1", string.Empty);
            if (!point.IsNullOrWhiteSpace() && point.Split(',').Length > 1)
            {
                Point1 = new ProcessPoint(point.Split(',')[0].ConvertTo<double>(), point.Split(',')[1].ConvertTo<double>());
            }
            var point2 = xelement.GetAttributeValue("Point2", string.Empty);
            if (!point2.IsNullOrWhiteSpace() && point2.Split(',').Length > 1)
            {
                Point2 = new ProcessPoint(point2.Split(',')[0].ConvertTo<double>(), point2.Split(',')[1].ConvertTo<double>());
            }
            var endpoint = xelement.GetAttributeValue("EndPoint", string.Empty);
            if (!endpoint.IsNullOrWhiteSpace() && endpoint.Split(',').Length > 1)
            {
                EndPoint = new ProcessPoint(endpoint.Split(',')[0].ConvertTo<double>(), endpoint.Split(',')[1].ConvertTo<double>());
            }
            var begin = xelement.GetAttributeValue("BeginActivityId", string.Empty);
            var end = xelement.GetAttributeValue("EndActivityId", string.Empty);
            // Type is set only when LabelToEnum returns a value for the stored text.
            var type = EnumViewModel.LabelToEnum(xelement.GetAttributeValue("Type", string.Empty), typeof(ProcessRuleType));
            if (type != null)
                Type = (ProcessRuleType)type;
            // These numbers are read after the points, overwriting what the point changes
            // mirrored; missing attributes become 0.
            BeginLeft = xelement.GetAttributeValue("BeginLeft", 0D);
            BeginTop = xelement.GetAttributeValue("BeginTop", 0D);
            EndLeft = xelement.GetAttributeValue("EndLeft", 0D);
            EndTop = xelement.GetAttributeValue("EndTop", 0D);
            TextLeft = xelement.GetAttributeValue("TextLeft", 0D);
            TextTop = xelement.GetAttributeValue("TextTop", 0D);
            Left1 = xelement.GetAttributeValue("Left1", 0D);
            Left2 = xelement.GetAttributeValue("Left2", 0D);
            Top1 = xelement.GetAttributeValue("Top1", 0D);
            Top2 = xelement.GetAttributeValue("Top2", 0D);
            Color = xelement.GetAttributeValue("Color", string.Empty);
            SourceActivityId = xelement.GetAttributeValue("SourceActivityId", string.Empty);
            // The ends come back as placeholder TechProcessModel objects holding just the Id,
            // without any ActivityMove subscription, and are assigned after the Type change above.
            if (!begin.IsNullOrWhiteSpace())
            {
                BeginActivity = new TechProcessModel();
                BeginActivity.Id = begin;
            }
            if (!end.IsNullOrWhiteSpace())
            {
                EndActivity = new TechProcessModel();
                EndActivity.Id = end;
            }
        }

        public override void ValidateSave()
        {
            // A line needs both nodes before saving; Delete clears EndActivity, so a deleted line
            // fails this check.
            if (this.BeginActivity == null || this.EndActivity == null)
                throw new ValidationException("制程路线图的连线未绑定到节点".L10N());
        }
    }
}
