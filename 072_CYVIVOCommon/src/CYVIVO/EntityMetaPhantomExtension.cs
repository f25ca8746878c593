using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class EntityMetaPhantomExtension
    {
        /// <summary>
        /// Phantom support also switches on in-memory deletion of children; disabling reverts both
        /// settings.
        /// </summary>
        public static void EnablePhantoms(this EntityMeta meta)
        {
            meta.IsPhantomEnabled = true;
            meta.Property(PhantomEntityExtension.IS_PHANTOMProperty).MapColumn();
            meta.DeletingChildrenInMemory = true;
        }
        public static void DisablePhantoms(this EntityMeta meta)
        {
            meta.IsPhantomEnabled = false;
            meta.Property(PhantomEntityExtension.IS_PHANTOMProperty).DontMapColumn();
            meta.DeletingChildrenInMemory = false;
        }
    }
}
