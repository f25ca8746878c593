/*
 * Holds one item of an assignment scheme: three rule lists (select, sequence and assign) plus
 * execution options. It exposes a filtered, ordered view of each list for binding, and renders
 * each rule set as a semicolon-terminated summary string. The raw lists keep every loaded or added
 * rule, including rules flagged Deleted. Each view is a lazily built cache that drops Deleted
 * rules and sorts by ExecuteOrder. The add, remove and move methods change the raw list or the
 * rules' ExecuteOrder and clear the matching cache, so the next read rebuilds it. UpdateErrorData
 * gathers row errors from the views into per-set error entries, and MarkSaved purges Deleted rules
 * and resets persistence status after a save.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.SchemeProjects;
using CYVIVO.Domain;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    [Serializable]
    public class AssignProjectItemModel : BaseProjectModel
    {
        /// <summary>
        /// Seeds an empty error entry for each of the four rule summaries, so each starts with no
        /// error. It also creates a default ExecutionOptionModel, which ToExecutionOptionRules and
        /// UpdateErrorData both read.
        /// </summary>
        public AssignProjectItemModel()
        {
            propertyErrors = new Dictionary<string, string>();
            ExecutionOptionModel = new ExecutionOptionModel();

            propertyErrors.Add("SelectRules", string.Empty);
            propertyErrors.Add("SequenceRules", string.Empty);
            propertyErrors.Add(nameof(AssignRules), string.Empty);
            propertyErrors.Add(nameof(ExecutionOptionRules), string.Empty);
        }

        /// <summary>
        /// 方案项执行序号
        /// </summary>
        public int ExecuteOrder
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// 方案项执行选项
        /// </summary>
        public ExecutionOptionModel ExecutionOptionModel
        {
            get { return GetProperty<ExecutionOptionModel>(); }
            set { SetProperty<ExecutionOptionModel>(value); }
        }

        /// <summary>
        /// 方案项方向
        /// </summary>
        public AssignDirection AssignDirection
        {
            get { return (AssignDirection)GetProperty<AssignDirection>(); }
            set { SetProperty<AssignDirection>(value); }
        }

        /// <summary>
        /// Integer form of AssignDirection for binding. The setter casts any integer to the enum
        /// with no range check, so an undefined number is stored as it is.
        /// </summary>
        public int iAssignDirection
        {
            get { return (int)AssignDirection; }
            set { AssignDirection = (AssignDirection)value; }
        }

        /// <summary>
        /// Raw store of select rules. Rules flagged Deleted stay here until MarkSaved removes them,
        /// and ViewSelectRuleList is built from this list.
        /// </summary>
        public BindingList<SelectRuleModel> SelectRuleList { get; set; } = new BindingList<SelectRuleModel>();


        public BindingList<SequenceRuleModel> SequenceRuleList { get; set; } = new BindingList<SequenceRuleModel>();


        public BindingList<AssignRuleModel> AssignRuleList { get; set; } = new BindingList<AssignRuleModel>();

        /// <summary>
        /// Numeric values of every SelectProperty member. ToSelectRules prints only rules whose
        /// Property is positive and appears in this list.
        /// </summary>
        public static List<int> SelectPropertyIndex { get; set; } = Enum.GetValues(typeof(SelectProperty)).Cast<int>().ToList();

        /// <summary>
        /// Numeric values of every SequenceProperty member, used the same way by ToSequenceRules to
        /// filter which rules are printed.
        /// </summary>
        public static List<int> SequencePropertyIndex { get; set; } = Enum.GetValues(typeof(SequenceProperty)).Cast<int>().ToList();

        /// <summary>
        /// 组合后的选择规则
        /// </summary>
        public string SelectRules
        {
            // The getter always rebuilds the text from the visible rules, so a value passed to the
            // setter is stored through SetProperty but never returned here. The same holds for the
            // three summary properties below.
            get { return ToSelectRules(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 组合后的排序规则
        /// </summary>
        public string SequenceRules
        {
            get { return ToSequenceRules(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 组合后的计算规则
        /// </summary>
        public string AssignRules
        {
            get { return ToAssignRules(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 组合后的执行选项规则
        /// </summary>
        public string ExecutionOptionRules
        {
            get { return ToExecutionOptionRules(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// Walks the visible select rules in ExecuteOrder and appends, for each one, its order,
        /// logical-type label, property label, operator label and target value, followed by ';'.
        /// Any exception during formatting yields an empty string instead of a partial summary.
        /// </summary>
        protected virtual string ToSelectRules() // 防呆
        {
            try
            {
                StringBuilder sbResult = new StringBuilder();

                if (ViewSelectRuleList != null && ViewSelectRuleList.Any())
                {
                    ViewSelectRuleList.OrderBy(p => p.ExecuteOrder).ToList().ForEach(e =>
                      {
                          // A rule whose Property is 0, negative or not a defined SelectProperty
                          // value is skipped silently and appears nowhere in the summary.
                          if (e.Property > 0 && SelectPropertyIndex.Contains(e.Property))
                          {
                              string strResult = "{0}{1}{2}{3}{4};".L10nFormat(e.ExecuteOrder, e.LogicalType.ToLabel(), ((SelectProperty)e.Property).EnumToLabel(), e.OperatorType.ToLabel(), e.TargetValue);
                              sbResult.Append(strResult);
                          }
                      });
                }
                return sbResult.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Summary of the visible ordering rules in execute order; an order type of 1 reads as
        /// ascending, any other value as descending.
        /// </summary>
        protected virtual string ToSequenceRules() // 防呆
        {
            try
            {
                StringBuilder sbResult = new StringBuilder();

                if (ViewSequenceRuleList != null && ViewSequenceRuleList.Any())
                {
                    ViewSequenceRuleList.OrderBy(p => p.ExecuteOrder).ToList().ForEach(e =>
                    {
                        // Uses the same filter as the select summary: a Property of 0 or one
                        // outside SequenceProperty leaves the rule out.
                        if (e.Property > 0 && SequencePropertyIndex.Contains(e.Property))
                        {
                            string strResult = "{0}{1}{2};".L10nFormat(e.ExecuteOrder, ((SequenceProperty)e.Property).EnumToLabel(), e.OrderType == 1 ? "升序" : "降序");
                            sbResult.Append(strResult);
                        }
                    });
                }
                return sbResult.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Every visible assign rule appears, with no property check, as its order followed by its
        /// method label.
        /// </summary>
        protected virtual string ToAssignRules() // 防呆
        {
            try
            {
                StringBuilder sbResult = new StringBuilder();

                if (ViewAssignRuleList != null && ViewAssignRuleList.Any())
                {
                    // Unlike the select and sequence summaries, there is no filter on the rule's
                    // content here; only Deleted rules are excluded, because the view already
                    // drops them.
                    ViewAssignRuleList.OrderBy(p => p.ExecuteOrder).ToList().ForEach(e =>
                    {
                        string strResult = "{0}{1};".L10nFormat(e.ExecuteOrder, e.AssignMethod.ToLabel());
                        sbResult.Append(strResult);
                    });
                }
                return sbResult.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string when ExecutionOptionModel is null or formatting throws.
        /// Placeholder {5} sits second in the template, so the mould-constraint flag prints right
        /// after the continuous-assign flag even though it is passed last.
        /// </summary>
        protected virtual string ToExecutionOptionRules() //防呆
        {
            try
            {
                if (ExecutionOptionModel != null)
                {
                    return "连续分派:{0};考虑模具约束:{5};[<最早开工时间时]{1};[>最晚完工时间时]{2};[>分派结束时间时]{3};[<分派开始时间时]{4};".L10nFormat(
                        ExecutionOptionModel.IsContinueAssign ? "是" : "否", ExecutionOptionModel.EarliestMode.ToLabel(), ExecutionOptionModel.LatestMode.ToLabel(),
                        ExecutionOptionModel.AssignEndMode.ToLabel(), ExecutionOptionModel.AssignStartMode.ToLabel(), ExecutionOptionModel.IsMouldConstraint ? "是" : "否"
                        );
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Any change other than to PersistenceStatus or Id moves an Unchanged item to Modified,
        /// while New and Deleted items keep their status. Excluding PersistenceStatus keeps the
        /// status assignment below from reacting to itself.
        /// </summary>
        protected override void OnValueChanged(string propertyName, object newValue, object oldValue)
        {
            base.OnValueChanged(propertyName, newValue, oldValue);
            if (propertyName != "PersistenceStatus" && propertyName != "Id")
                if (PersistenceStatus == PersistenceStatus.Unchanged)
                    PersistenceStatus = PersistenceStatus.Modified;
        }

        /// <summary>
        /// A null or empty name rechecks all four summaries; a specific name rechecks only that
        /// one. Reading a view property here builds its cache if it was cleared.
        /// </summary>
        public override void UpdateErrorData(string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName) || propertyName == "SelectRules")
            {
                // If any visible rule reports a column error, the entry becomes the non-empty
                // RowErrorMsg values joined with ';'. A rule with column errors but an empty
                // RowErrorMsg adds nothing to the text.
                if (ViewSelectRuleList.Any(p => p.GetColumnErrorCount() > 0))
                {
                    propertyErrors["SelectRules"] = string.Join(";", ViewSelectRuleList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => "" + p.RowErrorMsg));
                }
                else
                {
                    propertyErrors["SelectRules"] = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(propertyName) || propertyName == "SequenceRules")
            {
                if (ViewSequenceRuleList.Any(p => p.GetColumnErrorCount() > 0))
                {
                    propertyErrors["SequenceRules"] = string.Join(";", ViewSequenceRuleList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => "" + p.RowErrorMsg));
                }
                else
                {
                    propertyErrors["SequenceRules"] = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(propertyName) || propertyName == "AssignRules")
            {
                if (ViewAssignRuleList.Any(p => p.GetColumnErrorCount() > 0))
                {
                    propertyErrors["AssignRules"] = string.Join(";", ViewAssignRuleList.Where(p => !string.IsNullOrEmpty(p.RowErrorMsg)).Select(p => "" + p.RowErrorMsg));
                }
                else
                {
                    propertyErrors["AssignRules"] = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(propertyName) || propertyName == "ExecutionOptionRules")
            {
                // Flags an error when a start-side mode (AssignStartMode or EarliestMode) and an
                // end-side mode (AssignEndMode or LatestMode) are both SwitchDirection. For
                // example, EarliestMode plus AssignEndMode fails, but EarliestMode plus
                // AssignStartMode passes. ExecutionOptionModel must be non-null here.
                if ((ExecutionOptionModel.AssignStartMode == AssignMode.SwitchDirection || ExecutionOptionModel.EarliestMode == AssignMode.SwitchDirection)
                    && (ExecutionOptionModel.AssignEndMode == AssignMode.SwitchDirection || ExecutionOptionModel.LatestMode == AssignMode.SwitchDirection))
                {
                    propertyErrors["ExecutionOptionRules"] = "开始时间与结束时间不能同时选择切换方向".L10N();
                }
                else
                {
                    propertyErrors["ExecutionOptionRules"] = string.Empty;
                }
            }
        }
        #region Rule

        //SelectRuleList,SequenceRuleList,AssignRuleList是DataStore加载数据用的，ViewSelectRuleList,ViewSequenceRuleList,
        //ViewAssignRuleList是用来付页面的数据源的。
        public BindingList<SelectRuleModel> ViewSelectRuleList
        {
            // On the first read after the cache is cleared, copies the non-Deleted rules from
            // SelectRuleList into a new list sorted by ExecuteOrder. Adding to or removing from
            // this view directly does not change SelectRuleList.
            get
            {
                if (_ViewSelectRuleList == null)
                {
                    _ViewSelectRuleList = new BindingList<SelectRuleModel>();
                    SelectRuleList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).OrderBy(p => p.ExecuteOrder).ForEach(p => _ViewSelectRuleList.Add(p));
                }
                return _ViewSelectRuleList;
            }
        }
        /// <summary>
        /// Cache behind ViewSelectRuleList; null means rebuild on the next read.
        /// </summary>
        private BindingList<SelectRuleModel> _ViewSelectRuleList;


        public BindingList<SequenceRuleModel> ViewSequenceRuleList
        {
            get
            {
                if (_ViewSequenceRuleList == null)
                {
                    _ViewSequenceRuleList = new BindingList<SequenceRuleModel>();
                    SequenceRuleList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).OrderBy(p => p.ExecuteOrder).ForEach(p => _ViewSequenceRuleList.Add(p));
                }
                return _ViewSequenceRuleList;
            }
        }
        /// <summary>
        /// Cache behind ViewSequenceRuleList; null means rebuild on the next read.
        /// </summary>
        private BindingList<SequenceRuleModel> _ViewSequenceRuleList;


        public BindingList<AssignRuleModel> ViewAssignRuleList
        {
            get
            {
                if (_ViewAssignRuleList == null)
                {
                    _ViewAssignRuleList = new BindingList<AssignRuleModel>();
                    AssignRuleList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).OrderBy(p => p.ExecuteOrder).ForEach(p => _ViewAssignRuleList.Add(p));
                }
                return _ViewAssignRuleList;
            }
        }
        /// <summary>
        /// Cache behind ViewAssignRuleList; null means rebuild on the next read.
        /// </summary>
        private BindingList<AssignRuleModel> _ViewAssignRuleList;

        /// <summary>
        /// 新增选择规则
        /// </summary>
        /// <param name="selRule"></param>
        public void AddSelectRuleModel(SelectRuleModel selRule)
        {
            // Puts the new rule last: with three visible rules it gets order 4. The count excludes
            // Deleted rules, and clearing the cache afterwards makes the next view read include
            // the new rule.
            selRule.ExecuteOrder = ViewSelectRuleList.Count + 1;
            selRule.UpdateErrorData();
            SelectRuleList.Add(selRule);
            _ViewSelectRuleList = null;
        }


        /// <summary>
        /// 移除选择规则
        /// </summary>
        /// <param name="selRule"></param>
        public void RemoveSelectRuleModel(SelectRuleModel selRule)
        {
            // A rule that was never saved (New) is dropped outright. A stored rule is only flagged
            // Deleted, so it stays in SelectRuleList until MarkSaved removes it.
            if (selRule.PersistenceStatus == PersistenceStatus.New)
                SelectRuleList.Remove(selRule);
            else
                selRule.PersistenceStatus = PersistenceStatus.Deleted;
            // Rebuilding the view and renumbering closes the gap: removing order 2 from orders 1,
            // 2, 3 leaves orders 1 and 2.
            _ViewSelectRuleList = null;
            int i = 1;
            ViewSelectRuleList.ForEach(p => p.ExecuteOrder = i++);

        }


        /// <summary>
        /// 上移选择规则
        /// </summary>
        /// <param name="selRule"></param>
        public void UpSelectRuleModel(SelectRuleModel selRule)
        {
            // Swaps ExecuteOrder with the rule one place above, so moving order 3 up gives it 2
            // and gives the former order-2 rule 3. The lookup relies on visible orders running
            // contiguously from 1, which Add and Remove maintain.
            if (selRule.ExecuteOrder > 1)
            {
                SelectRuleModel selRuleTarget;
                selRuleTarget = ViewSelectRuleList.FirstOrDefault(p => p.ExecuteOrder == selRule.ExecuteOrder - 1);
                selRuleTarget.ExecuteOrder = selRule.ExecuteOrder;

                selRule.ExecuteOrder -= 1;
                _ViewSelectRuleList = null;
            }
        }


        /// <summary>
        /// 下移选择规则
        /// </summary>
        /// <param name="selModel"></param>
        public void DownSelectRuleModel(SelectRuleModel selModel)
        {
            // At the last position, where the order equals the visible count, nothing changes.
            // Otherwise the rule swaps orders with the one directly below.
            if (selModel.ExecuteOrder < ViewSelectRuleList.Count)
            {
                SelectRuleModel selRuleTarget;
                selRuleTarget = ViewSelectRuleList.FirstOrDefault(p => p.ExecuteOrder == selModel.ExecuteOrder + 1);
                selRuleTarget.ExecuteOrder = selModel.ExecuteOrder;

                selModel.ExecuteOrder += 1;
                _ViewSelectRuleList = null;
            }
        }


        /// <summary>
        /// 添加顺序规则
        /// </summary>
        /// <param name="srModel"></param>
        public void AddSequenceRuleModel(SequenceRuleModel srModel)
        {
            // Same as adding a select rule: the new sequence rule takes the next order after the
            // visible ones.
            srModel.ExecuteOrder = ViewSequenceRuleList.Count + 1;
            srModel.UpdateErrorData();
            SequenceRuleList.Add(srModel);
            _ViewSequenceRuleList = null;
        }


        /// <summary>
        /// 移除顺序规则
        /// </summary>
        /// <param name="srRule"></param>
        public void RemoveSequenceRuleModel(SequenceRuleModel srRule)
        {
            // New rules are dropped from the list and stored rules are flagged Deleted; the
            // remaining visible rules are then renumbered from 1.
            if (srRule.PersistenceStatus == PersistenceStatus.New)
                SequenceRuleList.Remove(srRule);
            else
                srRule.PersistenceStatus = PersistenceStatus.Deleted;
            _ViewSequenceRuleList = null;
            int i = 1;
            ViewSequenceRuleList.ForEach(p => p.ExecuteOrder = i++);
        }


        /// <summary>
        /// 上移顺序规则
        /// </summary>
        /// <param name="srModel"></param>
        public void UpSequenceRuleModel(SequenceRuleModel srModel)
        {
            // Swaps ExecuteOrder with the sequence rule directly above; order 1 stays where it is.
            if (srModel.ExecuteOrder > 1)
            {
                SequenceRuleModel srRuleTarget;
                srRuleTarget = ViewSequenceRuleList.FirstOrDefault(p => p.ExecuteOrder == srModel.ExecuteOrder - 1);
                srRuleTarget.ExecuteOrder = srModel.ExecuteOrder;

                srModel.ExecuteOrder -= 1;
                _ViewSequenceRuleList = null;
            }
        }


        /// <summary>
        /// 下移顺序规则
        /// </summary>
        /// <param name="srModel"></param>
        public void DownSequenceRuleModel(SequenceRuleModel srModel)
        {
            // Swaps ExecuteOrder with the sequence rule directly below unless this rule is already
            // last.
            if (srModel.ExecuteOrder < ViewSequenceRuleList.Count)
            {
                SequenceRuleModel srRuleTarget;
                srRuleTarget = ViewSequenceRuleList.FirstOrDefault(p => p.ExecuteOrder == srModel.ExecuteOrder + 1);
                srRuleTarget.ExecuteOrder = srModel.ExecuteOrder;

                srModel.ExecuteOrder += 1;
                _ViewSequenceRuleList = null;
            }
        }

        /// <summary>
        /// 新增计算规则
        /// </summary>
        /// <param name="arModel"></param>
        public void AddAssignRuleModel(AssignRuleModel arModel)
        {
            // Same as the other adds: the rule gets order visible count + 1 and the view cache is
            // cleared.
            arModel.ExecuteOrder = ViewAssignRuleList.Count + 1;
            arModel.UpdateErrorData();
            AssignRuleList.Add(arModel);
            _ViewAssignRuleList = null;
        }


        /// <summary>
        /// 移除计算规则
        /// </summary>
        /// <param name="arRule"></param>
        public void RemoveAssignRuleModel(AssignRuleModel arRule)
        {
            // New rules are removed and stored rules are flagged Deleted; the remaining visible
            // rules are then renumbered from 1.
            if (arRule.PersistenceStatus == PersistenceStatus.New)
                AssignRuleList.Remove(arRule);
            else
                arRule.PersistenceStatus = PersistenceStatus.Deleted;
            _ViewAssignRuleList = null;
            int i = 1;
            ViewAssignRuleList.ForEach(p => p.ExecuteOrder = i++);
        }


        /// <summary>
        /// 上移计算规则
        /// </summary>
        /// <param name="arModel"></param>
        public void UpAssignRuleModel(AssignRuleModel arModel)
        {
            // Swaps ExecuteOrder with the assign rule directly above; order 1 stays where it is.
            if (arModel.ExecuteOrder > 1)
            {
                AssignRuleModel arRuleTarget;
                arRuleTarget = ViewAssignRuleList.FirstOrDefault(p => p.ExecuteOrder == arModel.ExecuteOrder - 1);
                arRuleTarget.ExecuteOrder = arModel.ExecuteOrder;

                arModel.ExecuteOrder -= 1;
                _ViewAssignRuleList = null;
            }
        }


        /// <summary>
        /// 下移计算规则
        /// </summary>
        /// <param name="arModel"></param>
        public void DownAssignRuleModel(AssignRuleModel arModel)
        {
            // Swaps ExecuteOrder with the assign rule directly below unless this rule is already
            // last.
            if (arModel.ExecuteOrder < ViewAssignRuleList.Count)
            {
                AssignRuleModel arRuleTarget;
                arRuleTarget = ViewAssignRuleList.FirstOrDefault(p => p.ExecuteOrder == arModel.ExecuteOrder + 1);
                arRuleTarget.ExecuteOrder = arModel.ExecuteOrder;

                arModel.ExecuteOrder += 1;
                _ViewAssignRuleList = null;
            }
        }

        #endregion

        #region 更改数据保存

        /// <summary>
        /// Run after a save. For each raw list, removes Deleted rules and calls MarkSaved on the
        /// rest, then marks this item Unchanged.
        /// </summary>
        public void MarkSaved()
        {
            // The index advances only when nothing is removed, because a removal shifts the next
            // rule into slot i.
            for (int i = 0; i < SelectRuleList.Count;)
            {
                SelectRuleModel selectRuleModel = SelectRuleList[i];
                if (selectRuleModel.PersistenceStatus == PersistenceStatus.Deleted)
                    SelectRuleList.Remove(selectRuleModel);
                else
                {
                    selectRuleModel.MarkSaved();
                    i++;
                }
            }
            for (int i = 0; i < SequenceRuleList.Count;)
            {
                SequenceRuleModel sequenceRuleModel = SequenceRuleList[i];
                if (sequenceRuleModel.PersistenceStatus == PersistenceStatus.Deleted)
                    SequenceRuleList.Remove(sequenceRuleModel);
                else
                {
                    sequenceRuleModel.MarkSaved();
                    i++;
                }
            }
            for (int i = 0; i < AssignRuleList.Count;)
            {
                AssignRuleModel assignRuleModel = AssignRuleList[i];
                if (assignRuleModel.PersistenceStatus == PersistenceStatus.Deleted)
                    AssignRuleList.Remove(assignRuleModel);
                else
                {
                    assignRuleModel.MarkSaved();
                    i++;
                }
            }
            // OnValueChanged ignores PersistenceStatus, so this assignment does not flip the item
            // back to Modified.
            PersistenceStatus = PersistenceStatus.Unchanged;
        }

        #endregion
    }
}
