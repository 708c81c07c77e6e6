/*
 * Holds a saved workbook's header text, its OPC flag and its calculations; the constructor starts
 * Calculations as an empty list, so a new workbook can be filled without a null check.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System.Collections.Generic;

    /// <summary>
    /// Saved form of a workbook (.fwx).
    /// </summary>
    public class Workbook
    {
        public Workbook()
        {
            Calculations = new List<Calculation>();
        }

        public string PreparedBy { get; set; }
        public string Site { get; set; }
        public string Client { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public bool IsOpc { get; set; }

        public List<Calculation> Calculations { get; set; }
    }
}
