/*
 * Holds one calculation as plain data: descriptive text fields, an OPC flag and four ordered lists
 * of option, input, intermediate and output groups. Each Add method builds a group with the given
 * id, and the name too in the two-argument form, appends it to the end of its list and returns it
 * so the caller can go on filling that group. No Add method checks for an existing id, so two
 * calls with the same id leave two groups in the list.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System;
    using System.Collections.Generic;

    public class Calculation
    {
        /// <summary>
        /// The four lists start empty so the Add methods work on a fresh instance; the list setters
        /// are public, so assigning null to a list afterwards makes its Add methods throw
        /// NullReferenceException.
        /// </summary>
        public Calculation()
        {
            OptionGroups = new List<OptionGroup>();
            InputGroups = new List<InputGroup>();
            IntermediateGroups = new List<IntermediateGroup>();
            OutputGroups = new List<OutputGroup>();
        }

        public Guid CalculationId { get; set; }
        public string Title { get; set; }
        public string PreparedBy { get; set; }
        public string Site { get; set; }
        public string Tag { get; set; }
        public string Client { get; set; }
        public string DataRef { get; set; }
        public string Description { get; set; }
        public string UserNotes { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsTemplate { get; set; }
        public string PelrevoFRef { get; set; }
        public string PelrevoCRef { get; set; }
        public string Revision { get; set; }
        public bool Opc { get; set; }

        public List<OptionGroup> OptionGroups { get; set; }
        public List<InputGroup> InputGroups { get; set; }
        public List<IntermediateGroup> IntermediateGroups { get; set; }
        public List<OutputGroup> OutputGroups { get; set; }

        /// <summary>
        /// The one-argument form leaves Name null; the order of groups in each list is the order of
        /// the calls.
        /// </summary>
        public OptionGroup AddOptionGroup(string id)
        {
            OptionGroup optionGroup = new OptionGroup
            {
                Id = id
            };
            OptionGroups.Add(optionGroup);
            return optionGroup;
        }

        public OptionGroup AddOptionGroup(string id, string name)
        {
            OptionGroup optionGroup = new OptionGroup
            {
                Id = id,
                Name = name
            };
            OptionGroups.Add(optionGroup);
            return optionGroup;
        }

        /// <summary>
        /// Same pattern as the option group methods: a new group is appended at the end and
        /// returned.
        /// </summary>
        public InputGroup AddInputGroup(string id)
        {
            InputGroup inputGroup = new InputGroup
            {
                Id = id
            };
            InputGroups.Add(inputGroup);
            return inputGroup;
        }

        public InputGroup AddInputGroup(string id, string name)
        {
            InputGroup inputGroup = new InputGroup
            {
                Id = id,
                Name = name
            };
            InputGroups.Add(inputGroup);
            return inputGroup;
        }

        public IntermediateGroup AddIntermediateGroup(string id)
        {
            IntermediateGroup intermediateGroup = new IntermediateGroup
            {
                Id = id
            };
            IntermediateGroups.Add(intermediateGroup);
            return intermediateGroup;
        }

        public IntermediateGroup AddIntermediateGroup(string id, string name)
        {
            IntermediateGroup intermediateGroup = new IntermediateGroup
            {
                Id = id,
                Name = name
            };
            IntermediateGroups.Add(intermediateGroup);
            return intermediateGroup;
        }

        public OutputGroup AddOutputGroup(string id)
        {
            OutputGroup outputGroup = new OutputGroup
            {
                Id = id
            };
            OutputGroups.Add(outputGroup);
            return outputGroup;
        }

        public OutputGroup AddOutputGroup(string id, string name)
        {
            OutputGroup outputGroup = new OutputGroup
            {
                Id = id,
                Name = name
            };
            OutputGroups.Add(outputGroup);
            return outputGroup;
        }
    }
}
