/*
 * Builds the catalogue of calculations users can pick from. It has an "All" group, one group per
 * standards body, plus Flare and Other. The constructor registers each calculation once through
 * Add, which puts its CalculationDetail into AllCalculations, into "All" and into every group
 * named in the call. Most details are built from a class's Calc* constants. The Flare classes use
 * FromAttributes instead, reading their CalcDetail attributes. Every entry gets a factory lambda,
 * so no calculation object is created while the catalogue is built.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation.Impl.Lorvanex;
using Mitevik.Pelrevo.Calculation.Impl.Misc;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// The calculations of this assembly that users pick, each under its own references and
    /// title, grouped by the standard it follows. CompositeLibrary finds this class in
    /// Mitevik.Pelrevo.Calculation.Impl.dll. Internal blocks (no F or K reference) are not listed.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ICalculationLibrary))]
    public class CalculationLibrary : SingleLibrary
    {
        /// <summary>
        /// Maps a group name to its group so that Add can look groups up by name. It holds only the
        /// eight names created in the constructor.
        /// </summary>
        private readonly Dictionary<string, CalculationGroup> groups = new Dictionary<string, CalculationGroup>();
        /// <summary>
        /// Every registered detail goes into this group, whatever group names the Add call passes.
        /// </summary>
        private readonly CalculationGroup allGroup = new CalculationGroup();

        public CalculationLibrary()
        {
            allGroup.Name = "All";
            // Added before the named groups, so "All" comes first in CalculationGroups, followed
            // by the eight groups in the order listed below.
            this.CalculationGroups.Add(allGroup);
            // Only these names are valid in Add calls; any other name makes groups[name] throw
            // KeyNotFoundException. Repeating a name in this list would make Dictionary.Add throw
            // in the constructor.
            foreach (string name in new[] { "AGA", "API", "ASTM", "GPA", "IP", "ISO", "Flare", "Other" })
            {
                var group = new CalculationGroup();
                group.Name = name;
                groups.Add(name, group);
                this.CalculationGroups.Add(group);
            }

            // Liquid density and volume correction
            Add(new CalculationDetail(C197.CalcCRef, C197.CalcFRef, C197.CalcKRef, C197.CalcTitle, () => new C197()), "ASTM", "IP");
            // The constants are read straight from the class, and the lambda creates a fresh
            // instance only when the factory is called. Registration order sets the order of
            // entries within each group.
            Add(new CalculationDetail(C198.CalcCRef, C198.CalcFRef, C198.CalcKRef, C198.CalcTitle, () => new C198()), "ASTM", "IP");
            Add(new CalculationDetail(C199.CalcCRef, C199.CalcFRef, C199.CalcKRef, C199.CalcTitle, () => new C199()), "ASTM", "IP");
            Add(new CalculationDetail(C200.CalcCRef, C200.CalcFRef, C200.CalcKRef, C200.CalcTitle, () => new C200()), "ASTM", "IP");
            Add(new CalculationDetail(C255.CalcCRef, C255.CalcFRef, C255.CalcKRef, C255.CalcTitle, () => new C255()), "ASTM", "IP");
            Add(new CalculationDetail(C219.CalcCRef, C219.CalcFRef, C219.CalcKRef, C219.CalcTitle, () => new C219()), "ASTM", "IP");
            // The order of group names has no effect: the same detail object is added to IP and
            // ASTM either way.
            Add(new CalculationDetail(C019.CalcCRef, C019.CalcFRef, C019.CalcKRef, C019.CalcTitle, () => new C019()), "IP", "ASTM");
            Add(new CalculationDetail(C303.CalcCRef, C303.CalcFRef, C303.CalcKRef, C303.CalcTitle, () => new C303()), "API");
            Add(new CalculationDetail(C257.CalcCRef, C257.CalcFRef, C257.CalcKRef, C257.CalcTitle, () => new C257()), "API", "GPA");
            Add(new CalculationDetail(C243.CalcCRef, C243.CalcFRef, C243.CalcKRef, C243.CalcTitle, () => new C243()), "GPA");
            Add(new CalculationDetail(C298.CalcCRef, C298.CalcFRef, C298.CalcKRef, C298.CalcTitle, () => new C298()), "API");
            Add(new CalculationDetail(C180.CalcCRef, C180.CalcFRef, C180.CalcKRef, C180.CalcTitle, () => new C180()), "Other");
            Add(new CalculationDetail(C183.CalcCRef, C183.CalcFRef, C183.CalcKRef, C183.CalcTitle, () => new C183()), "ISO");
            Add(new CalculationDetail(C299.CalcCRef, C299.CalcFRef, C299.CalcKRef, C299.CalcTitle, () => new C299()), "ISO");
            Add(new CalculationDetail(C301.CalcCRef, C301.CalcFRef, C301.CalcKRef, C301.CalcTitle, () => new C301()), "ASTM");
            Add(new CalculationDetail(C315.CalcCRef, C315.CalcFRef, C315.CalcKRef, C315.CalcTitle, () => new C315()), "Other");
            Add(new CalculationDetail(C099.CalcCRef, C099.CalcFRef, C099.CalcKRef, C099.CalcTitle, () => new C099()), "ISO");

            Add(new CalculationDetail(C012.CalcCRef, C012.CalcFRef, C012.CalcKRef, C012.CalcTitle, () => new C012()), "API");
            Add(new CalculationDetail(C022.CalcCRef, C022.CalcFRef, C022.CalcKRef, C022.CalcTitle, () => new C022()), "IP");
            Add(new CalculationDetail(C023.CalcCRef, C023.CalcFRef, C023.CalcKRef, C023.CalcTitle, () => new C023()), "API");
            Add(new CalculationDetail(C251.CalcCRef, C251.CalcFRef, C251.CalcKRef, C251.CalcTitle, () => new C251()), "API");
            Add(new CalculationDetail(C295.CalcCRef, C295.CalcFRef, C295.CalcKRef, C295.CalcTitle, () => new C295()), "GPA");
            Add(new CalculationDetail(C296.CalcCRef, C296.CalcFRef, C296.CalcKRef, C296.CalcTitle, () => new C296()), "GPA");
            // One CalculationDetail object is shared by "All" and all three named groups, so a
            // change to it shows up in each of them.
            Add(new CalculationDetail(C252.CalcCRef, C252.CalcFRef, C252.CalcKRef, C252.CalcTitle, () => new C252()), "API", "IP", "GPA");

            // Gas properties
            Add(new CalculationDetail(C111.CalcCRef, C111.CalcFRef, C111.CalcKRef, C111.CalcTitle, () => new C111()), "ISO");
            Add(new CalculationDetail(C308.CalcCRef, C308.CalcFRef, C308.CalcKRef, C308.CalcTitle, () => new C308()), "ISO");
            Add(new CalculationDetail(C103.CalcCRef, C103.CalcFRef, C103.CalcKRef, C103.CalcTitle, () => new C103()), "GPA", "API");
            Add(new CalculationDetail(C307.CalcCRef, C307.CalcFRef, C307.CalcKRef, C307.CalcTitle, () => new C307()), "GPA");
            Add(new CalculationDetail(C306.CalcCRef, C306.CalcFRef, C306.CalcKRef, C306.CalcTitle, () => new C306()), "GPA");
            Add(new CalculationDetail(C321.CalcCRef, C321.CalcFRef, C321.CalcKRef, C321.CalcTitle, () => new C321()), "ASTM");
            Add(new CalculationDetail(C253.CalcCRef, C253.CalcFRef, C253.CalcKRef, C253.CalcTitle, () => new C253()), "AGA");
            Add(new CalculationDetail(C178.CalcCRef, C178.CalcFRef, C178.CalcKRef, C178.CalcTitle, () => new C178()), "AGA");
            Add(new CalculationDetail(C256.CalcCRef, C256.CalcFRef, C256.CalcKRef, C256.CalcTitle, () => new C256()), "Other");
            Add(new CalculationDetail(C258.CalcCRef, C258.CalcFRef, C258.CalcKRef, C258.CalcTitle, () => new C258()), "Other");
            Add(new CalculationDetail(C297.CalcCRef, C297.CalcFRef, C297.CalcKRef, C297.CalcTitle, () => new C297()), "API");
            Add(new CalculationDetail(C300.CalcCRef, C300.CalcFRef, C300.CalcKRef, C300.CalcTitle, () => new C300()), "Other");
            Add(new CalculationDetail(C033.CalcCRef, C033.CalcFRef, C033.CalcKRef, C033.CalcTitle, () => new C033()), "Other");
            Add(new CalculationDetail(C034.CalcCRef, C034.CalcFRef, C034.CalcKRef, C034.CalcTitle, () => new C034()), "Other");
            Add(new CalculationDetail(C160.CalcCRef, C160.CalcFRef, C160.CalcKRef, C160.CalcTitle, () => new C160()), "Other");

            Add(new CalculationDetail(C156.CalcCRef, C156.CalcFRef, C156.CalcKRef, C156.CalcTitle, () => new C156()), "AGA");
            Add(new CalculationDetail(C318.CalcCRef, C318.CalcFRef, C318.CalcKRef, C318.CalcTitle, () => new C318()), "AGA");
            // Differential-pressure flow
            Add(new CalculationDetail(C266.CalcCRef, C266.CalcFRef, C266.CalcKRef, C266.CalcTitle, () => new C266()), "AGA");
            // Registered with its own title and references from its constants, separate from C266
            // even though it derives from it.
            Add(new CalculationDetail(C285.CalcCRef, C285.CalcFRef, C285.CalcKRef, C285.CalcTitle, () => new C285()), "AGA");
            Add(new CalculationDetail(C267.CalcCRef, C267.CalcFRef, C267.CalcKRef, C267.CalcTitle, () => new C267()), "AGA");
            Add(new CalculationDetail(C280.CalcCRef, C280.CalcFRef, C280.CalcKRef, C280.CalcTitle, () => new C280()), "ISO");
            Add(new CalculationDetail(C281.CalcCRef, C281.CalcFRef, C281.CalcKRef, C281.CalcTitle, () => new C281()), "ISO");
            Add(new CalculationDetail(C290.CalcCRef, C290.CalcFRef, C290.CalcKRef, C290.CalcTitle, () => new C290()), "ISO");
            Add(new CalculationDetail(C291.CalcCRef, C291.CalcFRef, C291.CalcKRef, C291.CalcTitle, () => new C291()), "ISO");
            Add(new CalculationDetail(C282.CalcCRef, C282.CalcFRef, C282.CalcKRef, C282.CalcTitle, () => new C282()), "ISO");
            Add(new CalculationDetail(C283.CalcCRef, C283.CalcFRef, C283.CalcKRef, C283.CalcTitle, () => new C283()), "ISO");
            Add(new CalculationDetail(C292.CalcCRef, C292.CalcFRef, C292.CalcKRef, C292.CalcTitle, () => new C292()), "ISO");
            Add(new CalculationDetail(C288.CalcCRef, C288.CalcFRef, C288.CalcKRef, C288.CalcTitle, () => new C288()), "ISO");
            Add(new CalculationDetail(C289.CalcCRef, C289.CalcFRef, C289.CalcKRef, C289.CalcTitle, () => new C289()), "ISO");
            Add(new CalculationDetail(C311.CalcCRef, C311.CalcFRef, C311.CalcKRef, C311.CalcTitle, () => new C311()), "ISO");
            Add(new CalculationDetail(C313.CalcCRef, C313.CalcFRef, C313.CalcKRef, C313.CalcTitle, () => new C313()), "ISO");
            Add(new CalculationDetail(C312.CalcCRef, C312.CalcFRef, C312.CalcKRef, C312.CalcTitle, () => new C312()), "Other");
            Add(new CalculationDetail(C015.CalcCRef, C015.CalcFRef, C015.CalcKRef, C015.CalcTitle, () => new C015()), "Other");
            Add(new CalculationDetail(C029.CalcCRef, C029.CalcFRef, C029.CalcKRef, C029.CalcTitle, () => new C029()), "ISO");
            Add(new CalculationDetail(C150.CalcCRef, C150.CalcFRef, C150.CalcKRef, C150.CalcTitle, () => new C150()), "ISO");
            // A calculation is listed once per group it is registered under, so this one appears
            // in "All" and API only.
            Add(new CalculationDetail(C104.CalcCRef, C104.CalcFRef, C104.CalcKRef, C104.CalcTitle, () => new C104()), "API");

            // Meters, instruments, totals and checks
            Add(new CalculationDetail(C050.CalcCRef, C050.CalcFRef, C050.CalcKRef, C050.CalcTitle, () => new C050()), "Other");
            // AGA here and Other for most of this block: each line lists exactly the groups it is
            // filed under.
            Add(new CalculationDetail(C268.CalcCRef, C268.CalcFRef, C268.CalcKRef, C268.CalcTitle, () => new C268()), "AGA");
            Add(new CalculationDetail(C269.CalcCRef, C269.CalcFRef, C269.CalcKRef, C269.CalcTitle, () => new C269()), "AGA");
            Add(new CalculationDetail(C051.CalcCRef, C051.CalcFRef, C051.CalcKRef, C051.CalcTitle, () => new C051()), "Other");
            Add(new CalculationDetail(C053.CalcCRef, C053.CalcFRef, C053.CalcKRef, C053.CalcTitle, () => new C053()), "Other");
            Add(new CalculationDetail(C108.CalcCRef, C108.CalcFRef, C108.CalcKRef, C108.CalcTitle, () => new C108()), "Other");
            Add(new CalculationDetail(C109.CalcCRef, C109.CalcFRef, C109.CalcKRef, C109.CalcTitle, () => new C109()), "Other");
            Add(new CalculationDetail(C125.CalcCRef, C125.CalcFRef, C125.CalcKRef, C125.CalcTitle, () => new C125()), "Other");
            Add(new CalculationDetail(C124.CalcCRef, C124.CalcFRef, C124.CalcKRef, C124.CalcTitle, () => new C124()), "Other");
            Add(new CalculationDetail(C170.CalcCRef, C170.CalcFRef, C170.CalcKRef, C170.CalcTitle, () => new C170()), "Other");
            Add(new CalculationDetail(C171.CalcCRef, C171.CalcFRef, C171.CalcKRef, C171.CalcTitle, () => new C171()), "Other");
            Add(new CalculationDetail(C186.CalcCRef, C186.CalcFRef, C186.CalcKRef, C186.CalcTitle, () => new C186()), "Other");
            Add(new CalculationDetail(C189.CalcCRef, C189.CalcFRef, C189.CalcKRef, C189.CalcTitle, () => new C189()), "Other");
            Add(new CalculationDetail(C193.CalcCRef, C193.CalcFRef, C193.CalcKRef, C193.CalcTitle, () => new C193()), "Other");
            Add(new CalculationDetail(C166.CalcCRef, C166.CalcFRef, C166.CalcKRef, C166.CalcTitle, () => new C166()), "Other");
            Add(new CalculationDetail(C195.CalcCRef, C195.CalcFRef, C195.CalcKRef, C195.CalcTitle, () => new C195()), "Other");
            Add(new CalculationDetail(C152.CalcCRef, C152.CalcFRef, C152.CalcKRef, C152.CalcTitle, () => new C152()), "Other");
            Add(new CalculationDetail(C319.CalcCRef, C319.CalcFRef, C319.CalcKRef, C319.CalcTitle, () => new C319()), "ISO");
            Add(new CalculationDetail(C320.CalcCRef, C320.CalcFRef, C320.CalcKRef, C320.CalcTitle, () => new C320()), "Other");
            Add(new CalculationDetail(C131.CalcCRef, C131.CalcFRef, C131.CalcKRef, C131.CalcTitle, () => new C131()), "Other");
            Add(new CalculationDetail(C132.CalcCRef, C132.CalcFRef, C132.CalcKRef, C132.CalcTitle, () => new C132()), "Other");
            Add(new CalculationDetail(C113.CalcCRef, C113.CalcFRef, C113.CalcKRef, C113.CalcTitle, () => new C113()), "Other");
            Add(new CalculationDetail(C114.CalcCRef, C114.CalcFRef, C114.CalcKRef, C114.CalcTitle, () => new C114()), "Other");
            Add(new CalculationDetail(C115.CalcCRef, C115.CalcFRef, C115.CalcKRef, C115.CalcTitle, () => new C115()), "Other");
            Add(new CalculationDetail(C133.CalcCRef, C133.CalcFRef, C133.CalcKRef, C133.CalcTitle, () => new C133()), "Other");
            Add(new CalculationDetail(C230.CalcCRef, C230.CalcFRef, C230.CalcKRef, C230.CalcTitle, () => new C230()), "Other");
            Add(new CalculationDetail(C149.CalcCRef, C149.CalcFRef, C149.CalcKRef, C149.CalcTitle, () => new C149()), "Other");
            // Last entry built from Calc* constants; the Flare entries below get their identity by
            // reflection instead.
            Add(new CalculationDetail(C102.CalcCRef, C102.CalcFRef, C102.CalcKRef, C102.CalcTitle, () => new C102()), "Other");

            // Flare (identity in [CalcDetail] attributes)
            Add(FromAttributes<C404>(() => new C404()), "Flare");
            // Each call reads the class's attributes without constructing it. A missing Title or
            // reference attribute gives null for that field in the detail.
            Add(FromAttributes<C405>(() => new C405()), "Flare");
            Add(FromAttributes<C406>(() => new C406()), "Flare");
            Add(FromAttributes<C407>(() => new C407()), "Flare");
            Add(FromAttributes<C408>(() => new C408()), "Flare");
        }

        /// <summary>
        /// Registers a detail in AllCalculations, the "All" group and each named group.
        /// </summary>
        protected void Add(CalculationDetail detail, params string[] groupNames)
        {
            // Add performs no duplicate check, so registering the same detail twice would list it
            // twice in AllCalculations and in every group.
            this.AllCalculations.Add(detail);
            allGroup.CalculationDetails.Add(detail);
            foreach (string name in groupNames)
            {
                // Throws KeyNotFoundException for any name that isn't one of the eight created in
                // the constructor.
                groups[name].CalculationDetails.Add(detail);
            }
        }

        /// <summary>
        /// The constraint allows only CalculationInDetails subclasses, whose constructors read the
        /// same attributes, so a detail and the instance created from it have the same title and
        /// references.
        /// </summary>
        private static CalculationDetail FromAttributes<T>(Func<ICalculation> create) where T : CalculationInDetails
        {
            Type type = typeof(T);
            return new CalculationDetail(
                (string)CalcDetailAttribute.Get(type, DetailType.CRef),
                (string)CalcDetailAttribute.Get(type, DetailType.FRef),
                (string)CalcDetailAttribute.Get(type, DetailType.KRef),
                (string)CalcDetailAttribute.Get(type, DetailType.Title),
                create);
        }
    }
}
