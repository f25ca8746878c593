/*
 * Answers announcement queries for the logged-in user. GetList gathers effective announcements
 * that are open right now in up to three passes: public ones, ones linked to the current employee,
 * and ones linked to that employee's group, skipping ids already collected. GetCurrentEmployee
 * resolves the employee through the runtime identity's user id. GetAnnouncementCriteria narrows
 * GetList's result in memory, so it only ever searches what the current user can already see.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Documents;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Common.Announcements
{
	/// <summary>
	/// 公告
	/// </summary>
	public class AnnouncementController : DomainController
	{
		#region public and common
		/// <summary>
		/// 获取当前员工可见的有效公告
		/// </summary>
		public virtual EntityList<Announcement> GetList()
		{
			var result = new EntityList<Announcement>();
			// All three queries use this single timestamp so they agree on the window. Both bounds
			// are inclusive: for example, an announcement ending at 17:00 is still returned at
			// exactly 17:00.
			var currentTime = DateTime.Now;

			// 获取当前时间 
			var query1 = this.Query<Announcement>().Where(p => p.IsPublic == true && p.State == State.Effective && p.BeginDate <= currentTime && p.EndDate >= currentTime);

			// 获取所有人
			var items1 = query1.ToList();
			result.AddRange(items1);

			// 获取当前登录人
			var employee = GetCurrentEmployee();

			// 非员工返回
			if (employee == null)
			{
				// With no employee row for the current user, only the public announcements are
				// returned.
				return result;
			}

			// 登录了员工的，要获取更多的公告信息
			// 获取与当前人相关的信息
			var query2 = this.Query<Announcement>().Join<EmployeeInAnnouncement>((p, q) => p.Id == q.AnnouncementId && q.EmployeeId == employee.Id);
			// The IsPublic == false filter keeps out public announcements, which are already in
			// result from the first query.
			var items2 = query2.Where(p => p.IsPublic == false && p.State == State.Effective && p.BeginDate <= currentTime && p.EndDate >= currentTime).ToList();
			result.AddRange(items2);

			if(employee.EmployeeGroup != null)
			{
				// The ids are taken after the public and employee-linked items are added, so an
				// announcement linked to both the employee and their group is returned once.
				var ids = result.Select(p => p.Id).ToArray();
				// 获取与相关班组的相关信息
				var query3 = this.Query<Announcement>().Join<EmployeeGroupInAnnouncement>((p, q) => p.Id == q.AnnouncementId && q.EmployeeGroupId == employee.EmployeeGroupId);
				var items3 = query3.Where(p => p.IsPublic == false && p.State == State.Effective && p.BeginDate <= currentTime && p.EndDate >= currentTime && !ids.Contains(p.Id)).ToList();

				result.AddRange(items3);
			}

			return result;
		}

		/// <summary>
		/// 获取当前登录员工
		/// </summary>
		public virtual Employee GetCurrentEmployee()
		{
			// Returns null when no employee row carries the current identity's user id.
			var result = this.Query<Employee>().Where(p => p.UserId == AppRuntime.Identity.UserId).FirstOrDefault();
			return result;
		}

		/// <summary>
		/// 根据公告Id获取公告
		/// </summary>
		/// <param name="id">公告Id</param>
		/// <returns></returns>
		public virtual Announcement GetAnnouncementById(double id)
		{
			var query = this.Query<Announcement>().Where(p => p.Id == id);

			var result = query.FirstOrDefault();
			return result;
		}
		#endregion

		#region User Announcement
		/// <summary>
		/// 获取指定条件下的公告列表
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList<Announcement> GetAnnouncementCriteria(UserAnnouncementCriteria criteria)
		{
			var result = new EntityList<Announcement>();

			if (criteria == null)
			{
				throw new ArgumentNullException("criteria");
			}

			// The search starts from GetList, so only announcements visible to the current user
			// right now can match. The filters stay deferred until AddRange enumerates them.
			IEnumerable<Announcement> criteriaItems = GetList();

			if (criteria.Subject.IsNotEmpty())
			{
				// Matches are exact. Each filled criterion narrows the items kept so far, so an
				// item must match every filled criterion and is added once.
				criteriaItems = criteriaItems.Where(p => p.Subject == criteria.Subject);
			}

			if (criteria.Content.IsNotEmpty())
			{
				criteriaItems = criteriaItems.Where(p => p.Content == criteria.Content);
			}

			if (criteria.Publisher != null)
			{
				// The Publisher check only decides whether to filter; the comparison itself is
				// between the announcement's CreateBy and criteria.PublisherId.
				criteriaItems = criteriaItems.Where(p => p.CreateBy == criteria.PublisherId);
			}

			result.AddRange(criteriaItems);

			return result;
		}
		#endregion
	}
}
