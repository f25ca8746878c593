/*
 * Holds one scheme project row's settings and three child rule lists (sort, where, constraint),
 * and tracks whether the row needs saving. Scalar settings are kept in the base class's
 * GetProperty/SetProperty store, and OnValueChanged turns an unchanged row into UPDATED when one
 * of them changes. Each child list has a view that is built on first read, hides DELETE-marked
 * rows and is ordered by Seq. The Add, Remove, Up and Down methods edit Seq and the source list,
 * then clear the cached view so the next read rebuilds it. The Params properties turn the views
 * into display text, UpdateErrorData gathers row errors, and MarkSaved drops deleted rows after a
 * save.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Domain;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace CYVIVO.APS.SchemeProjects
{
    [Serializable]
    public class SchemeProjectDetailModel : CustomSerialize
    {
        /// <summary>
        /// Id is one of the names OnValueChanged ignores, so assigning it does not mark the row
        /// UPDATED.
        /// </summary>
        public double Id
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 方案项目行号
        /// </summary>
        public int Seq
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// 优化目标方案项目
        /// </summary>
        public double OptimizeTargetProjectId
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 分配方向
        /// 0为物料驱动,1负荷驱动
        /// </summary>
        public AssignDirection AssignDirection
        {
            get { return GetProperty<AssignDirection>(); }
            set { SetProperty<AssignDirection>(value); }
        }

        /// <summary>
        /// 是否反向分解资源
        /// </summary>
        public bool SwitchDirection
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        /// <summary>
        /// 用于界面分配方向驱动设置
        /// </summary>
        [UnSerialized]
        public int iAssignDirection { get { return (int)AssignDirection; } set { AssignDirection = (AssignDirection)value; } }

        /// <summary>
        /// 调整范围
        /// </summary>
        [UnSerialized]
        public string AdjustingFullCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 调整范围
        /// </summary>
        [UnSerialized]
        public string AdjustingCaption
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 选取资源
        /// </summary>
        [UnSerialized]
        public string ChooseFullCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 选取资源
        /// </summary>
        [UnSerialized]
        public string ChooseCaption
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [UnSerialized]
        public string GeneratingFullCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [UnSerialized]
        public string GeneratingCaption
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 选取资源结果
        /// </summary>
        [UnSerialized]
        public string ChooseResultFullCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 选取资源结果
        /// </summary>
        [UnSerialized]
        public string ChooseResultCaption
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 排产结果
        /// </summary>
        [UnSerialized]
        public string UpdatingFullCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 排产结果
        /// </summary>
        [UnSerialized]
        public string UpdatingCaption
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 正向分配时是否忽略副资源
        /// </summary>
        public bool IsResUtilizeRate
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        /// <summary>
        /// 补料优化时,效率优先还是辅料齐套率优先
        /// </summary>
        public bool IsEfficiencyFirst
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        /// <summary>
        /// 是否自动切换模具资源
        /// </summary>
        public bool IsAutoChangeMould
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }
        /// <summary>
        /// 是否忽略副资源，为减少代码，复用此属性，logic层判断是否反推
        /// </summary>
        public bool IsIgnoreSubRes
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        /// <summary>
        /// 1表示全联动;2表示前联动;3表示后联动;4表示单工序
        /// </summary>
        public int LinkStyle
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// 规则表达式
        /// </summary>
        [UnSerialized]
        public string RuleParams { get { return ToRuleParams(); } set { SetProperty<string>(value); } }

        /// <summary>
        /// where表达式
        /// </summary>
        [UnSerialized]
        public string WhereParams { get { return ToWhereParams(); } set { SetProperty<string>(value); } }

        /// <summary>
        /// 排序表达式
        /// </summary>
        [UnSerialized]
        public string SortParams { get { return ToSortParams(); } set { SetProperty<string>(value); } }

        /// <summary>
        /// 约束条件
        /// </summary>
        [UnSerialized]
        public string ConstraintParams { get { return ToConstraintParams(); } set { SetProperty<string>(value); } }

        /// <summary>
        /// Cached snapshot behind ViewProjectSortList; it stays null until first read and is reset
        /// to null by every method that changes the sort rules.
        /// </summary>
        private BindingList<ProjectSortRuleModel> _ViewProjectSortList;
        [UnSerialized]
        public BindingList<ProjectSortRuleModel> ViewProjectSortList
        {
            get
            {
                // Built once from ProjectSortList, leaving out rows marked DELETE and ordering by
                // Seq. The snapshot does not follow later changes to ProjectSortList or to Seq,
                // which is why each mutator nulls the field. Both lists hold the same objects, so
                // edits made to a row through the view reach the source list.
                if (_ViewProjectSortList == null)
                {
                    _ViewProjectSortList = new BindingList<ProjectSortRuleModel>();
                    ProjectSortList
                    .Where(p => p.PersistenceStatus != PersistenceStatus.DELETE)
                    .OrderBy(p => p.Seq)
                    .ForEach(p => _ViewProjectSortList.Add(p));
                }
                return _ViewProjectSortList;
            }
        }
        /// <summary>
        /// Cached snapshot behind ViewProjectWhereList; it follows the same rebuild-on-null rule as
        /// the sort view.
        /// </summary>
        private BindingList<ProjectWhereRuleModel> _ViewProjectWhereList;
        [UnSerialized]
        public BindingList<ProjectWhereRuleModel> ViewProjectWhereList
        {
            get
            {
                if (_ViewProjectWhereList == null)
                {
                    _ViewProjectWhereList = new BindingList<ProjectWhereRuleModel>();
                    ProjectWhereList
                    .Where(p => p.PersistenceStatus != PersistenceStatus.DELETE)
                    .OrderBy(p => p.Seq)
                    .ForEach(p => _ViewProjectWhereList.Add(p));
                }
                return _ViewProjectWhereList;
            }
        }
        /// <summary>
        /// 方案项目where列表
        /// </summary>
        [UnSerialized]
        public BindingList<ProjectWhereRuleModel> ProjectWhereList { get; } = new BindingList<ProjectWhereRuleModel>();

        /// <summary>
        /// Static, so every instance shares one map from property name to display label. It is
        /// filled once from ProductOrderFilter.GetExpressionDic() and used by ToSortParams and
        /// ToWhereParams to label rules.
        /// </summary>
        [UnSerialized]
        public static Dictionary<string, string> DicExpressionProperty { get; set; } = ProductOrderFilter.GetExpressionDic();

        /// <summary>
        /// 方案项目排序列表
        /// </summary>
        [UnSerialized]
        public BindingList<ProjectSortRuleModel> ProjectSortList { get; } = new BindingList<ProjectSortRuleModel>();

        /// <summary>
        /// Cached snapshot behind ViewConstraintExecuteList; the constraint mutators reset it to
        /// null so that the next read re-filters and re-sorts the rows.
        /// </summary>
        private BindingList<ConstraintExecuteModel> _ViewConstraintExecuteList;
        [UnSerialized]
        public BindingList<ConstraintExecuteModel> ViewConstraintExecuteList
        {
            get
            {
                if (_ViewConstraintExecuteList == null)
                {
                    _ViewConstraintExecuteList = new BindingList<ConstraintExecuteModel>();
                    ConstraintExecuteList
                    .Where(p => p.PersistenceStatus != PersistenceStatus.DELETE)
                    .OrderBy(p => p.Seq)
                    .ForEach(p => _ViewConstraintExecuteList.Add(p));
                }
                return _ViewConstraintExecuteList;
            }
        }
        /// <summary>
        /// 方案项目约束执行列表
        /// </summary>
        [UnSerialized]
        public BindingList<ConstraintExecuteModel> ConstraintExecuteList { get; } = new BindingList<ConstraintExecuteModel>();
        #region construct
        /// <summary>
        /// Default settings for a new row. Assignments made here pass through OnValueChanged, which
        /// only promotes NOCHANGED, so the row stays NEW.
        /// </summary>
        public SchemeProjectDetailModel()
        {
            IsResUtilizeRate = true;
            PersistenceStatus = PersistenceStatus.NEW;
            LinkStyle = 4;//单工序
            // Seeds the three error keys with empty text so they are present before
            // UpdateErrorData writes to them.
            propertyErrors.Add("WhereParams", string.Empty);
            propertyErrors.Add("SortParams", string.Empty);
            propertyErrors.Add("ConstraintParams", string.Empty);
        }

        /// <summary>
        /// Deserialization constructor; it only forwards to the base class, so none of the defaults
        /// set in the public constructor apply here.
        /// </summary>
        protected SchemeProjectDetailModel(SerializationInfo info, StreamingContext context) : base(info, context) { }
        /// <summary>
        /// 表达式解析
        /// </summary>
        /// <returns></returns>
        protected virtual string ToRuleParams()
        {
            // Labels are appended in a fixed order: the link style first, then the mould and
            // sub-resource flags, each ending in ";". For example, LinkStyle 2 with IsIgnoreSubRes
            // set gives the two labels joined back to back.
            var ruleParams = string.Empty;
            if (LinkStyle == 1)
                ruleParams += "全联动;".L10N();
            if (LinkStyle == 2)
                ruleParams += "前联动;".L10N();
            if (LinkStyle == 3)
                ruleParams += "后联动;".L10N();
            if (LinkStyle == 4)
                ruleParams += "单工序;".L10N();
            if (IsAutoChangeMould)
                ruleParams += "自动切换副资源;".L10N();
            if (IsIgnoreSubRes)
                ruleParams += "忽略副资源约束;".L10N();
            return ruleParams;
        }
        protected virtual string ToSortParams()
        {
            // Each visible sort rule becomes its property label plus an ascending or descending
            // word. A rule with an empty or unknown Property still takes its slot as an empty
            // string, so a known rule followed by an unknown one gives "label升序;".
            return string.Join(";", ViewProjectSortList.Select(p =>
            {
                if (!string.IsNullOrEmpty(p.Property) && DicExpressionProperty.ContainsKey(p.Property))
                    return DicExpressionProperty[p.Property] + (p.IsAsc ? "升序" : "降序");
                else
                    return string.Empty;
            }));
        }

        protected virtual string ToWhereParams()
        {
            // Each part is made by concatenating the logical-type label, the property label, the
            // operator label and the target value with no separators. Rules whose property is not
            // in DicExpressionProperty give empty parts between the ";" joins.
            return string.Join(";", ViewProjectWhereList.Select(p =>
            {
                if (!string.IsNullOrEmpty(p.Property) && DicExpressionProperty.ContainsKey(p.Property))
                    return p.LogicalType.EnumToLabel() + DicExpressionProperty[p.Property] + p.OperatorType.EnumToLabel() + p.TargetValue;
                else
                    return string.Empty;
            }));
        }

        protected virtual string ToConstraintParams()
        {
            // The prefix is always present, so an empty constraint list still yields the prefix
            // text. Captions are joined with "+" in Seq order.
            return "执行以下约束:" + string.Join("+", ViewConstraintExecuteList.Select(p => p.ExecuteCaption));
        }
        protected override void OnValueChanged(string propertyName, object newValue, object oldValue)
        {
            base.OnValueChanged(propertyName, newValue, oldValue);
            // Only a row in NOCHANGED moves to UPDATED; rows in NEW or DELETE keep their status.
            // Changes to the status itself, to Id and to the computed text names listed here do
            // not count as edits.
            if (propertyName != "PersistenceStatus" && propertyName != "RuleParams" 
                && propertyName != "SortParams" && propertyName != "ConstraintParams"
                && propertyName != "Id" && PersistenceStatus == PersistenceStatus.NOCHANGED)
            {
                PersistenceStatus = PersistenceStatus.UPDATED;
            }
        }


        public override void UpdateErrorData(string propertyName = null)
        {
            // A null or empty propertyName refreshes all three error entries; a specific name
            // refreshes only that entry.
            if (string.IsNullOrEmpty(propertyName) || propertyName == "SortParams")
            {
                // The entry is set when any visible row reports column errors. Its text joins only
                // those rows' non-empty RowErrorMsg values with ";", and it is cleared to empty
                // otherwise.
                if (ViewProjectSortList.Any(p => p.GetColumnErrorCount() > 0))
                    propertyErrors["SortParams"] = string.Join(";", ViewProjectSortList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => p.RowErrorMsg));
                else
                    propertyErrors["SortParams"] = string.Empty;
            }
            if (string.IsNullOrEmpty(propertyName) || propertyName == "WhereParams")
            {
                if (ViewProjectWhereList.Any(p => p.GetColumnErrorCount() > 0))
                    propertyErrors["WhereParams"] = string.Join(";", ViewProjectWhereList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => p.RowErrorMsg));
                else
                    propertyErrors["WhereParams"] = string.Empty;
            }
            if (string.IsNullOrEmpty(propertyName) || propertyName == "ConstraintParams")
            {
                if (ViewConstraintExecuteList.Any(p => p.GetColumnErrorCount() > 0))
                    propertyErrors["ConstraintParams"] = string.Join(";", ViewConstraintExecuteList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => p.RowErrorMsg));
                else
                    propertyErrors["ConstraintParams"] = string.Empty;
            }
        }

        public void AddSortRuleModel(ProjectSortRuleModel srModel)
        {
            // Seq is the visible row count plus one, so rows marked DELETE are not counted. For
            // example, with 2 visible rows and 1 deleted row, the new rule gets Seq 3.
            srModel.Seq = ViewProjectSortList.Count + 1;
            srModel.UpdateErrorData();
            ProjectSortList.Add(srModel);
            // The view is a snapshot, so it must be cleared here or the new rule would not appear
            // in it until some other reset.
            _ViewProjectSortList = null;
        }
        public void RemoveSortRuleModel(ProjectSortRuleModel psRule)
        {
            // A NEW rule was never saved, so it is removed outright. A saved rule is only marked
            // DELETE, which keeps it in ProjectSortList for the save step while hiding it from the
            // view.
            if (psRule.PersistenceStatus == PersistenceStatus.NEW)
                ProjectSortList.Remove(psRule);
            else
                psRule.PersistenceStatus = PersistenceStatus.DELETE;

            // The view is rebuilt without the removed row and then renumbered from 1. For example,
            // removing Seq 2 from rows 1, 2, 3 leaves 1, 3, which become 1, 2.
            _ViewProjectSortList = null;
            var i = 1;
            ViewProjectSortList.ForEach(p => p.Seq = i++);
        }
        public void UpSortRuleModel(ProjectSortRuleModel srModel)
        {
            // Swaps Seq with the visible row just above. For example, moving Seq 3 up sets the row
            // at 2 to 3 and this row to 2. Clearing the view makes the next read re-sort by the
            // new Seq values.
            if (srModel.Seq > 1)
            {
                var temp = ViewProjectSortList.FirstOrDefault(p => p.Seq == srModel.Seq - 1);
                temp.Seq = srModel.Seq;
                srModel.Seq -= 1;
                _ViewProjectSortList = null;
            }
        }
        public void DownSortRuleModel(ProjectSortRuleModel srModel)
        {
            // The upper bound is the visible row count, so the last visible row cannot move down.
            // A move swaps Seq with the row just below.
            if (srModel.Seq < ViewProjectSortList.Count)
            {
                var temp = ViewProjectSortList.FirstOrDefault(p => p.Seq == srModel.Seq + 1);
                temp.Seq = srModel.Seq;
                srModel.Seq += 1;
                _ViewProjectSortList = null;
            }
        }


        public void AddWhereRuleModel(ProjectWhereRuleModel pwRule)
        {
            // Same numbering rule as AddSortRuleModel: the new rule goes after the last visible
            // row, and deleted rows are not counted.
            pwRule.Seq = ViewProjectWhereList.Count + 1;
            pwRule.UpdateErrorData();
            ProjectWhereList.Add(pwRule);
            _ViewProjectWhereList = null;
        }
        public void RemoveWhereRuleModel(ProjectWhereRuleModel pwRule)
        {
            // A NEW rule is dropped from the list; a saved one is marked DELETE. The rows still
            // visible are then renumbered 1..n in their current order.
            if (pwRule.PersistenceStatus == PersistenceStatus.NEW)
                ProjectWhereList.Remove(pwRule);
            else
                pwRule.PersistenceStatus = PersistenceStatus.DELETE;

            _ViewProjectWhereList = null;
            var i = 1;
            ViewProjectWhereList.ForEach(p => p.Seq = i++);
        }
        public void UpWhereRuleModel(ProjectWhereRuleModel pwModel)
        {
            // Exchanges Seq values with the visible where rule just above, then clears the view so
            // its order follows the new numbers.
            if (pwModel.Seq > 1)
            {
                var temp = ViewProjectWhereList.FirstOrDefault(p => p.Seq == pwModel.Seq - 1);
                temp.Seq = pwModel.Seq;
                pwModel.Seq -= 1;
                _ViewProjectWhereList = null;
            }
        }
        public void DownWhereRuleModel(ProjectWhereRuleModel pwModel)
        {
            // Exchanges Seq values with the visible where rule just below, provided this rule is
            // not already the last visible row.
            if (pwModel.Seq < ViewProjectWhereList.Count)
            {
                var temp = ViewProjectWhereList.FirstOrDefault(p => p.Seq == pwModel.Seq + 1);
                temp.Seq = pwModel.Seq;
                pwModel.Seq += 1;
                _ViewProjectWhereList = null;
            }
        }

        public void AddConstraintExecuteModel(ConstraintExecuteModel conExecute)
        {
            // Numbers the new constraint after the visible rows and refreshes its own errors
            // before adding it to the source list.
            conExecute.Seq = ViewConstraintExecuteList.Count + 1;
            conExecute.UpdateErrorData();
            ConstraintExecuteList.Add(conExecute);
            _ViewConstraintExecuteList = null;
        }
        public void RemoveConstraintExecuteModel(ConstraintExecuteModel conExecute)
        {
            // An unsaved constraint is removed; a saved one is marked DELETE for the save step.
            // The remaining visible constraints are then renumbered from 1.
            if (conExecute.PersistenceStatus == PersistenceStatus.NEW)
                ConstraintExecuteList.Remove(conExecute);
            else
                conExecute.PersistenceStatus = PersistenceStatus.DELETE;

            _ViewConstraintExecuteList = null;
            var i = 1;
            ViewConstraintExecuteList.ForEach(p => p.Seq = i++);
        }
        public void UpConstraintExecuteModel(ConstraintExecuteModel conExecute)
        {
            // Swaps Seq with the preceding visible constraint so that the rebuilt view shows this
            // constraint one place higher.
            if (conExecute.Seq > 1)
            {
                var temp = ViewConstraintExecuteList.FirstOrDefault(p => p.Seq == conExecute.Seq - 1);
                temp.Seq = conExecute.Seq;
                conExecute.Seq -= 1;
                _ViewConstraintExecuteList = null;
            }
        }
        public void DownConstraintExecuteModel(ConstraintExecuteModel conExecute)
        {
            // Swaps Seq with the following visible constraint; the last visible constraint stays
            // where it is.
            if (conExecute.Seq < ViewConstraintExecuteList.Count)
            {
                var temp = ViewConstraintExecuteList.FirstOrDefault(p => p.Seq == conExecute.Seq + 1);
                temp.Seq = conExecute.Seq;
                conExecute.Seq += 1;
                _ViewConstraintExecuteList = null;
            }
        }

        public void MarkSaved()
        {
            // The index only advances when a row is kept, because Remove shifts the later rows
            // down by one. Advancing after a removal would skip the row that moved into the freed
            // slot.
            int i = 0;
            while (i < ProjectSortList.Count)
            {
                var model = ProjectSortList[i];
                if (model.PersistenceStatus == PersistenceStatus.DELETE)
                    ProjectSortList.Remove(model);
                else
                {
                    // Rows that are kept get their own MarkSaved call; the row's status is set
                    // separately below.
                    model.MarkSaved();
                    i++;
                }
            }

            // Same purge-and-mark pass over the where rules, with its own index.
            int j = 0;
            while (j < ProjectWhereList.Count)
            {
                var model = ProjectWhereList[j];
                if (model.PersistenceStatus == PersistenceStatus.DELETE)
                    ProjectWhereList.Remove(model);
                else
                {
                    model.MarkSaved();
                    j++;
                }
            }

            // Same pass over the constraint rows. After all three passes, no child list holds a
            // row marked DELETE.
            int k = 0;
            while (k < ConstraintExecuteList.Count)
            {
                var model = ConstraintExecuteList[k];
                if (model.PersistenceStatus == PersistenceStatus.DELETE)
                    ConstraintExecuteList.Remove(model);
                else
                {
                    model.MarkSaved();
                    k++;
                }
            }
            // Set last, once the children are settled, so the row itself reads as NOCHANGED and
            // later edits can mark it UPDATED again.
            PersistenceStatus = PersistenceStatus.NOCHANGED;
        }

        public SchemeProjectDetailModel DeepCopy()
        {
            // Built through the public constructor, so the copy starts as NEW with the default
            // error keys, even though Id is copied across.
            var newDetailModel = new SchemeProjectDetailModel();
            newDetailModel.Id = Id;
            newDetailModel.Seq = Seq;
            newDetailModel.AssignDirection = AssignDirection;
            newDetailModel.AdjustingFullCode = AdjustingFullCode;
            newDetailModel.AdjustingCaption = AdjustingCaption;
            newDetailModel.ChooseFullCode = ChooseFullCode;
            newDetailModel.ChooseCaption = ChooseCaption;
            newDetailModel.GeneratingFullCode = GeneratingFullCode;
            newDetailModel.GeneratingCaption = GeneratingCaption;
            newDetailModel.ChooseResultFullCode = ChooseResultFullCode;
            newDetailModel.ChooseResultCaption = ChooseResultCaption;
            newDetailModel.UpdatingFullCode = UpdatingFullCode;
            newDetailModel.UpdatingCaption = UpdatingCaption;
            newDetailModel.OptimizeTargetProjectId = OptimizeTargetProjectId;
            newDetailModel.SwitchDirection = SwitchDirection;
            newDetailModel.IsResUtilizeRate = IsResUtilizeRate;
            newDetailModel.IsEfficiencyFirst = IsEfficiencyFirst;
            newDetailModel.IsAutoChangeMould = IsAutoChangeMould;
            newDetailModel.IsIgnoreSubRes = IsIgnoreSubRes;
            newDetailModel.LinkStyle = LinkStyle;
            // Children are copied from the views, so DELETE-marked rows are left out and the
            // copies are added in Seq order. Each child is copied by its own DeepCopy, so the copy
            // shares no child objects with the source.
            ViewProjectSortList.ForEach(p => newDetailModel.ProjectSortList.Add(p.DeepCopy()));
            ViewProjectWhereList.ForEach(p => newDetailModel.ProjectWhereList.Add(p.DeepCopy()));
            ViewConstraintExecuteList.ForEach(p => newDetailModel.ConstraintExecuteList.Add(p.DeepCopy()));

            return newDetailModel;
        }

        #endregion
    }
}
