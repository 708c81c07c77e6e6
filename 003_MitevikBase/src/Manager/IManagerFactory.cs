/*
 * Supplies managers by type, lists them, and exposes liveness and connection string.
 */
using System.Collections.Generic;

namespace Mitevik.Base.Manager
{
    public interface IManagerFactory
    {
        bool IsAlive { get; }
        T GetManager<T>() where T : class;
        IList<IManager> Managers { get; }
        string ConnectionString { get; }
    }
}
