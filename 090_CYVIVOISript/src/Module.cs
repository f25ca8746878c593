/*
 * Registers a domain module whose initialization does nothing with the app.
 */
namespace CYVIVO.ISript
{
    using global::CYVIVO.Modules;

    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
