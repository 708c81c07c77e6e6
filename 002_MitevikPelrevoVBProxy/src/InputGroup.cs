/*
 * Holds the input groups built by Calculation.InputGroups: each group has a display name and its
 * inputs, both set internally, plus an Id read from its first input.
 */
using System.Collections.Generic;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    public class InputGroup: IInputGroup
    {
        private string name;
        private IInputList inputs;
        /// <summary>
        /// Reflection here targets the first IInput wrapper's own GroupName property, which for
        /// Input in turn queries the wrapped object; the list must hold at least one input, or the
        /// indexer throws.
        /// </summary>
        public string Id
        {
            get
            {
                object[] emptyparam = { };
                
                string vbgropName = (string)(((IList<IInput>)inputs)[0]).GetType().InvokeMember("GroupName",
                                                                                           BindingFlags.GetProperty,
                                                                                           null,
                                                                                           ((IList<IInput>)inputs)[0],
                                                                                           emptyparam);
                return vbgropName;
            }
        }

        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        public IInputList Inputs
        {
            get { return inputs; }
            internal set { inputs = value; }
        }
    }

    /// <summary>
    /// Adds no members; it only lets a List of IInputGroup serve as an IInputGroupList.
    /// </summary>
    public class InputGroupList : List<IInputGroup>, IInputGroupList
    {
    }
}
