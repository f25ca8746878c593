/*
 * Serves packing labels, which nest under a parent number held in PackageNo and share a RootId per
 * tree. Most queries, checks and writes pass straight to PackingLabelExDao. The write methods that
 * log change rows through the DAO first and then write entries through PackingLabelLogService. The
 * updates and the delete log only when the DAO reports at least one affected row, while the
 * logging insert writes its log whenever the list is not null. A few methods hold their own logic:
 * generating a label number from a number rule, building an OR filter over No and PackageNo,
 * checking that every sequenced label under a root was collected, and turning missing or scrapped
 * labels into ValidationException. Binding and unbinding go to handle objects created fresh on
 * each call and set up through their flags before Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Utils;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels.Handles;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// Most members forward to the DAO unchanged, so their filtering and counting rules live there.
    /// This class adds argument wrapping, empty-input short cuts, log writing and validation.
    /// </summary>
    public class PackingLabelExService : DomainService
    {
        /// <summary>
        /// 从服务容器取得的实例
        /// </summary>
        public static PackingLabelExService Instance => AppRuntime.Service.Resolve<PackingLabelExService>();

        /// <summary>
        /// Target of nearly every query and write, set once in the constructor.
        /// </summary>
        private readonly PackingLabelExDao _packingLabelDao;
        /// <summary>
        /// Writes the log entries for the logging insert, the id-based logging update and the
        /// delete. The number-based and parent-based logging updates resolve their own log service
        /// from the container instead.
        /// </summary>
        private readonly PackingLabelLogService _packingLabelLogService;

        /// <summary>
        /// Format string with one {0} slot, filled with a single label number or, in the batch
        /// validators, a comma-joined list of numbers.
        /// </summary>
        private const string LabelNotExistMsg = "标签条码[{0}]不存在或不可用";

        public PackingLabelExService(PackingLabelExDao packingLabelDao, PackingLabelLogService packingLabelLogService, PackingLabelSnService packingLabelSnService)
        {
            // Only the DAO and the log service are kept for later calls.
            _packingLabelDao = packingLabelDao;
            _packingLabelLogService = packingLabelLogService;
        }

        #region Simple query interface

        /// <summary>
        /// 检查是否存在
        /// </summary>
        public virtual int CheckLabelExists(List<string> noList)
        {
            return _packingLabelDao.CheckLabelExists(noList);
        }

        /// <summary>
        /// Wraps the single number in a one-item list, so the result follows the same counting as
        /// the list overload.
        /// </summary>
        public virtual int CheckLabelExists(string no)
        {
            return _packingLabelDao.CheckLabelExists(new List<string> { no });
        }

        /// <summary>
        /// 作废检查：只有标签状态为合法状态且最低层或者下一层均无标签
        /// </summary>
        public virtual int CheckLowestLabelCount(List<string> noList)
        {
            return _packingLabelDao.CheckLowestLabelCount(noList);
        }

        /// <summary>
        /// 作废检查：只有标签均合法且最低层标签为container type（即是装载单元的下一层）
        /// </summary>
        public virtual int CheckHasPackageNoCount(List<string> noList)
        {
            return _packingLabelDao.CheckHasPackageNoCount(noList);
        }

        /// <summary>
        /// 检查标签下是否含有下级
        /// </summary>
        public virtual int CheckHasSonCount(List<string> noList)
        {
            return _packingLabelDao.CheckHasSonCount(noList);
        }

        /// <summary>
        /// Unlike the other single-number wrappers, this calls a separate DAO overload instead of
        /// wrapping the number in a list.
        /// </summary>
        public virtual int CheckHasSonCount(string no)
        {
            return _packingLabelDao.CheckHasSonCount(no);
        }

        public virtual int CheckPackingLabelsCountBySnState(List<string> nos, SNState state)
        {
            // Wraps the single state in a one-item list, so both overloads run the same DAO query.
            return _packingLabelDao.CheckPackingLabelsCountBySnState(nos, new List<SNState> {state});
        }

        /// <summary>
        /// 检查批量标签是否满足SN状态
        /// </summary>
        public virtual int CheckPackingLabelsCountBySnState(List<string> nos, List<SNState> states)
        {
            return _packingLabelDao.CheckPackingLabelsCountBySnState(nos, states);
        }

        public virtual int CheckLowestCountBySnState(string parNo, SNState state)
        {
            return _packingLabelDao.CheckLowestCountBySnState(parNo, state);
        }

        public virtual int CheckLowestCountNotBySnState(string parNo, SNState state)
        {
            return _packingLabelDao.CheckLowestCountNotBySnState(parNo, state);
        }

        public virtual bool CheckHaveMixLabel(List<string> noList)
        {
            return _packingLabelDao.CheckHaveMixLabel(noList);
        }

        /// <summary>
        /// 获取指定ASN的标签数量
        /// </summary>
        public virtual int GetAsnLabelCount(string asnNo)
        {
            return _packingLabelDao.GetAsnLabelCount(asnNo);
        }

        #endregion

        #region 查询包装标签

        /// <summary>
        /// 查询标签信息
        /// </summary>
        public virtual PackingLabelEx GetPackingLabel(string no, bool isContainScarp = false, EagerLoadOptions elo = null)
        {
            return _packingLabelDao.GetPackingLabel(no, isContainScarp, elo);
        }

        public virtual PackingLabelEx GetPackingLabelHasParent(string no, bool isHasParent, EagerLoadOptions elo = null)
        {
            return _packingLabelDao.GetPackingLabelHasParent(no, isHasParent, elo);
        }

        public virtual LabelBaseData GetLabelBaseData(string no, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelBaseData(no, containScarped);
        }

        /// <summary>
        /// 按标签Id取标签基础数据
        /// </summary>
        public virtual LabelBaseData GetLabelBaseData(double id, bool containScarped = false)
        {
            // Goes through the list overload and takes FirstOrDefault, so an id with no matching
            // row returns null instead of throwing.
            return GetLabelBaseDatas(new List<double> { id }, containScarped).FirstOrDefault();
        }

        /// <summary>
        /// 生成新的包装标签号：按标签 labelNo 的包装单位对应的包装规则明细的编码规则生成；
        /// labelNo 为空时用包装标签配置的编码规则
        /// </summary>
        public virtual string GeneratorPackingLabelNo(string labelNo)
        {
            // Resolved from the container per call; it is used only for the final GenerateSegment.
            var numberRuleController = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>();
            double? ruleId = null;
            // A non-empty labelNo takes the rule from that label's packaging. Otherwise the number
            // config registered for PackingLabelEx is used.
            if (!string.IsNullOrEmpty(labelNo))
            {
                // Uses the default isContainScarp of false, and the null check below raises an
                // error when no label comes back.
                var label = GetPackingLabel(labelNo);
                if (label == null) throw new ValidationException("标签条码:{0}不存在".L10nFormat(labelNo));
                // Both ids are required: PackingTypeId to match a rule detail, and
                // ItemPackageRuleId for the rule whose detail list is searched.
                if (!label.PackingTypeId.HasValue || !label.ItemPackageRuleId.HasValue) throw new ValidationException("标签的没有包装单位".L10N());
                // Picks the detail whose PackageUnitId equals the label's PackingTypeId. For
                // example, PackingTypeId 5 selects the detail with PackageUnitId 5. If none
                // matches, ruleDetail is null, ruleId stays null, and the next check throws.
                var ruleDetail = label.ItemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(a => a.PackageUnitId == label.PackingTypeId.Value);
                ruleId = ruleDetail?.NumberRuleId;
                if (!ruleId.HasValue) throw new ValidationException("物料包装规则明细未维护编码规则!".L10N());
            }
            else
            {
                // A missing config or a missing BacodeRule leaves ruleId null through the ?.
                // chain, which the following check turns into a ValidationException.
                var noConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(PackingLabelEx));
                ruleId = noConfig?.BacodeRule?.Id;
                if (!ruleId.HasValue) throw new ValidationException("未找到包装标签编码生成规则,请检查规则配置".L10N());
            }
            // Asks the rule for a segment of one number and returns its first entry, or null if
            // the segment comes back empty.
            return numberRuleController.GenerateSegment(ruleId.Value, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 根据任一标签条码查询出最顶层的数据
        /// 过滤已作废,根据任何一个状态都能查出来最高级别标签，不会根据标签状态控制
        /// </summary>
        public virtual LabelBaseData GetHighestLabelBaseData(string no)
        {
            return _packingLabelDao.GetHighestLabelBaseData(no);
        }

        /// <summary>
        /// 查询标签ROOTID信息
        /// </summary>
        public virtual List<double> GetLabelRootIds(List<string> labelNos)
        {
            return _packingLabelDao.GetLabelRootIds(labelNos);
        }

        public virtual EntityList<PackingLabelEx> GetPackingLabels(List<double> idList, EagerLoadOptions elo = null)
        {
            return _packingLabelDao.GetPackingLabels(idList, elo);
        }

        public virtual EntityList<PackingLabelEx> GetPackingLabels(List<string> noList, EagerLoadOptions elo = null)
        {
            return _packingLabelDao.GetPackingLabels(noList, elo);
        }

        /// <summary>
        /// 根据父标签的条码列表查询
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByParentNos(List<string> parNoList, EagerLoadOptions eagerLoadOptions = null)
        {
            return _packingLabelDao.GetPackingLabelsByParentNos(parNoList, eagerLoadOptions);
        }

        /// <summary>
        /// 根据父标签的条码查询下属所有标签
        /// </summary>
        public virtual List<LabelBaseData> GetLabelBaseDatasByParentNos(List<string> parNoList)
        {
            return _packingLabelDao.GetLabelBaseDatasByParentNos(parNoList).ToList();
        }

        

        public virtual List<LabelBaseData> GetLabelBaseDatasByParentNo(string parNo)
        {
            // Single-parent form of GetLabelBaseDatasByParentNos, wrapping parNo in a one-item
            // list.
            return _packingLabelDao.GetLabelBaseDatasByParentNos(new List<string>{parNo}).ToList();
        }

         /// <summary>
        /// 根据父标签的条码查询下属所有标签
        /// </summary>
        public virtual List<LabelEagerData> GetLabelEagerDataByParentNos(string parNo)
        {
            // Takes one parent number and wraps it in a list for the DAO's list query.
            return _packingLabelDao.GetLabelEagerDataByParentNos(new List<string>{parNo}).ToList();
        }

        //根据物料或批次查找标签，物料、批次都存在时，物料优先
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByItemOrLot(double? itemId, string lotCode)
        {
            return _packingLabelDao.GetPackingLabelsByItemOrLot(itemId, lotCode);
        }

        /// <summary>
        /// 根据状态获取符合条件的标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsBySnState(List<string> noList, SNState sNState)
        {
            return _packingLabelDao.GetPackingLabelsBySnState(noList, sNState);
        }

        public virtual EntityList<PackingLabelEx> GetLabelDataByGroundings(List<string> noList, double itemId, string lot, double? locId, string lpn)
        {
            return _packingLabelDao.GetLabelDataByGroundings(noList, itemId, lot, locId, lpn);
        }

        /// <summary>
        /// 获取期初库存导入中ASN行的标签数据
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByInvOnhandInit(List<string> asnNoList, List<string> flags)
        {
            return _packingLabelDao.GetPackingLabelsByInvOnhandInit(asnNoList, flags);
        }

        /// <summary>
        /// 获取期初库存导入中ASN行的标签数据
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByInvOnhandInit2(List<string> sns)
        {
            return _packingLabelDao.GetPackingLabelsByInvOnhandInit2(sns);
        }

        /// <summary>
        /// 根据ROOTID查询ROOTID下所有标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByRootId(string anyLabelNo, EagerLoadOptions elo)
        {
            return _packingLabelDao.GetPackingLabelsByRootId(anyLabelNo, elo);
        }

        /// <summary>
        /// 根据ROOTID查询ROOTID下所有标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByRootId(double rootId, EagerLoadOptions elo = null)
        {
            return _packingLabelDao.GetPackingLabelsByRootId(rootId, elo);
        }

        /// <summary>
        /// 根据ROOTIDS查询ROOTIDS下所有的标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelByRootIds(List<double> rootIds)
        {
            return _packingLabelDao.GetPackingLabelByRootIds(rootIds);
        }

        public virtual EntityList<PackingLabelEx> CriteriaGetPackingLabels(PackingLabelExCriteria criteria)
        {
            return _packingLabelDao.CriteriaGetPackingLabels(criteria);
        }

        /// <summary>
        /// 采集标签
        /// </summary>
        public virtual LabelCollectData GetLabelCollectData(string no, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelCollectData(no, containScarped);
        }

        public virtual List<LabelBaseData> GetLabelBaseDatas(List<string> noList, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelBaseDatas(noList, containScarped).ToList();
        }

        public virtual List<LabelBaseData> GetLabelBaseDatas(List<double> idList, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelBaseDatas(idList, containScarped).ToList();
        }

        public virtual List<LabelBaseData> GetHighestLabelBaseDatas(List<string> nos)
        {
            return _packingLabelDao.GetHighestLabelBaseDatas(nos);
        }

        //查询包装标签与扫描标签的最顶层包装标签的关系
        public virtual IList<LabelBaseData> GetRelationDatas(List<string> nos)
        {
            // Collects one OR clause per number. It stays null until the first number is added, so
            // nos needs at least one entry, or Expression.Lambda below has no body to build from.
            Expression ex = null;
            // Single parameter t shared by every clause, so all comparisons refer to the same row.
            ParameterExpression p = Expression.Parameter(typeof(PackingLabelEx), "t");
            //IN条件
            MemberExpression fNo = Expression.Property(p, "No");
            MemberExpression fPackageNo = Expression.Property(p, "PackageNo");
            // For nos [A, B] the loop builds ((t.No == A || t.PackageNo == A) || (t.No == B ||
            // t.PackageNo == B)). This matches each listed label itself and every row whose
            // PackageNo is one of the numbers.
            foreach (string no in nos)
            {
                // Constants are typed as string so each Equal compares two string operands.
                var cNo = Expression.Equal(fNo, Expression.Constant(no, typeof(string)));
                var cPackageNo = Expression.Equal(fPackageNo, Expression.Constant(no, typeof(string)));

                var or = Expression.OrElse(cNo, cPackageNo);
                // The first pair becomes the whole expression, and each later pair is OR-ed onto
                // what has been built so far.
                if (ex == null)
                {
                    ex = or;
                }
                else
                {
                    ex = Expression.OrElse(ex, or);
                }

            }
            var q = DB.Query<PackingLabelEx>();
            // Wraps the combined body as t => ... and applies it as the row filter.
            q = q.Where(Expression.Lambda<Func<PackingLabelEx, bool>>(ex, new[] { p }));


            // Names the columns to read; they carry the same names as the LabelBaseData members.
            q.Select(f => new
            {
                Id = f.Id,
                No = f.No,
                PackageNo = f.PackageNo,
                Qty = f.Qty,
                RootId = f.RootId,
                IsScrapped = f.IsScrapped,
                ItemId = f.ItemId,
                IsSequence = f.IsSequence,
                Lot = f.Lot,
                IsMixPacking = f.IsMixPacking
            });

            var rs = q.ToList<LabelBaseData>();
            return rs;
        }

        public virtual List<LabelBaseDataExt> GetLabelBaseDataExts(List<string> noList, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelBaseDataExts(noList, containScarped).ToList();
        }

        public virtual IList<LabelBaseDataExt> GetLabelBaseDataExtsByLpn(string lpn, List<SNState> states, bool containScarped = false)
        {
            return _packingLabelDao.GetLabelBaseDataExtsByLpn(lpn, states, containScarped);
        }

        public virtual List<LabelBaseDataExt> GetLowestLabelBaseDataExts(List<string> rootNos)
        {
            return _packingLabelDao.GetLowestLabelBaseDataExts(rootNos).ToList();
        }

        public virtual List<LabelBaseDataExt> GetLowestLabelBaseDataExts(string labelNo)
        {
            // Wraps the single label number in a one-item list for the list-based lowest-level
            // query.
            return _packingLabelDao.GetLowestLabelBaseDataExts(new List<string> { labelNo }).ToList();
        }

        public virtual List<LabelBaseDataExt> GetLowestLabelBaseDataExts(List<double> highestLabelIds)
        {
            return _packingLabelDao.GetLowestLabelBaseDataExts(highestLabelIds).ToList();
        }

        public virtual List<LabelBaseDataExt> GetLowestLabelBaseDataExts(double labelId)
        {
            // The single-id form calls its own DAO overload instead of wrapping the id in a list.
            return _packingLabelDao.GetLowestLabelBaseDataExts(labelId).ToList();
        }

        /// <summary>
        /// 获取最底层
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual List<LabelEagerData> GetLowestLabelEagerDatas(string no)
        {
            return _packingLabelDao.GetLowestLabelEagerDatas(no).ToList();
        }

        /// <summary>
        /// 获取最内层标签
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual LabelEagerData GetInnerLabelEagerData(string no)
        {
            return _packingLabelDao.GetInnerLabelEagerDatas(no);
        }

        /// <summary>
        /// 获取指定父标签(多个)下包装标签数量
        /// </summary>
        public virtual IList<PackageLabelCount> GetLabelCounByParentNos(List<string> parNoList)
        {
            return _packingLabelDao.GetLabelCounByParentNos(parNoList);
        }

        
        public virtual EntityList<PackingLabelEx> GetLowestPackingLabelEx(string no, EagerLoadOptions elo)
        {
            return _packingLabelDao.GetLowestPackingLabelEx(no, elo);
        }

        public virtual EntityList<PackingLabelEx> GetLowestPackingLabelEx(string no, Func<EagerLoadOptions, EagerLoadOptions> elo)
        {
            // Builds a fresh EagerLoadOptions, lets the caller's function configure it, and
            // forwards the result to the overload that takes the options directly.
            return GetLowestPackingLabelEx(no, elo(new EagerLoadOptions()));
        }

        public virtual PackingLabelEx GetLabelEx(string no, EagerLoadOptions elo)
        {
            return _packingLabelDao.GetLabelEx(no, elo);
        }

        /// <summary>
        /// 根据包装标签条码查询最顶层的树
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelExTree(List<string> labelNos)
        {
            return _packingLabelDao.GetPackingLabelExTree(labelNos);
        }

        /// <summary>
        /// 获取最顶层包装标签详细
        /// </summary>
        /// <param name="rootIds"></param>
        /// <returns></returns>
        public virtual List<LabelCollectData> GetLabelCollectDatasTreeByRootIds(List<double> rootIds)
        {
            return _packingLabelDao.GetLabelCollectDatasTreeByRootIds(rootIds).ToList();
        }

        /// <summary>
        /// 根据包装标签条码获取包装标签信息
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual IList<LabelCollectData> GetPackingLabelDatasTree(List<string> labelNos)
        {
            return _packingLabelDao.GetPackingLabelDatasTree(labelNos); 
        }

        /// <summary>
        /// 根据包装标签ID获取包装标签信息
        /// </summary>
        /// <param name="labelIds"></param>
        /// <returns></returns>
        public virtual IList<LabelCollectData> GetPackingLabelDatasTree(List<double> labelIds)
        {
            return _packingLabelDao.GetPackingLabelDatasTree(labelIds);
        }

        /// <summary>
        /// 根据标签条码查询标签数据(标签类型、包装类型、序列号)
        /// </summary>
        public virtual List<LabelCollectData> GetLabelCollectDatas(List<string> nos)
        {
            return _packingLabelDao.GetLabelCollectDatas(nos).ToList();
        }

        public virtual IList<LabelItemViewData> GetLabelItemViewDatas(List<string> labelNos)
        {
            return _packingLabelDao.GetLabelItemViewDatas(labelNos);
        }

        public virtual List<PackingLabelRoot> GetPackingLabelRoots(List<string> lowestNos)
        {
            return _packingLabelDao.GetPackingLabelRoots(lowestNos);
        }

        public virtual List<string> GetPackingLabelNosByNo(string labelNo)
        {
            return _packingLabelDao.GetPackingLabelNosByNo(labelNo);
        }

        public virtual List<double> GetOutPackingLabelIds(List<double> innerPackingLabelIds)
        {
            return _packingLabelDao.GetOutPackingLabelIds(innerPackingLabelIds);
        }

        #endregion

        /// <summary>
        /// 根据ASN明细Id查询包装标签条码集合
        /// 按照批次号，SN，Id升序排序
        /// </summary>
        public virtual List<LabelBaseDataExt> GetLabelNoList(double asnDetailId, double itemId, string lot)
        {
            return _packingLabelDao.GetLabelNoList(asnDetailId, itemId, lot).ToList();
        }

        /// <summary>
        /// 根据ASN单号查询对应的包装标签集合
        /// 根据实际包装对应的LineNo去关联查询
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetLabelDataList(string asnNo, string lineNo, PagingInfo pagingInfo)
        {
            return _packingLabelDao.GetLabelDataList(asnNo, lineNo, pagingInfo);
        }

        /// <summary>
        /// 根据ASN单号查询对应的包装标签集合
        /// 根据实际包装对应的LineNo去关联查询
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="lineNo">ASN行号</param>
        /// <param name="isScrapped">是否过滤已作废，null表示不过滤</param>
        /// <param name="pagingInfo">分页条件</param>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(string asnNo, string lineNo, bool? isScrapped, PagingInfo pagingInfo = null)
        {
            return _packingLabelDao.GetEffectiveLabels(asnNo, lineNo, isScrapped, pagingInfo);
        }

        /// <summary>
        /// 根据物料 批次 效期查询未作废,未使用的标签 一维特性 二维特性
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="lotCode"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(double itemId, string itemExtProp, string lotCode, DateTime dt)
        {
            return _packingLabelDao.GetEffectiveLabels(itemId, itemExtProp, lotCode, dt);
        }


        /// <summary>
        /// 根据收货计划单号行号查询包装标签集合
        /// 根据实际包装对应的LootNo去关联查询
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(string asnNo, string lineNo, double? packingTypeId, PagingInfo pagingInfo = null)
        {
            // This overload and the bool? one share the (string, string, ?, PagingInfo) shape. A
            // bare null as the third argument cannot pick between them, so callers need a typed
            // value or a cast.
            return _packingLabelDao.GetEffectiveLabels(asnNo, lineNo, packingTypeId, pagingInfo);
        }

        /// <summary>
        /// 根据来源单据获取包装标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(double sourceId, string sourceType)
        {
            return _packingLabelDao.GetEffectiveLabels(sourceId, sourceType);
        }

        /// <summary>
        /// 根据来源单据获取包装标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(List<double> sourceIds, string sourceType)
        {
            return _packingLabelDao.GetEffectiveLabels(sourceIds, sourceType);
        }

        /// <summary>
        /// 根据成品批生成标志
        /// </summary>
        /// <param name="generateLotFlag">成品批生成标志</param>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabelsByFlag(string generateLotFlag, string asnNo, double? packingTypeId, PagingInfo pagingInfo = null)
        {
            return _packingLabelDao.GetEffectiveLabelsByFlag(generateLotFlag, asnNo, packingTypeId, pagingInfo);
        }

        /// <summary>
        /// 根据ASNNO查询标签集合(第一层为满箱标签)(批量ID)
        /// </summary>
        public virtual List<LabelBaseData> GetPackingLabelsByAsnNo(string asnNo, List<double> itemIds)
        {
            return _packingLabelDao.GetPackingLabelsByAsnNo(asnNo, itemIds).ToList();
        }

        /// <summary>
        /// 按照来源获取顶层的包装标签 来源为asndetailId和SN
        /// </summary>
        public virtual LabelBaseDataExt GetPackingLabelByAsnDetail(double? sourceId, string no)
        {
            return _packingLabelDao.GetPackingLabelByAsnDetail(sourceId, no);
        }
        /// <summary>
        /// 全部作废ASN关联标签
        /// </summary>
        public virtual void LabelScrapByAsn(string asnNo)
        {
            _packingLabelDao.LabelScrapByAsn(asnNo);
        }

        /// <summary>
        /// Throws when any tree found for the given numbers has a sequenced label that is not in
        /// snNoList.
        /// </summary>
        public virtual void CheckCollectSns(List<string> snNoList)
        {
            // An empty list returns before any query, so nothing is checked.
            if(!snNoList.Any())
                return;
            // Loads the tree rows for the numbers; each row carries RootId, so they can be grouped
            // per tree below.
            var datas=_packingLabelDao.GetPackingLabelDatasTree(snNoList);

            // Keyed by the number itself for membership tests. ToDictionary throws
            // ArgumentException if snNoList holds the same number twice.
            var snNoDic = snNoList.ToDictionary(p => p);

            // Per RootId, collects the numbers of rows flagged IsSequence and fails if any is
            // absent from snNoList. For example, root R holding sequenced S1 and S2 with snNoList
            // [S1] fails on S2, and the message names R.
            datas.GroupBy(f=>f.RootId)
                .ForEach(a=>
                    {
                        var sumsns = a.Where(f=>f.IsSequence).Select(f => f.No).ToList();

                        if(sumsns.Any(f=>!snNoDic.ContainsKey(f)))
                        {
                            // The root is the row in the group whose Id equals the group key
                            // RootId; its number goes into the message.
                            var label=a.FirstOrDefault(f=>f.Id==a.Key);
                            throw new ValidationException("未完整采集包装标签[{0}]下所有序列号".L10nFormat(label.No));
                        }
                    });
        }

        /// <summary>
        /// Same check as the one-argument form, but over allPacks supplied by the caller, so no
        /// tree query runs and allPacks must already hold the trees to check.
        /// </summary>
        public virtual void CheckCollectSns(List<string> snNoList, List<LabelCollectData> allPacks)
        {
            if (!snNoList.Any())
                return;

            // As above, a repeated number in snNoList makes ToDictionary throw ArgumentException.
            var snNoDic = snNoList.ToDictionary(p => p);

            allPacks.GroupBy(f => f.RootId)
                .ForEach(a => {
                    var sumsns = a.Where(f => f.IsSequence).Select(f => f.No).ToList();

                    if (sumsns.Any(f => !snNoDic.ContainsKey(f))) {
                        var label = a.FirstOrDefault(f => f.Id == a.Key);
                        throw new ValidationException("未完整采集包装标签[{0}]下所有序列号".L10nFormat(label.No));
                    }
                });
        }
        #region 校验非空
        /// <summary>
        /// 校验空标签
        /// </summary>
        public virtual void ValidateNullPackingLabel(PackingLabelEx label, string no)
        {
            // A scrapped label gets the same not-exist message as a missing one.
            if (label == null || label.IsScrapped)
            {
                throw new ValidationException(LabelNotExistMsg.L10nFormat(no));
            }
        }

        /// <summary>
        /// 校验空标签
        /// </summary>
        public virtual void ValidateNullLabelBaseData(LabelBaseData label, string no)
        {
            // Same rule as for the entity form, applied to base data.
            if (label == null || label.IsScrapped)
            {
                throw new ValidationException(LabelNotExistMsg.L10nFormat(no));
            }
        }


        /// <summary>
        /// 校验空标签
        /// </summary>
        public virtual void ValidateNullPackingLabels(EntityList<PackingLabelEx> labels, List<string> nos)
        {
            // A null result reports every requested number, comma-joined.
            if (labels == null)
            {
                throw new ValidationException(LabelNotExistMsg.FormatArgs(string.Join(",", nos)));
            }
            // Only counts are compared, and IsScrapped is not checked here. On a mismatch the
            // message names the numbers absent from the result; for example, nos [A, B, C] with
            // labels A and C reports B.
            if (labels.Count != nos.Count)
            {
                var noLabels = nos.Except(labels.Select(p => p.No).ToList());
                throw new ValidationException(LabelNotExistMsg.FormatArgs(string.Join(",", noLabels)));
            }
        }

        /// <summary>
        /// 校验空标签
        /// </summary>
        public virtual void ValidateNullPackingLabels(IList<LabelCollectData> labels, List<string> nos)
        {
            // Same rules as the EntityList overload, applied to LabelCollectData rows.
            if (labels == null)
            {
                throw new ValidationException(LabelNotExistMsg.FormatArgs(string.Join(",", nos)));
            }
            if (labels.Count != nos.Count)
            {
                var noLabels = nos.Except(labels.Select(p => p.No).ToList());
                throw new ValidationException(LabelNotExistMsg.FormatArgs(string.Join(",", noLabels)));
            }
        }
        #endregion

        #region 新增,修改,删除包装标签

        public virtual void InsertPackingLabels(EntityList<PackingLabelEx> labels, OperateType operateType, string changeDesc = null)
        {
            // A null list is ignored, with nothing inserted or logged.
            if (labels == null)
                return;
            // Inserts first, then writes the log with the given OperateType and description. No
            // affected-row check is made here.
            _packingLabelDao.InsertPackingLabels(labels);
            _packingLabelLogService.InsertPackingLabelLogs(labels, operateType, changeDesc);
        }

        /// <summary>
        /// 新增包装标签，不写标签日志
        /// </summary>
        public virtual void InsertPackingLabels(EntityList<PackingLabelEx> labels)
        {
            // A null list is ignored; this overload writes no log.
            if (labels == null)
                return;
            _packingLabelDao.InsertPackingLabels(labels);
        }

        /// <summary>
        /// 按条码更新包装标签，不写标签日志
        /// </summary>
        public virtual void UpdatePackingLabels(List<string> labelNos, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction)
        {
            // No log is written; the overload taking OperateType records the change.
            _packingLabelDao.UpdatePackingLabels(labelNos, updateAction);
        }

        /// <summary>
        /// 按 Id 更新包装标签，不写标签日志
        /// </summary>
        /// <summary>
        /// 根据Id更新单个包装标签
        /// </summary>
        public virtual void UpdatePackingLabel(double labelId, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction)
        {
            // Wraps the single id in a one-item list for the id-based DAO update.
            _packingLabelDao.UpdatePackingLabels(new List<double> { labelId }, updateAction);
        }

        public virtual void UpdatePackingLabels(List<double> labelIds, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction)
        {
            _packingLabelDao.UpdatePackingLabels(labelIds, updateAction);
        }

        public virtual void UpdatePackingLabels(List<double> labelIds, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction, OperateType operateType, string changeDesc = null)
        {
            // The DAO returns the affected row count. Logs are written for the same ids only when
            // at least one row changed.
            var rs = _packingLabelDao.UpdatePackingLabels(labelIds, updateAction);
            if (rs > 0)
            {
                _packingLabelLogService.InsertPackingLabelLogs(labelIds, operateType, changeDesc);
            }
        }

        public virtual void UpdatePackingLabels(List<string> labelNos, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction, OperateType operateType, string changeDesc = null)
        {
            // Same as the id form but keyed by label numbers, with the log service resolved from
            // the container at this point.
            var rs = _packingLabelDao.UpdatePackingLabels(labelNos, updateAction);
            if (rs > 0)
            {
                AppRuntime.Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(labelNos, operateType, changeDesc);
            }
        }

        /// <summary>
        /// 根据父标签条码更新包装标签
        /// </summary>
        /// <param name="packageNos">父标签条码</param>
        /// <param name="updateAction">更新内容</param>
        /// <param name="operateType">操作类型</param>
        public virtual void UpdatePackingLabelByParentNos(List<string> packageNos, Action<CYVIVO.Domain.IEntityUpdate<PackingLabelEx>> updateAction, OperateType operateType)
        {
            // Updates the rows whose parent number is in packageNos. The log is written per parent
            // list, and only when rows changed.
            var rs = _packingLabelDao.UpdatePackingLabelByParentNos(packageNos, updateAction);
            if (rs > 0)
            {
                AppRuntime.Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogByParents(packageNos, operateType);
            }
        }

        /// <summary>
        /// 根据ROOTID修改包装标签
        /// </summary>
        public virtual int UpdatePackingLabelByRootId(List<double> oldRootIds, double newRootId)
        {
            // An empty list returns 0 without calling the DAO. Otherwise the DAO's count is
            // returned as is.
            if (!oldRootIds.Any())
                return 0;
            return _packingLabelDao.UpdatePackingLabelByRootId(oldRootIds, newRootId);
        }
        /// <summary>
        /// 根据标签ID修改包装标签
        /// </summary>
        public virtual int UpdatePackingLabelByIds(List<double> labelIds, double newRootId)
        {
            // An empty list returns 0 without calling the DAO.
            if (!labelIds.Any())
                return 0;
            return _packingLabelDao.UpdatePackingLabelByIds(labelIds, newRootId);
        }

        public virtual void DeletePackingLabels(List<double> ids)
        {
            // Empty ids skip the DAO. OperateType.Deleted logs follow only when at least one row
            // was deleted.
            if (!ids.Any()) return;
            var rs = _packingLabelDao.DeletePackingLabels(ids);
            if (rs > 0)
            {
                _packingLabelLogService.InsertPackingLabelLogs(ids, OperateType.Deleted);
            }
        }

        #endregion

        /// <summary>
        /// 绑定集合
        /// </summary>
        public virtual LabelCollectData BindingPackingLabels(List<string> bingdingLabelNos, string bindingPackageNo, bool isAutoUnPack = false)
        {
            // A new handle per call, so the IsAutoUnPack value set here applies only to this
            // binding.
            var handle = new BindingLabelHandle();
            handle.IsAutoUnPack = isAutoUnPack;

            return handle.Execute(bingdingLabelNos, bindingPackageNo);
        }

        /// <summary>
        /// 绑定混合包标签
        /// </summary>
        public virtual LabelCollectData BindingMixPackingLabels(List<string> bingdingLabelNos, string bindingPackageNo, bool isAutoUnPack,bool isMixItemPacking)
        {
            // Both flags are set on a fresh handle before Execute, so they hold only for this
            // call.
            var handle = new BindingMixLabelHandle();
            handle.IsAutoUnPack = isAutoUnPack;
            handle.IsMixItemPacking = isMixItemPacking;

            return handle.Execute(bingdingLabelNos, bindingPackageNo);
        }

        /// <summary>
        /// 绑定混合包标签：isCreateVirtualItem 为混物料包装（父标签生成混合虚拟物料）；isDragonFishLabel 仅标识标签来源，不影响绑定
        /// </summary>
        public virtual LabelCollectData BindingMixPackingLabels(List<string> bingdingLabelNos, string bindingPackageNo, bool isDragonFishLabel, bool isCreateVirtualItem, bool isAutoUnPack = false)
        {
            // Drops isDragonFishLabel and passes isCreateVirtualItem as isMixItemPacking. The
            // target overload takes isAutoUnPack before the mix flag, so argument order differs
            // between the two.
            return BindingMixPackingLabels(bingdingLabelNos, bindingPackageNo, isAutoUnPack, isCreateVirtualItem);
        }


        /// <summary>
        /// 解绑包装标签
        /// </summary>
        /// <param name="unBindingNos">如果父子标签完全解绑，则解绑标签至顶层标签</param>
        /// <param name="isUpLabelAssign"></param>
        /// <param name="isCheckReturn">是否强合校验标签为退货状态</param>
        public virtual void UnBindingPackingLabels(List<string> unBindingNos, IList<LabelCollectData> labelDatas = null, bool isUpLabelAssign = true, bool isCheckReturn = true)
        {
            // A new handle per call, configured entirely before Execute.
            var handle = new UnBindingLabelHandle();
            // When given, labelDatas is handed to the handle keyed by No, and a repeated No makes
            // ToDictionary throw ArgumentException. When null, LabelTreeDic is left as the handle
            // sets it.
            if (labelDatas != null)
                handle.LabelTreeDic = labelDatas.ToDictionary(p => p.No);

            handle.IsUpLabelAssign = isUpLabelAssign;
            handle.IsCheckReturn = isCheckReturn;
            handle.Execute(unBindingNos);
        }

        /// <summary>
        /// 根据标签条码获取装载单元条码
        /// </summary>
        /// <param name="sns">标签条码</param>
        /// <returns>装载单元</returns>
        public virtual EntityList<PackingLabelEx> GetChildrenBySns(params string[] sns)
        {
            // Keeps only the listed labels that have a PackageNo, and selects just the No column.
            return DB.Query<PackingLabelEx>()
                .Where(t => sns.Contains(t.No))
                .Where(t => t.PackageNo != null)
                .Select(t => new { t.No })
                .ToList(null, null);
        }
    }
}
