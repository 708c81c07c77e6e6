/*
 * Reuses the UN405 calculation under its own title and reference, and retitles its BL-401 block to
 * describe a prover-based meter.
 */
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN415 : UN405
    {
        public const string CalcTitle = "Liquid USM (Sample based water cut, prover)";

        public const string UncertaintyCalcRef = "UN-415";

        public UN415()
        {
            this.Title = CalcTitle;

            UncertaintyRef = UncertaintyCalcRef;
            // The base constructor has already filled Blocks; if no block has reference BL-401,
            // FirstOrDefault returns null and setting Title throws.
            Blocks.FirstOrDefault(b => b.UncertaintyRef == "BL-401").Title = "Liquid USM with Oil Prover";
        }

    }
}
