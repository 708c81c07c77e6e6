/*
 * Defines the gas cone meter calculation with a user-entered density by plugging a
 * BL021_UserEntered block into the density properties of its base class. After the base
 * calculation, pressure and temperature, with their expanded uncertainties, are copied from b001
 * and b003 into that block. The overridden properties then read flowing and standard density from
 * the block's inputs, and their absolute and relative uncertainties from its outputs.
 * IncludedBlocks places the block ahead of the base blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library.Generic.Blocks;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library;

/// <summary>
/// Creates Gas Cone Uncertainty Analysis with units at Inputs derived from Output of its previous curves
/// USE CASE: User enters a fixed density value in kg/m3
/// </summary>
public class UN309 : UN_300_Gas_UserEnteredDensity
{
    public const string CalcTitle = "Gas Cone Meter (User entered density)";
    public const string UncertaintyCalcRef = "UN-309";

    /// <summary>
    /// Declared as BL021 but created as BL021_UserEntered; the same instance receives the copied
    /// inputs, supplies the density properties and is listed in IncludedBlocks.
    /// </summary>
    private readonly BL021 _bl021 = new BL021_UserEntered();

    public UN309()
    {
        Title = CalcTitle;
        UncertaintyRef = UncertaintyCalcRef;
    }

    protected override void CalculateModule()
    {
        // Runs before the copying, so b001 and b003 hold the values left by the base step when
        // they are read.
        base.CalculateModule();

        //Transferring output values to liquid density block's inputs (Density)
        _bl021.GetInput("P").Units = b001.GetOutput("Pressure").Units;
        _bl021.GetInput("P").Value = b001.GetOutput("Pressure").Value;
        _bl021.GetInput("U_Press").Units = b001.GetOutput("ExpAbsUnc").Units;
        _bl021.GetInput("U_Press").Value = b001.GetOutput("ExpAbsUnc").Value;

        _bl021.GetInput("T").Units = b003.GetOutput("Temperature").Units;
        _bl021.GetInput("T").Value = b003.GetOutput("Temperature").Value;
        _bl021.GetInput("U_Temp").Units = b003.GetOutput("ExpAbsUnc").Units;
        _bl021.GetInput("U_Temp").Value = b003.GetOutput("ExpAbsUnc").Value;
    }

    protected override (double, Enum) Density
    {
        get
        {
            // Returns default, (0, null), when the block has no Density input, instead of calling
            // GetInput for a missing id.
            if (!_bl021.Inputs.Any(i => i.Id == "Density")) return default;
            var (value, units) = ParamsOf(_bl021.GetInput("Density"));
            return (value, units);

        }
    }

    protected override (double, Enum) UDensity
    {
        get
        {
            // Uncertainties are read from the block's outputs, so this guard checks Outputs rather
            // than Inputs.
            if (!_bl021.Outputs.Any(i => i.Id == "ExpAbsDensity")) return default;
            var (value, units) = ParamsOf(_bl021.GetOutput("ExpAbsDensity"));
            return (value, units);
        }
    }

    protected override (double, Enum) StdDensity
    {
        get
        {
            if (!_bl021.Inputs.Any(i => i.Id == "StdDensity")) return default;
            var (value, units) = ParamsOf(_bl021.GetInput("StdDensity"));
            return (value, units);
        }
    }


    protected override (double, Enum) UStdDensity
    {
        get
        {
            if (!_bl021.Outputs.Any(i => i.Id == "ExpAbsStdDensity")) return default;
            var (value, units) = ParamsOf(_bl021.GetOutput("ExpAbsStdDensity"));
            return (value, units);
        }
    }

    protected override (double, Enum) URelativeStdDensity
    {
        get
        {
            if (!_bl021.Outputs.Any(i => i.Id == "ExpRelStdDensity")) return default;
            var (value, units) = ParamsOf(_bl021.GetOutput("ExpRelStdDensity"));
            return (value, units);
        }

    }

    /// <summary>
    /// Puts _bl021 first, followed by the base blocks; a new sequence is built on every read.
    /// </summary>
    protected override IEnumerable<UncertaintyCalculation> IncludedBlocks => new UncertaintyCalculation[] { _bl021 }.Concat(base.IncludedBlocks);
}
