/*
 * Validation rule for Pusher that breaks when no receiver would remain: it counts stored receivers
 * not in the pending delete list, and only when none remain does it check the in-memory list.
 */
using System;
using System.Linq;

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.Alert
{
    [DisplayName("接收人必选验证")]
	[Description("必须选择接收人")]
	public class ReceiverRequireRule : EntityRule<Pusher>
	{
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var p=entity as Pusher;
			var old= RepositoryFactory.Find<Receiver>().GetByParentId(p.Id, null, null)as CYVIVO.Domain.EntityList<Receiver>;
			//获取两个Id列表
			var oldList = old.Select(r=>r.Id).ToList();
			var delList = p.ReceiverList.DeletedList.OfType<Receiver>().Select(r=>r.Id).ToList();
			
			//计算原来的去掉删除的之后剩余的数量
			var Exc = oldList.Except(delList).Count();
			// E.g. stored {1,2} and deleted {1,2} give Exc 0, so an empty ReceiverList breaks the
			// rule; deleted {1} leaves Exc 1 and passes without checking the list.
			if(Exc==0)
			{
				if(p.ReceiverList == null || p.ReceiverList.Count==0)
				{
					e.BrokenDescription = "必须选择接收人".L10N();
				}
			}
		}
	}
}
