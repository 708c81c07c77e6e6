namespace Mitevik.Base.Manager {
    using System;
    using System.Collections.Generic;
    using Mitevik.Base.Service;
    using Castle.DynamicProxy;
    /// <summary>
    /// The ProxyManagerFactory class provides managers as cached service proxies
    /// </summary>
    public class ProxyManagerFactory : IManagerFactory
    {
        /// <summary>
        /// Holds one cached proxy per requested interface type. All access is guarded by locking
        /// this dictionary.
        /// </summary>
        private Dictionary<Type, object> managerProxies;

        /// <summary>
        /// The string variable defines the username for proxy manager
        /// </summary>
        private string user;

        /// <summary>
        /// The string variable defines the password for proxy manager
        /// </summary>
        private string password;

        /// <summary>
        /// The ProxyManagerFactory defines the constructor for a ProxyManagerFactory
        /// </summary>
        /// <param name="managerHost"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        public ProxyManagerFactory(string managerHost, string user, string password)
        {
            ManagerHost = managerHost;
            managerProxies = new Dictionary<Type, object>();
            this.user = user;
            this.password = password;
        }



        /// <summary>
        /// The ManagerHost property holds the host the manager proxies connect to
        /// </summary>
        protected string ManagerHost { get; private set; }


        /// <summary>
        /// Always true, because no connection is made until GetManager creates a proxy.
        /// </summary>
        public bool IsAlive
        {
            get { return true; }
        }


        public T GetManager<T>() where T : class
        {
            // The lock makes the check-then-add atomic. Concurrent callers for the same T share
            // one proxy, and Add never meets a duplicate key.
            lock(managerProxies)
            {
                try
                {
                    if (managerProxies.ContainsKey(typeof(T)))
                    {
                        return (T)managerProxies[typeof(T)];
                    }
                    else
                    {
                        T manager = ProxyHelper.GetSecureManagedProxy<T>(ManagerHost, user, password);
                        managerProxies.Add(typeof(T), manager);
                        return manager;
                    }
                }
                catch (Exception)
                {
                    // Any failure while creating the proxy returns null and caches nothing, so a
                    // later call tries again.
                    return default(T);
                }
            }
        }

        /// <summary>
        /// The Managers property is not supported for proxy managers and returns null
        /// </summary>
        public IList<IManager> Managers
        {
            get { return null; }
        }

        /// <summary>
        /// The ConnectionString property returns the manager host
        /// </summary>
        public string ConnectionString 
        { 
            get { return ManagerHost; }
        }



      
    }
}
