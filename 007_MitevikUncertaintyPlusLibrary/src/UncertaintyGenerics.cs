using System;
using System.Collections.Generic;
using System.IO;
using Mitevik.UncertaintyPlus.Library.Models;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The generic modules: one RestCalcData JSON file each, in the "Generics" folder beside the
    /// application. No folder gives no generic modules.
    /// </summary>
    public static class UncertaintyGenerics
    {
        public static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Generics");

        public static IEnumerable<RestCalcData> GetGenerics()
        {
            var generics = new List<RestCalcData>();
            if (!Directory.Exists(Folder))
            {
                return generics;
            }
            foreach (var file in Directory.GetFiles(Folder, "*.json"))
            {
                var data = JsonConvert.DeserializeObject<RestCalcData>(File.ReadAllText(file));
                if (data != null)
                {
                    generics.Add(data);
                }
            }
            return generics;
        }
    }
}
