/*
 * Wraps one PELREVO output for binding: value and units pass straight through to the IOutput,
 * while precision, decimal places, comparison tolerance and four OPC links sit in fields and are
 * copied into the calculation's dictionaries on every set. DisplayValue formats the value from the
 * precision settings. After a run, FireChanges re-announces the bound values and SetOpcOutput
 * pushes the result to the linked OPC items, reaching servers through the application model's host
 * or, without one, the workbook's own server list.
 */
using Mitevik.Base.Application;
using Mitevik.Base.Control;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Opc;
using Mitevik.Pelrevo.Calculation;
using System;
using System.Globalization;
using System.Linq;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.ViewModel
{
    /// <summary>
    /// View-model for one PELREVO intermediate or output of a calculation, with its display
    /// precision and OPC links. The settings are kept in the calculation's dictionaries under the
    /// PELREVO output Id, which is what the calculation saves.
    /// </summary>
    public class FlocalcOutput : BaseModel
    {
        /// <summary>
        /// Fields start at their defaults (the Precision zero value, 6 places, tolerance 0, no OPC
        /// items); the constructor reads nothing from the calculation's dictionaries, so saved
        /// settings apply only once the setters run.
        /// </summary>
        private IOutput pelrevoOutput;
        private bool hasCalculated;
        private Precision precision;
        private int decimalPlaces = 6;
        private double comparisonTolerance;
        private OpcItem outputOpcItem;
        private OpcItem compareAgainstOpcItem;
        private OpcItem comparisonResultOpcItem;
        private OpcItem qualityFlagOpcItem;

        public FlocalcOutput(Calculation calculation, FlocalcOutputGroup group, IOutput pelrevoOutput)
            : base()
        {
            Calculation = calculation;
            Group = group;
            this.pelrevoOutput = pelrevoOutput;
        }

        public Calculation Calculation { get; private set; }

        public FlocalcOutputGroup Group { get; private set; }

        public IOutput PelrevoOutput
        {
            get { return pelrevoOutput; }
        }

        /// <summary>
        /// The group Id followed by the output Id, e.g. "&lt;guid&gt;_Output_G2_Q".
        /// </summary>
        public string OutputId
        {
            // FlocalcInput.Source stores this string when an input is linked to this output and
            // resolves it through Workbook.GetCalculationOutput, so changing the group or output
            // id leaves such links unresolved.
            get { return Group.OutputGroupId + "_" + pelrevoOutput.Id; }
        }

        public string Name
        {
            get { return pelrevoOutput.Name; }
        }

        public double Value
        {
            get { return pelrevoOutput.Value; }
        }

        public Enum Units
        {
            get { return pelrevoOutput.Units; }
            set
            {
                // There is no equality check here: the calculation and its report are both marked
                // dirty even when the units are unchanged, and FireChanges re-announces everything
                // read through the PELREVO output.
                pelrevoOutput.Units = value;
                Calculation.IsDirty = true;
                Calculation.ReportIsDirty = true;
                FireChanges();
            }
        }

        /// <summary>
        /// The value as shown: in full, or rounded or truncated to DecimalPlaces.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                double value = Value;
                // NaN and infinities skip rounding, as every value does under Precision.Full, and
                // are printed as the current culture writes them.
                if (precision == Precision.Full || double.IsNaN(value) || double.IsInfinity(value))
                {
                    return value.ToString(CultureInfo.CurrentCulture);
                }
                if (precision == Precision.Truncate)
                {
                    double factor = Math.Pow(10, decimalPlaces);
                    // Truncation goes toward zero: -2.349 at 2 places is -234.9, truncated to
                    // -234, shown as "-2.34".
                    value = Math.Truncate(value * factor) / factor;
                }
                else
                {
                    // Math.Round accepts at most 15 digits, hence the cap; midpoints go away from
                    // zero, so 1.25 at 1 place gives 1.3, and the "F" format below still pads to
                    // DecimalPlaces.
                    value = Math.Round(value, Math.Min(decimalPlaces, 15), MidpointRounding.AwayFromZero);
                }
                return value.ToString("F" + decimalPlaces, CultureInfo.CurrentCulture);
            }
        }

        public bool HasCalculated
        {
            get { return hasCalculated; }
            set
            {
                hasCalculated = value;
                OnPropertyChanged("HasCalculated");
            }
        }

        public Precision Precision
        {
            get { return precision; }
            set
            {
                // Like the other settings below, this writes the calculation's dictionary without
                // setting IsDirty; DisplayValue is re-announced because it reads this field.
                precision = value;
                Calculation.Precisions[pelrevoOutput.Id] = value;
                OnPropertyChanged("Precision");
                OnPropertyChanged("DisplayValue");
            }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                Calculation.DecimalPlaces[pelrevoOutput.Id] = value;
                OnPropertyChanged("DecimalPlaces");
                OnPropertyChanged("DisplayValue");
            }
        }

        public double ComparisonTolerance
        {
            get { return comparisonTolerance; }
            set
            {
                // SetOpcOutput compares against this inclusively, so at the default of 0 only an
                // exact match counts as agreement.
                comparisonTolerance = value;
                Calculation.ComparisonTolerances[pelrevoOutput.Id] = value;
                OnPropertyChanged("ComparisonTolerance");
            }
        }

        public OpcItem OutputOpcItem
        {
            get { return outputOpcItem; }
            set
            {
                outputOpcItem = value;
                Calculation.OutputItems[pelrevoOutput.Id] = value;
                OnPropertyChanged("OutputOpcItem");
            }
        }

        public OpcItem CompareAgainstOpcItem
        {
            get { return compareAgainstOpcItem; }
            set
            {
                compareAgainstOpcItem = value;
                Calculation.CompareAgainstItems[pelrevoOutput.Id] = value;
                OnPropertyChanged("CompareAgainstOpcItem");
            }
        }

        public OpcItem ComparisonResultOpcItem
        {
            get { return comparisonResultOpcItem; }
            set
            {
                comparisonResultOpcItem = value;
                Calculation.ComparisonResultItems[pelrevoOutput.Id] = value;
                OnPropertyChanged("ComparisonResultOpcItem");
            }
        }

        public OpcItem QualityFlagOpcItem
        {
            get { return qualityFlagOpcItem; }
            set
            {
                qualityFlagOpcItem = value;
                Calculation.QualityFlagItems[pelrevoOutput.Id] = value;
                OnPropertyChanged("QualityFlagOpcItem");
            }
        }

        /// <summary>
        /// Raised on the dispatcher after a run so the bound values are read again.
        /// </summary>
        public void FireChanges()
        {
            OnPropertyChanged("Value");
            OnPropertyChanged("Units");
            OnPropertyChanged("DisplayValue");
            OnPropertyChanged("HasCalculated");
        }

        /// <summary>
        /// Writes the value to its OPC item. With a compare-against item, the result item gets
        /// whether the two agree within ComparisonTolerance. The quality flag gets whether the
        /// calculation gave a number.
        /// </summary>
        public void SetOpcOutput()
        {
            // Read once, so the output, comparison and quality writes all use the same value.
            double value = Value;

            // Each link is handled on its own; an unset item or a server that is not found just
            // skips that write.
            if (outputOpcItem != null)
            {
                IOpcServer server = GetServer(outputOpcItem);
                if (server != null)
                {
                    server.WriteValue(outputOpcItem, value);
                }
            }

            if (compareAgainstOpcItem != null && comparisonResultOpcItem != null)
            {
                IOpcServer compareServer = GetServer(compareAgainstOpcItem);
                IOpcServer resultServer = GetServer(comparisonResultOpcItem);
                // With no server for the compare item, or a null read, nothing is written to the
                // result item.
                object read = compareServer != null ? compareServer.ReadValue(compareAgainstOpcItem) : null;
                if (read != null && resultServer != null)
                {
                    // Converted with the invariant culture, so text such as "1.5" reads with a
                    // dot; a value that cannot be converted throws.
                    double compareValue = Convert.ToDouble(read, CultureInfo.InvariantCulture);
                    // E.g. value 10.2, compare 10.0, tolerance 0.5: the gap of 0.2 is within 0.5,
                    // so true is written; a NaN value always gives false.
                    resultServer.WriteValue(comparisonResultOpcItem, Math.Abs(value - compareValue) <= comparisonTolerance);
                }
            }

            if (qualityFlagOpcItem != null)
            {
                IOpcServer server = GetServer(qualityFlagOpcItem);
                if (server != null)
                {
                    server.WriteValue(qualityFlagOpcItem, !double.IsNaN(value) && !double.IsInfinity(value));
                }
            }
        }

        private IOpcServer GetServer(OpcItem item)
        {
            // A scheduled run's workbook has no application model; it is given the servers.
            if (Calculation.ApplicationModel == null)
            {
                // Both host and server must match; with no match this returns null and the caller
                // skips the write.
                return Calculation.Workbook.OpcServers.FirstOrDefault(s => s.Host == item.Host && s.Server == item.Server);
            }
            // The data-collector lookup runs only when no OPC server is found.
            return Calculation.ApplicationModel.Host.GetOpcServer(item.Host, item.Server)
                ?? Calculation.ApplicationModel.Host.GetDataCollectorServer(item.Host, item.Server);
        }
    }
}
