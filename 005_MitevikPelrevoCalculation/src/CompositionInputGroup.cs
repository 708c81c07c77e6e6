/*
 * A list of CompositionInput rows that also carries header text and visibility flags for four
 * related-input slots and four output slots. Each visibility property returns an explicit override
 * once one has been set. Until then it is worked out from the rows: true only when at least one
 * row has a non-null value in the matching slot, so the answer follows the list's current
 * contents. Setting a visibility property, or Output3Header, raises PropertyChanged with that
 * property's name; the other header setters raise nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation
{
	/// <summary>
	/// Adding or removing rows goes through List&lt;T&gt; unchanged and raises no notification, so
	/// a derived visibility value only changes for listeners when one of its setters fires.
	/// </summary>
	public class CompositionInputGroup : List<CompositionInput>, INotifyPropertyChanged
	{
		private string output1Header;

		private string output2Header;

		private string output3Header;

		private string output4Header;

		private string relatedInputHeader;

		private string relatedInput2Header;

		private string relatedInput3Header;

		private string relatedInput4Header;

		private string primaryInputHeader;

		/// <summary>
		/// Null means no override has been set, so the getter falls back to scanning the rows.
		/// </summary>
		private bool? showRelatedInputs;

		private bool? showRelatedInputs2;

		private bool? showRelatedInputs3;

		private bool? showRelatedInputs4;

		/// <summary>
		/// These four back ShowColumn1 to ShowColumn4 and test RelatedOutput1 to RelatedOutput4.
		/// </summary>
		private bool? showRelatedOutputs1;

		private bool? showRelatedOutputs2;

		private bool? showRelatedOutputs3;

		private bool? showRelatedOutputs4;

		public bool ShowRelatedInputs
		{
			get
			{
				bool? flag = showRelatedInputs;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				// With no override, an empty list gives false. If one of three rows has
				// RelatedInput set, the result is true. An override of false hides the slot even
				// when rows hold values.
				if (this.Any((CompositionInput x) => x.RelatedInput != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				// The setter takes a plain bool, so once written the override can never return to
				// null through it, and the row scan stops being used.
				showRelatedInputs = value;
				OnPropertyChanged("ShowRelatedInputs");
			}
		}

		public bool ShowRelatedInputs2
		{
			get
			{
				bool? flag = showRelatedInputs2;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedInput2 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedInputs2 = value;
				OnPropertyChanged("ShowRelatedInputs2");
			}
		}

		public bool ShowRelatedInputs3
		{
			get
			{
				bool? flag = showRelatedInputs3;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedInput3 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedInputs3 = value;
				OnPropertyChanged("ShowRelatedInputs3");
			}
		}

		public bool ShowRelatedInputs4
		{
			get
			{
				bool? flag = showRelatedInputs4;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedInput4 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedInputs4 = value;
				OnPropertyChanged("ShowRelatedInputs4");
			}
		}

		/// <summary>
		/// A 1 or 0 form of ShowRelatedInputs, for consumers that want a number; it raises no
		/// change notification of its own.
		/// </summary>
		public int ShowRelatedInputsReport
		{
			get
			{
				if (!ShowRelatedInputs)
				{
					return 0;
				}
				return 1;
			}
		}

		/// <summary>
		/// The name says column, but it reads showRelatedOutputs1 and tests RelatedOutput1, in the
		/// same way as the related-input flags.
		/// </summary>
		public bool ShowColumn1
		{
			get
			{
				bool? flag = showRelatedOutputs1;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedOutput1 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedOutputs1 = value;
				OnPropertyChanged("ShowColumn1");
			}
		}

		public bool ShowColumn2
		{
			get
			{
				bool? flag = showRelatedOutputs2;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedOutput2 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedOutputs2 = value;
				OnPropertyChanged("ShowColumn2");
			}
		}

		public bool ShowColumn3
		{
			get
			{
				bool? flag = showRelatedOutputs3;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedOutput3 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedOutputs3 = value;
				OnPropertyChanged("ShowColumn3");
			}
		}

		public bool ShowColumn4
		{
			get
			{
				bool? flag = showRelatedOutputs4;
				if (flag.HasValue)
				{
					return flag.GetValueOrDefault();
				}
				if (this.Any((CompositionInput x) => x.RelatedOutput4 != null))
				{
					return true;
				}
				return false;
			}
			set
			{
				showRelatedOutputs4 = value;
				OnPropertyChanged("ShowColumn4");
			}
		}

		/// <summary>
		/// The header properties are plain storage with no notification.
		/// </summary>
		public string PrimaryInputHeader
		{
			get
			{
				return primaryInputHeader;
			}
			set
			{
				primaryInputHeader = value;
			}
		}

		public string RelatedInputHeader
		{
			get
			{
				return relatedInputHeader;
			}
			set
			{
				relatedInputHeader = value;
			}
		}

		public string RelatedInput2Header
		{
			get
			{
				return relatedInput2Header;
			}
			set
			{
				relatedInput2Header = value;
			}
		}

		public string RelatedInput3Header
		{
			get
			{
				return relatedInput3Header;
			}
			set
			{
				relatedInput3Header = value;
			}
		}

		public string RelatedInput4Header
		{
			get
			{
				return relatedInput4Header;
			}
			set
			{
				relatedInput4Header = value;
			}
		}

		public string Output1Header
		{
			get
			{
				return output1Header;
			}
			set
			{
				output1Header = value;
			}
		}

		public string Output2Header
		{
			get
			{
				return output2Header;
			}
			set
			{
				output2Header = value;
			}
		}

		public string Output3Header
		{
			get
			{
				return output3Header;
			}
			set
			{
				output3Header = value;
				// Of all the header setters, only this one notifies listeners.
				OnPropertyChanged("Output3Header");
			}
		}

		public string Output4Header
		{
			get
			{
				return output4Header;
			}
			set
			{
				output4Header = value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			// Copying the delegate to a local first means a subscriber removed after the null
			// check cannot leave a null delegate to be invoked.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
