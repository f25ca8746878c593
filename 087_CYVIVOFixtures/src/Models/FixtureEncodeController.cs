/*
 * Reads fixture encodes by code, by an id list, or as a keyword-filtered sorted page, and loads
 * and saves the FixtureMachine rows of one encode. GetFixtureMachine returns stored rows or
 * unsaved defaults with an all-zero StrIsCheck. FixtureMachineSave then either saves such new rows
 * as given or updates only StrIsCheck on rows that already have ids.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Fixtures.Enums;
using CYVIVO.Logging;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Core.FixtureAccounts;
namespace CYVIVO.Fixtures.Models
{
    public class FixtureEncodeController : DomainController
    {
        /// <summary>
        /// 查询工治具机台
        /// </summary>
        /// <param name="FixtureEncodeId">工治具编码Id</param>
        /// <returns></returns>
        public virtual EntityList<FixtureMachine> GetFixtureMachine(double FixtureEncodeId)
        {
            var fixtureMachine = Query<FixtureMachine>().Where(m => m.FixtureEncodeId == FixtureEncodeId).ToList();
            // Two or more stored rows are returned as they are. Fewer, including exactly one, fall
            // through, and the defaults below are returned instead of the stored row.
            if (fixtureMachine.Count >= 2)
            {
                return fixtureMachine;
            }
            var defaultZero = new StringBuilder();
            // Fifty "0," pieces make 100 characters. Removing the last comma leaves 99: fifty
            // zeros separated by commas, within the 240 limit on StrIsCheck.
            for (var i = 0; i < 50; i++)
            {
                defaultZero.Append("0,");
            }

            defaultZero.Remove(defaultZero.Length - 1, 1); ;
            EntityList<FixtureMachine> strIschecks = new();
            var fxtureMachineTypes = new List<FixtureMachineType>((FixtureMachineType[])Enum.GetValues(typeof(FixtureMachineType)));
            // One unsaved row per FixtureMachineType value, two with the values defined
            // (WireDrawing, Winding); nothing is saved here.
            foreach (var type in fxtureMachineTypes)
            {
                var v = new FixtureMachine();
                v.FixtureEncodeId = FixtureEncodeId;
                v.FixtureMachineType = type;
                v.StrIsCheck = defaultZero.ToString();
                strIschecks.Add(v);
            }

            return strIschecks;
        }

        /// <summary>
        /// 工治具机台保存
        /// </summary>
        /// <param name="data">工治具机台</param>
        public virtual void FixtureMachineSave(EntityList<FixtureMachine> data)
        {
            if (data.Count == 0)
            {
                throw new ValidationException("参数不能为空");
            }
            // Only the first item's Id picks the path. Nonzero reloads the stored rows and copies
            // just StrIsCheck onto them; incoming ids with no stored row are dropped. ToDictionary
            // throws if two items share an Id.
            if (data.FirstOrDefault().Id != 0)
            {
                var ids = data.Select(m => m.Id).ToList();
                var datas = data.ToDictionary(m => m.Id, m => m);
                var notMachines = Query<FixtureMachine>().Where(m => ids.Contains(m.Id)).ToList();
                foreach (var item in notMachines)
                {
                    item.StrIsCheck = datas[item.Id].StrIsCheck;
                }
                RepositoryFactory.Save(notMachines);
            }
            else
            {
                RepositoryFactory.Save(data);
            }
        }

        /// <summary>
        /// 通过工治具编码
        /// </summary>
        /// <param name="code">工治具编码</param>
        /// <returns></returns>
        public virtual FixtureEncode GetFixtureEncode(string code)
        {
            return this.Query<FixtureEncode>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 根据工治具Ids获取工治具编码
        /// </summary>
        /// <param name="fixtureIds">工治具Ids</param>
        public virtual EntityList<FixtureEncode> GetFixtureEncodes(List<double> fixtureIds)
        {
            return fixtureIds.SplitContains(tempIds => this.Query<FixtureEncode>().Where(p => tempIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 申请备货单拉工治具可用状态规格
        /// </summary>
        /// <param name="pagingInfo">分页</param>
        /// <param name="keyword">查询条件</param>
        /// <returns></returns>
        public virtual EntityList<FixtureEncode> GetAllStateFixtureEncodes(PagingInfo pagingInfo,string keyword)
        {
            var query= this.Query<FixtureEncode>();
            if (keyword.IsNotEmpty())
                query.Where(p=>p.Code.Contains(StringCommon.AddLike(keyword,StringCommon.PadLikLocation.AfterAdd)));
            return query.OrderByDescending(p=>p.Diameter).OrderByDescending(p=>p.ApertureQty).ToList(pagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        } 
    }
}
