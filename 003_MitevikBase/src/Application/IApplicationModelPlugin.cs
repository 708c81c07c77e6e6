/*
 * Describes a loadable application plugin. It carries display, licence and role metadata, offline
 * availability, the host it runs in, and factories for its application model or other types.
 * Plugins can form a tree through a parent name and a list of sub-plugins.
 */
using System.Collections.Generic;
using System.Windows;

namespace Mitevik.Base.Application
{
    public interface IApplicationModelPlugin
    {
        string Name { get; }
        string LicenseName { get; }
        string Description { get; }
        string LongDescription { get; }
        string VersionDescription { get; }
        string DefaultRole { get; }
        string[] Roles { get; }
        bool IsCorePlugin { get; }
        bool AvailableOffline { get; }

        /// <summary>
        /// Settable, so the host is attached after the plugin object is constructed.
        /// </summary>
        IApplicationModelHost Host { get; set; }
        /// <summary>
        /// Generic factory without type constraints, separate from the application-model factory
        /// below.
        /// </summary>
        T CreateInstance<T>();
        IApplicationModel CreateApplicationModelInstance();

        ResourceDictionary ResourceDictionary { get; }

        string ParentPluginName { get; set; }     // some plugins are child plugins of a parent
        List<IApplicationModelPlugin> SubPlugins { get; }
    }
}
