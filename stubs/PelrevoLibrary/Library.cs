// Stand-in for the legacy COM library "PELREVO.Library" (PELREVO 1.0), which Mono cannot activate.
// It has the members Mitevik.Pelrevo.VBProxy reaches by late binding: the library's ApplicationID
// and GetCalculation(cRef), and the returned object's Calc property. Hand the returned object to
// new Mitevik.Pelrevo.VBProxy.Calculation(obj, MitevikSystemType.None, "C", true).
using System;

namespace PelrevoLibrary
{
    public class Library
    {
        public string ApplicationID { get; set; }

        /// <summary>
        /// Only C006 (PTZ gas density) is held here; any other reference fails as an unknown
        /// calculation would.
        /// </summary>
        public object GetCalculation(string cRef)
        {
            if (cRef == "C006")
                return new CalculationHolder(new PtzGasDensity());
            throw new ArgumentException("Calculation " + cRef + " not found");
        }
    }

    /// <summary>
    /// The outer object GetCalculation returns; the proxy reads the calculation from Calc.
    /// </summary>
    public class CalculationHolder
    {
        readonly object calc;

        public CalculationHolder(object calc)
        {
            this.calc = calc;
        }

        public object Calc
        {
            get { return calc; }
        }
    }
}
