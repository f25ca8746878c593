/*
 * Seeds the process segment table with five fixed segments, creating only those whose code is not
 * already stored, so repeated runs add nothing new.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Elec.MES.ProcessSegments
{
    /// <summary>
    /// 扩展的工序段控制器
    /// </summary>
    public class ProcessSegmentExtController : DomainController
    {
        #region 系统数据初始化

        /// <summary>
        /// SMT工序段
        /// </summary>
        public const string SMT_SEGMENT = "SMT";

        /// <summary>
        /// DIP工序段
        /// </summary>
        public const string DIP_SEGMENT = "DIP";

        /// <summary>
        /// 初始化数据库工序段代码服务
        /// </summary>
        public virtual void InitProcessSegment()
        {
            var codes = new List<string>() {
            SMT_SEGMENT,
            DIP_SEGMENT,
            "FEOL",
            "Coating",
            "FA"};
            // Names pair with codes by index, so both lists must keep the same length and order;
            // index 2, for example, gives code FEOL the name 前加工.
            var names = new List<string> { SMT_SEGMENT, DIP_SEGMENT, "前加工", "涂装", "组装" };
            var segs = Query<CYVIVO.Resources.ProcessSegments.ProcessSegment>().Where(p => codes.Contains(p.Code)).ToList();
            for (int i = 0; i < codes.Count; i++)
            {
                if (!segs.Any(p => p.Code == codes[i]))
                {
                    var seg = new CYVIVO.Resources.ProcessSegments.ProcessSegment();
                    seg.Code = codes[i];
                    seg.Name = names[i];
                    // Only the first entry, SMT, is marked as split; for i = 1 (DIP) the saved
                    // segment gets IsSplit false.
                    seg.IsSplit = (i == 0) ? true : false;
                    RepositoryFactory.Save(seg);
                }
            }
        }

        #endregion 系统数据初始化
    }
}
