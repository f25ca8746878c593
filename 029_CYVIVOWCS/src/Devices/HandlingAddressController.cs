/*
 * Looks up the handling-address records of equipment by id, by equipment id with paging, by
 * equipment code, and by a storage location code. The location lookup first queries AGV and RGV
 * records whose in, out or move address strings mention the code's shelf segment. It then splits
 * each string on ';' or '|' into single addresses and keeps those containing the shelf. Those
 * addresses go with the full code to MatchLocCode, which accepts an exact match or a pattern whose
 * empty segments act as wildcards. Records that fail are dropped, and no state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Equipments;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.INV;
using CYVIVO.Core.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;

namespace CYVIVO.WCS.Devices
{
    public class HandlingAddressController : DomainController
    {
        /// <summary>
        /// Separators between the single addresses inside one address field; both ';' and '|' are
        /// accepted.
        /// </summary>
        private readonly char[] _splitChar = new char[] { ';', '|' };

        /// <summary>
        /// 通过id查询设备搬运地址
        /// </summary>
        /// <param name="ids">设备id</param>
        /// <returns></returns>
        public virtual EntityList<HandlingAddress> GetHandlingAddress(List<double> ids, EagerLoadOptions elo = null)
        {
            // Duplicate ids are removed before the Contains filter is built; a null list throws
            // from Distinct.
            ids = ids.Distinct().ToList();
            return Query<HandlingAddress>().Where(p => ids.Contains(p.Id)).ToList(null, elo);
        }

        /// <summary>
        /// 通过库位编码查询设备搬运地址
        /// </summary>
        /// <param name="locCode">库位编码</param>
        /// <returns></returns>
        public virtual List<HandlingAddress> GetHandlingAddressByLocationCode(string locCode)
        {
            // The code must split on '_' into at least six segments, and the segment at index 4 is
            // used as the shelf, e.g. A_B_C_D_S1_F gives shelf S1.
            string[] arr = locCode.Split('_');
            if (arr.Length < 6) throw new ValidationException("立库库位编码格式不对".L10N());
            string shelf = arr[4];
            // Database pre-filter on the shelf text, limited to AGV and RGV equipment types, with
            // view properties eager-loaded; each record is checked more strictly in memory below.
            var ha = Query<HandlingAddress>()
                .Where(p =>p.InInstructAddrs.Contains("%" + shelf + "%") ||
                            p.OutInstructAddrs.Contains("%" + shelf + "%") ||
                            p.MoveInstructAddrs.Contains("%" + shelf + "%"))
                    .Where(p => p.EquipAccount.EquipModel.EquipType.TypeCode == "AGV" || p.EquipAccount.EquipModel.EquipType.TypeCode == "RGV")
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Finding no candidate equipment is an error, not an empty result.
            if (ha.Count == 0)
            {
                throw new ValidationException("当前无法呼叫AGV或RGV[设备搬运地址中设备的地址是当前库位]");
            }
            var rst = new List<HandlingAddress>();
            // addrs is declared outside the loop and cleared for each record, so a record is
            // tested against its own addresses only.
            var addrs = new List<string>();
            ha.ForEach((p) =>
            {
                addrs.Clear();
                // In, move and out addresses are gathered into one list, and only pieces that
                // contain the shelf go on to the full-code check.
                p.InInstructAddrs
                    .Split(this._splitChar).Where(a => a.Contains(shelf))
                    .ForEach((a) => { addrs.Add(a); });
                p.MoveInstructAddrs
                    .Split(this._splitChar).Where(a => a.Contains(shelf))
                    .ForEach((a) => { addrs.Add(a); });
                p.OutInstructAddrs
                    .Split(this._splitChar).Where(a => a.Contains(shelf))
                    .ForEach((a) => { addrs.Add(a); });
                // A record is kept if any of its gathered addresses matches the full location
                // code.
                if (MatchLocCode(addrs, locCode))
                {
                    rst.Add(p);
                }
            });

            return rst;
        }

        /// <summary>
        /// 匹配库位编码
        /// </summary>
        /// <param name="addrs"></param>
        /// <param name="code">需要匹配的库位编码</param>
        /// <returns></returns>
        public virtual bool MatchLocCode(List<string> addrs, string code)
        {
            //判断是否立即存在
            if (addrs.Any(f => f == code))
            {
                return true;
            }
            else
            {
                // Fallback: keep the addresses whose part before ':' equals the code's part before
                // ':'. Both the candidates and the code are expected to contain ':', since the
                // part after it is read next.
                List<string> pass = new List<string>();
                addrs.ForEach((p) =>
                {
                    if (p.Split(':')[0] == code.Split(':')[0])
                    {
                        pass.Add(p);
                    }
                });
                bool rst = false;
                pass.ForEach((p) =>
                {
                    // Once one candidate matches, rst stays true and later candidates are skipped.
                    if (rst == false)
                    {
                        var temp = p.Split(':')[1].Split('_');
                        var codeSegments = code.Split(':')[1].Split('_');
                        // Only candidates with the same number of '_' segments after ':' can
                        // match, e.g. candidate P1:01__03 against code P1:01_02_03 gives three
                        // segments on each side.
                        if (temp.Length == codeSegments.Length)
                        {
                            rst = true;
                            for (int i = 0; i < temp.Length; i++)
                            {
                                // An empty candidate segment is a wildcard, and any other segment
                                // must equal the code's. In the example 01=01, the empty second
                                // segment is skipped and 03=03, so the result is true; P1:01_05_03
                                // would fail at the second segment.
                                if (rst == true &&
                                    temp[i] != string.Empty &&
                                    temp[i] != codeSegments[i])
                                {
                                    rst = false;
                                    break;
                                }
                            }
                        }
                    }
                });
                // False when no candidate shares both the prefix and the segment count.
                return rst;
            }
        }



        /// <summary>
        /// 分页查询指定ID 的搬运地址
        /// </summary>
        /// <param name="equipId">设备id</param>
        /// <returns></returns>
        public virtual EntityList<HandlingAddress> GetHandlingAddresses(double equipId, PagingInfo pagingInfo)
        {
            // Filters on the equipment's id; the paging info is passed straight to ToList.
            var query = Query<HandlingAddress>().Where(p => p.EquipAccountId == equipId);
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 查询指定设备code 的搬运地址
        /// </summary>
        /// <param name="deviceCode">设备Code</param>
        /// <returns></returns>
        public virtual EntityList<HandlingAddress> GetHandlingAddresses(string deviceCode)
        {
            // Matches through the referenced equipment's Code and returns every matching row
            // without paging.
            var query = Query<HandlingAddress>().Where(p => p.EquipAccount.Code == deviceCode);
            return query.ToList();
        }
    }
}
