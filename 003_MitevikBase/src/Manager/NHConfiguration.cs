/*
 * Builds an NHibernate Configuration directly from a session-factory configuration object through
 * DoConfigure.
 */
namespace Mitevik.Base.Manager {
    using NHibernate.Cfg;
    using NHibernate;

    public class NHConfiguration : Configuration 
    {
        public NHConfiguration(ISessionFactoryConfiguration config)
        {
            base.DoConfigure(config);
        }
    }
}
