/*
 * Registers SYNC_ID as a long extension property on every Entity, excluded from serialization.
 * GetSyncID and SetSyncID read and write it, and IsDataSyncEnabled is the entity-meta key that
 * marks sync-enabled types.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.DataSync {
	[CompiledPropertyDeclarer]
	public static class DataSyncExtension {
		public const string IsDataSyncEnabled = "@IsDataSyncEnabled";
		// ID [Int64]
		public static readonly Property<long> SYNC_IDProperty = P<Entity>.RegisterExtension<long>("SYNC_ID", typeof(DataSyncExtension), new PropertyMetadata<long>() { Serializable = false });
		public static long GetSyncID(this Entity me) {
			return me.GetProperty(SYNC_IDProperty);
		}
		public static void SetSyncID(this Entity me, long value) {
			me.SetProperty(SYNC_IDProperty, value);
		}
	}
}
