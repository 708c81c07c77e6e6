using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Control;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Pelrevo.Calculation;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.ViewModel
{
    /// <summary>
    /// View-model for one PELREVO output group of a calculation; wraps each PELREVO output as a
    /// FlocalcOutput carrying the per-output settings stored on the calculation.
    /// </summary>
    public class FlocalcOutputGroup : BaseModel
    {
        #region Private Fields

        /// <summary>
        /// The PELREVO output group that contains this set of outputs
        /// </summary>
        private IOutputGroup pelrevoGroup;

        /// <summary>
        /// The name of this group
        /// </summary>
        private string name;

        /// <summary>
        /// Outputs in this group
        /// </summary>
        private List<FlocalcOutput> outputs;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initialise a new instance of the FlocalcOutputGroup class
        /// </summary>
        /// <param name="calculation">The calculation to which this output group belongs</param>
        /// <param name="pelrevoGroup">The PELREVO output group that belongs to the library configuration matching this calculation</param>
        public FlocalcOutputGroup(Calculation calculation, IOutputGroup pelrevoGroup)
            : base()
        {
            Calculation = calculation;
            outputs = new List<FlocalcOutput>();
            this.pelrevoGroup = pelrevoGroup;
            // Outputs keep the order of the PELREVO group. Each setting below is copied only when the
            // calculation holds an entry keyed by the output Id, so a missing key leaves the
            // FlocalcOutput default rather than throwing.
            foreach (IOutput output in pelrevoGroup.Outputs)
            {
                var newOutput = new FlocalcOutput(Calculation, this, output);

                // Create output
                if (Calculation.OutputItems.ContainsKey(output.Id))
                {
                    newOutput.OutputOpcItem = Calculation.OutputItems[output.Id];
                }
                // Create compare against
                if (Calculation.CompareAgainstItems.ContainsKey(output.Id))
                {
                    newOutput.CompareAgainstOpcItem = Calculation.CompareAgainstItems[output.Id];
                }
                // Create compare result
                if (Calculation.ComparisonResultItems.ContainsKey(output.Id))
                {
                    newOutput.ComparisonResultOpcItem = Calculation.ComparisonResultItems[output.Id];
                }
                // Create tolerance
                if (Calculation.ComparisonTolerances.ContainsKey(output.Id))
                {
                    newOutput.ComparisonTolerance = Calculation.ComparisonTolerances[output.Id];
                }
                // Create quality flag
                if (Calculation.QualityFlagItems.ContainsKey(output.Id))
                {
                    newOutput.QualityFlagOpcItem = Calculation.QualityFlagItems[output.Id];
                }
                // Create precision and decimal places
                if (Calculation.Precisions.ContainsKey(output.Id))
                {
                    newOutput.Precision = Calculation.Precisions[output.Id];
                }
                // Decimal places are copied independently of precision, so a stored value survives
                // even when the output has no stored precision.
                if (Calculation.DecimalPlaces.ContainsKey(output.Id))
                {
                    newOutput.DecimalPlaces = Calculation.DecimalPlaces[output.Id];
                }
                outputs.Add(newOutput);
            }
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Execute an action for each output in this group
        /// </summary>
        /// <param name="action">The action to execute</param>
        private void ForEachOutput(Action<FlocalcOutput> action)
        {
            // Iterates the live list, so the action must not add or remove outputs.
            foreach (FlocalcOutput output in Outputs)
            {
                action(output);
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the calculation to which this group belongs
        /// </summary>
        public Calculation Calculation { get; set; }

        /// <summary>
        /// Gets the Id of this group
        /// </summary>
        public string OutputGroupId
        {
            get
            {
                // Combines calculation Id and PELREVO group Id, e.g. calculation "C1" and group "G2"
                // give "C1_Output_G2"; unique only while PELREVO group Ids are unique within a
                // calculation.
                return string.Format("{0}_Output_{1}", Calculation.CalculationId, pelrevoGroup.Id);
            }
        }

        /// <summary>
        /// Gets or sets the name of this group
        /// </summary>
        public string Name
        {
            get
            {
                // Falls back to the PELREVO name lazily; setting Name to null restores that fallback
                // on the next read.
                if (name == null)
                {
                    name = pelrevoGroup.Name;
                }
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public List<FlocalcOutput> Outputs
        {
            get
            {
                return outputs;
            }
        }

        /// <summary>
        /// True when this group is listed among the calculation's output groups rather than being
        /// an intermediate group.
        /// </summary>
        private bool IsOutput
        {
            get
            {
                return Calculation.OutputGroups.Contains(this);
            }
        }

        #endregion Public Properties

        #region Public Commands

        /// <summary>
        /// Gets the command to set the public Precision
        /// </summary>
        public ICommand SetPrecisionCommand
        {
            // A new command is built on every read, so bindings must not rely on reference
            // equality.
            get
            {
                return new BaseCommand(
                o =>
                {
                    // The parameter is "Full", or "R" or "T" followed by a whole number of decimal
                    // places, e.g. "R3" rounds to 3 places; any other suffix makes int.Parse
                    // throw.
                    var precision = o as string;
                    if (precision != null)
                    {
                        // Builds the popup text, e.g. "Set Flow Output Group Precision to Round, 2
                        // Decimal Places".
                        string text = string.Format("Set {0}{1} Group Precision to ", string.IsNullOrEmpty(Name) ? "" : Name + " ", Calculation.OutputGroups.Contains(this) ? "Output" : "Intermediate");
                        if (precision.Equals("Full"))
                        {
                            text += "Full";
                            // Outputs change only when the user confirms the popup; Cancel does
                            // nothing.
                            Calculation.ApplicationModel.Host.ApplicationPopup(Calculation.ApplicationModel, "Set Precision", text, new BaseCommand(parameter => ForEachOutput(output => output.Precision = Base.Control.Precision.Full)), new BaseCommand(p => true), false, "OK", "Cancel");
                        }
                        else if (precision.StartsWith("R"))
                        {
                            var decimalPlaces = int.Parse(precision.Substring(1));
                            text += string.Format("Round, {0} Decimal Place{1}", decimalPlaces, decimalPlaces == 1 ? "" : "s");
                            Calculation.ApplicationModel.Host.ApplicationPopup(Calculation.ApplicationModel, "Set Precision", text, new BaseCommand(
                                parameter =>
                                {
                                    ForEachOutput(output =>
                                    {
                                        output.Precision = Base.Control.Precision.Round;
                                        // The suffix is parsed again at confirm time from the
                                        // captured string, giving the same value shown in the
                                        // popup.
                                        output.DecimalPlaces = int.Parse(precision.Substring(1));
                                    });
                                }
                            ), new BaseCommand(p => true), false, "OK", "Cancel");
                        }
                        else if (precision.StartsWith("T"))
                        {
                            var decimalPlaces = int.Parse(precision.Substring(1));
                            text += string.Format("Truncate, {0} Decimal Place{1}", decimalPlaces, decimalPlaces == 1 ? "" : "s");
                            Calculation.ApplicationModel.Host.ApplicationPopup(Calculation.ApplicationModel, "Set Precision", text, new BaseCommand(
                                parameter =>
                                {
                                    ForEachOutput(output =>
                                    {
                                        output.Precision = Base.Control.Precision.Truncate;
                                        output.DecimalPlaces = int.Parse(precision.Substring(1));
                                    });
                                }
                            ), new BaseCommand(p => true), false, "OK", "Cancel");
                        }
                    }
                    // The report is marked dirty as soon as the command runs, before the popup is
                    // confirmed and even when the parameter is not a string.
                    Calculation.ReportIsDirty = true;
                }
            );
            }
        }

        #endregion Public Commands
    }
}
