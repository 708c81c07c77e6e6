
namespace Mitevik.Pelrevo.Calculation
{
    public class OptionGroupList : System.Collections.Generic.List<IOptionGroup>, IOptionGroupList
    {
    }
    public class OutputList : System.Collections.Generic.List<IOutput>, IOutputList
    {
        /// <summary>
        /// Builds a new list holding the first list's items followed by the second's; neither
        /// operand is changed.
        /// </summary>
        public static OutputList operator +(OutputList outputs1, OutputList outputs2)
        {
            var temp = new OutputList();
            temp.AddRange(outputs1);
            temp.AddRange(outputs2);

            return temp;
        }
    }
    public class OutputGroupList : System.Collections.Generic.List<IOutputGroup>, IOutputGroupList
    { }
    public class OutputGroup : IOutputGroup
    {
        #region Fields
        private string id;
        private string name;
        private IOutputList outputs;
        #endregion

        #region Constructors
        public OutputGroup(string id)
        {
            this.id = id;

            this.outputs = new OutputList();
        }
        #endregion

        #region IParameter Members
        public string Id
        {
            get { return this.id; }
        }
        public string Name
        {
            get
            {
                // An empty or unset name falls back to the id, as in WarningGroup.
                if (string.IsNullOrEmpty(this.name))
                {
                    this.name = this.id;
                }
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        #endregion

        #region IOutputGroup Members
        public IOutputList Outputs
        {
            get
            {
                return this.outputs;
            }
        }
        #endregion
    }
}
