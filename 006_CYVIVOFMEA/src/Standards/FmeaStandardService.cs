/*
 * Manages FMEA evaluation standards and their AP tables for three FMEA types, DFMEA, PFMEA and
 * MSR, each with its own AP DAO. Save opens a transaction scope and first calls ValidainAP.
 * ValidainAP range-checks every AP row sent in the request, then loads the stored AP rows of each
 * standard and merges in those the request neither edited nor deleted. It then checks that each
 * merged table maps every S, O, D triple from 1 to 10 to exactly one row. Only when every standard
 * passes is the list handed to the repository. The read methods delegate to the DAOs, with GetAp
 * and GetStandards choosing the DAO by FMEA type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.Common;
using CYVIVO.FMEA.Standards.ApStandards;

namespace CYVIVO.FMEA.Standards
{
    /// <summary>
    /// 评估标准Service
    /// </summary>
    public class FmeaStandardService : DomainService
    {
        /// <summary>
        /// One DAO reads the standards themselves, and each of the other three reads the AP rows of
        /// one FMEA type. GetAp, GetStandards and the validation choose among those three by
        /// FmeaType.
        /// </summary>
        private readonly FmeaStandardDao _fmeaStandardDao;
        private readonly DesignActionPriorityStandardDao _designActionPriorityStandardDao;
        private readonly MsrActionPriorityStandardDao _msrActionPriorityStandardDao;
        private readonly ProcessActionPriorityStandardDao _processActionPriorityStandardDao;

        /// <summary>
        /// 依赖注入
        /// </summary>
        /// <param name="fmeaStandardDao"></param>
        /// <param name="designActionPriorityStandardDao"></param>
        /// <param name="msrActionPriorityStandardDao"></param>
        /// <param name="processActionPriorityStandardDao"></param>
        public FmeaStandardService(FmeaStandardDao fmeaStandardDao, DesignActionPriorityStandardDao designActionPriorityStandardDao,
            MsrActionPriorityStandardDao msrActionPriorityStandardDao, ProcessActionPriorityStandardDao processActionPriorityStandardDao)
        {
            _fmeaStandardDao = fmeaStandardDao;
            _designActionPriorityStandardDao = designActionPriorityStandardDao;
            _msrActionPriorityStandardDao = msrActionPriorityStandardDao;
            _processActionPriorityStandardDao = processActionPriorityStandardDao;
        }
        /// <summary>
        /// 通过名称获取一个评估标准
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual FmeaStandard GetFmeaStandardByName(string name)
        {
            return _fmeaStandardDao.GetFmeaStandardByName(name);
        }
        /// <summary>
        /// 获得评估标准集合
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<Entity> GetFmeaStandards(List<double> ids)
        {
            return _fmeaStandardDao.GetFmeaStandards(ids);
        }

        /// <summary>
        /// 根据FMEA类型、名称条件加载评估标准
        /// </summary>
        /// <param name="fmeaType"></param>
        /// <param name="p"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList GetFmeaStandardsByFmeaType(FmeaType? fmeaType, PagingInfo p, string keyword)
        {
            // Passes the type, paging and keyword on unchanged and asks for view properties to be
            // loaded eagerly with each standard.
            return _fmeaStandardDao.GetFmeaStandardsByFmeaType(fmeaType, p, keyword, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存评估标准数据
        /// </summary>
        /// <param name="fmeaStandardList"></param>
        public virtual void Save(EntityList<FmeaStandard> fmeaStandardList)
        {

            // The scope is opened on the FMEA connection before validation, so the stored AP rows
            // read during validation are read inside it as well. Complete is reached only when
            // validation passes and the save returns without throwing.
            using (var trans = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //验证优先级表
                var errorMsg = string.Empty;
                if (!ValidainAP(fmeaStandardList, out errorMsg))
                {
                    // Throwing here skips both the save and Complete. The message holds the errors
                    // of every standard that failed, not just the first.
                    throw new ValidationException(errorMsg);
                }
                // The entities saved here are the same objects validation merged into. Stored AP
                // rows that the request neither carried nor deleted have been added to their child
                // lists.
                RepositoryFactory.Save(fmeaStandardList);
                trans.Complete();
            }

        }
        /// <summary>
        /// 验证序列中的所有数据Ap列表
        /// </summary>
        /// <param name="fmeaStandardList">要验证的AP序列</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>验证是否通过</returns>
        public virtual bool ValidainAP(EntityList<FmeaStandard> fmeaStandardList, out string errorMsg)
        {
            // Returns true only when both the range check and the coverage check pass. On failure
            // errorMsg holds the messages, one per line.
            errorMsg = string.Empty;
            StringBuilder errorMsgBuilder = new StringBuilder();
            // The range check runs first and returns its messages at once, before any stored rows
            // are read. Coverage is therefore checked only when every row sent has all six bounds
            // in 1 to 10; here a true result means the rows passed.
            var error = ActionPriorityStandardChangeDataValidian(fmeaStandardList, out errorMsg);
            if (!error)
                return error;

            EntityList<DesignActionPriorityStandard> designApListFromDataBase = new EntityList<DesignActionPriorityStandard>();
            EntityList<ProcessActionPriorityStandard> processApListFromDataBase = new EntityList<ProcessActionPriorityStandard>();
            EntityList<MsrActionPriorityStandard> msrApListFromDataBase = new EntityList<MsrActionPriorityStandard>();
            // Stored rows are queried for every standard of a handled type, so a standard sent
            // without AP changes is still checked against its stored rows.
            GetApDataFromDataBaseByChangeAp(fmeaStandardList, out designApListFromDataBase, out processApListFromDataBase, out msrApListFromDataBase);

            //与数据库中拉出来的Ap数据list重新构建修改更改的Ap集合
            fmeaStandardList = BuildApDataFromDataBaseAndExternal(fmeaStandardList, designApListFromDataBase, processApListFromDataBase, msrApListFromDataBase);
            // Each merged standard is checked on its own, and a failing one adds a single message
            // for the first bad triple it met. One call can therefore report several standards.
            foreach (var item in fmeaStandardList)
            {
                string sigleStandandErrorMsg = string.Empty;
                if (!ValidianSingleFmeaStandardAp(item, out sigleStandandErrorMsg))
                {
                    errorMsgBuilder.Append(sigleStandandErrorMsg);
                    errorMsgBuilder.Append(Environment.NewLine);
                }
            }
            errorMsg = errorMsgBuilder.ToString();
            return errorMsg == string.Empty;
        }
        #region ValidianAP 方法
        /// <summary>
        /// 与数据库中拉出来的AP列表构造成尽量新的FmeaStandardList
        /// </summary>
        /// <param name="fmeaStandardList"></param>
        /// <param name="designApListFromDataBase"></param>
        /// <param name="processApListFromDataBase"></param>
        /// <param name="msrApListFromDataBase"></param>
        /// <returns></returns>
        private EntityList<FmeaStandard> BuildApDataFromDataBaseAndExternal(EntityList<FmeaStandard> fmeaStandardList, EntityList<DesignActionPriorityStandard> designApListFromDataBase, EntityList<ProcessActionPriorityStandard> processApListFromDataBase, EntityList<MsrActionPriorityStandard> msrApListFromDataBase)
        {
            // Only the child list matching the standard's own type is merged, and only when the
            // query for that type returned rows. Standards of any other type are left as sent.
            foreach(var item in fmeaStandardList){
                if (item.FmeaType == FmeaType.DFMEA && designApListFromDataBase.IsNotEmpty()){

                    BuildApDataFromDataBaseAndExternalAtDesign(item, designApListFromDataBase);
                }
                if (item.FmeaType == FmeaType.PFMEA && processApListFromDataBase.IsNotEmpty()){

                    BuildApDataFromDataBaseAndExternalAtProcess(item, processApListFromDataBase);
                }
                if (item.FmeaType == FmeaType.MSR && msrApListFromDataBase.IsNotEmpty()){

                    BuildApDataFromDataBaseAndExternalAtMsr(item, msrApListFromDataBase);
                }
            }
            return fmeaStandardList;
        }
        /// <summary>
        /// 与数据库中的拉取DFMEA的AP数据
        /// </summary>
        /// <param name="fmeaStandard"></param>
        /// <param name="designApListFromDataBase"></param>
        private void BuildApDataFromDataBaseAndExternalAtDesign(FmeaStandard fmeaStandard, EntityList<DesignActionPriorityStandard> designApListFromDataBase)
        {
            //从数据库中拉取的AP中判断内存中的AP是否被删除
            //将数据库中的Ap数据中的岀当前参数的fmeaStandardList中添加到FmeaStandardList中
            if (designApListFromDataBase.IsNotEmpty())
            {
                // The query result holds rows of every DFMEA standard in the request, so only
                // those belonging to this standard are kept.
                var filterList = designApListFromDataBase.ToList().FindAll(c => c.FmeaStandardId == fmeaStandard.Id);
                if (filterList.IsNotEmpty())
                    filterList.ForEach(item =>
                    {
                        //在传来的FmeaStandard对象中查找是否有存在于数据库中的AP对象
                        if (!fmeaStandard.DesignApList.ToList().Exists(c => c.Id == item.Id) && //传来的对象中不存在
                            !fmeaStandard.DesignApList.DeletedList.ToList().Exists(c => ((DesignActionPriorityStandard)c).Id == item.Id)//对象删除集合中不存在
                            )//如果在参数FmeaStandard中涉及到的子集中没有这个AP，添加进去
                        {
                            // Reached only when the request neither carries this stored row, in
                            // which case its edited copy wins, nor lists it as deleted. Example:
                            // stored rows 1, 2 and 3, with a request editing 2 and deleting 3, end
                            // as row 2 as sent plus row 1 from storage.
                            fmeaStandard.DesignApList.Add(item);
                        }

                    });


            }
        }
        /// <summary>
        /// 以PFMEA为例，的将从数据库中拉取的Ap数据与客户端发送过来的数据进行重构
        /// </summary>
        /// <param name="fmeaStandard"></param>
        /// <param name="processApListFromDataBase"></param>
        private void BuildApDataFromDataBaseAndExternalAtProcess(FmeaStandard fmeaStandard, EntityList<ProcessActionPriorityStandard> processApListFromDataBase)
        {
            //从数据库中拉取的AP中判断内存中的AP是否被删除
            //将数据库中的Ap数据中的岀当前参数的fmeaStandardList中添加到FmeaStandardList中
            if (processApListFromDataBase.IsNotEmpty())
            {
                // Same merge as for DFMEA, against the stored PFMEA rows and the standard's
                // ProcessApList.
                var filterList = processApListFromDataBase.ToList().FindAll(c => c.FmeaStandardId == fmeaStandard.Id);
                if (filterList.IsNotEmpty())
                    filterList.ForEach(item =>
                    {
                        //在传来的FmeaStandard对象中查找是否有存在于数据库中的AP对象
                        if (!fmeaStandard.ProcessApList.ToList().Exists(c => c.Id == item.Id) && //传来的对象中不存在
                            !fmeaStandard.ProcessApList.DeletedList.ToList().Exists(c => ((ProcessActionPriorityStandard)c).Id == item.Id)//对象删除集合中不存在
                            )//如果在参数FmeaStandard中涉及到的子集中没有这个AP，添加进去
                        {
                            fmeaStandard.ProcessApList.Add(item);
                        }

                    });


            }
        }
        /// <summary>
        /// 与数据库中的拉取MSR的AP数据
        /// </summary>
        /// <param name="fmeaStandard"></param>
        /// <param name="msrApListFromDataBase"></param>
        private void BuildApDataFromDataBaseAndExternalAtMsr(FmeaStandard fmeaStandard, EntityList<MsrActionPriorityStandard> msrApListFromDataBase)
        {
            //从数据库中拉取的AP中判断内存中的AP是否被删除
            //将数据库中的Ap数据中的岀当前参数的fmeaStandardList中添加到FmeaStandardList中
            if (msrApListFromDataBase.IsNotEmpty())
            {
                // Same merge as for DFMEA, against the stored MSR rows and the standard's
                // MsrApList.
                var filterList = msrApListFromDataBase.ToList().FindAll(c => c.FmeaStandardId == fmeaStandard.Id);
                if (filterList.IsNotEmpty())
                    filterList.ForEach(item =>
                    {
                        //在传来的FmeaStandard对象中查找是否有存在于数据库中的AP对象
                        if (!fmeaStandard.MsrApList.ToList().Exists(c => c.Id == item.Id) && //传来的对象中不存在
                            !fmeaStandard.MsrApList.DeletedList.ToList().Exists(c => ((MsrActionPriorityStandard)c).Id == item.Id)//对象删除集合中不存在
                            )//如果在参数FmeaStandard中涉及到的子集中没有这个AP，添加进去
                        {
                            fmeaStandard.MsrApList.Add(item);
                        }

                    });


            }
        }
        /// <summary>
        /// 根据传来的FmeaStandard和List中TypeId信息和fmeaType查询出符合条件的Ap列表
        /// </summary>
        /// <param name="fmeaStandardList"></param>
        private void GetApDataFromDataBaseByChangeAp(EntityList<FmeaStandard> fmeaStandardList, out EntityList<DesignActionPriorityStandard> designApListFromDataBase, out EntityList<ProcessActionPriorityStandard> processApListFromDataBase, out EntityList<MsrActionPriorityStandard> msrApListFromDataBase)
        {
            //根据FmeaType区分
            List<double> designSIdList = new List<double>();
            List<double> processSIdList = new List<double>();
            List<double> msrSIdList = new List<double>();
            // Sorts standard Ids into one list per type, so each DAO is queried once for all
            // standards of its type. A standard of any other type adds no Id.
            foreach (var fmeaStandard in fmeaStandardList)
            {
                // Every standard loads its stored rows, so a standard whose only change is deleting
                // rows, or which has no AP changes at all, is still checked as a whole table.
                if (fmeaStandard.FmeaType == FmeaType.DFMEA)
                    designSIdList.Add(fmeaStandard.Id);

                if (fmeaStandard.FmeaType == FmeaType.PFMEA)
                    processSIdList.Add(fmeaStandard.Id);

                if (fmeaStandard.FmeaType == FmeaType.MSR)
                    msrSIdList.Add(fmeaStandard.Id);
            }
            // Each DAO is called even when its Id list is empty. The rows come back for all
            // standards of the type together, and the Build methods split them by FmeaStandardId.
            designApListFromDataBase = _designActionPriorityStandardDao.GetListByFmeaStandarIds(designSIdList);
            processApListFromDataBase = _processActionPriorityStandardDao.GetListByFmeaStandarIds(processSIdList);
            msrApListFromDataBase = _msrActionPriorityStandardDao.GetListByFmeaStandarIds(msrSIdList);
        }
        /// <summary>
        /// 验证合并客户端传来的AP表格与数据库中AP表格的验证方法
        /// </summary>
        /// <param name="fmeaStandard"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool ValidianSingleFmeaStandardAp(FmeaStandard fmeaStandard, out string errorMsg)
        {
            // The list comes from the merged child lists, so it is the whole table as it would
            // stand after the save, not just the rows sent.
            var actionPriorityStandardList = GetActionPriorityStandardList(fmeaStandard);

            errorMsg = string.Empty;
            // Holds 1000 triples, with S, O and D each running 1 to 10 and D varying fastest. The
            // first triple checked is S=1, O=1, D=1 and the last is S=10, O=10, D=10.
            List<int[]> sumDataList = GetExhaustionData();
            //循环内存中的数据尝试数据是否可以覆盖到
            for (int i = 0; i < sumDataList.Count; i++)
            {

                var dataList = sumDataList[i];
                int count = 0;
                foreach (var actionPriorityStandard in actionPriorityStandardList)
                {
                    // Bounds are inclusive at both ends. Example: a row with S 9 to 10, O 1 to 10
                    // and D 1 to 10 matches S=9, O=4, D=7.
                    if (actionPriorityStandard.S1 <= dataList[0] && dataList[0] <= actionPriorityStandard.S2 &&//S 匹配
                        actionPriorityStandard.O1 <= dataList[1] && dataList[1] <= actionPriorityStandard.O2 && //O 匹配
                        actionPriorityStandard.D1 <= dataList[2] && dataList[2] <= actionPriorityStandard.D2 //D 匹配
                        )
                    {
                        count += 1;
                    }
                }
                // Zero matches means a gap and more than one means overlapping rows; either ends
                // the loop, so only the first bad triple is reported. Example: rows spanning S 1
                // to 5 and S 5 to 10, both covering all O and D, fail at S=5, O=1, D=1 with 2
                // matches. A standard with no rows fails at S=1, O=1, D=1.
                if (count == 0)
                {
                    errorMsg = $"评估标准[{fmeaStandard.Name}]中的AP列表数据无法覆盖S1-S2(1-10),O1-O2(1-10),D1-D2(1-10),数据S={dataList[0]},O={dataList[1]},D={dataList[2]}在数据中匹配到0条";
                    break;
                }
                else if (count > 1)
                {
                    errorMsg = $"评估标准[{fmeaStandard.Name}]的AP列表数据无法覆盖S1-S2(1-10),O1-O2(1-10),D1-D2(1-10),数据S={dataList[0]},O={dataList[1]},D={dataList[2]}在数据中匹配到{count}条";
                    break;
                }
            }
            return errorMsg == string.Empty;
        }
        /// <summary>
        /// 验证FmeaStandard的AP列表内部单一的正确性
        /// </summary>
        /// <param name="fmeaStandardList"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool ActionPriorityStandardChangeDataValidian(EntityList<FmeaStandard> fmeaStandardList, out string errorMsg)
        {
            StringBuilder errorMsgBuilder = new StringBuilder();
            errorMsg = string.Empty;
            foreach (var fmeaStandard in fmeaStandardList)
            {
                // Only rows carried in the request are range-checked here, since the merge with
                // stored rows has not yet happened.
                var actionPriorityStandardList = GetActionPriorityStandardList(fmeaStandard);

                foreach (var actionPriorityStandard in actionPriorityStandardList)
                {
                    //强校验：强制确认该条数据中的S，O，D的S1,S2,O1,O2,D1,D2的值是否处于1-10之中
                    var singleErrorMsg = ValidianSingleAp(actionPriorityStandard, fmeaStandard.Name);
                    if (singleErrorMsg != string.Empty)
                        errorMsgBuilder.Append(singleErrorMsg);
                }
            }

            errorMsg = errorMsgBuilder.ToString();
            return errorMsg == string.Empty;
        }
        /// <summary>
        /// 根据FMEA类型获取FMEA标准中的AP列表
        /// </summary>
        /// <returns></returns>
        private EntityList<ActionPriorityStandard> GetActionPriorityStandardList(FmeaStandard fmeaStandard)
        {
            EntityList<ActionPriorityStandard> actionPriorityStandardList = new EntityList<ActionPriorityStandard>();
            // An FmeaType other than the three yields an empty list. That passes the range check
            // but then fails coverage at the first triple.
            if (fmeaStandard.FmeaType == FmeaType.DFMEA)
                actionPriorityStandardList.AddRange(fmeaStandard.DesignApList);
            else if (fmeaStandard.FmeaType == FmeaType.PFMEA)
                actionPriorityStandardList.AddRange(fmeaStandard.ProcessApList);
            else if (fmeaStandard.FmeaType == FmeaType.MSR)
                actionPriorityStandardList.AddRange(fmeaStandard.MsrApList);
            return actionPriorityStandardList;

        }
        /// <summary>
        /// 验证单条AP的数据
        /// </summary>
        /// <param name="actionPriorityStandard"></param>
        /// <returns></returns>
        private string ValidianSingleAp(ActionPriorityStandard actionPriorityStandard, string fmeaStandardName)
        {
            // Each of the six bounds is checked separately, and each one out of range adds its own
            // line. A row with S1=0 and D2=11 therefore yields two lines, and an empty string
            // means the row passed.
            StringBuilder errorBulider = new StringBuilder();

            if (actionPriorityStandard.S1 < 1 || actionPriorityStandard.S1 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据S1要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            if (actionPriorityStandard.S2 < 1 || actionPriorityStandard.S2 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据S2要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            if (actionPriorityStandard.O1 < 1 || actionPriorityStandard.O1 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据O1要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            if (actionPriorityStandard.O2 < 1 || actionPriorityStandard.O2 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据O2要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            if (actionPriorityStandard.D1 < 1 || actionPriorityStandard.D1 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据D1要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            if (actionPriorityStandard.D2 < 1 || actionPriorityStandard.D2 > 10)
            {
                errorBulider.Append("评估标准[{0}]的AP数据D2要在1 - 10的范围中".L10nFormat(fmeaStandardName));
                errorBulider.AppendLine();
            }
            return errorBulider.ToString();
        }
        /// <summary>
        /// 得出S,O,D穷举的数据
        /// </summary>
        /// <returns></returns>
        private List<int[]> GetExhaustionData()
        {
            List<int[]> sumDataList = new List<int[]>();
            // The triples are rebuilt on every call, so once for each standard validated.
            for (int sIndex = 1; sIndex <= 10; sIndex++)
            {
                for (int oIndex = 1; oIndex <= 10; oIndex++)
                {
                    for (int dIndex = 1; dIndex <= 10; dIndex++)
                    {
                        int[] tempArr = new int[] { sIndex, oIndex, dIndex };
                        sumDataList.Add(tempArr);
                    }
                }
            }
            return sumDataList;
        }
        #endregion
        /// <summary>
        /// 获取AP
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="fmeaType"></param>
        /// <param name="s"></param>
        /// <param name="o"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public virtual ApLevel? GetAp(double planId, FmeaType fmeaType, double s, double o, int d)
        {
            ApLevel? apLevel;
            // Dispatches to the DAO of the given type, whose GetFmeaStandardByPlan gives the level
            // for this planId and the S, O and D values. Any other type returns null.
            switch (fmeaType)
            {
                case FmeaType.DFMEA:
                    apLevel = _designActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s, o, d); break;
                case FmeaType.PFMEA:
                    apLevel = _processActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s, o, d); break;
                case FmeaType.MSR:
                    apLevel = _msrActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s, o, d); break;
                default:
                    apLevel = default; break;
            }
            return apLevel;
        }
        /// <summary>
        /// 获取AP
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="fmeaType"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public virtual EntityList<ActionPriorityStandard> GetStandards(double planId, FmeaType fmeaType, double s)
        {
            // Starts empty, so an FmeaType other than the three returns an empty list rather than
            // null. Otherwise it holds the rows the type's DAO returns for planId and s.
            EntityList<ActionPriorityStandard> actionPriorityStandards = new EntityList<ActionPriorityStandard>();
            switch (fmeaType)
            {
                case FmeaType.DFMEA:
                    actionPriorityStandards.AddRange(_designActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s));
                    break;
                case FmeaType.PFMEA:
                    actionPriorityStandards.AddRange(_processActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s));
                    break;
                case FmeaType.MSR:
                    actionPriorityStandards.AddRange(_msrActionPriorityStandardDao.GetFmeaStandardByPlan(planId, s));
                    break;
            }
            return actionPriorityStandards;
        }
    }

}
