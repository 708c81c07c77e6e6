/*
 * Describes one calculation by its C, F, K and uncertainty references, holds a factory that builds
 * it, and decides whether it is licensed before building it. The lock state starts true. It is
 * cleared by CheckLicence, by the checks inside CreateInstance, or by a caller setting Locked.
 * CreateInstance runs the factory only when the calculation ends up unlocked, except on the
 * LoadingFromKims path. On that path, which the caller switches on before calling CreateInstance,
 * only the K900 reference needs a license.
 */
using System;
using Mitevik.Licensing.Abstraction;

namespace Mitevik.Pelrevo.Calculation
{
    public class CalculationDetail : ICalculationDetails
    {
        private Func<ICalculation> createInstance;
        private string reference;
        private string flocalcReference;
        private string kimsReference;
        private string title;
        private string version;
        private string uncertaintyRef;
        private string expecteddevicetype;
        private bool onlyShowIfLicensed;
        private ILicenseCheck licenseCheck;

        public CalculationDetail(string reference, string flocalcReference, string kimsReference, string title, Func<ICalculation> createInstance)
            : this(reference, flocalcReference, kimsReference, title, createInstance, "1")
        {
            this.licenseCheck = Mitevik.Licensing.Abstraction.Licensing.CreateLicenseCheck();
        }
        /// <summary>
        /// Field initialisers run before any constructor body, so every instance starts locked
        /// until a license check or a caller clears it.
        /// </summary>
        private bool locked = true;
        public CalculationDetail(string reference, string flocalcReference, string kimsReference, string title, Func<ICalculation> createInstance, string version)
        {
            this.licenseCheck = Mitevik.Licensing.Abstraction.Licensing.CreateLicenseCheck();

            CRef = reference;
            FRef = flocalcReference;
            KRef = kimsReference;
            Title = title;
            this.createInstance = createInstance;
            this.version = version;
            this.expecteddevicetype = string.Empty;
        }

        /// <summary>
        /// The uncertainty reference also becomes CRef, and FRef and KRef are null. A license check
        /// runs at once only for references that start with U but not UN. So "U12" is checked here,
        /// while "UN3" stays locked until CheckLicence is called.
        /// </summary>
        public CalculationDetail(string uncertaintyReference, string title, Func<ICalculation> createInstance)
            : this( uncertaintyReference, null,null, title, createInstance, "1")
        {
            this.licenseCheck = Mitevik.Licensing.Abstraction.Licensing.CreateLicenseCheck();
            this.uncertaintyRef = uncertaintyReference;
            if (uncertaintyReference.StartsWith("U") && (!uncertaintyReference.StartsWith("UN")))
            {
                CheckLicence();
            }

        }

        public ICalculation CreateInstance()
        {
            try
            {
                // Returning early on this path skips the Locked test at the end, so non-K900 K
                // references are never refused.
                if (LoadingFromKims)
                {
                    // In KIMS only K900 calculations need a license check
                    if (KRef != "K900")
                        return createInstance.Invoke();

                    try
                    {
                        locked = !licenseCheck.ValidPlugin(KRef);
                    }
                    catch (Exception) // This will fail if it can't validate the license
                    {
                        locked = true; // so treat it as not licensed
                    }
                }

                // A failed K900 check, or the default locked state on the normal path, gets a
                // second chance through FRef; an empty FRef leaves the lock as it is.
                if (locked && !String.IsNullOrEmpty(FRef))
                    locked = !licenseCheck.ValidPlugin(FRef);

                // Returns null both when no factory was given and when the calculation stays
                // locked, so callers cannot tell these two cases apart.
                return (createInstance != null && !Locked) ? createInstance() : null;
            }
            catch(Exception ex)
            {
                // Any exception from the license check or from the factory is written to the
                // console and becomes null.
                Console.WriteLine("CreateInstance exception: " + ex?.ToString());

                return null;
            }
        }

        public void CheckLicence()
        {
            // Unlocks when any one of FRef, CRef or UncertaintyRef passes validation; it stays
            // locked only if all three fail.
            Locked = !licenseCheck.ValidPlugin(FRef) && !licenseCheck.ValidPlugin(CRef) && ! licenseCheck.ValidPlugin(UncertaintyRef);
        }

        public bool OnlyShowIfLicensed { get { return onlyShowIfLicensed; } set { onlyShowIfLicensed = value; } }

        public string CRef
        {
            get { return this.reference; }
            private set { this.reference = value; }
        }


        public string FRef
        {
            get { return this.flocalcReference; }
            private set { this.flocalcReference = value; }
        }


        public string KRef
        {
            get { return this.kimsReference; }
            private set { this.kimsReference = value; }
        }


        public string Title
        {
            get { return this.title; }
            private set { this.title = value; }
        }

        public Guid Id { get; set; }
        public string Ref { get; set; }
        public string Name { get; set; }
        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
            }
        }

        public string LockedText {
            get
            {
                if (Locked)
                    return "Not Licensed";
                
                return "";

            }
        }
        private static string LicensePath { get; set; }
        public bool LoadingFromKims { get; set; }

        public string UncertaintyRef { get
            {
                return uncertaintyRef;
            }
            set
            {
                uncertaintyRef = value;
            }
        }

        public string ExpectedDeviceType
        {
            get
            {
                return expecteddevicetype;
            }
            set
            {
                expecteddevicetype = value;
            }
        }
    }
}
