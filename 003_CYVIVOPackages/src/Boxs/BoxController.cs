/*
 * Reads and updates TurnoverBox rows. It finds one box by code, optionally narrowed by type, sets
 * the state of many boxes in chunks, and returns a single box to Idle before saving it.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Packages.Boxs
{
    /// <summary>
    /// 周转箱控制器
    /// </summary>
    public class BoxController : DomainController
    {
        /// <summary>
        /// 按编码获取周转箱，给出箱子类型时只在该类型中找
        /// </summary>
        /// <param name="code">周转箱编码</param>
        /// <param name="boxType">箱子类型</param>
        /// <returns>没有时为 null</returns>
        public virtual TurnoverBox GetTurnoverBox(string code, string boxType = null)
        {
            if (code.IsNullOrEmpty()) return null;
            var query = Query<TurnoverBox>().Where(p => p.Code == code);
            // A boxType is applied only when it is non-empty. A null or empty type searches boxes
            // of every type.
            if (!boxType.IsNullOrEmpty())
                query.Where(p => p.Type == boxType);
            // The eager load options request view properties, such as TurnoverBoxModelCode, along
            // with the box.
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批量设置周转箱状态
        /// </summary>
        /// <param name="ids">周转箱Id</param>
        /// <param name="state">状态</param>
        /// <returns>更新的行数</returns>
        public virtual int SaveTurnoverBoxsState(List<double> ids, BoxState state)
        {
            if (ids == null || ids.Count == 0) return 0;
            int count = 0;
            // Distinct drops repeated ids. SplitDataExecute then runs the update once per chunk,
            // with 1000 as the chunk size, and adds each chunk's row count. For example, 2500 ids
            // give chunks of 1000, 1000 and 500.
            ids.Distinct().ToList().SplitDataExecute(temp =>
            {
                // The cast to BoxState? is needed because TurnoverBox.State is nullable.
                count += DB.Update<TurnoverBox>().Set(p => p.State, (BoxState?)state).Where(p => temp.Contains(p.Id)).Execute();
            }, 1000);
            return count;
        }

        /// <summary>
        /// 解除周转箱的占用：回收后周转箱回到闲置状态
        /// </summary>
        /// <param name="box">周转箱</param>
        public virtual void UnbindTurnoverBoxBinding(TurnoverBox box)
        {
            if (box == null) return;
            box.State = BoxState.Idle;
            Save(box);
        }
    }
}
