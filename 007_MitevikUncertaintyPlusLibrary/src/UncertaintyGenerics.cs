using System.Collections.Generic;
using System.IO;
using Mitevik.UncertaintyPlus.Library.Models;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The definitions of the generic modules (UN999): one RestCalcData JSON file each, in the
    /// folder "Generics" beside this assembly, read in file-name order.
    /// </summary>
    public static class UncertaintyGenerics
    {
        public const string FolderName = "Generics";

        /// <summary>
        /// No folder gives no generics; a file that does not parse is skipped.
        /// </summary>
        public static IEnumerable<RestCalcData> GetGenerics()
        {
            var generics = new List<RestCalcData>();
            var folder = Path.Combine(Path.GetDirectoryName(typeof(UncertaintyGenerics).Assembly.Location), FolderName);
            if (!Directory.Exists(folder))
            {
                return generics;
            }

            var files = Directory.GetFiles(folder, "*.json");
            System.Array.Sort(files, System.StringComparer.OrdinalIgnoreCase);
            foreach (var file in files)
            {
                try
                {
                    var data = JsonConvert.DeserializeObject<RestCalcData>(File.ReadAllText(file));
                    if (data != null && !string.IsNullOrEmpty(data.SelectedCalc))
                    {
                        generics.Add(data);
                    }
                }
                catch (JsonException ex)
                {
                    System.Console.WriteLine("Generic module not read, " + file + " " + ex.Message);
                }
            }
            return generics;
        }
    }
}
