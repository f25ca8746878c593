/*
 * Keeps history rows for entities whose meta sets EntityConvention@IsVersionEnabled, and keeps
 * VERSION and SOURCE_ID out of convention column mapping. Before each update, the stored row is
 * copied into a new row that carries the old version and the source id, and the updated entity
 * gets the next version. Queries add SOURCE_ID = 0 to hide these copies. The filter is skipped
 * while VersionQueryContext.NeedVersionData is set in the current AppContext, as it is inside a
 * DontFilterVersions scope.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Context;
using AppContext = CYVIVO.Context.AppContext;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;

namespace CYVIVO.Common.Version {
	public class VersionInterceptor {

		public static void Intercept() {
			RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
			RepositoryDataProvider.Updating += RepositoryDataProvider_Updating;

			EntityConvention.ExceptMapColumnProperties.Add( VersionExtension.VERSION_Property );
			EntityConvention.ExceptMapColumnProperties.Add( VersionExtension.SOURCE_ID_Property );
		}

		private static void RepositoryDataProvider_Updating( object sender, EntityCUDEventArgs e ) {
			var dataProvider = sender as RepositoryDataProvider;

			if(dataProvider.Repository.EntityMeta.GetPropertyOrDefault<bool>( "EntityConvention@IsVersionEnabled" , false)) {
				var query = new CommonQueryCriteria();
				query.Add( new PropertyMatch( Entity.IdProperty , BinaryOp.Equal , e.Entity.GetId() ) );

				// Reads the stored row before it is overwritten. For example, a stored version of
				// 3 gives the update version 4 and the history copy version 3.
				var dbEntity = dataProvider.Repository.GetFirstBy( query );
				var dbVersion = dbEntity.GetVersion();
				e.Entity.SetVersion( dbVersion + 1 );

				var dbEntityClone = Activator.CreateInstance( dataProvider.Repository.EntityType ) as Entity;
				dbEntityClone.Clone( dbEntity , CloneOptions.ReadDbRow() );
				// A fresh id keeps the copy apart from the source row. The source row's id goes
				// into SOURCE_ID instead.
				dbEntityClone.GenerateId();
				dbEntityClone.SetSourceId( ((object)dbEntity.GetId()).ConvertTo<double>() );
				dbEntityClone.SetVersion( dbVersion );
				// The copy is marked New so that saving it adds its own row.
				dbEntityClone.PersistenceStatus = PersistenceStatus.New;
				RepositoryFactory.Save( dbEntityClone );
			}
		}

		private static void RepositoryDataProvider_Querying( object sender , QueryingEventArgs e ) {
			var dataProvider = sender as RepositoryDataProvider;

			if(dataProvider.Repository.EntityMeta.GetPropertyOrDefault<bool>( "EntityConvention@IsVersionEnabled" , false ) && !VersionQueryContext.NeedVersionData) {
				var versionAppender = new VersionWhereAppender();
				versionAppender.Append( e.Args.Query );
			}
		}
	}

	class VersionWhereAppender : MainTableWhereAppender {
		protected override IConstraint GetCondition( ITableSource mainTable , IQuery query ) {
			var idColumn = mainTable.FindColumn( VersionExtension.SOURCE_ID_Property );

			// Tables without a SOURCE_ID column get no extra condition.
			if(idColumn == null) {
				return null;
			} else {
				return idColumn.Equal( 0 );
			}
		}
	}

	/// <summary>
	/// 版本数据查询上下文
	/// </summary>
	public static class VersionQueryContext {
		private const string NeedVersionDataKey = "Platform.Domain.Versions.VersionQueryContext.NeedVersionData";

		/// <summary>
		/// 是否需要版本数据
		/// </summary>
		public static bool NeedVersionData {
			get {
				object needVersionDataObj = null;
				AppContext.Items.TryGetValue( NeedVersionDataKey , out needVersionDataObj );
				// An unset key reads as false, so filtering is on by default.
				return needVersionDataObj != null && (bool)needVersionDataObj;
			}
			private set {
				AppContext.Items[NeedVersionDataKey] = BooleanBoxes.Box( value );
			}
		}

		/// <summary>
		/// 需要查询版本数据
		/// </summary>
		public static IDisposable DontFilterVersions() {
			var agent = new VersionDataScopeAgent();
			agent.OldValue = NeedVersionData;
			NeedVersionData = true;

			return agent;
		}

		/// <summary>
		/// Dispose restores the value captured when the scope opened, so nested scopes unwind in
		/// order. Disposing an inner scope leaves the value true while an outer scope is still
		/// open.
		/// </summary>
		private class VersionDataScopeAgent : IDisposable {
			internal bool OldValue;

			public void Dispose() {
				NeedVersionData = OldValue;
			}
		}
	}
}
