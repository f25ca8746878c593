/*
 * Hooks timestamp support into entity metadata setup. Intercept subscribes to EntityMetaConfigured
 * and removes TIME_STAMP from convention column mapping, so it must run before the metas it should
 * affect are configured.
 */
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Utils;
using CYVIVO.ObjectModel;
using CYVIVO.Context;

namespace CYVIVO.Common.TimeStamp {
	public class TimeStampInterceptor {

		public static void Intercept() {
			EntityMetaRepository.EntityMetaConfigured += EntityMetaRepository_EntityMetaConfigured;
			EntityConvention.ExceptMapColumnProperties.Add( TimeStampExtension.TIME_STAMPProperty );
		}

		private static void EntityMetaRepository_EntityMetaConfigured( object sender , EntityMetaEventArgs e ) {
			// Entities without a mapped table are left unchanged.
			if(e.Meta.TableMeta == null || !e.Meta.TableMeta.IsMappingTabel) {
				return;
			}

			// A missing or null @IsTimeStampEnabled entry counts as false, so only an explicit
			// true enables timestamps.
			if(e.Meta.GetPropertyOrDefault<bool ?>( TimeStampExtension.IsTimeStampEnabled , null ).GetValueOrDefault()) {
				e.Meta.EnableTimeStamp();
			}
		}
	}
}
