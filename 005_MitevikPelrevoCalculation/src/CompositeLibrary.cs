/*
 * Gathers calculation libraries from plugin assemblies in the application folder and merges their
 * calculations and groups into one catalogue sorted by CRef. The Libraries getter loads the
 * plugins once per instance. InitLibraries then reads every library, merges groups that share a
 * name, sorts everything and, unless disabled, runs each calculation's license check.
 * CreateInstance finds a calculation by any of its C, F or K references and hands creation to that
 * detail. AddLibraries appends more libraries and rebuilds the whole catalogue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Mitevik.Pelrevo.Calculation
{
    public class CompositeLibrary : ICalculationLibrary
    {
        private List<ICalculationLibrary> libraries;
        /// <summary>
        /// Static, so the plugin scan is serialised across all instances, even though each instance
        /// keeps its own libraries list.
        /// </summary>
        private static readonly object loadAssemblyLock = new object();
        private CalculationGroupList calculationGroups;
        private CalculationDetailList calculationDetails;
        private bool performLicenseCheck = true;

        public CompositeLibrary()
        {
            calculationGroups = new CalculationGroupList();
            calculationDetails = new CalculationDetailList();
            // LoadLibraries builds fresh lists again, so the two assignments above are replaced
            // straight away.
            LoadLibraries();
        }
        public CompositeLibrary(bool performLicenseCheck)
        {
            this.performLicenseCheck = performLicenseCheck;
            LoadLibraries();
        }

        private void LoadLibraries()
        {
           Console.WriteLine("Loading PELREVO Library Plugins");

            calculationGroups = new CalculationGroupList();
            calculationDetails = new CalculationDetailList();

            InitLibraries();
           
        }

        /// <summary>
        /// Adds calculations libraries to the composite. This is used in KIMS were there are additional calculation PELREVO2 assemblies to be loaded from the KIMS config files.
        /// </summary>
        /// <param name="calculationLibraries"></param>
        public void AddLibraries(IList<ICalculationLibrary> calculationLibraries)
        {
            Libraries.AddRange(calculationLibraries);
            // InitLibraries rereads every library, including those already loaded, so without this
            // clearing each calculation and group would be added twice.
            calculationGroups.Clear();
            calculationDetails.Clear();
            InitLibraries();
        }

        private void InitLibraries()
        {
            List<ICalculationDetails> allCalculations = new List<ICalculationDetails>();
            List<ICalculationGroup> allGroups = new List<ICalculationGroup>();

            Libraries.ForEach(l =>
            {
                allCalculations.AddRange(l.AllCalculations);

                l.CalculationGroups.ToList().ForEach(gr =>
                {
                    // Groups are matched by exact, case-sensitive name. A later library's group
                    // with the same name has its details appended to the first match.
                    ICalculationGroup group = allGroups.Find(g => g.Name.Equals(gr.Name));
                    if (group == null)
                    {
                        // The merged group is a new CalculationGroup with its own list, so
                        // appending to it below leaves the library's group unchanged.
                        group = new CalculationGroup(gr.Name, gr.CalculationDetails);
                        allGroups.Add(group);
                    }
                    else
                    {
                        foreach (ICalculationDetails calc in gr.CalculationDetails)
                        {
                            group.CalculationDetails.Add(calc);
                        }
                    }
                });
            });

            // Sorted by CRef with culture-aware CompareTo; this is the order AllCalculations
            // returns and CreateInstance searches.
            allCalculations.Sort((x, y) => x.CRef.CompareTo(y.CRef));

            calculationDetails.AddRange(allCalculations);

            foreach (ICalculationGroup calcGroup in allGroups)
            {
                // Each merged group is copied, sorted by CRef and wrapped in another new group, so
                // the published groups are separate from the working ones built above.
                List<ICalculationDetails> calcs = new List<ICalculationDetails>(calcGroup.CalculationDetails);
                calcs.Sort((x, y) => x.CRef.CompareTo(y.CRef));
                calculationGroups.Add(new CalculationGroup(calcGroup.Name, calcs));
            }

            // The cast needs every detail to be a CalculationDetail; any other ICalculationDetails
            // implementation makes it throw InvalidCastException.
            if (performLicenseCheck)
            {
                foreach(ICalculationDetails calc in calculationDetails)
                {
                    ((CalculationDetail)calc).CheckLicence();
                }
            }
        }
        public ICalculation CreateInstance(string calculationReference)
        {
            // Matching is exact and case-sensitive, and the first detail in CRef order wins when
            // references collide. A null reference throws, since Equals is called on it.
            ICalculationDetails calcDeets = calculationDetails.Find(c => calculationReference.Equals(c.CRef) || calculationReference.Equals(c.FRef) || calculationReference.Equals(c.KRef));
            if (calcDeets != null)
            {
                // Any reference starting with k or K sets LoadingFromKims on the shared detail.
                // Nothing here resets it, so later lookups of the same detail by its C or F
                // reference also take that path.
                if(calculationReference.StartsWith("k", StringComparison.InvariantCultureIgnoreCase))
                {
                    calcDeets.LoadingFromKims = true;
                }
                return calcDeets.CreateInstance();
                
            }

            return null;
        }

        public List<ICalculationLibrary> Libraries
        {
            get
            {
                lock (loadAssemblyLock)
                {
                    if (libraries == null)
                    {
                        libraries = new List<ICalculationLibrary>();
                        // Only DLLs whose names match Mitevik.*.dll in the base directory are
                        // scanned, and GetFiles gives no order, so library order can vary.
                        string[] pluginDlls = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Mitevik.*.dll");

                        foreach (string pluginDll in pluginDlls)
                        {
                            // GetTypes throws ReflectionTypeLoadException when a plugin's
                            // dependencies cannot load, and then only the types that did load are used.
                            Type[] types;
                            try
                            {
                                types = Assembly.LoadFile(pluginDll).GetTypes();
                            }
                            catch (ReflectionTypeLoadException ex)
                            {
                                types = ex.Types.Where(t => t != null).ToArray();
                            }
                            // Skips any assembly that defines a type with this class's full name.
                            // This keeps the scan from creating another CompositeLibrary, whose
                            // constructor would start a scan of its own.
                            if (!types.Any(x => x.FullName == this.GetType().FullName))
                            {
                                foreach (Type type in types)
                                {
                                    if (type.GetInterfaces().Contains(typeof(ICalculationLibrary)))
                                    {
                                        // Each non-abstract library type is created with its
                                        // parameterless constructor; a type without one makes
                                        // Activator throw and ends the scan.
                                        if (!type.IsAbstract)
                                        {
                                            object plugin = Activator.CreateInstance(type);
                                            libraries.Add(plugin as ICalculationLibrary);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return libraries;
                }
            }
        }

        public ICalculationGroupList CalculationGroups
        {
            get { return calculationGroups; }
        }

        public ICalculationDetailsList AllCalculations
        {
            get { return calculationDetails; }
        }

        public ICalculationDetailsList AllKCalculations
        {
            get
            {
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(calc => !String.IsNullOrEmpty(calc.KRef)));
                calculations.Sort((x, y) => x.KRef.CompareTo(y.KRef));
                return calculations;
            }
        }

        public ICalculationDetailsList AllFCalculations
        {
            get
            {
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(calc => !String.IsNullOrEmpty(calc.FRef)));
                calculations.Sort((x, y) => x.FRef.CompareTo(y.FRef));
                return calculations;
            }
        }

        public ICalculationDetailsList AllUncertaintyCalculations
        {
            get
            {
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(calc => !String.IsNullOrEmpty(calc.UncertaintyRef)));
                calculations.Sort((x, y) => x.UncertaintyRef.CompareTo(y.UncertaintyRef));
                return calculations;
            }
        }
    }
}
