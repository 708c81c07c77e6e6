/*
 * Tests for the base library, one behaviour per test: settings read in a child process, principal
 * roles, command error handling, OPC wrapper filtering, the context-help redirect page, the
 * NHibernate manager factory against PostgreSQL, the open-documents grid, tree-node state and enum
 * descriptions. Tests share no in-process state. The settings test writes ReadSettings.exe and its
 * .config into the base directory. The help test searches the temp directory for recently written
 * pages. The database theory needs a reachable server for its first case.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Microsoft.CSharp;
using Mitevik.Base;
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Application.Scheduler;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Manager;
using Mitevik.Base.ValueConverter;
using Mitevik.Opc;
using Mitevik.Stubs;
using Xunit;

namespace AppTests
{
    public class BaseTests
    {
        /// <summary>
        /// The command line is the process's own, so a small program reads the settings in a process
        /// started with name=value arguments beside a config file.
        /// </summary>
        [Fact]
        public void ApplicationConfig_CommandLineWinsOverConfigFile()
        {
            // The helper program is built in the base directory so that it can load
            // Mitevik.Base.exe beside it and read its own .config file.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string exe = Path.Combine(dir, "ReadSettings.exe");
            // GenerateExecutable gives an .exe with a Main entry point rather than a library.
            var parameters = new CompilerParameters(new[] { "System.dll", Path.Combine(dir, "Mitevik.Base.exe") }, exe) { GenerateExecutable = true };
            // The four settings are printed joined by "|", so a single string comparison checks
            // all of them.
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "class P { static void Main() { System.Console.Write(Mitevik.Base.ApplicationConfig.Fm2pServerConnectionString + \"|\" + " +
                "Mitevik.Base.ApplicationConfig.Fm2pServerUri + \"|\" + Mitevik.Base.ApplicationConfig.Fm2pSslUri + \"|\" + Mitevik.Base.ApplicationConfig.OPCInputsSigFig); } }");
            // The compiler errors become the assertion message, so a failed build shows its cause.
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));
            // The config file, named after the exe, sets the connection string and both URIs. It
            // leaves OPCInputsSigFig unset.
            File.WriteAllText(exe + ".config",
                "<configuration><connectionStrings><add name=\"Mitevik.FM2P.Server\" connectionString=\"Server=fromconfig\"/></connectionStrings>" +
                "<appSettings><add key=\"FM2PServerUri\" value=\"http://fromconfig/\"/><add key=\"FM2PSslUri\" value=\"https://fromconfig/\"/></appSettings></configuration>");

            // Under Mono an .exe cannot be started directly, so the runtime is started instead,
            // with the quoted exe path as its first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // "FM2PCS=Server=fromcommandline" keeps everything after the first '=', giving
            // "Server=fromcommandline". The expected output shows that "ssluri=" with an empty
            // value leaves the config file's SSL URI in place, and that the unset OPCInputsSigFig
            // reads as 12.
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "FM2PCS=Server=fromcommandline ssluri=")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = dir
            };
            // Redirecting standard output requires UseShellExecute to be false.
            using (Process process = Process.Start(start))
            {
                // Reading the whole output before WaitForExit keeps the child from blocking on a
                // full pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal("Server=fromcommandline|http://fromconfig/|https://fromconfig/|12", output);
            }
        }

        [Fact]
        public void MitevikPrincipal_RolesDecideIsInRole_AdministratorPassesEveryRole()
        {
            // The principal is built with the single role "Flocalc", and IsInRole matches role
            // names from that list.
            var principal = new MitevikPrincipal(Guid.NewGuid(), "Ann Example", "SITE", "ann", new List<string> { "Flocalc" }, false, true, new Dictionary<string, string>());

            Assert.True(principal.IsInRole("Flocalc"));
            Assert.False(principal.IsInRole("Kims"));
            // IsAdministrator can be set after construction, and it makes IsInRole true for a role
            // the list lacks.
            principal.IsAdministrator = true;
            Assert.True(principal.IsInRole("Kims"));
            // ToString joins the login name and the user id with "~".
            Assert.Equal("ann~" + principal.UserId, principal.ToString());
        }

        [Fact]
        public void MitevikPrincipal_AddRoleKeepsNoDuplicatesAndLeavesCallersListAlone()
        {
            // This list is handed to the constructor, and the last assertion checks that it is
            // still unchanged.
            var roles = new List<string> { "Flocalc" };
            var principal = new MitevikPrincipal(Guid.NewGuid(), "Ann Example", "SITE", "ann", roles, false, true, new Dictionary<string, string>());

            // Trace: adding "Flocalc" again leaves the list at one entry; adding "Kims" gives two;
            // removing "Flocalc" leaves just "Kims". If a duplicate had been kept, one "Flocalc"
            // would remain.
            principal.AddRole("Flocalc");
            principal.AddRole("Kims");
            principal.RemoveRole("Flocalc");

            Assert.Equal(new[] { "Kims" }, principal.Roles);
            // The caller's list is unchanged, so the principal works on its own copy.
            Assert.Equal(new[] { "Flocalc" }, roles);
            Assert.True(principal.IsInRole("Kims"));
        }

        [Fact]
        public void BaseCommand_ThrowingDelegatesAreSwallowed_CanExecuteGivesFalse()
        {
            int runs = 0;
            // The Func cast picks the overload whose first delegate is the can-execute check. That
            // check counts its runs and throws, and the execute delegate throws too.
            var command = new BaseCommand(new Func<object, bool>(p => { runs++; throw new InvalidOperationException(); }), p => { throw new InvalidOperationException(); });

            // The exception from the check is turned into false.
            Assert.False(command.CanExecute(null));
            // The test fails if the execute delegate's exception escapes this call.
            command.Execute(null);
            // One run means Execute did not call the can-execute delegate again.
            Assert.Equal(1, runs);
            // With only an execute delegate, CanExecute is true.
            Assert.True(new BaseCommand(p => { }).CanExecute(null));
        }

        /// <summary>
        /// The host offers a server through a wrapper that shows only the listed items, typed as
        /// listed; Flocalc retypes a data collector's items to DateTime.
        /// </summary>
        [Fact]
        public void OpcServerWrapper_ShowsListedItemsFilteredByDataType()
        {
            var server = new InMemoryOpcServer("localhost", "Plant.Sim");
            server.AddItem("Meter1", "Flow", DataTypeFilter.Numeric, 12.5);
            server.AddItem("Meter1", "Status", DataTypeFilter.String, "OK");
            server.AddItem("Meter1", "Stamp", DataTypeFilter.String, "2026-01-01");
            server.AddItem("Meter2", "Flow", DataTypeFilter.Numeric, 3.0);
            // Only Meter1.Flow and Meter1.Stamp are listed, and Stamp is retyped from String to
            // DateTime. Status and Meter2 stay hidden even though the server has them.
            var wrapper = new OpcServerWrapper("Plant", server, new List<OpcItemDescription>
            {
                new OpcItemDescription { Path = "Meter1", Name = "Flow", DataType = DataTypeFilter.Numeric },
                new OpcItemDescription { Path = "Meter1", Name = "Stamp", DataType = DataTypeFilter.DateTime }
            });
            var numeric = new List<DataTypeFilter> { DataTypeFilter.Numeric };

            // Meter2 has no listed item, so Meter1 is the only root, and it is a branch rather
            // than a data item.
            OpcItem meter = wrapper.GetTypeFilteredRootItems(numeric).Single();
            Assert.Equal("Meter1", meter.Name);
            Assert.False(meter.IsDataItem);
            Assert.Equal(new[] { "Flow" }, wrapper.GetChildItems(meter, numeric).Select(i => i.Name));
            // Filtering uses the listed type, so Stamp matches DateTime here but would not match
            // String.
            Assert.Equal(new[] { "Stamp" }, wrapper.GetChildItems(meter, new[] { DataTypeFilter.DateTime }).Select(i => i.Name));
            // DataTypeFilter.None lets every listed item through, yet Status still does not
            // appear.
            Assert.Equal(new[] { "Flow", "Stamp" }, wrapper.GetChildItems(meter, new[] { DataTypeFilter.None }).Select(i => i.Name));

            // ItemList hands out the descriptions themselves, so changing DataType here changes
            // later filtering: Flow now matches DateTime as well.
            foreach (OpcItemDescription item in wrapper.ItemList)
                item.DataType = DataTypeFilter.DateTime;
            Assert.Equal(new[] { "Flow", "Stamp" }, wrapper.GetChildItems(meter, new[] { DataTypeFilter.DateTime }).Select(i => i.Name));
        }

        [Fact]
        public void HelpManager_ContextHelpWritesRedirectToHelpIndexAnchor()
        {
            // The expected target is the help index under the base directory, with forward slashes
            // and an anchor appended.
            string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "index.htm").Replace('\\', '/') + "#ffcefa109978466db4ffe4ac374eb5ec";
            // The one-second margin lets a page count even when file times are coarse.
            DateTime started = DateTime.Now.AddSeconds(-1);

            // Where no browser starts, the page lives until its finalizer runs, so collect first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The call writes a .htm page into the temp directory, and the loop below finds it
            // there.
            HelpManager.OpenContextHelp(HelpFileContents.Flocalc);

            string page = null;
            // The loop polls at most 500 times, 10 ms apart, for about five seconds, in case the
            // page appears after the call returns.
            for (int i = 0; i < 500 && page == null; i++)
            {
                Thread.Sleep(10);
                foreach (string file in Directory.GetFiles(Path.GetTempPath(), "*.htm").Where(f => File.GetLastWriteTime(f) >= started))
                {
                    string text;
                    // A file that is locked or still being written is skipped and tried again on
                    // the next pass.
                    try { text = File.ReadAllText(file); } catch (IOException) { continue; }
                    // Other recent .htm files in the temp directory are ignored unless they
                    // contain the target.
                    if (text.Contains(target))
                        page = text;
                }
            }
            Assert.NotNull(page);
            Assert.Contains("url=" + target, page);
        }

        /// <summary>
        /// Needs PostgreSQL on localhost with role and database "mitevik" (password "mitevik"), as
        /// .ci/run sets up.
        /// </summary>
        [Theory]
        [InlineData("Host=localhost;Database=mitevik;Username=mitevik;Password=mitevik", true)]
        [InlineData("Host=localhost;Port=1;Database=mitevik;Username=mitevik;Password=mitevik", false)]
        public void NHManagerFactory_BuildsFromHibernateConfiguration_AliveOnlyWhenDatabaseAnswers(string connectionString, bool alive)
        {
            // The NHibernate configuration is built in memory with the PostgreSQL dialect and the
            // Npgsql driver. The two cases differ only in the connection string.
            string xml = "<hibernate-configuration xmlns='urn:nhibernate-configuration-2.2'><session-factory>" +
                "<property name='dialect'>NHibernate.Dialect.PostgreSQL83Dialect</property>" +
                "<property name='connection.driver_class'>NHibernate.Driver.NpgsqlDriver</property>" +
                "<property name='connection.connection_string'>" + connectionString + "</property>" +
                "</session-factory></hibernate-configuration>";
            var hibernateConfiguration = new NHibernate.Cfg.ConfigurationSchema.HibernateConfiguration(XmlReader.Create(new StringReader(xml)));

            var factory = new NHManagerFactory(new NHConfiguration(hibernateConfiguration.SessionFactory));

            // The second case uses port 1, where nothing listens; the factory must then report
            // IsAlive as false rather than throw while it is being built.
            Assert.Equal(alive, factory.IsAlive);
            // ConnectionString returns the string exactly as configured.
            Assert.Equal(connectionString, factory.ConnectionString);
        }

        /// <summary>
        /// These empty subclasses give the tests concrete instances of the base model types.
        /// </summary>
        private class TestApplicationModel : BaseApplicationModel
        {
        }

        private class TestModel : BaseModel
        {
        }

        [Fact]
        public void ApplicationModel_OpenViewModelsFillTheGrid_ClosingCurrentFallsBackToLast()
        {
            var applicationModel = new TestApplicationModel();
            var changed = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)applicationModel.ViewModels).PropertyChanged += (o, e) => changed.Add(e.PropertyName);
            var viewModels = Enumerable.Range(0, 5).Select(i => new BaseViewModel { Name = "Document " + i }).ToList();

            Assert.Equal(0, applicationModel.ViewModels.CountSqrt);
            viewModels.ForEach(applicationModel.OpenViewModel);
            // Opening the same view model again adds no second entry, so the count stays at 5.
            applicationModel.OpenViewModel(viewModels[4]);

            Assert.Equal(5, applicationModel.ViewModels.Count);
            // CountSqrt is the side of the document grid: 5 views need 3, since √5 ≈ 2.24 is
            // rounded up, and after one closes, 4 views need 2.
            Assert.Equal(3, applicationModel.ViewModels.CountSqrt);
            Assert.Contains("CountSqrt", changed);
            // OpenViewModel also sets the view model's ApplicationModel.
            Assert.Same(applicationModel, viewModels[0].ApplicationModel);
            applicationModel.CloseViewModel(viewModels[4]);
            // Closing the current view model, the last one opened, makes the last one remaining
            // current.
            Assert.Same(viewModels[3], applicationModel.CurrentViewModel);
            Assert.Equal(2, applicationModel.ViewModels.CountSqrt);
        }

        [Fact]
        public void TreeViewVM_RebuiltNodeKeepsItsStateInThePropertyBag()
        {
            var bag = new Dictionary<string, object>();
            var model = new TestModel { Id = "calc1" };
            // The expanded state goes into the shared bag, and this node is then discarded.
            new TreeViewVM(model, bag, "workbook").IsExpanded = true;

            // A new node for the same model, bag and name reads the stored state back.
            var rebuilt = new TreeViewVM(model, bag, "workbook");

            Assert.True(rebuilt.IsExpanded);
            Assert.False(rebuilt.IsSelected);
            // State is kept apart by the third argument as well as by the model, so "library"
            // starts collapsed.
            Assert.False(new TreeViewVM(model, bag, "library").IsExpanded);
        }

        [Fact]
        public void EnumValueDescription_ShowsTheEnumDescription_EqualByValue()
        {
            var inProgress = new EnumValueDescription(ScheduleStatus.InProgress);

            // Description gives the enum member's description text, while ToString gives the
            // member name.
            Assert.Equal("In Progress", inProgress.Description);
            Assert.Equal("InProgress", inProgress.ToString());
            // Equality compares only the enum value and ignores the description text.
            Assert.Equal(inProgress, new EnumValueDescription(ScheduleStatus.InProgress, "other text"));
            Assert.NotEqual(inProgress, new EnumValueDescription(ScheduleStatus.Failed));
        }
    }
}
