/*
 * Recomputes the mixed-batch and mixed-package state of labels under the given parent numbers by
 * setting up a new MixLabelHandle for each call and running it.
 */
using CYVIVO.Core.Common.Service;
using System.Collections.Generic;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.WMS.Labels.Handles;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 修改标签混批/混包服务
    /// </summary>
    public class UpdateMixLabelService : DomainService
    {
        /// <summary>
        /// 从服务容器取得的实例
        /// </summary>
        public static UpdateMixLabelService Instance => AppRuntime.Service.Resolve<UpdateMixLabelService>();

        /// <summary>
        /// 重算标签混批/混包状态
        /// </summary>
        public virtual void UpdatePackMix(List<string> parentNos, Dictionary<string, LabelCollectData> labelTreeDic = null, Dictionary<string, LabelSnLocationData> labelSnDic = null, Dictionary<double, List<ItemPackageRuleDtlData>> ruleDetailDic = null, bool? IsMixItemPacking=null, bool isFromUnBind=false)
        {        
            // A fresh handler is built on every call, so the caches and the flag set here apply to
            // this run only. Null dictionaries are handed over as null.
            var executor = new MixLabelHandle();
            executor.LabelTreeDic = labelTreeDic;
            executor.LabelSnDic = labelSnDic;
            executor.ruleDetailDic = ruleDetailDic;
            executor.IsMixItemPacking = IsMixItemPacking;
            // isFromUnBind is passed to the handler as the second argument.
            executor.Execute(parentNos, isFromUnBind);
        }
    }
}
