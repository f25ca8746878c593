/*
 * Keeps set-up time entries in four lookup tables, each keyed by front object and then behind
 * object, and scoped by resource id, by resource type, by factory id, or not at all. InitData
 * fills the tables from a flat list, putting each entry into the narrowest scope it names. GetData
 * then reads them for a facility and a front/behind pair. It builds candidate key lists that mix
 * the exact objects with the "=", "!" and "*" keys, and first tries pairs in which one side is
 * exact, across all four scopes. Only after that does it try key-to-key pairs, returning the first
 * non-null hit, or null when nothing matches.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.SetTimes;
using CYVIVO.Common;
using CYVIVO.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public sealed class SetTimeDataDic
    {
        /// <summary>
        /// Resource scope, searched as level 0: facility ID to front key to behind key, filled only
        /// from entries that carry a WipResourceId.
        /// </summary>
        private Dictionary<double?, Dictionary<string, Dictionary<string, SetTimeInfo>>> DicRes_Data { get; set; } = new Dictionary<double?, Dictionary<string, Dictionary<string, SetTimeInfo>>>();

        /// <summary>
        /// Resource-type scope, searched as level 1, keyed by the trimmed ResourceType and holding
        /// entries without a WipResourceId.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, SetTimeInfo>>> DicResType_Data { get; set; } = new Dictionary<string, Dictionary<string, Dictionary<string, SetTimeInfo>>>();

        /// <summary>
        /// Factory scope, searched as level 2, holding entries with neither a WipResourceId nor a
        /// ResourceType.
        /// </summary>
        private Dictionary<double?, Dictionary<string, Dictionary<string, SetTimeInfo>>> DicFactory_Data { get; set; } = new Dictionary<double?, Dictionary<string, Dictionary<string, SetTimeInfo>>>();

        /// <summary>
        /// Global scope, searched last as level 3, for entries with none of the three scope fields.
        /// </summary>
        private Dictionary<string, Dictionary<string, SetTimeInfo>> Dic_Data { get; set; } = new Dictionary<string, Dictionary<string, SetTimeInfo>>();

        /// <summary>
        /// Seed of both candidate lists: GetData drops "=" or "!" depending on whether front equals
        /// behind, and drops all three for an empty side.
        /// </summary>
        private readonly List<string> LstInitLogic = new List<string> { "=", "!", "*" };

        /// <summary>
        /// Example: front "A" and behind "B" give the lists ["A","!","*"] and ["B","!","*"]. With
        /// isForFront it tries ("A","B"), ("!","B") and ("*","B") at levels 0 to 3, then ("A","!")
        /// and ("A","*") at each level, and finally ("!","!") and ("*","*"). An exact-behind hit at
        /// the global level therefore beats an exact-front hit at the resource level.
        /// </summary>
        public SetTimeInfo GetData(Facility fa, string front, string behind, bool isForFront = true)
        {
            List<string> lstFrontLogic = new List<string>();
            List<string> lstBehindLogic = new List<string>();

            lstFrontLogic.AddRange(LstInitLogic);
            lstBehindLogic.AddRange(LstInitLogic);

            // An empty front can match only entries stored under the literal "NULL" key, never the
            // wildcard keys.
            if (String.IsNullOrEmpty(front))
            {
                lstFrontLogic.Add("NULL");
                lstFrontLogic.Remove("*");
                lstFrontLogic.Remove("!");
                lstFrontLogic.Remove("=");
            }
            else
            {
                // The exact object goes first so it is tried before any wildcard; a front that is
                // itself "=", "!" or "*" is not added twice.
                if (!lstFrontLogic.Contains(front))
                    lstFrontLogic.Insert(0, front);
            }

            if (String.IsNullOrEmpty(behind))
            {
                lstBehindLogic.Add("NULL");
                lstBehindLogic.Remove("*");
                lstBehindLogic.Remove("!");
                lstBehindLogic.Remove("=");
            }
            else
            {
                if (!lstBehindLogic.Contains(behind))
                    lstBehindLogic.Insert(0, behind);
            }

            // "!" entries apply only when the two objects differ and "=" entries only when they
            // are equal.
            if (front == behind)
            {
                lstFrontLogic.Remove("!");
                lstBehindLogic.Remove("!");
            }
            else
            {
                lstFrontLogic.Remove("=");
                lstBehindLogic.Remove("=");
            }

            SetTimeInfo value = null;

            //  先尋找製程代號
            //  先由前至後去尋找
            if (isForFront)
            {
                // First pass holds behind exact and varies front; it returns null at once when
                // behind is empty.
                value = GetDataBaseForFront(fa, behind, lstFrontLogic);

                if (value != null)
                    return value;

                // The exact behind has already been paired with every front candidate, so it is
                // not tried again.
                lstBehindLogic.Remove(behind);

                value = GetDataBaseForBehind(fa, front, lstBehindLogic);

                if (value != null)
                    return value;

                // Leaves only the remaining keys for the closing key-to-key loop.
                lstFrontLogic.Remove(front);
            }
            else
            {
                // Same two passes in the opposite order, so an exact-front hit at any level wins
                // over an exact-behind hit.
                value = GetDataBaseForBehind(fa, front, lstBehindLogic);

                if (value != null)
                    return value;

                lstFrontLogic.Remove(front);

                value = GetDataBaseForFront(fa, behind, lstFrontLogic);

                if (value != null)
                    return value;

                lstBehindLogic.Remove(behind);
            }

            // Last resort: key-to-key pairs, again working outward from level 0.
            for (int i = 0; i < 4; i++)
            {
                foreach (var frontLogic in lstFrontLogic)
                {
                    foreach (var behindLogic in lstBehindLogic)
                    {
                        if (String.IsNullOrEmpty(front) && String.IsNullOrEmpty(behind) && frontLogic == behindLogic && frontLogic == "=")
                            continue;

                        // Pairs of two different wildcards such as ("!","*") are skipped.
                        if (!CheckKey(frontLogic, behindLogic))
                            continue;

                        value = GetDataBase(fa, frontLogic, behindLogic, i);

                        if (value != null)
                            return value;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// False only when both keys are among "=", "!" and "*" and differ; any pair that includes
        /// an exact object or "NULL" passes.
        /// </summary>
        private bool CheckKey(string front, string behind)
        {
            if ((front == "=" || front == "!" || front == "*") && (behind == "=" || behind == "!" || behind == "*") && front != behind)
                return false;

            return true;
        }

        /// <summary>
        /// Level picks the table: 0 by facility ID, 1 by resource type, 2 by factory ID, and 3 the
        /// global one; any other level yields null. A hit needs every key present, and the chain
        /// stops at the first missing one.
        /// </summary>
        private SetTimeInfo GetDataBase(Facility fa, string front, string behind, int level)
        {
            Dictionary<string, Dictionary<string, SetTimeInfo>> lv1 = null;
            Dictionary<string, SetTimeInfo> lv2 = null;
            SetTimeInfo value = null;
            if (level == 0)
            {
                if (DicRes_Data.TryGetValue(fa.ID, out lv1) &&
                    lv1.TryGetValue(front, out lv2) &&
                    lv2.TryGetValue(behind, out value))
                    return value;
                else
                    return null;
            }
            else if (level == 1)
            {
                var resType = fa.ResourceType;
                // A facility without a resource type skips level 1 instead of looking up an empty
                // key.
                if (!String.IsNullOrEmpty(resType) &&
                    DicResType_Data.TryGetValue(resType, out lv1) &&
                    lv1.TryGetValue(front, out lv2) &&
                    lv2.TryGetValue(behind, out value))
                    return value;
                else
                    return null;
            }
            else if (level == 2)
            {
                if (DicFactory_Data.TryGetValue(fa.FactoryID, out lv1) &&
                    lv1.TryGetValue(front, out lv2) &&
                    lv2.TryGetValue(behind, out value))
                    return value;
                else
                    return null;
            }
            else if (level == 3)
            {
                if (Dic_Data.TryGetValue(front, out lv2) &&
                    lv2.TryGetValue(behind, out value))
                    return value;
            }

            return null;
        }

        /// <summary>
        /// Pairs the exact front with each behind candidate for level 0 and then up to level 3, so
        /// a narrower scope wins for the same pair; it returns null at once for an empty front.
        /// </summary>
        private SetTimeInfo GetDataBaseForBehind(Facility fa, string front, List<string> lstBehindLogic)
        {
            SetTimeInfo value = null;

            if (!String.IsNullOrEmpty(front))
            {
                for (int i = 0; i < 4; i++)
                {
                    foreach (var behindLogic in lstBehindLogic)
                    {
                        value = GetDataBase(fa, front, behindLogic, i);

                        if (value != null)
                            return value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of GetDataBaseForBehind, with behind held exact and the front candidates varied.
        /// </summary>
        private SetTimeInfo GetDataBaseForFront(Facility fa, string behind, List<string> lstFrontLogic)
        {
            SetTimeInfo value = null;

            if (!String.IsNullOrEmpty(behind))
            {
                for (int i = 0; i < 4; i++)
                {
                    foreach (var frontLogic in lstFrontLogic)
                    {
                        value = GetDataBase(fa, frontLogic, behind, i);

                        if (value != null)
                            return value;
                    }
                }
            }

            return null;
        }

        #region Init WIP-Resource SetUp Time DIC
        /// <summary>
        /// Each entry lands in exactly one table, chosen by the first scope field it has:
        /// WipResourceId, then a non-empty ResourceType, then FactoryId, otherwise the global
        /// table. Calling this again replaces only the scope keys it meets, plus the whole global
        /// table; other scope keys from earlier calls remain.
        /// </summary>
        public void InitData(IEnumerable<SetTimeInfo> lstSetTimeInfo)
        {
            //取得本次參數的結構存法
            //  1.以WIP層作為SetTime參數的最優先層
            #region Wip-Resouce

            var lwri = lstSetTimeInfo.Where(x => x.WipResourceId.HasValue).ToList();
            var gwri = lwri.GroupBy(x => x.WipResourceId);
            foreach (var wri in gwri)
            {
                DicRes_Data[wri.Key] = new Dictionary<string, Dictionary<string, SetTimeInfo>>();
                // Grouping on trimmed objects makes " A" and "A" a single key.
                var swri = wri.GroupBy(x => x.FrontObject.Trim());
                foreach (var fo in swri)
                {
                    DicRes_Data[wri.Key][fo.Key] = new Dictionary<string, SetTimeInfo>();
                    var gswri = fo.GroupBy(x => x.BehindObject.Trim());
                    foreach (var item in gswri)
                    {
                        // GroupBy keeps input order, so when several entries share a scope, front
                        // and behind, the earliest one is kept.
                        DicRes_Data[wri.Key][fo.Key.Trim()][item.Key] = item.FirstOrDefault();
                    }
                }
            }
            #endregion

            lwri = lstSetTimeInfo.Where(x => !x.WipResourceId.HasValue && !String.IsNullOrEmpty(x.ResourceType)).ToList();
            // Resource types are trimmed here, so the lookup matches only when the facility's
            // ResourceType has no surrounding spaces.
            var gwrri = lwri.GroupBy(x => x.ResourceType.Trim());
            //  2.以TYPE層作為SetTime參數的次優先層
            #region Wip-Resouce
            foreach (var wrri in gwrri)
            {
                DicResType_Data[wrri.Key] = new Dictionary<string, Dictionary<string, SetTimeInfo>>();
                var swbri = wrri.GroupBy(x => x.FrontObject.Trim());
                foreach (var fo in swbri)
                {
                    DicResType_Data[wrri.Key][fo.Key] = new Dictionary<string, SetTimeInfo>();
                    var gswri = fo.GroupBy(x => x.BehindObject.Trim());
                    foreach (var item in gswri)
                    {
                        DicResType_Data[wrri.Key][fo.Key][item.Key] = item.FirstOrDefault();
                    }
                }
            }
            #endregion
            lwri = lstSetTimeInfo.Where(x => !x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && x.FactoryId.HasValue).ToList();
            var gwff = lwri.GroupBy(x => x.FactoryId);
            //  3.以Factory作為SetTime參數的次優先層
            #region Wip-Facility
            foreach (var wff in gwff)
            {
                DicFactory_Data[wff.Key] = new Dictionary<string, Dictionary<string,SetTimeInfo>>();
                var sfo = wff.GroupBy(x => x.FrontObject.Trim());
                foreach(var fo in sfo)
                {
                    DicFactory_Data[wff.Key][fo.Key] = new Dictionary<string, SetTimeInfo>();
                    var gfo = fo.GroupBy(x => x.BehindObject.Trim());
                    foreach (var item in gfo)
                    {
                        DicFactory_Data[wff.Key][fo.Key][item.Key] = item.FirstOrDefault();
                    }
                }
                

            }
            #endregion
            lwri = lstSetTimeInfo.Where(x => !x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && !x.FactoryId.HasValue).ToList();
            Dic_Data = new Dictionary<string, Dictionary<string, SetTimeInfo>>();
            var swf = lwri.GroupBy(x => x.FrontObject.Trim());
            foreach (var fo in swf)
            {
                Dic_Data[fo.Key] = new Dictionary<string, SetTimeInfo>();
                var gswff = fo.GroupBy(x => x.BehindObject.Trim());
                foreach (var item in gswff)
                {
                    Dic_Data[fo.Key][item.Key] = item.FirstOrDefault();
                }
            }
        }
        #endregion
    }
}
