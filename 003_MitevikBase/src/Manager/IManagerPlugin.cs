/*
 * Plugin exposing the manager Type it provides, unlike IManager's string.
 */
using System;
using log4net;
using NHibernate;
using Configuration = NHibernate.Cfg.Configuration;

namespace Mitevik.Base.Manager
{
    public interface IManagerPlugin
    {
        Type ManagerType { get; }
    }
}
