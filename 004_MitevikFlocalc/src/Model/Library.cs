/*
 * A view model that presents a calculation library as filterable groups and calculation lists,
 * marks calculations locked through license checks, and hands a chosen calculation back to its
 * host through callbacks. The constructor sets the locks and decides whether all calculations are
 * listed. GroupList and CalculationListToDisplay are rebuilt on every read from the library, the
 * selected group and the flags. Setters raise notifications for these derived properties. The host
 * must assign ReturnCalculation and CloseLibrary before either command runs, and SelectedGroup
 * must be set before CalculationListToDisplay is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Base;
using Mitevik.Base.Application;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Base.Application.Command;
using System.Windows.Input;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Licensing.Abstraction;
using Mitevik.Base.Service;
using Mitevik.Fm2p;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.Model
{
    public class Library: BaseModel
    {

        private ICalculationLibrary pelrevoLibrary;
        private ICalculationGroup selectedGroup;
        private ICalculationDetails selectedCalculation;
        /// <summary>
        /// When false, lists keep only FCalculations whose FRef has at most four characters.
        /// </summary>
        private bool showAllCalculations;
        private bool showLegacyGroup;
        private bool showLockedCalcs;
        private int selectedGroupIndex;
        private ILicenseCheck licenseCheck;

        public Library(ICalculationLibrary pelrevoLibrary, bool checkServer, ILicenseCheck licenseCheck)
        {
            this.licenseCheck = licenseCheck;
            if (checkServer)
            {
                var client = ProxyHelper.GetManagedProxy<ILicenseProvider>(ApplicationConfig.Fm2pServerUri);

                // Each calculation is checked on the server first, and only a server rejection
                // falls back to the local license check, so a calculation ends up locked only when
                // both reject its FRef.
                foreach (var calc in pelrevoLibrary.AllFCalculations)
                {
                    calc.Locked = !client.ValidPlugin(calc.FRef);
                    if (calc.Locked)
                    {
                        calc.Locked = !this.licenseCheck.ValidPlugin(calc.FRef);
                    }
                    
                }

                // The "devlist" plugin decides showAllCalculations, from the server when
                // checkServer is true and otherwise from the local check alone.
                this.showAllCalculations = client.ValidPlugin("devlist");
            } 
            else
            {
                this.showAllCalculations = this.licenseCheck.ValidPlugin("devlist");
            }

            this.pelrevoLibrary = pelrevoLibrary;
            // Locked calculations are listed by default, and the first group position is selected.
            this.showLockedCalcs = true;
            this.selectedGroupIndex = 0;
        }

        public ICalculationLibrary PelrevoLibrary{
            get
            {
                return this.pelrevoLibrary;
            }

            set
            {
                this.pelrevoLibrary = value;
            }
        }

        public bool ShowLegacyGroup
        {
            get
            {
                return this.showLegacyGroup;
            }

            set
            {
                this.showLegacyGroup = value;
                // This reads SelectedGroup.Name, so a group must already be selected. Moving the
                // index to 0 takes the selection off Legacy before the rebuilt GroupList drops it.
                if (!this.showLegacyGroup && this.SelectedGroup.Name == "Legacy")
                {
                    this.SelectedGroupIndex = 0;
                }
                base.OnPropertyChanged("GroupList");
            }
        }

        public bool ShowLockedCalcs
        {
            get
            {
                return this.showLockedCalcs;
            }

            set
            {
                this.showLockedCalcs = value;
                base.OnPropertyChanged("CalculationListToDisplay");
            }
        }

        public ICalculationGroupList GroupList
        {
            get
            {
                var returnVal = new CalculationGroupList();
                // Groups named EPA and groups with no FCalculations are never offered.
                returnVal.AddRange(this.pelrevoLibrary.CalculationGroups.Where(c => c.Name != "EPA" && c.FCalculations.Any()));

                if (!this.ShowLegacyGroup)
                {
                    var legGroup = returnVal.FirstOrDefault(c => c.Name == "Legacy");
                    returnVal.Remove(legGroup);
                }

                return returnVal;
            }
        }

        public int SelectedGroupIndex
        {
            get
            {
                return this.selectedGroupIndex;
            }

            set
            {
                this.selectedGroupIndex = value;
                base.OnPropertyChanged("SelectedGroupIndex");
            }
        }

        public ICalculationGroup SelectedGroup
        {
            get
            {
                return this.selectedGroup;
            }

            set
            {
                this.selectedGroup = value;
                base.OnPropertyChanged("CalculationListToDisplay");
            }
        }

        public ICalculationDetailsList CalculationListToDisplay
        {
            get
            {
                ICalculationDetailsList calculationList;

                // With showAllCalculations, every CalculationDetails entry is listed. Otherwise
                // FRef length filters FCalculations: "A123" is kept and "A1234" is dropped.
                if (this.showAllCalculations)
                {
                    calculationList = new CalculationDetailList(this.selectedGroup.CalculationDetails);
                }
                else
                {
                    calculationList = new CalculationDetailList(this.selectedGroup.FCalculations.Where(x => x.FRef.Length <= 4));
                }

                if (!this.showLockedCalcs)
                {
                    // ToList materialises the unlocked entries before Clear. A lazy Where over the
                    // same list would yield nothing after it is cleared.
                    var unlocked = calculationList.Where(calc => !calc.Locked).ToList();
                    calculationList.Clear();
                    unlocked.ForEach(unlockedCalc => calculationList.Add(unlockedCalc));
                }

                return calculationList;
            }
        }

        public ICalculationDetails SelectedCalculation
        {
            get
            {
                return this.selectedCalculation;
            }

            set
            {
                this.selectedCalculation = value;
                base.OnPropertyChanged("SelectedCalculation");
            }
        }

        public Action CloseLibrary { get; set; }

        public Func<Calculation, bool> ReturnCalculation { get; set; }

        public ICommand UseCalculation
        {
            get { 
                // The command can run only when a calculation is selected and it is not locked.
                return new BaseCommand(parameter =>
                {
                    // Each use creates a new instance from the selected details and copies RefNo
                    // and Title onto the wrapper.
                    Calculation returnCalculation = new Calculation(this.SelectedCalculation.CreateInstance());

                    returnCalculation.RefNo = this.selectedCalculation.FRef;
                    returnCalculation.Title = this.selectedCalculation.Title;
                                       
                    // The bool returned by ReturnCalculation is ignored, and the library closes
                    // either way.
                    this.ReturnCalculation(returnCalculation);

                    this.CloseLibrary();
                    
                }, parameter => this.SelectedCalculation != null && !this.SelectedCalculation.Locked);
            }
        }

        public ICommand CancelLibrary
        {
            get {
                // Cancelling only closes the library, without calling ReturnCalculation.
                return new BaseCommand(parameter =>
                {
                    this.CloseLibrary();
                });
            }
        }
    }
}
