/*
 * Reads and writes assignment projects together with their items and the three rule kinds attached
 * to each item (select, sequence and assign rules), either as entities or as flattened view
 * models. The view-model readers query parents, then items by parent id, then each rule kind by
 * item id, and group the results in memory. TransformToSave goes the other way: it builds new
 * entities from models with new ids and renumbered execute orders, marks stored projects with
 * matching codes as Deleted, and saves the deletions before the inserts inside one transaction.
 * The rule-list getters filter by item id and sort by ExecuteOrder.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Every read uses Query&lt;T&gt;() from the DomainController base, and every method is virtual
    /// so a subclass can replace any single step.
    /// </summary>
    public class AssignProjectController : DomainController
    {
        /// <summary>
        /// 保存规则
        /// </summary>
        /// <param name="assProjects"></param>
        public virtual void Save(EntityList<AssignProject> assProjects)
        {
            // No status is set here, so each entity is saved with whatever PersistenceStatus it
            // already carries.
            RepositoryFactory.Save(assProjects);
        }

        /// <summary>
        /// 获取所有项目，从底层获取，会带出其所有子表数据
        /// </summary>
        /// <param name="projectType">分配项目类型</param>
        /// <returns></returns>
        public virtual EntityList<AssignProject> GetAssignProject(AssignProjectType projectType)
        {
            // Only projects of the requested type are returned, and the query is built lazily
            // until ToList runs at the end.
            IEntityQueryer<AssignProject> queryer = Query<AssignProject>().Where(p => p.AssignProjectType == projectType);
            // The eager-load options reach two levels: the project's item list, and through each
            // item its select, sequence and assign rule lists. The returned projects therefore
            // come back with the whole tree filled.
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(AssignProject.AssignProjectItemListProperty);
            eagerLoadOptions.LoadWith(AssignProjectItem.SelectRuleListProperty);
            eagerLoadOptions.LoadWith(AssignProjectItem.SequenceRuleListProperty);
            eagerLoadOptions.LoadWith(AssignProjectItem.AssignRuleListProperty);
            // Most recently updated projects come first.
            return queryer.OrderByDescending(p => p.UpdateDate).ToList(null, eagerLoadOptions);
        }

        /// <summary>
        /// 获取所有简单的规则，只包括code, name等数据
        /// </summary>
        /// <param name="assignProjectType">分配项目类型</param>
        /// <returns></returns>
        public virtual List<AssignProjectModel> GetSimpleAssignProjectViewModels(AssignProjectType assignProjectType)
        {
            // Only header rows are read here, and no items or rules are queried. The second ToList
            // copies the result into a plain List<AssignProject>.
            List<AssignProject> AssignProjectList = Query<AssignProject>().Where(x => x.AssignProjectType
                                                                                   == assignProjectType).ToList().ToList();

            var viewModelList = new List<AssignProjectModel>();

            foreach (var assignProject in AssignProjectList)
            {
                AssignProjectModel assignProjectModel = new AssignProjectModel();
                assignProjectModel.Code = assignProject.Code;
                assignProjectModel.Name = assignProject.Name;
                assignProjectModel.Remark = assignProject.Remark;
                // Unlike the detailed builders below, this copies Id, so a caller can pass it on
                // to GetAssignProjectViewModelById.
                assignProjectModel.Id = assignProject.Id;

                viewModelList.Add(assignProjectModel);
            }

            return viewModelList;
        }

        /// <summary>
        /// 获取具体的规则，包括所有子表数据
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual AssignProjectModel GetAssignProjectViewModelByCode(string code)
        {
            // Resolves the code to an id and then delegates, which costs one extra query. It
            // returns null when no project has this code, and if several share it, the first row
            // returned is used.
            var assignProject = Query<AssignProject>().Where(x => x.Code == code).FirstOrDefault();

            if (assignProject == null)
                return null;

            var assignProjectModel = GetAssignProjectViewModelById(assignProject.Id);

            return assignProjectModel;
        }

        /// <summary>
        /// 获取具体的规则，包括所有子表数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual AssignProjectModel GetAssignProjectViewModelById(double id)
        {
            // A missing id gives null, and nothing else is queried.
            var assignProject = Query<AssignProject>().Where(x => x.Id == id).FirstOrDefault();

            if (assignProject == null)
                return null;

            #region 查询数据

            //父对象：AssignProject
            //子对象：AssignProjectItem

            //AssignProjectItem
            //孙对象：AssignRule
            //孙对象：SequenceRule
            //孙对象：SelectRule

            //查询该父对象下的子对象
            var AssignProjectItemList = Query<AssignProjectItem>().Where(x => x.AssignProjectId == id).ToList();
            // The item ids are collected so that each rule kind is fetched in one Contains query
            // instead of one query per item. For example, a project with 3 items costs 1 item
            // query plus 3 rule queries, not 1 + 9.
            var ItemIds = AssignProjectItemList.Select(x => x.Id).ToList();

            //查询子对象对应的孙对象
            var AssignRuleList = Query<AssignRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();
            var SequenceRuleList = Query<SequenceRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();
            var SelectRuleList = Query<SelectRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();

            #region 封装
                        
            // Only code, name and remark go onto the header. The model's Id is not set here, while
            // each item model below gets its own Id.
            AssignProjectModel assignProjectModel = new AssignProjectModel();
            assignProjectModel.Code = assignProject.Code;
            assignProjectModel.Name = assignProject.Name;
            assignProjectModel.Remark = assignProject.Remark;

            //封装子对象
            var thisAssignProjectItemList = AssignProjectItemList.Where(x => x.AssignProjectId == assignProject.Id).ToList();
            // The filter above repeats the database condition, so every fetched item is kept.
            // Items keep the query's order and are not sorted by ExecuteOrder.
            foreach (var assignProjectItem in thisAssignProjectItemList)
            {
                var assignProjectItemModel = new AssignProjectItemModel();
                assignProjectItemModel.Id = assignProjectItem.Id;
                assignProjectItemModel.ExecuteOrder = assignProjectItem.ExecuteOrder;
                assignProjectItemModel.AssignDirection = assignProjectItem.AssignDirection;

                // Rules are matched to their item in memory, and each Where scans the whole
                // fetched list. The work therefore grows with items times rules.
                var thisAssignRule = AssignRuleList.Where(x => x.AssignProjectItemId==assignProjectItem.Id).ToList();
                var thisSequenceRule = SequenceRuleList.Where(x => x.AssignProjectItemId == assignProjectItem.Id).ToList();
                var thisSelectRule = SelectRuleList.Where(x => x.AssignProjectItemId == assignProjectItem.Id).ToList();

                //封装孙对象
                foreach (var model in thisAssignRule)
                {
                    AssignRuleModel assignRuleModel = new AssignRuleModel();
                    assignRuleModel.Id = model.Id;
                    assignRuleModel.AssignMethod = model.AssignMethod;
                    assignRuleModel.ExecuteOrder = model.ExecuteOrder;
                    assignProjectItemModel.AssignRuleList.Add(assignRuleModel);
                }

                foreach (var model in thisSequenceRule)
                {
                    SequenceRuleModel sequenceRuleModel = new SequenceRuleModel();
                    sequenceRuleModel.Id = model.Id;
                    // The enum is stored in the model as an int, and TransformToSave casts it back
                    // to SequenceProperty.
                    sequenceRuleModel.Property = (int)model.Property;
                    sequenceRuleModel.ExecuteOrder = model.ExecuteOrder;
                    //展现时使用适配混合输的ComboBox下拉框，方便用户选择而非输入
                    //入参Bool型转换为ComboBox需要的自定义的OrderType
                    if (model.IsAsc)
                        sequenceRuleModel.OrderType = 1;
                    else
                        sequenceRuleModel.OrderType = 2;
                    assignProjectItemModel.SequenceRuleList.Add(sequenceRuleModel);
                }

                foreach (var model in thisSelectRule)
                {
                    SelectRuleModel selectRuleModel = new SelectRuleModel();
                    selectRuleModel.Id = model.Id;
                    // When the stored LogicalType is null, the model keeps whatever LogicalType it
                    // was created with.
                    if (model.LogicalType != null)
                        selectRuleModel.LogicalType = (LogicalType)model.LogicalType;
                    selectRuleModel.OperatorType = model.OperatorType;
                    // Cast to int here; TransformToSave casts it back to SelectProperty, so the
                    // two enums must keep matching values.
                    selectRuleModel.Property = (int)model.Property;
                    selectRuleModel.ExecuteOrder = model.ExecuteOrder;
                    selectRuleModel.TargetValue = model.TargetValue;
                    assignProjectItemModel.SelectRuleList.Add(selectRuleModel);
                }

                // Execution options are filled only in this method. GetAssignProjectViewModels
                // does not assign ExecutionOptionModel, and TransformToSave skips the option
                // fields when it is null.
                assignProjectItemModel.ExecutionOptionModel = new ExecutionOptionModel();
                assignProjectItemModel.ExecutionOptionModel.IsContinueAssign = assignProjectItem.IsContinueAssign;
                assignProjectItemModel.ExecutionOptionModel.EarliestMode = assignProjectItem.EarliestMode;
                assignProjectItemModel.ExecutionOptionModel.LatestMode = assignProjectItem.LatestMode;
                assignProjectItemModel.ExecutionOptionModel.AssignEndMode = assignProjectItem.AssignEndMode;
                assignProjectItemModel.ExecutionOptionModel.AssignStartMode = assignProjectItem.AssignStartMode;
                assignProjectItemModel.ExecutionOptionModel.IsMouldConstraint = assignProjectItem.IsMouldConstraint;
                assignProjectItemModel.ExecutionOptionModel.PersistenceStatus = PersistenceStatus.Unmodified;

                assignProjectModel.AssignProjectItemList.Add(assignProjectItemModel);
            }

            #endregion

            #endregion

            return assignProjectModel;
        }


        /// <summary>
        /// 获取具体的规则，包括所有子表数据
        /// </summary>
        /// <param name="assignProjectType">分配项目类型</param>
        /// <returns></returns>
        public virtual BindingList<AssignProjectModel> GetAssignProjectViewModels(AssignProjectType assignProjectType)
        {
            // The result is a BindingList rather than a List, so it can be bound directly to a UI
            // list.
            BindingList<AssignProjectModel> viewModelList = new BindingList<AssignProjectModel>();

            #region 查询数据

            //父对象：AssignProject
            //子对象：AssignProjectItem
                        
            //AssignProjectItem
            //孙对象：AssignRule
            //孙对象：SequenceRule
            //孙对象：SelectRule

            //查询该父对象下的子对象
            var AssignProjectList = Query<AssignProject>().Where(x => x.AssignProjectType == assignProjectType).ToList().ToList();
            // This path runs a fixed five queries however many projects match. For example, 2
            // projects with 4 items in total still need only 1 project, 1 item and 3 rule queries.
            var ProjectIds = AssignProjectList.Select(x => x.Id).ToList();

            //查询子对象对应的孙对象
            var AssignProjectItemList = Query<AssignProjectItem>().Where(x => ProjectIds.Contains(x.AssignProjectId)).ToList();
            // With no matching projects, both id lists are empty and every later Contains query
            // matches nothing, giving an empty BindingList.
            var ItemIds = AssignProjectItemList.Select(x => x.Id).ToList();
            var AssignRuleList = Query<AssignRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();
            var SequenceRuleList = Query<SequenceRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();
            var SelectRuleList = Query<SelectRule>().Where(x => ItemIds.Contains(x.AssignProjectItemId)).ToList();

            #region 封装
                                    
            //封装父对象
            foreach (var assignProject in AssignProjectList)
            {
                // As in GetAssignProjectViewModelById, the header Id is not copied onto the model.
                var assignProjectModel = new AssignProjectModel();
                assignProjectModel.Code = assignProject.Code;
                assignProjectModel.Name = assignProject.Name;
                assignProjectModel.Remark = assignProject.Remark;

                //封装子对象
                var thisAssignProjectItemList = AssignProjectItemList.Where(x => x.AssignProjectId == assignProject.Id).ToList();
                // Item grouping uses the in-memory list, so each project picks up only the items
                // whose AssignProjectId equals its Id.
                foreach (var item in thisAssignProjectItemList)
                {
                    var assignProjectItemModel = new AssignProjectItemModel();
                    assignProjectItemModel.Id = item.Id;
                    assignProjectItemModel.ExecuteOrder = item.ExecuteOrder;
                    assignProjectItemModel.AssignDirection = item.AssignDirection;

                    var thisAssignRule = AssignRuleList.Where(x => x.AssignProjectItemId == item.Id).ToList();
                    var thisSequenceRule = SequenceRuleList.Where(x => x.AssignProjectItemId == item.Id).ToList();
                    var thisSelectRule = SelectRuleList.Where(x => x.AssignProjectItemId == item.Id).ToList();

                    //封装孙对象
                    foreach (var model in thisAssignRule)
                    {
                        AssignRuleModel assignRuleModel = new AssignRuleModel();
                        assignRuleModel.Id = model.Id;
                        assignRuleModel.AssignMethod = model.AssignMethod;
                        assignRuleModel.ExecuteOrder = model.ExecuteOrder;
                        assignProjectItemModel.AssignRuleList.Add(assignRuleModel);
                    }

                    // The IsAsc-to-OrderType mapping must stay in step with the reverse check in
                    // TransformToSave, where only 1 means ascending.
                    foreach (var model in thisSequenceRule)
                    {
                        SequenceRuleModel sequenceRuleModel = new SequenceRuleModel();
                        sequenceRuleModel.Id = model.Id;
                        sequenceRuleModel.Property = (int)model.Property;
                        sequenceRuleModel.ExecuteOrder = model.ExecuteOrder;

                        //展现时使用适配混合输的ComboBox下拉框，方便用户选择而非输入
                        //入参Bool型转换为ComboBox需要的自定义的OrderType
                        if (model.IsAsc)
                            sequenceRuleModel.OrderType = 1;
                        else
                            sequenceRuleModel.OrderType = 2;

                        assignProjectItemModel.SequenceRuleList.Add(sequenceRuleModel);
                    }

                    // LogicalType is copied only when it is not null, matching the single-project
                    // builder.
                    foreach (var model in thisSelectRule)
                    {
                        SelectRuleModel selectRuleModel = new SelectRuleModel();
                        selectRuleModel.Id = model.Id;
                        if (model.LogicalType != null)
                            selectRuleModel.LogicalType = (LogicalType)model.LogicalType;
                        selectRuleModel.OperatorType = model.OperatorType;
                        selectRuleModel.Property = (int)model.Property;
                        selectRuleModel.ExecuteOrder = model.ExecuteOrder;
                        selectRuleModel.TargetValue = model.TargetValue;
                        assignProjectItemModel.SelectRuleList.Add(selectRuleModel);
                    }

                    assignProjectModel.AssignProjectItemList.Add(assignProjectItemModel);
                }

                // A project with no items is still added, with an empty item list.
                viewModelList.Add(assignProjectModel);
            }

            #endregion

            #endregion

            return viewModelList;
        }


        /// <summary>
        /// 解析规则模型列表，保存数据到数据库
        /// </summary>
        /// <param name="assignProjectViewModelList">规则模型列表</param>
        /// <param name="assignProjectType">分配规则类型</param>
        public virtual void TransformToSave(List<AssignProjectModel> assignProjectViewModelList, AssignProjectType assignProjectType)
        {
            // 创建新对象列表
            EntityList<AssignProject> assignProjectList = new EntityList<AssignProject>();
            // Each entity type is collected into its own flat list, because the lists are saved
            // one type at a time below.
            EntityList<AssignProjectItem> assignProjectItemList = new EntityList<AssignProjectItem>();
            EntityList<AssignRule> assignRuleList = new EntityList<AssignRule>();
            EntityList<SequenceRule> sequenceRuleList = new EntityList<SequenceRule>();
            EntityList<SelectRule> selectRuleList = new EntityList<SelectRule>();

            // 遍历解析模型
            foreach (AssignProjectModel model in assignProjectViewModelList)
            {
                // 创建项目
                AssignProject assProject = new AssignProject();
                // New ids are generated on every save, so rewritten rows never keep their previous
                // ids. The old rows are removed by code match further down instead.
                assProject.GenerateId();
                assProject.Code = model.Code;
                assProject.Name = model.Name;
                assProject.Remark = model.Remark;
                assProject.AssignProjectType = assignProjectType;

                // 遍历子项目
                int orderItem = 1;
                // Item ExecuteOrder is renumbered from 1 by list position, and the model's own
                // ExecuteOrder is ignored. Items ordered 5 and 2 in that list sequence are saved
                // as 1 and 2.
                foreach (AssignProjectItemModel item in model.AssignProjectItemList)
                {
                    AssignProjectItem assProjectItem = new AssignProjectItem();
                    assProjectItem.GenerateId();
                    // Children are linked through the parent object, and rules are linked the same
                    // way below.
                    assProjectItem.AssignProject = assProject;
                    assProjectItem.ExecuteOrder = orderItem;
                    assProjectItem.AssignDirection = item.AssignDirection;
                    // When a model has no execution options, those item fields keep the values a
                    // new AssignProjectItem starts with.
                    if (item.ExecutionOptionModel != null)
                    {
                        assProjectItem.IsContinueAssign = item.ExecutionOptionModel.IsContinueAssign;
                        assProjectItem.EarliestMode = item.ExecutionOptionModel.EarliestMode;
                        assProjectItem.LatestMode = item.ExecutionOptionModel.LatestMode;
                        assProjectItem.AssignEndMode = item.ExecutionOptionModel.AssignEndMode;
                        assProjectItem.AssignStartMode = item.ExecutionOptionModel.AssignStartMode;
                        assProjectItem.IsMouldConstraint = item.ExecutionOptionModel.IsMouldConstraint;
                    }
                    // The counter is advanced before the rules are processed, but the item already
                    // holds its order, so this does not affect the rules.
                    orderItem++;

                    // 遍历选择规则列表
                    int selectOrder = 1;
                    // Select, assign and sequence rules each get their own counter starting at 1.
                    // Their stored orders therefore follow the list position within the item, and
                    // the model ExecuteOrder is not used.
                    foreach (SelectRuleModel selectRule in item.SelectRuleList)
                    {
                        SelectRule selRule = new SelectRule();
                        selRule.GenerateId();
                        selRule.LogicalType = selectRule.LogicalType;
                        selRule.OperatorType = selectRule.OperatorType;
                        // This reverses the int cast done when the models were built.
                        selRule.Property = (SelectProperty)selectRule.Property;
                        selRule.TargetValue = selectRule.TargetValue;
                        selRule.AssignProjectItem = assProjectItem;
                        selRule.ExecuteOrder = selectOrder;
                        selectOrder++;
                        selectRuleList.Add(selRule);
                    }

                    // 遍历指派规则列表
                    int assignOrder = 1;
                    foreach (AssignRuleModel assignRule in item.AssignRuleList)
                    {
                        AssignRule assRule = new AssignRule();
                        assRule.GenerateId();
                        assRule.AssignMethod = assignRule.AssignMethod;
                        assRule.AssignProjectItem = assProjectItem;
                        assRule.ExecuteOrder = assignOrder;
                        assignOrder++;
                        assignRuleList.Add(assRule);
                    }

                    // 遍历排序规则列表
                    int seqOrder = 1;
                    foreach (SequenceRuleModel sequenceRule in item.SequenceRuleList)
                    {
                        SequenceRule seqRule = new SequenceRule();
                        seqRule.GenerateId();
                        seqRule.Property = (SequenceProperty)sequenceRule.Property;

                        // Only OrderType 1 sets IsAsc. Any other value, including 2, leaves IsAsc
                        // as a new SequenceRule holds it.
                        if (sequenceRule.OrderType == 1)
                            seqRule.IsAsc = true;

                        seqRule.ExecuteOrder = seqOrder;
                        seqOrder++;
                        seqRule.AssignProjectItem = assProjectItem;
                        sequenceRuleList.Add(seqRule);
                    }

                    assignProjectItemList.Add(assProjectItem);
                }

                assignProjectList.Add(assProject);
            }

            //取出数据库中存在的项目数据
            var Codes = assignProjectList.Select(x => x.Code).ToList();
            // Existing rows are matched by Code alone, without checking AssignProjectType, so a
            // stored project of another type with the same code is replaced too. A model whose
            // code changed adds a new project and leaves the old one stored. Projects whose codes
            // are not in the input are not touched.
            var DBProjectList = Query<AssignProject>().Where(x => Codes.Contains(x.Code)).ToList();//修改操作，Code不能修改
            // Marking the rows Deleted is what makes the first Save below remove them rather than
            // update them.
            DBProjectList.ForEach(x => x.PersistenceStatus = PersistenceStatus.Deleted);

            // The deletion and all inserts share one transaction on the APS core connection, so
            // Complete is reached only if every save before it returns.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //先标记，再删除操作
                RepositoryFactory.Save(DBProjectList);

                //再新增操作
                RepositoryFactory.Save(assignProjectList);
                // Parents are saved before items, and items before rules. Each child is therefore
                // written after the row it references.
                RepositoryFactory.Save(assignProjectItemList);
                RepositoryFactory.Save(assignRuleList);
                RepositoryFactory.Save(sequenceRuleList);
                RepositoryFactory.Save(selectRuleList);

                // An empty input list still runs through here, saving empty lists and deleting
                // nothing.
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取选择规则列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList<SelectRule> GetSelectRuleList(double parentId)
        {
            // Sorting by ExecuteOrder returns the rules in the 1-based sequence that
            // TransformToSave writes.
            return Query<SelectRule>().Where(p => p.AssignProjectItemId == parentId).OrderBy(p => p.ExecuteOrder).ToList();
        }

        /// <summary>
        /// 获取排序规则列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList<SequenceRule> GetSequenceRuleList(double parentId)
        {
            // The ordering is the same as for select rules; parentId is the owning
            // AssignProjectItem's id.
            return Query<SequenceRule>().Where(p => p.AssignProjectItemId == parentId).OrderBy(p => p.ExecuteOrder).ToList();
        }

        /// <summary>
        /// 获取指派规则列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList<AssignRule> GetAssignRuleList(double parentId)
        {
            // The ordering is the same as for select rules; an unknown parentId gives an empty
            // list.
            return Query<AssignRule>().Where(p => p.AssignProjectItemId == parentId).OrderBy(p => p.ExecuteOrder).ToList();
        }
        /// <summary>
        /// 获取CTP类型的项目，按名称排序
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<AssignProject> GetCtpProjects()
        {
            // The type is fixed to CTP rather than passed in, and the projects are sorted by name
            // ascending. No eager-load options are given here.
            return Query<AssignProject>().Where(p => p.AssignProjectType == AssignProjectType.CTP).OrderBy(p => p.Name).ToList();
        }
    }
}
