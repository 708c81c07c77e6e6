/*
 * Manager backed by an NHibernate session factory, which is settable after construction.
 */
using log4net;
using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace Mitevik.Base.Manager
{
    public interface INHManager : IManager
    {
        ISessionFactory SessionFactory { get; set; }
    }
}
