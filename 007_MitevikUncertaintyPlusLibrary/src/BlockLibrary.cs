/*
 * Discovers calculation block types in its own assembly by reflection and creates instances of
 * them by type name. The parameterless constructor leaves the catalogue empty, while passing true
 * instantiates every exported type whose name starts with "BL", in name order, through
 * CreateInstance and records its name and Title. CreateInstance also builds a single block with a
 * chosen title and key.
 */
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BlockLibrary
    {
        /// <summary>
        /// Pairs of type name and Title, filled only in module-builder mode; a type whose instance
        /// cannot be created is left out.
        /// </summary>
        public List<KeyValuePair<string, string>> AllBlocksList;

        public BlockLibrary() : this(false) { }

        public BlockLibrary(bool ModuleBuilderMode)
        {
            AllBlocksList = new List<KeyValuePair<string, string>>();

            if (!ModuleBuilderMode) return;

            var uncAssembly = this.GetType().Assembly;

            try
            {
                // The prefix test ignores case, so "bl..." also matches; any exception during the
                // scan is swallowed, keeping whatever pairs were added so far.
                IEnumerable<Type> allTypes = uncAssembly.ExportedTypes.Where(et => et.Name.StartsWith("BL", StringComparison.CurrentCultureIgnoreCase)).OrderBy(et => et.Name);
                foreach (Type type in allTypes)
                {
                    // Empty title and key keep the instance's own Title and set BlockIDKey to the
                    // type name.
                    UncertaintyCalculation blockInstance = CreateInstance(type.Name, string.Empty, string.Empty);

                    if (blockInstance != null)
                    {
                        AllBlocksList.Add(new KeyValuePair<string, string>(type.Name, blockInstance.Title));
                    }
                }
            }
            catch { }
        }

        public UncertaintyCalculation CreateInstance(string blockname, string blockTitle, string BlockIDKey)
        {
            try
            {
                var uncAssembly = this.GetType().Assembly;
                var executingAssemblyName = uncAssembly.GetName();
                // The full name is the assembly's simple name plus "." plus blockname, so only
                // types in a namespace equal to the assembly name are found; an unknown name makes
                // GetType return null and Activator throw, caught below.
                UncertaintyCalculation newBlock = (UncertaintyCalculation)Activator.CreateInstance(uncAssembly.GetType(executingAssemblyName.Name + "." + blockname));

                if (!string.IsNullOrEmpty(blockTitle))
                {
                    newBlock.Title = blockTitle;
                }
                if (!string.IsNullOrEmpty(BlockIDKey))
                {
                    newBlock.BlockIDKey = BlockIDKey;
                }
                else
                {
                    newBlock.BlockIDKey = blockname;
                }
                return newBlock;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to instantiate block of type " + blockname + ex.Message);
                // Callers get null on any failure, after a message on the console.
                return null;
            }
        }
    }
}
