using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The uncertainty modules and blocks (007/008) as the program reaches them.
    /// </summary>
    public class UncertaintyTests
    {
        [Fact]
        public void ModuleWithInputsSetGivesItsExpandedUncertaintyAndFillsItsTables()
        {
            var module = new UN110();

            module.GetInput("qm").Value = 10000; // kg/hr

            // The module's own input reaches its coriolis block before the results are read.
            Assert.Equal(10000, module.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr], 6);
            double expanded = module.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr];
            double relative = module.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent];
            Assert.True(expanded > 0);
            Assert.Equal(expanded / 10000 * 100, relative, 6);

            Assert.Contains(module.InputTables, t => t.Name == "Mass flow rate" && t.Table.Rows.Count > 1);
            Assert.Equal(new[] { "Mass flow rate", "Standard volume flow rate" },
                module.OutputTable.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
        }

        [Fact]
        public void BlockLibraryListsBlocksAndCreatesOneByName()
        {
            var library = new BlockLibrary(true);

            Assert.Contains(library.AllBlocksList, b => b.Key == "BL805" && b.Value == BL805.CalcTitle);
            var block = library.CreateInstance("BL805", "Water meter", string.Empty);
            Assert.IsType<BL805>(block);
            Assert.Equal("Water meter", block.Title);
            Assert.Equal("BL805", block.BlockIDKey);
        }

        [Fact]
        public void FormulaOfAModuleReadBackGivesTheSameOptionsAndInputs()
        {
            var module = new UN110();
            module.GetOptionGroup("PressureUnits").GetOption("Gauge").Value = true;
            module.GetInput("GaugePressure").Value = 12.5;
            module.GetInput("qm").Units = MassPerTimeUnits.tonnePerhr;
            module.GetInput("qm").Value = 7.25;

            var formula = CommonFunctions.ConvertModuleToFormula(module);
            var copy = CommonFunctions.ConfigureModuleFromFormula(formula, new UN110());

            Assert.True(copy.GetOptionGroup("PressureUnits").GetOption("Gauge").BoolValue);
            Assert.False(copy.GetOptionGroup("PressureUnits").GetOption("Absolute").BoolValue);
            Assert.Equal(12.5, copy.GetInput("GaugePressure").Value);
            Assert.Equal(MassPerTimeUnits.tonnePerhr, copy.GetInput("qm").Units);
            Assert.Equal(7.25, copy.GetInput("qm").Value);
            Assert.Equal(formula, CommonFunctions.ConvertModuleToFormula(copy));
        }
    }
}
