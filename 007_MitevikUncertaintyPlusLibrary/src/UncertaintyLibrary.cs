/*
 * Builds the catalogue of uncertainty calculations that this library exposes. Each private field
 * pairs an identifier and a title with a factory lambda. The constructor registers those entries
 * in the inherited AllCalculations collection and sorts them into named CalculationGroups. Entries
 * whose identifiers start with M are flagged OnlyShowIfLicensed first. Generic definitions from
 * UncertaintyGenerics.GetGenerics are then appended, each wrapped in a UN999 factory, and placed
 * into "All" plus any groups they name, which are created on demand. All of this runs in the
 * constructor, so both collections are complete once construction returns.
 */
using System;
using System.Linq;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library.Models;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The fixed entries are instance fields, so each UncertaintyLibrary owns its own
    /// CalculationDetail objects. The same object is then shared by AllCalculations, the "All"
    /// group and any type group it joins, so a property set on it, such as OnlyShowIfLicensed, is
    /// seen through every list that holds it.
    /// </summary>
    public class UncertaintyLibrary : SingleLibrary
    {
        /// <summary>
        /// The first argument is the identifier and the second a descriptive title. The factory
        /// builds a new calculation object on every call, so declaring these fields creates only
        /// the CalculationDetail wrappers and no calculation object. A new field here also needs
        /// its own Add calls in the constructor, one for AllCalculations and one for "All", to be
        /// listed anywhere.
        /// </summary>
        private CalculationDetail un004 = new CalculationDetail("UN-004", "Gas Chromatograph", () => { return new UN004(); });
        private CalculationDetail un101 = new CalculationDetail("UN-101", "Gas Coriolis (Calc Dens, Calc Std Dens, Calc CV)", () => { return new UN101(); });
        private CalculationDetail un102 = new CalculationDetail("UN-102", "Gas Coriolis (Basic, mass only)", () => { return new UN102(); });
        private CalculationDetail un110 = new CalculationDetail("UN-110", "Liquid Coriolis (Basic)", () => { return new UN110(); });
        private CalculationDetail un112 = new CalculationDetail("UN-112", "Liquid Coriolis (Density based water cut, no prover)", () => { return new UN112(); });
        private CalculationDetail un113 = new CalculationDetail("UN-113", "Liquid Coriolis (Water cut meter, prover)", () => { return new UN113(); });
        private CalculationDetail un114 = new CalculationDetail("UN-114", "Liquid Coriolis (Water cut meter, no prover)", () => { return new UN114(); });
        private CalculationDetail un117 = new CalculationDetail("UN-117", "Coriolis Meter (User entered density, Calc CV)", () => { return new UN117(); });
        private CalculationDetail un118 = new CalculationDetail("UN-118", "Liquid Coriolis (Water cut Meter, Proved as a Volume Meter)", () => { return new UN118(); });
        private CalculationDetail un201 = new CalculationDetail("UN-201", "Gas USM (Calculated density, VCF and ECF)", () => { return new UN201(); });
        private CalculationDetail un202 = new CalculationDetail("UN-202", "Gas USM (Measured density)", () => { return new UN202(); });
        private CalculationDetail un203 = new CalculationDetail("UN-203", "LNG USM (Calculated density, VCF and ECF) ", () => { return new UN203(); });
        private CalculationDetail un204 = new CalculationDetail("UN-204", "Flare Gas USM (Calculated density from MW)", () => { return new UN204(); });
        private CalculationDetail un208 = new CalculationDetail("UN-208", "Flare USM (Using Velocity as M-Factor Lookup)", () => { return new UN208(); });
        private CalculationDetail un211 = new CalculationDetail("UN-211", "Gas Turbine (Calculated density, VCF and ECF)", () => { return new UN211(); });
        private CalculationDetail un212 = new CalculationDetail("UN-212", "Gas Turbine (AGA7 PTZ )", () => { return new UN212(); });
        private CalculationDetail un213 = new CalculationDetail("UN-213", "Gas Turbine (Basic)", () => { return new UN213(); });
        private CalculationDetail un221 = new CalculationDetail("UN-221", "Gas Vortex (Calculated density, VCF and ECF)", () => { return new UN221(); });
        private CalculationDetail un301 = new CalculationDetail("UN-301", "Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)", () => { return new UN301(); });
        private CalculationDetail un302 = new CalculationDetail("UN-302", "Gas Orifice (NX-19 density)", () => { return new UN302(); });
        private CalculationDetail un303 = new CalculationDetail("UN-303", "Liquid Orifice", () => { return new UN303(); });
        private CalculationDetail un304 = new CalculationDetail("UN-304", "Liquid Orifice (Water cut meter)", () => { return new UN304(); });
        private CalculationDetail un305 = new CalculationDetail("UN-305", "Wet Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)", () => { return new UN305(); });
        private CalculationDetail un306 = new CalculationDetail("UN-306", "Gas Orifice (Measured density)", () => { return new UN306(); });
        private CalculationDetail un307 = new CalculationDetail("UN-307", "Gas Orifice (User entered density)", () => { return new UN307(); });
        private CalculationDetail un308 = new CalculationDetail("UN-308", "Liquid Orifice (User entered density)", () => { return new UN308(); });
        private CalculationDetail un309 = new CalculationDetail("UN-309", "Gas Cone Meter (User entered density)", () => { return new UN309(); });
        private CalculationDetail un321 = new CalculationDetail("UN-321", "Gas Venturi (Calc Dens, Calc Std Dens, Calc CV)", () => { return new UN321(); });
        private CalculationDetail un322 = new CalculationDetail("UN-322", "Wet Gas Venturi (Calc Dens, Calc Std Dens, Calc CV)", () => { return new UN322(); });
        private CalculationDetail un323 = new CalculationDetail("UN-323", "Liquid Venturi", () => { return new UN323(); });
        private CalculationDetail un324 = new CalculationDetail("UN-324", "Gas Venturi (Measured density)", () => { return new UN324(); });
        private CalculationDetail un401 = new CalculationDetail("UN-401", "Liquid Turbine (Density based water cut, prover)", () => { return new UN401(); });
        private CalculationDetail un403 = new CalculationDetail("UN-403", "Liquid Turbine (Water cut meter, prover)", () => { return new UN403(); });
        private CalculationDetail un404 = new CalculationDetail("UN-404", "Liquid Turbine (Water cut meter, no prover)", () => { return new UN404(); });
        private CalculationDetail un405 = new CalculationDetail("UN-405", "Liquid Turbine (Sample based water cut, prover)", () => { return new UN405(); });
        private CalculationDetail un406 = new CalculationDetail("UN-406", "Liquid Turbine (Sample based water cut, no prover)", () => { return new UN406(); });
        private CalculationDetail un414 = new CalculationDetail("UN-414", "Liquid USM (Water cut meter, no prover)", () => { return new UN414(); });
        private CalculationDetail un416 = new CalculationDetail("UN-416", "Liquid USM (Sample based water cut, no prover)", () => { return new UN416(); });
        private CalculationDetail un423 = new CalculationDetail("UN-423", "Liquid Vortex (Water cut meter)", () => { return new UN423(); });
        private CalculationDetail un431 = new CalculationDetail("UN-431", "Positive Displacement Meter with Oil Prover", () => { return new UN431(); });
        private CalculationDetail un501 = new CalculationDetail("UN-501", "Water Electromagnetic Flow Meter", () => { return new UN501(); });
        private CalculationDetail un502 = new CalculationDetail("UN-502", "Liquid Cone Meter Uncertainty Module", () => { return new UN502(); });
        private CalculationDetail un417 = new CalculationDetail("UN-417", "Liquid Ultrasonic Meter (No Pres, Temp, Density Measurement)", () => { return new UN417(); });
        private CalculationDetail un807 = new CalculationDetail("UN-807", "Water Vortex Meter", () => { return new UN807(); });

        // new mass based liquid meter calculations added 
        private CalculationDetail un115 = new CalculationDetail("UN-115", "Liquid Coriolis (Sample based water cut, prover)", () => { return new UN115(); });
        private CalculationDetail un116 = new CalculationDetail("UN-116", "Gas Cone Meter", () => { return new UN116(); });
        private CalculationDetail un119 = new CalculationDetail("UN-119", "Liquid Coriolis (Sample based water cut, no prover)", () => { return new UN119(); });
        private CalculationDetail un120 = new CalculationDetail("UN-120", "Liquid Coriolis (Water cut from manual sample, no prover, Net oil from lab data)", () => { return new UN120(); });
        private CalculationDetail un121 = new CalculationDetail("UN-121", "Liquid Coriolis (Water Cut Meter, Inferred Mass Proving)", () => { return new UN121(); });
        private CalculationDetail un801 = new CalculationDetail("UN-801", "Thermal Mass Meter", () => { return new UN801(); });
        private CalculationDetail un411 = new CalculationDetail("UN-411", "Liquid USM (Density based water cut, prover)", () => { return new UN411(); });
        private CalculationDetail un413 = new CalculationDetail("UN-413", "Liquid USM (Water cut meter, prover)", () => { return new UN413(); });
        private CalculationDetail un415 = new CalculationDetail("UN-415", "Liquid USM (Sample based water cut, prover)", () => { return new UN415(); });

        // instruments
        private CalculationDetail m001 = new CalculationDetail("M001", "Pressure Transmitter", () => { return new M001(); });
        private CalculationDetail m002 = new CalculationDetail("M002", "Differential Pressure Transmitter", () => { return new M002(); });
        private CalculationDetail m003 = new CalculationDetail("M003", "Temperature Transmitter", () => { return new M003(); });
        private CalculationDetail m004 = new CalculationDetail("M004", "Gas Chromatograph", () => { return new M004(); });
        private CalculationDetail m012 = new CalculationDetail("M012", "Densitometer", () => { return new M012(); });
        private CalculationDetail m018 = new CalculationDetail("M018", "Level Transmitter", () => { return new M018(); });
        private CalculationDetail m036 = new CalculationDetail("M036", "Water Cut Meter", () => { return new M036(); });

        // coriolis meter
        private CalculationDetail m102 = new CalculationDetail("M102", "Liquid Coriolis Meter", () => { return new M102(); });
        private CalculationDetail m112 = new CalculationDetail("M112", "Coriolis Net Oil (Water Cut Meter)", () => { return new M112(); });

        // ultrsonic meter
        private CalculationDetail m201 = new CalculationDetail("M201", "Gas Ultrasonic Meter", () => { return new M201(); });
        private CalculationDetail m202 = new CalculationDetail("M202", "Liquid Ultrasonic Meter", () => { return new M202(); });
        private CalculationDetail m203 = new CalculationDetail("M203", "Ultrasonic Meter Oil Prover", () => { return new M203(); });
        private CalculationDetail m204 = new CalculationDetail("M204", "Net Oil Ultrasonic Meter", () => { return new M204(); });

        // orifice plate
        private CalculationDetail m301 = new CalculationDetail("M301", "Gas Orifice Plate (ISO 5167)", () => { return new M301(); });
        private CalculationDetail m302 = new CalculationDetail("M302", "Gas Orifice Plate (AGA 3)", () => { return new M302(); });
        private CalculationDetail m303 = new CalculationDetail("M303", "Liquid Orifice Plate (ISO 5167)", () => { return new M303(); });
        private CalculationDetail m304 = new CalculationDetail("M304", "Liquid Orifice Plate (AGA 3)", () => { return new M304(); });
        private CalculationDetail m305 = new CalculationDetail("M305", "Net Oil Orifice Plate (ISO 5167)", () => { return new M305(); });

        // turbine meter
        private CalculationDetail m401 = new CalculationDetail("M401", "Turbine Meter with Oil Prover", () => { return new M401(); });
        private CalculationDetail m403 = new CalculationDetail("M403", "Net Oil Turbine Meter with Prover (WC Meter)", () => { return new M403(); });
        private CalculationDetail m404 = new CalculationDetail("M404", "Net Oil Turbine Meter with Prover", () => { return new M404(); });
        private CalculationDetail m405 = new CalculationDetail("M405", "Liquid Turbine Meter", () => { return new M405(); });
        private CalculationDetail m410 = new CalculationDetail("M410", "Water Turbine Meter", () => { return new M410(); });

        // venturi
        private CalculationDetail m602 = new CalculationDetail("M602", "Wet Gas Venturi", () => { return new M602(); });

        // vortex meter
        private CalculationDetail m803 = new CalculationDetail("M803", "Gas Vortex Meter", () => { return new M803(); });
        private CalculationDetail m804 = new CalculationDetail("M804", "Oil Vortex Meter", () => { return new M804(); });
        private CalculationDetail m805 = new CalculationDetail("M805", "Water Electromagnetic Flow Meter", () => { return new M805(); });
        private CalculationDetail m806 = new CalculationDetail("M806", "Net Oil Vortex Meter", () => { return new M806(); });

        /// <summary>
        /// The order of Add calls is the order of entries in each list. Fixed entries could be
        /// flagged and added in any order, because the lists hold references to the same objects.
        /// The built-in groups, however, must exist before the final generic loop, so that a
        /// generic naming an existing group such as "Vortex Meter" joins that group instead of
        /// creating a second one.
        /// </summary>
        public UncertaintyLibrary()
        {
            #region instruments
            // Setting the flag before the entries are added is not required, since the groups
            // receive these very objects. Each of the 28 M entries is flagged here; no UN entry
            // and no generic entry is touched.
            m001.OnlyShowIfLicensed = true;
            m002.OnlyShowIfLicensed = true;
            m003.OnlyShowIfLicensed = true;
            m004.OnlyShowIfLicensed = true;
            m012.OnlyShowIfLicensed = true;
            m018.OnlyShowIfLicensed = true;
            m036.OnlyShowIfLicensed = true;

            m102.OnlyShowIfLicensed = true;
            m112.OnlyShowIfLicensed = true;

            m201.OnlyShowIfLicensed = true;
            m202.OnlyShowIfLicensed = true;
            m203.OnlyShowIfLicensed = true;
            m204.OnlyShowIfLicensed = true;

            m301.OnlyShowIfLicensed = true;
            m302.OnlyShowIfLicensed = true;
            m303.OnlyShowIfLicensed = true;
            m304.OnlyShowIfLicensed = true;
            m305.OnlyShowIfLicensed = true;

            m401.OnlyShowIfLicensed = true;
            m403.OnlyShowIfLicensed = true;
            m404.OnlyShowIfLicensed = true;
            m405.OnlyShowIfLicensed = true;
            m410.OnlyShowIfLicensed = true;

            m602.OnlyShowIfLicensed = true;

            m803.OnlyShowIfLicensed = true;
            m804.OnlyShowIfLicensed = true;
            m805.OnlyShowIfLicensed = true;
            m806.OnlyShowIfLicensed = true;

            #endregion instruments

            // Every fixed field is added to AllCalculations exactly once. The sequence runs
            // through the UN entries, then the M entries, then un807 and the later UN entries;
            // generics are appended after that.
            AllCalculations.Add(un004);
            AllCalculations.Add(un101);
            AllCalculations.Add(un102);
            AllCalculations.Add(un110);
            AllCalculations.Add(un112);
            AllCalculations.Add(un113);
            AllCalculations.Add(un114);
            AllCalculations.Add(un117);
            AllCalculations.Add(un118);

            AllCalculations.Add(un201);
            AllCalculations.Add(un202);
            AllCalculations.Add(un203);
            AllCalculations.Add(un204);
            AllCalculations.Add(un208);

            AllCalculations.Add(un211);
            AllCalculations.Add(un212);
            AllCalculations.Add(un213);

            AllCalculations.Add(un221);

            AllCalculations.Add(un301);
            AllCalculations.Add(un302);
            AllCalculations.Add(un303);
            AllCalculations.Add(un304);
            AllCalculations.Add(un305);
            AllCalculations.Add(un306);
            AllCalculations.Add(un307);
            AllCalculations.Add(un308);
            AllCalculations.Add(un309);

            AllCalculations.Add(un321);
            AllCalculations.Add(un322);
            AllCalculations.Add(un323);
            AllCalculations.Add(un324);

            AllCalculations.Add(un401);
            AllCalculations.Add(un403);
            AllCalculations.Add(un404);
            AllCalculations.Add(un405);
            AllCalculations.Add(un406);

            AllCalculations.Add(un414);
            AllCalculations.Add(un416);
            AllCalculations.Add(un417);

            AllCalculations.Add(un423);

            AllCalculations.Add(un431);

            AllCalculations.Add(un501);

            AllCalculations.Add(un502);

            // The M entries follow the UN block in the same order and under the same headings as
            // their field declarations.
            AllCalculations.Add(m001);
            AllCalculations.Add(m002);
            AllCalculations.Add(m003);
            AllCalculations.Add(m004);
            AllCalculations.Add(m012);
            AllCalculations.Add(m018);
            AllCalculations.Add(m036);

            AllCalculations.Add(m102);
            AllCalculations.Add(m112);

            AllCalculations.Add(m201);
            AllCalculations.Add(m202);
            AllCalculations.Add(m203);
            AllCalculations.Add(m204);

            AllCalculations.Add(m301);
            AllCalculations.Add(m302);
            AllCalculations.Add(m303);
            AllCalculations.Add(m304);
            AllCalculations.Add(m305);

            AllCalculations.Add(m401);
            AllCalculations.Add(m403);
            AllCalculations.Add(m404);
            AllCalculations.Add(m405);
            AllCalculations.Add(m410);

            AllCalculations.Add(m602);

            AllCalculations.Add(m803);
            AllCalculations.Add(m804);
            AllCalculations.Add(m805);
            AllCalculations.Add(m806);

            // un807 is declared among the earlier UN fields but registered after the M entries, so
            // its place in AllCalculations does not follow its declaration.
            AllCalculations.Add(un807);

            // new mass based liquid meter calculation modules
            AllCalculations.Add(un115);
            AllCalculations.Add(un116);
            AllCalculations.Add(un119);
            AllCalculations.Add(un120);
            AllCalculations.Add(un121);

            AllCalculations.Add(un801);

            AllCalculations.Add(un411);
            AllCalculations.Add(un413);
            AllCalculations.Add(un415);

            // The result is walked twice. The first pass registers each item, and a second pass
            // after the built-in groups exist places it in groups. Each item supplies SelectedCalc
            // as identifier, CalcTitle as title and LibraryGroups as its group names.
            var gens = UncertaintyGenerics.GetGenerics();

            foreach (var item in gens)
            {
                // The lambda captures the loop variable item, and a foreach variable is a new
                // variable on each pass. Every factory therefore builds a UN999 from its own
                // definition rather than from the last one, and each call returns a new UN999.
                AllCalculations.Add(new CalculationDetail(item.SelectedCalc, item.CalcTitle, () => { return new UN999(item); }));
            }


            #region Groups
            // "All" is created first, so it is the first entry of CalculationGroups. The generic
            // loop below matches this name with an exact comparison, so renaming it here also
            // means changing that comparison.
            var group = new CalculationGroup();
            group.Name = "All";
            CalculationGroups.Add(group);

            // add all as default
            group.CalculationDetails.Add(un004);
            // The "All" group lists every fixed field once, in nearly the same order as
            // AllCalculations; un417 is the exception, placed after un431 here. Generic entries
            // reach this group only through the final loop, not through the earlier registration
            // in AllCalculations.
            group.CalculationDetails.Add(un101);
            group.CalculationDetails.Add(un102);
            group.CalculationDetails.Add(un110);
            group.CalculationDetails.Add(un112);
            group.CalculationDetails.Add(un113);
            group.CalculationDetails.Add(un114);
            group.CalculationDetails.Add(un117);
            group.CalculationDetails.Add(un118);

            group.CalculationDetails.Add(un201);
            group.CalculationDetails.Add(un202);
            group.CalculationDetails.Add(un203);
            group.CalculationDetails.Add(un204);
            group.CalculationDetails.Add(un208);

            group.CalculationDetails.Add(un211);
            group.CalculationDetails.Add(un212);
            group.CalculationDetails.Add(un213);

            group.CalculationDetails.Add(un221);

            group.CalculationDetails.Add(un301);
            group.CalculationDetails.Add(un302);
            group.CalculationDetails.Add(un303);
            group.CalculationDetails.Add(un304);
            group.CalculationDetails.Add(un305);
            group.CalculationDetails.Add(un306);
            group.CalculationDetails.Add(un307);
            group.CalculationDetails.Add(un308);
            group.CalculationDetails.Add(un309);

            group.CalculationDetails.Add(un321);
            group.CalculationDetails.Add(un322);
            group.CalculationDetails.Add(un323);
            group.CalculationDetails.Add(un324);

            group.CalculationDetails.Add(un401);
            group.CalculationDetails.Add(un403);
            group.CalculationDetails.Add(un404);
            group.CalculationDetails.Add(un405);
            group.CalculationDetails.Add(un406);

            group.CalculationDetails.Add(un414);
            group.CalculationDetails.Add(un416);

            group.CalculationDetails.Add(un423);

            group.CalculationDetails.Add(un431);

            group.CalculationDetails.Add(un417);
            
            group.CalculationDetails.Add(un501);

            group.CalculationDetails.Add(un502);

            group.CalculationDetails.Add(m001);
            group.CalculationDetails.Add(m002);
            group.CalculationDetails.Add(m003);
            group.CalculationDetails.Add(m004);
            group.CalculationDetails.Add(m012);
            group.CalculationDetails.Add(m018);
            group.CalculationDetails.Add(m036);

            group.CalculationDetails.Add(m102);
            group.CalculationDetails.Add(m112);

            group.CalculationDetails.Add(m201);
            group.CalculationDetails.Add(m202);
            group.CalculationDetails.Add(m203);
            group.CalculationDetails.Add(m204);

            group.CalculationDetails.Add(m301);
            group.CalculationDetails.Add(m302);
            group.CalculationDetails.Add(m303);
            group.CalculationDetails.Add(m304);
            group.CalculationDetails.Add(m305);

            group.CalculationDetails.Add(m401);
            group.CalculationDetails.Add(m403);
            group.CalculationDetails.Add(m404);
            group.CalculationDetails.Add(m405);
            group.CalculationDetails.Add(m410);

            group.CalculationDetails.Add(m602);

            group.CalculationDetails.Add(m803);
            group.CalculationDetails.Add(m804);
            group.CalculationDetails.Add(m805);
            group.CalculationDetails.Add(m806);

            group.CalculationDetails.Add(un807);

            // new mass based liquid meter calculation modules
            group.CalculationDetails.Add(un115);
            group.CalculationDetails.Add(un116);
            group.CalculationDetails.Add(un119);
            group.CalculationDetails.Add(un120);
            group.CalculationDetails.Add(un121);

            group.CalculationDetails.Add(un801);

            group.CalculationDetails.Add(un411);
            group.CalculationDetails.Add(un413);
            group.CalculationDetails.Add(un415);

            // separate by instrument type

            //  Coriolis Meter
            group = new CalculationGroup();
            // Type groups reuse the same CalculationDetail objects as "All", so an entry can
            // belong to several groups while existing only once. M and UN entries are mixed within
            // a group, mostly with the M entries first.
            group.Name = "Coriolis Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m102);
            group.CalculationDetails.Add(m112);
            group.CalculationDetails.Add(un101);
            group.CalculationDetails.Add(un102);
            group.CalculationDetails.Add(un110);
            group.CalculationDetails.Add(un112);
            group.CalculationDetails.Add(un113);
            group.CalculationDetails.Add(un114);
            group.CalculationDetails.Add(un117);
            group.CalculationDetails.Add(un118);
            group.CalculationDetails.Add(un115);
            group.CalculationDetails.Add(un119);
            group.CalculationDetails.Add(un120);
            group.CalculationDetails.Add(un121);

            //  Cone Meter
            group = new CalculationGroup();
            // Cone Meter holds only UN entries, gas and liquid together.
            group.Name = "Cone Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(un116);
            group.CalculationDetails.Add(un502);
            group.CalculationDetails.Add(un309);

            //  Electromagnetic Meter
            group = new CalculationGroup();
            // m805 is declared under the vortex heading, but its title names an electromagnetic
            // meter, and it is placed here rather than in Vortex Meter.
            group.Name = "Electromagnetic Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(un501);
            group.CalculationDetails.Add(m805);

            //  Orifice Plate
            group = new CalculationGroup();
            group.Name = "Orifice Plate";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m301);
            group.CalculationDetails.Add(m302);
            group.CalculationDetails.Add(m303);
            group.CalculationDetails.Add(m304);
            group.CalculationDetails.Add(m305);
            group.CalculationDetails.Add(un301);
            group.CalculationDetails.Add(un302);
            group.CalculationDetails.Add(un303);
            group.CalculationDetails.Add(un304);
            group.CalculationDetails.Add(un305);
            group.CalculationDetails.Add(un306);
            group.CalculationDetails.Add(un307);
            group.CalculationDetails.Add(un308);

            //  Turbine Meter
            group = new CalculationGroup();
            group.Name = "Turbine Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m401);
            group.CalculationDetails.Add(m403);
            group.CalculationDetails.Add(m404);
            group.CalculationDetails.Add(m405);
            group.CalculationDetails.Add(m410);
            // Turbine Meter combines the M turbine entries with gas entries un211 to un213 and
            // liquid entries un401 to un406.
            group.CalculationDetails.Add(un211);
            group.CalculationDetails.Add(un212);
            group.CalculationDetails.Add(un213);
            group.CalculationDetails.Add(un401);
            group.CalculationDetails.Add(un403);
            group.CalculationDetails.Add(un404);
            group.CalculationDetails.Add(un405);
            group.CalculationDetails.Add(un406);

            //  Ultrasonic Meter
            group = new CalculationGroup();
            group.Name = "Ultrasonic Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m201);
            group.CalculationDetails.Add(m202);
            group.CalculationDetails.Add(m203);
            group.CalculationDetails.Add(m204);
            group.CalculationDetails.Add(un201);
            group.CalculationDetails.Add(un202);
            group.CalculationDetails.Add(un204);
            group.CalculationDetails.Add(un208);
            group.CalculationDetails.Add(un414);
            group.CalculationDetails.Add(un416);
            group.CalculationDetails.Add(un417);
            group.CalculationDetails.Add(un411);
            group.CalculationDetails.Add(un413);
            group.CalculationDetails.Add(un415);

            //  Venturi Tube
            group = new CalculationGroup();
            group.Name = "Venturi Tube";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m602);
            group.CalculationDetails.Add(un321);
            group.CalculationDetails.Add(un322);
            group.CalculationDetails.Add(un323);
            group.CalculationDetails.Add(un324);

            //  Vortex Meter
            group = new CalculationGroup();
            group.Name = "Vortex Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(m803);
            group.CalculationDetails.Add(m804);
            group.CalculationDetails.Add(m806);
            group.CalculationDetails.Add(un221);
            group.CalculationDetails.Add(un423);
            group.CalculationDetails.Add(un807);


            //  Instruments
            group = new CalculationGroup();
            // Instruments gathers un004 with the M instrument entries, so a gas chromatograph
            // title appears here in both its UN and its M form.
            group.Name = "Instruments";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(un004);
            group.CalculationDetails.Add(m001);
            group.CalculationDetails.Add(m002);
            group.CalculationDetails.Add(m003);
            group.CalculationDetails.Add(m004);
            group.CalculationDetails.Add(m012);
            group.CalculationDetails.Add(m018);
            group.CalculationDetails.Add(m036);

            //  Positive Displacement Meter
            group = new CalculationGroup();
            // The last two built-in groups each hold a single calculation.
            group.Name = "Positive Displacement Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(un431);

            //  Thermal Mass Meter
            group = new CalculationGroup();
            group.Name = "Thermal Mass Meter";
            CalculationGroups.Add(group);
            group.CalculationDetails.Add(un801);

            #endregion Groups




            // This second pass over the generic definitions does two things for each item. First,
            // every group the item names is made to exist. Then the item is added to each group it
            // matches. Keeping group creation out of the placement loop means CalculationGroups is
            // not changed while that loop is enumerating it.
            foreach (var item in gens)
            {
                // A null LibraryGroups is replaced by an empty list on the item itself, so both
                // inner loops can run. Such an item ends up only in "All".
                if (item.LibraryGroups == null) item.LibraryGroups = new System.Collections.Generic.List<string>();

                foreach (var cg in item.LibraryGroups)
                {
                    // Names are compared ignoring case. A generic naming "turbine meter" therefore
                    // joins the built-in Turbine Meter group. If one generic lists "Pumps" and a
                    // later one "PUMPS", only the first creates a group, and its spelling is kept.
                    // A group created for one item is visible to every later item.
                    if(!CalculationGroups.Any(g => g.Name.Equals(cg, System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // New groups are appended after the built-in ones, in the order their
                        // names are first met across gens.
                        group = new CalculationGroup();
                        group.Name = cg;
                        CalculationGroups.Add(group);
                    }
                }

                // add to groups
                foreach (CalculationGroup cg in CalculationGroups)
                {
                    // "All" is tested with an exact, case-sensitive comparison, yet a
                    // LibraryGroups entry of "all" also matches it through the case-insensitive
                    // test. Because the two tests are joined by OR, the item is still added to
                    // that group once. Repeated names in LibraryGroups likewise give one entry per
                    // group, since Any stops at the first match.
                    if(cg.Name == "All" || item.LibraryGroups.Any(x => x.Equals(cg.Name, System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // Each group gets its own new CalculationDetail, separate from the one put
                        // in AllCalculations. For an item naming only "Vortex Meter", three
                        // objects exist: one in AllCalculations, one in "All" and one in Vortex
                        // Meter. None of them has OnlyShowIfLicensed set here.
                        var calc = new CalculationDetail(item.SelectedCalc, item.CalcTitle, () => { return new UN999(item); });
                        cg.CalculationDetails.Add(calc);
                    }
                }
            }
        }
    }
}
