/*
 * Attaches static handlers to RepositoryDataProvider's Submitting and Submitted events. For each
 * submitted entity, it runs the events that SubmitEventContainer holds for the entity's runtime
 * type, each wrapped in an EventTrace scope. No events run while DbMigration is running, or for
 * types carrying the matching ignore attribute.
 */
using CYVIVO.Data.DbMigration;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    ///  实体提交拦截器
    /// </summary>
    public class EntitySubmitInterceptor
	{
		/// <summary>
		///  拦截实体提交
		/// </summary>
		public static void Intercept()
		{
			// Each call adds another subscription, and every additional subscription makes the
			// handlers fire once more per submit.
			RepositoryDataProvider.Submitting += RepositoryDataProvider_Submitting;
			RepositoryDataProvider.Submitted += RepositoryDataProvider_Submitted;
		}

		private static void RepositoryDataProvider_Submitted(object sender, EntitySubmittedEventArgs e)
		{
			var type = e.Entity.GetType();
            //提交事件变化后控制缓存过期
            if (e.Entity is SubmitEvent)
            {
                SubmitEventContainer.Instance.UpdateSubmitVersion(type);
            }
            // With inherit set to false, only attributes declared directly on the concrete type
            // are seen.
            if (DbMigration.IsRuning || type.IsDefined(typeof(IgnoreSubmittedAttribute), false))
				return;
			var events = SubmitEventContainer.Instance.GetSubmittedEvents(type);
			foreach (var ev in events)
			{
				using (EventTrace.Start("Submitted", ev))
				{
					ev.Invoke(e);
				}
			}
		}

		private static void RepositoryDataProvider_Submitting(object sender, EntitySubmittingEventArgs e)
		{
			var type = e.Entity.GetType();
            if (DbMigration.IsRuning||type.IsDefined(typeof(IgnoreSubmittingAttribute),false))
				return;
			// Events run in the order the container returns them.
			var events = SubmitEventContainer.Instance.GetSubmittingEvents(type);
			foreach (var ev in events)
			{
				using (EventTrace.Start("Submitting", ev))
				{
					ev.Invoke(e);
				}
			}
		}
	}
}
