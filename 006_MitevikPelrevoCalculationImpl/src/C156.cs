/*
 * Computes gas density and compressibility at base and line conditions from an entered gas
 * composition, using either a 1985 or a 1994 AGA 8 method picked by a radio option. Component
 * percentages are entered as inputs, totalled, and divided by that total to give normalised
 * intermediates. A per-standard index table then packs those intermediates into an array, which is
 * handed to AGA_85 or AGA8_94 together with temperatures and pressures in the units each class
 * takes. Every density, compressibility, molecular weight and supercompressibility output reruns
 * PerformAgaCalculation and reads the fields that run fills. Warning callbacks check each input
 * against limits that change with the selected standard.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Collections.Generic;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Results of the latest run are kept in protected fields, and the AGA8_94 instance in a
    /// protected property, so subclasses can read them after PerformAgaCalculation has run.
    /// </summary>
    public class C156 : Calculation
    {
        /// <summary>
        /// Picks which index table GetIndexedNormalisedComponentsList walks; it is chosen from the
        /// radio option at calculation time and is never stored.
        /// </summary>
        private enum Standard { Standard1985, Standard1994 }

        /// <summary>
        /// Metadata constants that the constructor copies into the base-class properties.
        /// </summary>
        public const string CalcTitle = "AGA 8 - Gas Density Computation 85/94";
        public const string CalcCRef = "C156";
        public const string CalcFRef = null;
        public const string CalcKRef = "K141";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed with the en-GB culture, so the first number is read as the day and the second as
        /// the month.
        /// </summary>
        public const string CalcLastModified = "10/12/2012";

        /// <summary>
        /// Filled by InitOptionGroups; their BoolValue is read on every calculation and composition
        /// total, so the choice takes effect on the next run.
        /// </summary>
        private Option standard1985Option;
        private Option standard1994Option;

        /// <summary>
        /// Each tuple holds a display name, the id of a normalised intermediate, and that
        /// component's slot in the array passed to the AGA class; slot 0 means the entry is
        /// skipped.
        /// </summary>
        private List<Tuple<string, string, int>> ordered1985Components;
        private List<Tuple<string, string, int>> ordered1994Components;

        /// <summary>
        /// Written by PerformAgaCalculation and read straight back by the output lambdas; nothing
        /// resets them between runs.
        /// </summary>
        protected double baseDensity;
        protected double baseCompressionFactor;
        protected double lineDensity;
        protected double lineCompressionFactor;
        protected double molecularWeight;
        protected double supercompressibility;
        /// <summary>
        /// Only the 1994 branch writes this, so after a 1985 run it still holds the value from an
        /// earlier 1994 run, or 0.
        /// </summary>
        protected double uncorrectedLineDensity;

        /// <summary>
        /// Destination options for neo-pentane, read by c5nExpression and c5isoExpression
        /// respectively.
        /// </summary>
        private Option addNeoToNPentanceOption;
        private Option addNeoToIPentanceOption;

        /// <summary>
        /// Replaced with a new instance on each 1994 run; a 1985 run leaves the previous instance
        /// in place.
        /// </summary>
        protected AGA8_94 AGA8_94 { get; private set; }

        public C156()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
            // Builds the index tables in the constructor, so they exist before any Init override
            // or calculation reads them.
            PopulateComponentArrays();
        }

        protected override void InitOptionGroups()
        {
            // The ids "85" and "94" are also looked up by string in the warning methods, so
            // renaming them here breaks those lookups.
            var standardGroup = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard", true);
            standard1985Option = standardGroup.AddOption("85", true, true, "1985");
            standard1994Option = standardGroup.AddOption("94", false, true, "1994");

            // Radio group deciding whether neo-pentane is added to iso-pentane or n-pentane, since
            // neither index table gives neo-pentane a slot of its own.
            var addToGroup = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", true);
            addNeoToIPentanceOption = addToGroup.AddOption("iPentane", true);
            addNeoToNPentanceOption = addToGroup.AddOption("nPentane", false);
        }

        protected override void InitInputs()
        {
            // Base conditions default to 15 °C and 1.01325 bara, while line conditions default to
            // 0. The callbacks return an empty string when a value is within limits and a message
            // otherwise.
            AddInput("BaseConditions", "Base conditions", "BaseTemp", " Temperature"
                , 15D, true, new UTTemperature()
                , TemperatureUnits.Celcius);
            AddInput("BaseConditions", "Base conditions", "BasePressure", "Pressure"
                , 1.01325D, true, new UTPressure()
                , PressureUnits.bara);

            AddInput("LineConditions", "Line conditions", "LineTemp", "Temperature"
                , 0D, true, new UTTemperature()
                , TemperatureUnits.Celcius
                , () => LineTempWarning());
            AddInput("LineConditions", "Line conditions", "LinePressure", "Pressure"
                , 0D, true, new UTPressure()
                , PressureUnits.bara
                , () => LinePressureWarning());

            // Every component input goes into group "Components", which CompositionMolePercent
            // finds by id prefix. Calls without a label and callback (iso-butane, iso- and
            // neo-pentane, C7 to C10) are checked inside ButaneWarning, PentaneWarning and
            // HexaneWarning instead.
            AddInput("Components", "Components", "CH4", "Methane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => MethaneWarning());
            AddInput("Components", "Components", "C2H6", "Ethane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => EthaneWarning());
            AddInput("Components", "Components", "C3H8", "Propane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => PropaneWarning());
            AddInput("Components", "Components", "C4H10_n", "n-Butane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => ButaneWarning());
            AddInput("Components", "C4H10_iso", "Iso-Butane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "Components", "C5H12_n", "n-Pentane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => PentaneWarning());
            AddInput("Components", "C5H12_iso", "Iso-Pentane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            // Neo-pentane has no normalised intermediate; its amount reaches the calculation only
            // through C5H12_nN or C5H12_isoN.
            AddInput("Components", "C5H12_neo", "neo-Pentane*"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "Components", "C6H14_n", "n-Hexane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => HexaneWarning());
            AddInput("Components", "C7H16_n", "n-Heptane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "C8H18_n", "n-Octane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "C9H20_n", "n-Nonane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "C10H22_n", "n-Decane"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent);
            AddInput("Components", "Components", "N2", "Nitrogen"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => NitrogenWarning());
            AddInput("Components", "Components", "CO2", "Carbon Dioxide"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => CarbonDioxideWarning());
            AddInput("Components", "Components", "H2", "Hydrogen"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => HydrogenWarning());
            AddInput("Components", "Components", "H2O", "Water"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => WaterWarning());
            AddInput("Components", "Components", "H2S", "Hydrogen Sulphide"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => HydrogenSulphideWarning());
            AddInput("Components", "Components", "He", "Helium"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => HeliumWarning());
            // Argon is the only input created with this flag false; InitActivations ties it to the
            // 1994 option, and CompositionMolePercent leaves it out of the total under 1985.
            AddInput("Components", "Components", "Ar", "Argon"
                , 0D, false, new UTFactor()
                , FactorUnits.PerCent
                , () => ArgonWarning());
            AddInput("Components", "Components", "CO", "Carbon Monoxide"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => CarbonMonoxideWarning());
            AddInput("Components", "Components", "O2", "Oxygen"
                , 0D, true, new UTFactor()
                , FactorUnits.PerCent
                , () => OxygenWarning());
        }

        /// <summary>
        /// This calculation registers no constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // CompTotal is the raw sum of component inputs and the divisor for every normalised
            // intermediate below.
            AddIntermediate("CompTotal", "Components", "CompTotal", "Composition (%)"
                , () => CompositionMolePercent()
                , true, new UTFactor(), FactorUnits.PerCent);
            // Sums the normalised group as a check figure, letting the user see that the
            // normalised set adds up to the whole.
            AddIntermediate("CompTotalNorm", "Normalised components total", "CompTotalNorm", "Normalised Composition (%)"
                , () => NormalisedCompositionMolePercent()
                , true, new UTFactor(), FactorUnits.PerCent);

            // Example: n-pentane 0.5, neo-pentane 0.2, total 100. With nPentane selected this
            // gives 0.7/100, while c5isoExpression uses iso-pentane alone. With iPentane selected
            // the 0.2 moves to iso-pentane instead, so neo-pentane is counted once as long as
            // exactly one radio option is on.
            Func<double> c5nExpression = () =>
            {
                if (!addNeoToNPentanceOption.BoolValue)
                    return GetInput("C5H12_n").InputUnit / GetIntermediate("CompTotal").OutputUnit;
                else
                    return (GetInput("C5H12_n").InputUnit + GetInput("C5H12_neo").InputUnit) / GetIntermediate("CompTotal").OutputUnit;
            };
            Func<double> c5isoExpression = () =>
            {
                if (!addNeoToIPentanceOption.BoolValue)
                    return GetInput("C5H12_iso").InputUnit / GetIntermediate("CompTotal").OutputUnit;
                else
                    return (GetInput("C5H12_iso").InputUnit + GetInput("C5H12_neo").InputUnit) / GetIntermediate("CompTotal").OutputUnit;
            };

            // Each normalised value is its input divided by CompTotal. For example, methane 88.2
            // with a raw total of 98 gives a ratio of 0.9, so the set scales to a full composition
            // even when the inputs do not add to 100. All of them share group id "CH4N", which
            // NormalisedCompositionMolePercent sums.
            AddIntermediate("CH4N", "Normalised components", "CH4N", "Methane"
                , () => GetInput("CH4").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C2H6N", "Ethane"
                , () => GetInput("C2H6").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C3H8N", "Propane"
                , () => GetInput("C3H8").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C4H10_nN", "n-Butane"
                , () => GetInput("C4H10_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C4H10_isoN", "Iso-Butane"
                , () => GetInput("C4H10_iso").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C5H12_nN", "n-Pentane"
                , c5nExpression
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C5H12_isoN", "Iso-Pentane"
                , c5isoExpression
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C6H14_nN", "n-Hexane"
                , () => GetInput("C6H14_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C7H16_nN", "n-Heptane"
                , () => GetInput("C7H16_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C8H18_nN", "n-Octane"
                , () => GetInput("C8H18_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C9H20_nN", "n-Nonane"
                , () => GetInput("C9H20_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "C10H22_nN", "n-Decane"
                , () => GetInput("C10H22_n").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "N2N", "Nitrogen"
                , () => GetInput("N2").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "CO2N", "Carbon Dioxide"
                , () => GetInput("CO2").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "H2N", "Hydrogen"
                , () => GetInput("H2").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "H2ON", "Water"
                , () => GetInput("H2O").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "H2SN", "Hydrogen Sulphide"
                , () => GetInput("H2S").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "HeN", "Helium"
                , () => GetInput("He").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            // Only the 1994 index table maps ArN, so under 1985 this value is never passed to the
            // calculation.
            AddIntermediate("CH4N", "Normalised components", "ArN", "Argon"
                , () => GetInput("Ar").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , false, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "CON", "Carbon Monoxide"
                , () => GetInput("CO").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("CH4N", "Normalised components", "O2N", "Oxygen"
                , () => GetInput("O2").InputUnit / GetIntermediate("CompTotal").OutputUnit
                , true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitOutputs()
        {
            // Each lambda runs the full calculation before reading its field, so a refresh that
            // asks for all six calculated outputs runs it six times. Molecular weight is divided
            // by 1000 before being given in kg/mol; for example, 18.5 becomes 0.0185.
            AddOutput("CompMW", "Outputs", "CompMW", "Composition molecular weight"
                , () => { PerformAgaCalculation(); return molecularWeight / 1000; }
                , true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            AddOutput("CompMW", "Outputs", "SuperComp", "Supercompressibility"
                , () => { PerformAgaCalculation(); return supercompressibility; }
                , true, new UTFactor(), FactorUnits.Decimal);
            AddOutput("BaseDensity", "Base conditions", "BaseDensity", "Base density"
                , () => { PerformAgaCalculation(); return baseDensity; }
                , true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("BaseDensity", "Base conditions", "CompFactor", "Compressibility"
                , () => { PerformAgaCalculation(); return baseCompressionFactor; }
                , true, new UTFactor(), FactorUnits.Decimal);
            // These two outputs only echo the line inputs and do not trigger a calculation.
            AddOutput("OutLinePressure", "Line conditions", "OutLinePressure", "Pressure"
                , () => GetInput("LinePressure").InputUnit
                , true, new UTPressure(), PressureUnits.bara);
            AddOutput("OutLinePressure", "Line conditions", "OutLineTemp", "Temperature"
                , () => GetInput("LineTemp").InputUnit
                , true, new UTTemperature(), TemperatureUnits.Celcius);
            AddOutput("OutLinePressure", "Line conditions", "LineDensity", "Density"
                , () => { PerformAgaCalculation(); return lineDensity; }
                , true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("OutLinePressure", "Line conditions", "LineCompFactor", "Compressibility"
                , () => { PerformAgaCalculation(); return lineCompressionFactor; }
                , true, new UTFactor(), FactorUnits.Decimal);
        }

        /// <summary>
        /// Argon input and intermediate become active only when the 1994 option is selected.
        /// </summary>
        protected override void InitActivations()
        {
            standard1994Option.Activates(GetInput("Ar"));
            standard1994Option.Activates(GetIntermediate("ArN"));
        }

        /// <summary>
        /// Builds the component array for the selected standard, fills the AGA object's
        /// unit-specific inputs, runs it, and copies its results into the protected fields read by
        /// the outputs.
        /// </summary>
        internal void PerformAgaCalculation()
        {
            if (standard1994Option.BoolValue)
            {
                Dictionary<int, double> componentsDictionary = GetIndexedNormalisedComponentsList(Standard.Standard1994);
                // The 1994 table uses slots 1 to 21, so 22 entries are needed. Slot 0 and any slot
                // missing from the dictionary stay at zero.
                var compArray = new double[22];
                foreach (var comp in componentsDictionary)
                    compArray[comp.Key] = comp.Value;

                AGA8_94 = new AGA8_94();
                AGA8_94.NormalisedValues = compArray;
                // AGA8_94 takes bara and Celsius; the unit indexer converts whatever unit the user
                // entered.
                AGA8_94.LinePressureInBarA = GetInput("LinePressure").InputUnit[PressureUnits.bara];
                AGA8_94.LineTempInCelius = GetInput("LineTemp").InputUnit[TemperatureUnits.Celcius];
                AGA8_94.BasePressureInBarA = GetInput("BasePressure").InputUnit[PressureUnits.bara];
                AGA8_94.BaseTempInCelius = GetInput("BaseTemp").InputUnit[TemperatureUnits.Celcius];

                AGA8_94.Calculate();

                baseDensity = AGA8_94.BaseDensity;
                baseCompressionFactor = AGA8_94.BaseCompressibility;
                lineDensity = AGA8_94.LineDensity;
                lineCompressionFactor = AGA8_94.LineCompressibility;
                molecularWeight = AGA8_94.MolecularWeight;
                // Square root of base over line compressibility. For example, 0.998 and 0.9 give
                // sqrt(1.10889), about 1.0530.
                supercompressibility = Math.Sqrt(baseCompressionFactor / lineCompressionFactor);
                uncorrectedLineDensity = AGA8_94.UncorrectedLineDensity;
            }
            else
            {
                Dictionary<int, double> componentsDictionary = GetIndexedNormalisedComponentsList(Standard.Standard1985);
                // The 1985 table uses slots 1 to 20, so 21 entries cover it, with slot 0 left at
                // zero.
                var compArray = new double[21];
                foreach (var comp in componentsDictionary)
                    compArray[comp.Key] = comp.Value;

                var aga85 = new AGA_85();
                aga85.NormalisedValues = compArray;
                // AGA_85 takes psia and Rankine, so the same inputs are converted to imperial
                // units here.
                aga85.LinePressureInPsi = GetInput("LinePressure").InputUnit[PressureUnits.psia];
                aga85.LineTempInRankine = GetInput("LineTemp").InputUnit[TemperatureUnits.Rankine];
                aga85.BasePressureInPsi = GetInput("BasePressure").InputUnit[PressureUnits.psia];
                aga85.BaseTempInRankine = GetInput("BaseTemp").InputUnit[TemperatureUnits.Rankine];

                aga85.Calculate();

                baseDensity = aga85.BaseDensity;
                baseCompressionFactor = aga85.BaseCompressibility;
                lineDensity = aga85.LineDensity;
                lineCompressionFactor = aga85.LineCompressibility;
                molecularWeight = aga85.MolecularWeight;
                supercompressibility = Math.Sqrt(baseCompressionFactor / lineCompressionFactor);
            }
        }

        /// <summary>
        /// Walks the table for the chosen standard and maps each slot number to the normalised
        /// value of its intermediate, read in percent. The caller copies these into the array by
        /// slot.
        /// </summary>
        private Dictionary<int, double> GetIndexedNormalisedComponentsList(Standard selectedStandard)
        {
            Dictionary<int, double> indexedComponentsDictionary = new Dictionary<int, double>();
            List<Tuple<string, string, int>> orderedComponentList;

            if (selectedStandard == Standard.Standard1994)
                orderedComponentList = ordered1994Components;
            else
                orderedComponentList = ordered1985Components;

            foreach (Tuple<string, string, int> tuple in orderedComponentList)
            {
                // Skips neo-pentane's slot 0, so its empty intermediate id is never looked up. Add
                // would throw on a repeated slot, and each table's slots are all different.
                if (tuple.Item3 != 0)
                    indexedComponentsDictionary.Add(tuple.Item3, GetIntermediate(tuple.Item2).OutputUnit[FactorUnits.PerCent]);
            }

            return indexedComponentsDictionary;
        }

        /// <summary>
        /// The two standards order components differently: methane is slot 6 under 1985 but slot 1
        /// under 1994. Only the 1994 table lists Argon.
        /// </summary>
        private void PopulateComponentArrays()
        {
            ordered1985Components = new List<Tuple<string, string, int>>();
            ordered1985Components.Add(new Tuple<string, string, int>("Methane", "CH4N", 6));
            ordered1985Components.Add(new Tuple<string, string, int>("Ethane", "C2H6N", 7));
            ordered1985Components.Add(new Tuple<string, string, int>("Propane", "C3H8N", 8));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Butane", "C4H10_nN", 9));
            ordered1985Components.Add(new Tuple<string, string, int>("iso-Butane", "C4H10_isoN", 10));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Pentane", "C5H12_nN", 11));
            ordered1985Components.Add(new Tuple<string, string, int>("iso-Pentane", "C5H12_isoN", 12));
            ordered1985Components.Add(new Tuple<string, string, int>("neo-Pentane", "", 0));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Hexane", "C6H14_nN", 13));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Heptane", "C7H16_nN", 14));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Octane", "C8H18_nN", 15));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Nonane", "C9H20_nN", 16));
            ordered1985Components.Add(new Tuple<string, string, int>("n-Decane", "C10H22_nN", 17));
            ordered1985Components.Add(new Tuple<string, string, int>("Nitrogen", "N2N", 1));
            ordered1985Components.Add(new Tuple<string, string, int>("Carbon Dioxide", "CO2N", 2));
            ordered1985Components.Add(new Tuple<string, string, int>("Hydrogen", "H2N", 20));
            ordered1985Components.Add(new Tuple<string, string, int>("Water", "H2ON", 4));
            ordered1985Components.Add(new Tuple<string, string, int>("Hydrogen Sulphide", "H2SN", 3));
            ordered1985Components.Add(new Tuple<string, string, int>("Helium", "HeN", 5));
            ordered1985Components.Add(new Tuple<string, string, int>("Carbon Monoxide", "CON", 19));
            ordered1985Components.Add(new Tuple<string, string, int>("Oxygen", "O2N", 18));

            ordered1994Components = new List<Tuple<string, string, int>>();
            ordered1994Components.Add(new Tuple<string, string, int>("Methane", "CH4N", 1));
            ordered1994Components.Add(new Tuple<string, string, int>("Ethane", "C2H6N", 4));
            ordered1994Components.Add(new Tuple<string, string, int>("Propane", "C3H8N", 5));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Butane", "C4H10_nN", 12));
            ordered1994Components.Add(new Tuple<string, string, int>("iso-Butane", "C4H10_isoN", 11));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Pentane", "C5H12_nN", 14));
            ordered1994Components.Add(new Tuple<string, string, int>("iso-Pentane", "C5H12_isoN", 13));
            ordered1994Components.Add(new Tuple<string, string, int>("neo-Pentane", "", 0));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Hexane", "C6H14_nN", 15));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Heptane", "C7H16_nN", 16));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Octane", "C8H18_nN", 17));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Nonane", "C9H20_nN", 18));
            ordered1994Components.Add(new Tuple<string, string, int>("n-Decane", "C10H22_nN", 19));
            ordered1994Components.Add(new Tuple<string, string, int>("Nitrogen", "N2N", 2));
            ordered1994Components.Add(new Tuple<string, string, int>("Carbon Dioxide", "CO2N", 3));
            ordered1994Components.Add(new Tuple<string, string, int>("Hydrogen", "H2N", 8));
            ordered1994Components.Add(new Tuple<string, string, int>("Water", "H2ON", 6));
            ordered1994Components.Add(new Tuple<string, string, int>("Hydrogen Sulphide", "H2SN", 7));
            ordered1994Components.Add(new Tuple<string, string, int>("Helium", "HeN", 20));
            ordered1994Components.Add(new Tuple<string, string, int>("Argon", "ArN", 21));
            ordered1994Components.Add(new Tuple<string, string, int>("Carbon Monoxide", "CON", 9));
            ordered1994Components.Add(new Tuple<string, string, int>("Oxygen", "O2N", 10));
        }

        /// <summary>
        /// Adds every input in groups whose id starts with "Components". The result feeds CompTotal
        /// and so the divisor of every normalised value.
        /// </summary>
        private double CompositionMolePercent()
        {
            var total = 0.0;

            foreach (InputGroup group in InputGroups)
            {
                if (group.Id.StartsWith("Components"))
                {
                    foreach (Input inp in group.Inputs)
                    {
                        // Argon is left out only while the 1985 option is on, matching its
                        // activation by the 1994 option.
                        if (!standard1985Option.BoolValue || inp.Id != "Ar")
                        {
                            total += inp.InputUnit;
                        }
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Adds every intermediate in group "CH4N", including ArN whatever the standard. With
        /// non-zero inputs the result comes back to the full normalised total.
        /// </summary>
        private double NormalisedCompositionMolePercent()
        {
            var total = 0.0;

            foreach (OutputGroup group in IntermediateGroups)
            {
                if (group.Id == "CH4N")
                {
                    foreach (Output output in group.Outputs)
                    {
                        total += output.OutputUnit;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Warning methods share one pattern: read the value in the unit the limits are written in,
        /// pick limits by the selected standard, and return a message or an empty string.
        /// </summary>
        private string LineTempWarning()
        {
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                var temp = GetInput("LineTemp").InputUnit[TemperatureUnits.Celcius];
                // The 1994 limits are in Celsius (-130 to 200), while the 1985 limits below are in
                // Fahrenheit (-200 to 400), so each branch converts to its own unit first.
                if (temp < -130 || temp > 200)
                    return "Out of expanded range";
            }
            else
            {
                var temp = GetInput("LineTemp").InputUnit[TemperatureUnits.Fahrenheit];
                if (temp < -200 || temp > 400)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string LinePressureWarning()
        {
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                // The 1994 pressure limit is 0 to 140 MPa; the 1985 limit below is 0 to 20000
                // psia.
                var pressure = GetInput("LinePressure").InputUnit[PressureUnits.MPa];
                if (pressure < 0 || pressure > 140)
                    return "Out of expanded range";
            }
            else
            {
                var pressure = GetInput("LinePressure").InputUnit[PressureUnits.psia];
                if (pressure < 0 || pressure > 20000)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string MethaneWarning()
        {
            var methane = GetInput("CH4").InputUnit[FactorUnits.PerCent];
            // Some warnings test option "85" and others "94"; with exactly one of the radio pair
            // on, both forms pick the same branch.
            if (GetOptionGroup("Std").GetOption("85").BoolValue)
            {
                if (methane < 50 || methane > 100)
                    return "Out of range";
            }
            else
            {
                if (methane < 0 || methane > 100)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string EthaneWarning()
        {
            var ethane = GetInput("C2H6").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("85").BoolValue)
            {
                if (ethane < 0 || ethane > 20)
                    return "Out of range";
            }
            else
            {
                if (ethane < 0 || ethane > 100)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string PropaneWarning()
        {
            var propane = GetInput("C3H8").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("85").BoolValue)
            {
                if (propane < 0 || propane > 5)
                    return "Out of range";
            }
            else
            {
                if (propane < 0 || propane > 12)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string NitrogenWarning()
        {
            var nitrogen = GetInput("N2").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("85").BoolValue)
            {
                if (nitrogen < 0 || nitrogen > 50)
                    return "Out of range";
            }
            else
            {
                if (nitrogen < 0 || nitrogen > 100)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string CarbonDioxideWarning()
        {
            var carbonDioxide = GetInput("CO2").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("85").BoolValue)
            {
                if (carbonDioxide < 0 || carbonDioxide > 50)
                    return "Out of range";
            }
            else
            {
                if (carbonDioxide < 0 || carbonDioxide > 100)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string HydrogenWarning()
        {
            var hydrogen = GetInput("H2").InputUnit[FactorUnits.PerCent];
            // Under 1994 hydrogen alone may be 0 to 100%. Under 1985 it carries a combined check
            // for several minor components.
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (hydrogen < 0 || hydrogen > 100)
                    return "Out of range";
            }
            else
            {
                var water = GetInput("H2O").InputUnit[FactorUnits.PerCent];
                var hydrogenSulphide = GetInput("H2S").InputUnit[FactorUnits.PerCent];
                var carbonMonoxide = GetInput("CO").InputUnit[FactorUnits.PerCent];
                var oxygen = GetInput("O2").InputUnit[FactorUnits.PerCent];
                var helium = GetInput("He").InputUnit[FactorUnits.PerCent];
                var argon = GetInput("Ar").InputUnit[FactorUnits.PerCent];
                // Argon is added here whatever the standard. Example: H2 0.3, He 0.5, O2 0.3 give
                // a total of 1.1, which is over 1 and returns the message.
                var total = water + hydrogenSulphide + hydrogen + carbonMonoxide + oxygen + helium + argon;
                if (total < 0 || total > 1)
                    return "Additional components out of range, should sum to 1% or less";
            }
            return string.Empty;
        }

        private string HydrogenSulphideWarning()
        {
            var hydrogenSulphide = GetInput("H2S").InputUnit[FactorUnits.PerCent];
            // Only 1994 has its own limit; under 1985 hydrogen sulphide is covered by
            // HydrogenWarning's combined sum.
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (hydrogenSulphide < 0 || hydrogenSulphide > 100)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string CarbonMonoxideWarning()
        {
            var carbonMonoxide = GetInput("CO").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (carbonMonoxide < 0 || carbonMonoxide > 3)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string OxygenWarning()
        {
            var oxygen = GetInput("O2").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (oxygen < 0 || oxygen > 21)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string HeliumWarning()
        {
            var helium = GetInput("He").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (helium < 0 || helium > 3)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string ArgonWarning()
        {
            var helium = GetInput("Ar").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (helium < 0 || helium > 1)
                    return "Out of range";
            }
            return string.Empty;
        }

        private string WaterWarning()
        {
            var water = GetInput("H2O").InputUnit[FactorUnits.PerCent];
            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                // A 1994 water level above 0.05% returns a dew point caution rather than an
                // out-of-range message.
                if (water < 0 || water > 0.05d)
                    return "Out of normal range, ensure dew point not exceeded";
            }
            return string.Empty;
        }

        private string ButaneWarning()
        {
            var nButane = GetInput("C4H10_n").InputUnit[FactorUnits.PerCent];
            var isoButane = GetInput("C4H10_iso").InputUnit[FactorUnits.PerCent];
            // The check runs on n-butane plus iso-butane, attached only to the n-butane input: up
            // to 6% under 1994 and 3% under 1985.
            var sum = nButane + isoButane;

            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (sum < 0 || sum > 6)
                    return "Total butanes out of expanded range";
            }
            else
            {
                if (sum < 0 || sum > 3)
                    return "Total butanes out of range";
            }
            return string.Empty;
        }

        private string PentaneWarning()
        {
            var nPentane = GetInput("C5H12_n").InputUnit[FactorUnits.PerCent];
            var isoPentane = GetInput("C5H12_iso").InputUnit[FactorUnits.PerCent];
            var neoPentane = GetInput("C5H12_neo").InputUnit[FactorUnits.PerCent];
            // Neo-pentane counts here whichever pentane it is added to in the intermediates; the
            // limit is 4% under 1994 and 2% under 1985.
            var sum = nPentane + isoPentane + neoPentane;

            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (sum < 0 || sum > 4)
                    return "Total pentanes out of expanded range";
            }
            else
            {
                if (sum < 0 || sum > 2)
                    return "Total pentanes out of range";
            }
            return string.Empty;
        }

        private string HexaneWarning()
        {
            var nHexane = GetInput("C6H14_n").InputUnit[FactorUnits.PerCent];
            var nHeptane = GetInput("C7H16_n").InputUnit[FactorUnits.PerCent];
            var nOctane = GetInput("C8H18_n").InputUnit[FactorUnits.PerCent];
            var nNonane = GetInput("C9H20_n").InputUnit[FactorUnits.PerCent];
            var nDecane = GetInput("C10H22_n").InputUnit[FactorUnits.PerCent];
            // Rounding to 8 places drops tiny binary residue from the sum, so inputs meant to
            // total exactly 0.2 or 1 are not flagged.
            var sum = Math.Round(nHexane + nHeptane + nOctane + nNonane + nDecane, 8);

            if (GetOptionGroup("Std").GetOption("94").BoolValue)
            {
                if (sum < 0 || sum > .2)
                    return "C6+ out of normal range ensure dew point not exceeded";
            }
            else
            {
                if (sum < 0 || sum > 1)
                    return "C6+ out of range, should sum to 1% or less";
            }
            return string.Empty;
        }
    }
}
