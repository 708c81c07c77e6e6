/*
 * Holds one repeat run's numeric value and relative uncertainty, plus their text forms and the
 * unit of Value2.
 */
using System;

namespace Mitevik.UncertaintyPlus.Model
{
    public class RepeatOutput
    {
        public double Value { get; set; }

        public double RelativeUncertainty { get; set; }

        public string Value2 { get; set; }

        public string RelativeUncertainty2 { get; set; }

        public bool UseOutputValue { get; set; }

        public Enum Value2Unit { get; set; }
    }
}
