/*
 * Reuses UN403's calculation unchanged, setting this module's title and reference and retitling
 * its BL-401 block; FirstOrDefault gives null if no such block exists.
 */
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN413 : UN403
    {
        public const string CalcTitle = "Liquid USM (Water cut meter, prover)";
        public const string UncertaintyCalcRef = "UN-413";
        public UN413()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
			Blocks.FirstOrDefault(b => b.UncertaintyRef == "BL-401").Title = "Liquid USM with Oil Prover";
        }
    }
}
