/*
 * Holds one module's repeated test data: the input values, their outputs and a table of inputs. It
 * turns these into chart points that pair each input value with its relative uncertainty. The
 * chart collection is rebuilt on every read of the property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class ModuleOutput : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ModuleOutput()
        {
    

        }

        public string Name { get; set; }

        public List<RepeatOutput> RepeatOutputs { get; set; }

        public List<double> RepeatInputs { get; set; }

        public ObservableCollection<RepeatInput> RepeatInputsTable { get; set; }

        public Enum InputUnit { get; set; }
        public string InputName { get; set; }


        public ObservableCollection<GraphChartModel> UNCRangeChartDataForView
        {
            get
            {
                // A new collection is built on each get, so bound views get a fresh snapshot and
                // later edits to the lists do not show up in it.
                var series = new ObservableCollection<GraphChartModel>();
                //RepeatInputs 為空代表還沒測試
                if (RepeatInputs == null) return series;

                // count walks RepeatInputs in step with RepeatOutputs, so the i-th output is
                // paired with the i-th input; RepeatInputs needs at least as many items as
                // RepeatOutputs.
                var count = 0;
                foreach (var model in this.RepeatOutputs)
                {
                    // RelativeUncertainty2 is text; only its part before the first space is parsed
                    // as a double with the current culture, so "0.35 %" gives 0.35.
                    series.Add(new GraphChartModel("", RepeatInputs[count], Double.Parse(model.RelativeUncertainty2.Split(' ')[0])));
                    count++;
                }



                return series;
            }
        }
        /// <summary>
        /// Raises PropertyChanged with this object as the sender, using the same local-copy pattern
        /// as the base model.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
