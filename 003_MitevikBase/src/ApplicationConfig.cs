/*
 * Resolves application settings by looking first for a command-line argument of the form
 * name=value and, when that is absent or empty, reading the config file's appSettings or
 * connectionStrings. Each public property reads its value through GetConfigurationValue on first
 * access and keeps it in a static backing field. String properties treat an empty field as unread,
 * so an empty result is looked up again on every access. Nullable and null-sentinel fields are
 * cached after the first read, whatever they hold. Numeric settings fall back to fixed defaults
 * when the value is missing or does not parse.
 */
using Mitevik.Base.Application;
using System;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mitevik.Base
{
    public static class ApplicationConfig
    {
        /// <summary>
        /// Selects which config-file section GetConfigurationValue reads when no command-line value
        /// is found.
        /// </summary>
        enum ConfigurationType
        {
            ConnectionString,
            AppSetting
        }

        /// <summary>
        /// Returns a non-empty command-line value if one exists, otherwise the config-file value. A
        /// missing app setting gives null. A missing connection string is logged as an error, and
        /// the empty string is returned.
        /// </summary>
        private static string GetConfigurationValue(ConfigurationType configurationType, string commandLineArgumentName, string configKey) 
        {
            string configurationValue = string.Empty;

            // check for command-line argument
            var commandLinePattern = string.Format(string.Format(@"^{0}=(.*?)$", commandLineArgumentName));

            // Scans every process argument, including the executable path at position 0; only the
            // first matching argument is used.
            var foundConfigValue = Environment.GetCommandLineArgs()
                .Select(arg => new { arg, matches = new Regex(commandLinePattern, RegexOptions.IgnoreCase).Matches(arg) })
                .Where(e => e.matches.Count > 0)
                .Select(e => e.matches[0].Groups[1]);

            if (foundConfigValue.Count() > 0)
            {
                configurationValue = foundConfigValue.First().Value;

                // An option given with nothing after '=' is logged as a warning and treated as
                // absent, so the config file is consulted next.
                if (string.IsNullOrEmpty(configurationValue))
                {
                    ExceptionHandler.ApplicationLog.WarnFormat("No configuration value supplied for command-line option '{0}'", commandLineArgumentName);
                }
            }

            // Also reached when no argument matched at all.
            if (string.IsNullOrEmpty(configurationValue))
            {
                // check app.config value
                try
                {
                    // AppSettings returns null for a missing key, which the numeric properties
                    // test for. ConnectionStrings returns null for a missing key, so reading
                    // ConnectionString throws and the catch below handles it.
                    configurationValue = configurationType == ConfigurationType.AppSetting ?
                        ConfigurationManager.AppSettings[configKey] : ConfigurationManager.ConnectionStrings[configKey].ConnectionString;
                }
                catch (NullReferenceException)
                {
                    ExceptionHandler.ApplicationLog.ErrorFormat("Could not find config key '{0}' in the application config file.", configKey);
                }
            }

            return configurationValue;
        }

        /// <summary>
        /// A plain settable string. Its initial value is three lines joined with CRLF.
        /// </summary>
        public static string ContactDetails { get; set; } = "Sample Systems Limited, Example House, " + "\r\n" +
                "1 Example Street, Suite 100, Exampletown, United Kingdom, EX1 1AA. " + "\r\n" +
                "Tel +44 0000 000000, Email: support@vendor.example";

        private static string fm2pConnectionString = string.Empty;
        public static string Fm2pServerConnectionString
        {
            get
            {
                // An empty field counts as unread, so the lookup repeats until it produces a
                // non-empty value.
                if (string.IsNullOrEmpty(fm2pConnectionString))
                {
                    fm2pConnectionString = GetConfigurationValue(ConfigurationType.ConnectionString, "fm2pcs", "Mitevik.FM2P.Server");
                }

                return fm2pConnectionString;
            }
        }

        private static string ldapConnectionString = string.Empty;
        public static string LdapConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(ldapConnectionString))
                {
                    // Any exception from the lookup leaves the value empty, so this getter does
                    // not throw.
                    try
                    {
                        ldapConnectionString = GetConfigurationValue(ConfigurationType.ConnectionString, "ldapcs", "LDAP.Connection");
                    }
                    catch
                    {
                        ldapConnectionString = string.Empty;
                    }
                }

                return ldapConnectionString;
            }
        }
        private static string ldapRootOu = string.Empty;
        public static string LdapRootOu
        {
            get
            {
                if (string.IsNullOrEmpty(ldapRootOu))
                {
                    try
                    {
                        ldapRootOu = GetConfigurationValue(ConfigurationType.AppSetting, "ldaprootou", "LDAP_RootOU");
                    }
                    catch
                    {
                        ldapRootOu = string.Empty;
                    }
                }

                return ldapRootOu;
            }
        }

        private static string fm2pServerUri = string.Empty;
        public static string Fm2pServerUri
        {
            // A non-empty value makes App.OnStartup set GlobalOptions.IsFm2pClient and use the
            // server proxy for managers.
            get { if (string.IsNullOrEmpty(fm2pServerUri)) { fm2pServerUri = GetConfigurationValue(ConfigurationType.AppSetting, "serveruri", "FM2PServerUri"); } return fm2pServerUri; }
        }

        private static string fm2pSslUri = string.Empty;
        public static string Fm2pSslUri
        {
            get { if (string.IsNullOrEmpty(fm2pSslUri)) { fm2pSslUri = GetConfigurationValue(ConfigurationType.AppSetting, "ssluri", "FM2PSslUri"); } return fm2pSslUri; }
        }

        private static string authenticationProvider = string.Empty;
        public static string AuthenticationProvider
        {
            get 
            { 
                if (string.IsNullOrEmpty(authenticationProvider)) 
                { 
                    // The value is a type name that App.OnStartup resolves with Type.GetType and
                    // instantiates. With an empty argument name, it can come from the command line
                    // only through an argument starting with '='.
                    authenticationProvider = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "IAuthenticationProvider"); 
                } 
                return authenticationProvider; 
            }
        }

        /// <summary>
        /// Null marks the value as unread. After the first read the field is at least empty, so the
        /// lookup happens only once.
        /// </summary>
        private static string enableRemoteAuthenticator = null;
        public static bool EnableRemoteAuthenticator
        {
            get 
            { 
                if (enableRemoteAuthenticator == null)
                {
                    // The ?? operator turns a missing key, which AppSettings returns as null, into
                    // an empty string so that the null sentinel is cleared.
                    enableRemoteAuthenticator = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "EnableRemoteAuthenticator") ?? "";
                }
                // Only the text 'true', in any letter case, enables the setting; any other value,
                // including an empty one, gives false.
                return enableRemoteAuthenticator != null && enableRemoteAuthenticator.ToLower() == "true";
            }
        }

        /// <summary>
        /// Uses the same null-sentinel caching and 'true' test as EnableRemoteAuthenticator.
        /// </summary>
        private static string useAtDomainUsername = null;
        public static bool UseAtDomainUsername
        {
            get
            {
                if (useAtDomainUsername == null)
                {
                    useAtDomainUsername = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "UseAtDomainUsername") ?? "";
                }
                return useAtDomainUsername != null && useAtDomainUsername.ToLower() == "true";
            }
        }

        /// <summary>
        /// This setting and the three after it are read with an empty argument name and re-read on
        /// each access while they are empty.
        /// </summary>
        private static string remoteAuthenticatorType = string.Empty;
        public static string RemoteAuthenticatorType
        {
            get 
            { 
                if (string.IsNullOrEmpty(remoteAuthenticatorType)) 
                { 
                    remoteAuthenticatorType = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "RemoteAuthenticatorType"); 
                } 
                return remoteAuthenticatorType; 
            }
        }

        private static string remoteAuthenticatorServer = string.Empty;
        public static string RemoteAuthenticatorServer
        {
            get 
            { 
                if (string.IsNullOrEmpty(remoteAuthenticatorServer)) 
                { 
                    remoteAuthenticatorServer = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "RemoteAuthenticatorServer"); 
                } 
                return remoteAuthenticatorServer; 
            }
        }

        private static string remoteAuthenticatorContainer = string.Empty;
        public static string RemoteAuthenticatorContainer
        {
            get 
            { 
                if (string.IsNullOrEmpty(remoteAuthenticatorContainer)) 
                { 
                    remoteAuthenticatorContainer = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "RemoteAuthenticatorContainer"); 
                } 
                return remoteAuthenticatorContainer; 
            }
        }

        private static string remoteAuthenticatorGroupsBaseDN = string.Empty;
        public static string RemoteAuthenticatorGroupsBaseDN
        {
            get 
            { 
                if (string.IsNullOrEmpty(remoteAuthenticatorGroupsBaseDN)) 
                { 
                    remoteAuthenticatorGroupsBaseDN = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "RemoteAuthenticatorGroupsBaseDN"); 
                } 
                return remoteAuthenticatorGroupsBaseDN; 
            }
        }

        private static string remoteAuthenticatorSitesBaseDN = string.Empty;
        public static string RemoteAuthenticatorSitesBaseDN
        {
            get 
            { 
                if (string.IsNullOrEmpty(remoteAuthenticatorSitesBaseDN)) 
                { 
                    remoteAuthenticatorSitesBaseDN = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "RemoteAuthenticatorSitesBaseDN"); 
                } 
                return remoteAuthenticatorSitesBaseDN; 
            }
        }

        /// <summary>
        /// Cached after the first read, whatever the result.
        /// </summary>
        private static bool? useClientIdentity;
        public static bool UseClientIdentity
        {
            get 
            { 
                if (!useClientIdentity.HasValue) 
                { 
                    bool clientIdentity;
                    // bool.TryParse accepts 'true' or 'false' in any letter case. A missing or
                    // unparseable value leaves clientIdentity false, so the property is false.
                    bool.TryParse(GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "UseClientIdentity"), out clientIdentity); 
                    useClientIdentity = clientIdentity; 
                } 
                return useClientIdentity.Value; 
            }
        }

        private static int? kDocFileSizeLimit;
        /// <summary>
        /// The setting is multiplied by 1,000,000; for example, '25' gives 25000000. A value that
        /// is missing, empty or not an integer gives 0.
        /// </summary>
        public static int KDocFileSizeLimit
        {
            get
            {
                if (!kDocFileSizeLimit.HasValue)
                {
                    var fileSizeLimit = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "KDocFileSizeLimit") ;
                    // A missing key arrives as null. An empty value arrives as an empty string,
                    // which TryParse rejects, so both give 0.
                    if (fileSizeLimit != null)
                    {
                        int fileSizeLimitAsInt;
                        if (int.TryParse(fileSizeLimit, out fileSizeLimitAsInt))
                        {
                            kDocFileSizeLimit = fileSizeLimitAsInt * 1000000;
                        }
                        else
                        {
                            kDocFileSizeLimit = 0;
                        }
                    }
                    else
                    {
                        kDocFileSizeLimit = 0;
                    }
                }
                return kDocFileSizeLimit.Value;
            }
        }

        private static int? opcInputsSigFig;
        /// <summary>
        /// Defaults to 12 when the value is missing or not an integer. Any parsed integer,
        /// including zero or a negative one, is used as it is.
        /// </summary>
        public static int OPCInputsSigFig
        {
            get
            {
                if (!opcInputsSigFig.HasValue)
                {
                    var sigFig = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "OPCInputsSigFig");
                    if (sigFig != null)
                    {
                        int sigFigAsInt;
                        if (int.TryParse(sigFig, out sigFigAsInt))
                        {
                            opcInputsSigFig = sigFigAsInt;
                        }
                        else
                        {
                            opcInputsSigFig = 12;
                        }
                    }
                    else
                    {
                        opcInputsSigFig = 12;
                    }
                }
                return opcInputsSigFig.Value;
            }
        }

        private static double? kimsOPCChartInterval;
        public static double KIMSOPCChartInterval
        {
            get
            {
                if (!kimsOPCChartInterval.HasValue)
                {
                    // double.TryParse uses the current culture, so the decimal separator follows
                    // the machine's regional settings. The default is 2.
                    var chartInterval = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "KIMSOPCChartInterval");
                    if (chartInterval != null)
                    {
                        double chartIntervalAsDbl;
                        if (double.TryParse(chartInterval, out chartIntervalAsDbl))
                        {
                            kimsOPCChartInterval = chartIntervalAsDbl;
                        }
                        else
                        {
                            kimsOPCChartInterval = 2;
                        }
                    }
                    else
                    {
                        kimsOPCChartInterval = 2;
                    }
                }
                return kimsOPCChartInterval.Value;
            }
        }

        private static int? kimsOPCPrecision;
        public static int KIMSOPCPrecision
        {
            get
            {
                if (!kimsOPCPrecision.HasValue)
                {
                    // Defaults to 1 when the value is missing or not an integer.
                    var kimsOpcPrecision = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "KIMSOPCPrecision");
                    if (kimsOpcPrecision != null)
                    {
                        int kimsOpcPrecisionAsInt;
                        if (int.TryParse(kimsOpcPrecision, out kimsOpcPrecisionAsInt))
                        {
                            kimsOPCPrecision = kimsOpcPrecisionAsInt;
                        }
                        else
                        {
                            kimsOPCPrecision = 1;
                        }
                    }
                    else
                    {
                        kimsOPCPrecision = 1;
                    }
                }
                return kimsOPCPrecision.Value;
            }
        }

        private static int? kimsOPCDecimal;
        public static int KIMSOPCDecimal
        {
            get
            {
                if (!kimsOPCDecimal.HasValue)
                {
                    // Defaults to 4 when the value is missing or not an integer.
                    var kimsOpcDecimal = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "KIMSOPCDecimal");
                    if (kimsOpcDecimal != null)
                    {
                        int kimsOpcDecimalAsInt;
                        if (int.TryParse(kimsOpcDecimal, out kimsOpcDecimalAsInt))
                        {
                            kimsOPCDecimal = kimsOpcDecimalAsInt;
                        }
                        else
                        {
                            kimsOPCDecimal = 4;
                        }
                    }
                    else
                    {
                        kimsOPCDecimal = 4;
                    }
                }
                return kimsOPCDecimal.Value;
            }
        }
        private static int? kimsOPCAverage;

        public static int KIMSOPCAverage
        {
            get
            {
                if (!kimsOPCAverage.HasValue)
                {
                    // Defaults to 10 when the value is missing or not an integer.
                    var kimsOpcAverage = GetConfigurationValue(ConfigurationType.AppSetting, string.Empty, "KIMSOPCAverage");
                    if (kimsOpcAverage != null)
                    {
                        int kimsOpcAverageAsInt;
                        if (int.TryParse(kimsOpcAverage, out kimsOpcAverageAsInt))
                        {
                            kimsOPCAverage = kimsOpcAverageAsInt;
                        }
                        else
                        {
                            kimsOPCAverage = 10;
                        }
                    }
                    else
                    {
                        kimsOPCAverage = 10;
                    }
                }
                return kimsOPCAverage.Value;
            }
        }
    }
}
