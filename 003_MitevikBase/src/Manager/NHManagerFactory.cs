namespace Mitevik.Base.Manager
{
    using System;

    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using NHibernate.Cfg;
    using Mitevik.Base.Application;

    /// <summary>
    /// The NHManagerFactory class defines all methods and properties pertaining to a 
    /// Nhibernate Manager Factory
    /// </summary>
    public class NHManagerFactory : IManagerFactory
    {
        private NHibernate.Cfg.Configuration configuration;
        private NHibernate.ISessionFactory sessionFactory;
        private List<INHManager> plugins;
        private bool isAlive;

        /// <summary>
        /// The NHManagerFactory method defines how to load an Nhibernate Manager Factory
        /// </summary>
        /// <param name="configuration"></param>
        public NHManagerFactory(NHibernate.Cfg.Configuration configuration)
        {
            // Any failure in plugin loading or in building the session factory is handled here. It
            // leaves IsAlive false instead of throwing to the caller.
            try
            {
                this.configuration = configuration;
                // Plugins must load before BuildSessionFactory. Loading adds their assemblies'
                // mappings to the configuration, and mappings added after the build would be
                // missing from the factory.
                LoadPlugins();
                sessionFactory = this.configuration.BuildSessionFactory();
                // Every plugin shares the one session factory built above.
                foreach (INHManager manager in Plugins)
                    manager.SessionFactory = sessionFactory;
                isAlive = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
                isAlive = false;
            }

        }

        /// <summary>
        /// Defines whether the Manager Factory is alive or not
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return isAlive;
            }
        }
        

        /// <summary>
        /// The GetManager method returns the type of manager of type T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetManager<T>() where T : class
        {
            // Matches the full type name of T against each manager's ManagerType. The first match
            // wins, and null is returned when none matches.
            foreach (INHManager manager in plugins)
            {
                if (manager.ManagerType == typeof(T).FullName)
                    return (T)manager;
            }
            return default(T);
        }

        /// <summary>
        /// The LoadPlugins method defines and loads the plug-in DLLs into the Nhibernate configuration
        /// </summary>
        private void LoadPlugins()
        {
            AggregateCatalog aggregateCatalog = new AggregateCatalog();
            // Only DLLs in the application base directory whose names match Mitevik*Data*.dll are
            // scanned for INHManager exports.
            aggregateCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "Mitevik*Data*.dll"));

           CompositionContainer container = new CompositionContainer(aggregateCatalog);
            
            try
            {

                container.ComposeParts(this);
                // Several plugins can share one assembly. Tracking assembly full names keeps that
                // assembly's mappings from being added twice.
                List<string> allreadyLoaded = new List<string>();
                foreach (INHManager plugin in Plugins)
                {
                    if (!allreadyLoaded.Contains(plugin.GetType().Assembly.FullName))
                    {
                        try
                        {
                            configuration.AddAssembly(plugin.GetType().Assembly);
                            allreadyLoaded.Add(plugin.GetType().Assembly.FullName);
                        }
                        catch (Exception ex)
                        {
                            // A failure adding one assembly is written to the console and skipped.
                            // Other plugins still get their mappings, and the failed plugin stays
                            // in Plugins.
                            Console.WriteLine(ex.ToString());
                        }
                    }
                }
            }
            catch (CompositionException compositionException)
            {
                
                Console.WriteLine("Error Loading Plugins: " + compositionException.ToString());
                // Rethrown so the constructor's handler marks the factory as not alive.
                throw;
            }
        }

        /// <summary>
        /// MEF fills this list through the getter, which creates it on first access so it is never
        /// null.
        /// </summary>
        [ImportMany(typeof(INHManager))]
        public List<INHManager> Plugins
        {
            get
            {
                if (plugins == null)
                    plugins = new List<INHManager>();

                return plugins;
            }
        }

        /// <summary>
        /// The Managers Property defines that the collection of IManagers returned are simply passed as 
        /// Plugin managers
        /// </summary>
        public IList<IManager> Managers
        {
            // Returns a new list on every call, so changes to it do not alter the plugin list.
            get { return new List<IManager>(this.Plugins); }
        }

        /// <summary>
        /// The Connection String property defines the SQL database configuration string
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return configuration.Properties["connection.connection_string"];
            }
        }
    }
}
