using System.Collections.Generic;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// A named group of outputs built by Calculation's output, intermediate and constant groups.
    /// The name is the display name its outputs share.
    /// </summary>
    public class OutputGroup : IOutputGroup
    {
        private string name;
        private IOutputList outputs;

        /// <summary>
        /// Reads GroupName by reflection from the first output, so the group must hold at least
        /// one output.
        /// </summary>
        public string Id
        {
            get
            {
                object[] emptyparam = { };
                return (string)(((IList<IOutput>)outputs)[0]).GetType().InvokeMember("GroupName",
                                                                                    BindingFlags.GetProperty,
                                                                                    null,
                                                                                    ((IList<IOutput>)outputs)[0],
                                                                                    emptyparam);
            }
        }

        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        public IOutputList Outputs
        {
            get { return outputs; }
            internal set { outputs = value; }
        }
    }
}
