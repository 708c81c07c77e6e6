/*
 * Starts the COM library registered under the ProgID "PELREVO.Library", sets its ApplicationID,
 * asks it for the calculation named by cRef and wraps the result as an outer object under the None
 * system type with prefix "C".
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// Creates Calculation wrappers through the COM library registered under the ProgID
    /// "PELREVO.Library".
    /// </summary>
    public class CalculationFactory
    {
        /// <summary>
        /// Passed to the library as its ApplicationID before any calculation is requested.
        /// </summary>
        const string AppUncertaintyPlus = "{3CA9C727-BA5C-49E6-99EE-0432680B7EF0}";

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is rethrown.")]
        public static Mitevik.Pelrevo.Calculation.ICalculation CreateInstance(string cRef)
        {
            Type migaslibType;
            object migaslibObject = null;
            object calcObject;
            try
            {
                migaslibType = Type.GetTypeFromProgID("PELREVO.Library");
                migaslibObject = Activator.CreateInstance(migaslibType);

                object[] paramAppId = { AppUncertaintyPlus };
                migaslibType.InvokeMember("ApplicationID", BindingFlags.SetProperty, null, migaslibObject, paramAppId);

				object[] paramCalcNumber = { cRef };
				calcObject = migaslibType.InvokeMember("GetCalculation", BindingFlags.InvokeMethod, null, migaslibObject, paramCalcNumber);

            	return new Calculation(calcObject, MitevikSystemType.None, "C", true);
            }
            catch (Exception ex)
            {
				// Reflection wraps errors raised inside the COM call in a
				// TargetInvocationException, so the inner exception is attached when present to
				// keep the real cause. An unregistered ProgID makes GetTypeFromProgID return null
				// and CreateInstance throw with no inner exception.
				if (ex.InnerException == null)
					throw new Exception(string.Format("Unable to create requested calculation - {0}", cRef), ex);
				throw new Exception(string.Format("Unable to create requested calculation - {0}", cRef), ex.InnerException);
            }
            finally
            {
                calcObject = null;
                migaslibObject = null;
                migaslibType = null;
            }
        }

    }
}
