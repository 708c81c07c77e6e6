/*
 * Ties Flocalc's file and library commands to the host. New calculations come from the library
 * popup. Files are read and written with XmlSerializer through Poco workbook or calculation forms,
 * and each loaded or saved view-model gets its file path as Id. The commands are rebuilt on every
 * property read. Save and Close act on their parameter when it is a view-model, else on the
 * current one.
 */
using Mitevik.Base;
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Flocalc.Model;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Licensing.Abstraction;
using Mitevik.Pelrevo.Calculation;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc
{
    /// <summary>
    /// One running Flocalc: its calculation library and the open workbooks and calculations.
    /// Workbooks are saved as .fwx files and calculations as .ftx calculation templates, both as
    /// XML of their Poco forms.
    /// </summary>
    public class FlocalcApplicationModel : BaseApplicationModel
    {
        /// <summary>
        /// Built once by the constructor; its callbacks are reassigned each time the library is
        /// shown.
        /// </summary>
        private Library calculationLibrary;

        public FlocalcApplicationModel()
            : this(new CompositeLibrary(), Licensing.Abstraction.Licensing.CreateLicenseCheck())
        {
        }

        /// <summary>
        /// An FM2P client also asks the server's licence service which calculations it may use.
        /// </summary>
        public FlocalcApplicationModel(ICalculationLibrary pelrevoLibrary, ILicenseCheck licenseCheck)
        {
            calculationLibrary = new Library(pelrevoLibrary, GlobalOptions.IsFm2pClient, licenseCheck);
        }

        public Library CalculationLibrary
        {
            get { return calculationLibrary; }
        }

        /// <summary>
        /// Shows the calculation library; the calculation the user picks goes to onChosen.
        /// </summary>
        public void NewCalculationFromLibrary(Func<Calculation, bool> onChosen)
        {
            // Each call replaces the previous callback, so only the latest caller is notified. The
            // wrapper sets ApplicationModel on the chosen calculation before handing it on, and
            // onChosen's result goes back to the library.
            calculationLibrary.ReturnCalculation = calculation =>
            {
                calculation.ApplicationModel = this;
                return onChosen(calculation);
            };
            // The value the host returns for the popup is kept on the library as CloseLibrary.
            calculationLibrary.CloseLibrary = Host.ApplicationPopupWithClose(this, "Calculation Library", calculationLibrary, true);
        }

        /// <summary>
        /// Opens a .fwx workbook or a .ftx calculation template.
        /// </summary>
        public object LoadFlocalcObject(string path)
        {
            BaseViewModel viewModel;
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The extension is compared without regard to case. Any file not ending in .fwx is
                // read as a calculation, so another kind of file surfaces as an exception from
                // Deserialize.
                if (Path.GetExtension(path).Equals(".fwx", StringComparison.OrdinalIgnoreCase))
                {
                    var poco = (Model.Poco.Workbook)new XmlSerializer(typeof(Model.Poco.Workbook)).Deserialize(stream);
                    var workbook = new Workbook();
                    workbook.ApplicationModel = this;
                    workbook.FromPoco(poco);
                    // Cleared after FromPoco so the workbook just opened starts out unchanged.
                    workbook.IsDirty = false;
                    viewModel = workbook;
                }
                else
                {
                    var poco = (Model.Poco.Calculation)new XmlSerializer(typeof(Model.Poco.Calculation)).Deserialize(stream);
                    var calculation = new Calculation();
                    calculation.ApplicationModel = this;
                    // FromPoco returns problems as a list of messages instead of failing. They are
                    // joined one per line into a single message box, and the calculation still
                    // opens.
                    var errors = calculation.FromPoco(poco);
                    if (errors.Count > 0)
                    {
                        Host.ApplicationMessageBox(this, "Calculation Template", string.Join(Environment.NewLine, errors), new BaseCommand(p => true));
                    }
                    viewModel = calculation;
                }
            }
            // Runs after the stream is disposed. Id keeps the file path, and CanSave lets
            // SaveCommand act on the loaded object.
            viewModel.Id = path;
            viewModel.CanSave = true;
            return viewModel;
        }

        /// <summary>
        /// Saves a workbook, or a calculation as a template.
        /// </summary>
        public void SaveFlocalcObject(BaseViewModel viewModel, string path)
        {
            // FileMode.Create truncates an existing file, so its old content is lost even if
            // serialization then throws.
            using (Stream stream = new FileStream(path, FileMode.Create))
            {
                var workbook = viewModel as Workbook;
                if (workbook != null)
                {
                    new XmlSerializer(typeof(Model.Poco.Workbook)).Serialize(stream, workbook.ToPoco());
                }
                else
                {
                    // Anything that is not a Workbook must be a Calculation, or the cast throws
                    // InvalidCastException.
                    var poco = ((Calculation)viewModel).ToPoco();
                    // Marks the saved calculation as a template, matching the .ftx files that
                    // LoadFlocalcObject reads back.
                    poco.IsTemplate = true;
                    new XmlSerializer(typeof(Model.Poco.Calculation)).Serialize(stream, poco);
                }
            }
            viewModel.Id = path;
            viewModel.IsDirty = false;
        }

        public ICommand NewCalculationCommand
        {
            get
            {
                return new BaseCommand(parameter =>
                {
                    NewCalculationFromLibrary(calculation =>
                    {
                        // CanSave lets SaveCommand execute for the new calculation, and the true
                        // returned here goes back to the library.
                        calculation.CanSave = true;
                        OpenViewModel(calculation);
                        return true;
                    });
                });
            }
        }

        public ICommand NewWorkbookCommand
        {
            get
            {
                return new BaseCommand(parameter =>
                {
                    var workbook = new Workbook();
                    workbook.CanSave = true;
                    OpenViewModel(workbook);
                });
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                return new BaseCommand(parameter =>
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "Flocalc Files|*.fwx;*.ftx|Flocalc Workbooks|*.fwx|Calculation Templates|*.ftx";
                    // ShowDialog returns a nullable bool, so cancelling or closing the dialog
                    // (false or null) opens nothing.
                    if (ofd.ShowDialog() == true)
                    {
                        OpenViewModel((BaseViewModel)LoadFlocalcObject(ofd.FileName));
                    }
                });
            }
        }

        /// <summary>
        /// Saves the view-model given, or the active one, under a name the user picks.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                // Can execute only when the parameter, or failing that the current view-model, is
                // non-null and has CanSave set.
                return new BaseCommand(parameter =>
                {
                    var viewModel = (parameter as BaseViewModel) ?? CurrentViewModel;
                    SaveFileDialog sfd = new SaveFileDialog();
                    // The filter follows the view-model's type, so a workbook is offered only .fwx
                    // and a calculation only .ftx.
                    sfd.Filter = viewModel is Workbook ? "Flocalc Workbooks|*.fwx" : "Calculation Templates|*.ftx";
                    if (sfd.ShowDialog() == true)
                    {
                        SaveFlocalcObject(viewModel, sfd.FileName);
                    }
                }, parameter => ((parameter as BaseViewModel) ?? CurrentViewModel) is BaseViewModel viewModel && viewModel.CanSave);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new BaseCommand(parameter =>
                {
                    var viewModel = (parameter as BaseViewModel) ?? CurrentViewModel;
                    // With no parameter and no current view-model, the command does nothing.
                    if (viewModel != null)
                    {
                        CloseViewModel(viewModel);
                    }
                });
            }
        }
    }
}
