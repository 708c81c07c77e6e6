/*
 * Declares, for the partial BL001 block, one private jagged-array range table per transmitter
 * model, each created as a non-null outer array of length zero. C# runs field initializers before
 * the base constructor, so these tables exist by the time the base calculation runs its Init
 * methods. Being private, they are reachable from BL001's own code in any part of the partial
 * class, but not from B001 or other subclasses.
 */
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public partial class BL001 : UncertaintyCalculation
    {
        // The transmitter range tables of the models below (rows of 12: URL [bar], reference
        // accuracy, ...) are manufacturer data that this repository lacks. They are declared
        // without rows: a model chosen from them gives no table row, so the block works from
        // zero specifications (AlteredRow); the unspecified-vendor and user-entered paths
        // compute as before.
        private double[][] R1151GPAnal = new double[0][];
        /// <summary>
        /// Each table is an empty outer array rather than null, so reading Length or looping over
        /// its rows needs no null check and simply meets no rows; indexing any row, even row 0,
        /// throws IndexOutOfRangeException.
        /// </summary>
        private double[][] R1151GPSmart = new double[0][];
        private double[][] R2010TC = new double[0][];
        private double[][] R2051CG = new double[0][];
        private double[][] R2051T = new double[0][];
        private double[][] R2088 = new double[0][];
        private double[][] R2090 = new double[0][];
        private double[][] R264GS = new double[0][];
        private double[][] R264PF = new double[0][];
        private double[][] R264PS = new double[0][];
        private double[][] R265 = new double[0][];
        private double[][] R266AST = new double[0][];
        private double[][] R266GST = new double[0][];
        private double[][] R266HSH = new double[0][];
        private double[][] R266NSH = new double[0][];
        /// <summary>
        /// Every field here is an instance field, so each BL001 object, and each B001 built on it,
        /// allocates its own set of empty tables rather than sharing one.
        /// </summary>
        private double[][] R3051CA = new double[0][];
        private double[][] R3051CG = new double[0][];
        private double[][] R3051H = new double[0][];
        private double[][] R3051SCG = new double[0][];
        private double[][] R3051ST = new double[0][];
        private double[][] R3051T = new double[0][];
        private double[][] R3095M = new double[0][];
        private double[][] R4301 = new double[0][];
        private double[][] R621G = new double[0][];
        private double[][] RAIII = new double[0][];
        private double[][] RAPT3100 = new double[0][];
        private double[][] RAPT3200G = new double[0][];
        private double[][] RAPT3200R = new double[0][];
        private double[][] RAPT3700 = new double[0][];
        private double[][] RDVS205 = new double[0][];
        private double[][] REJA310A = new double[0][];
        private double[][] REJA430A = new double[0][];
        private double[][] REJA430E = new double[0][];
        private double[][] REJA440A = new double[0][];
        private double[][] REJA510E = new double[0][];
        private double[][] REJA530E = new double[0][];
        /// <summary>
        /// A model's table is the field of that name; filling one field changes what lookups on
        /// that field find and leaves every other table empty.
        /// </summary>
        private double[][] REJX310A = new double[0][];
        private double[][] REJX430A = new double[0][];
        private double[][] REJX440A = new double[0][];
        private double[][] REJX510A = new double[0][];
        private double[][] REJX530A = new double[0][];
        private double[][] REJX610A = new double[0][];
        private double[][] REJX630A = new double[0][];
        private double[][] REJX910A = new double[0][];
        private double[][] REJX930A = new double[0][];
        private double[][] RFCX = new double[0][];
        private double[][] RIGP10A = new double[0][];
        private double[][] RIGP10F = new double[0][];
        private double[][] RIGP10H = new double[0][];
        private double[][] RIGP20A = new double[0][];
        private double[][] RIGP20F = new double[0][];
        private double[][] RIGP20H = new double[0][];
        private double[][] RIGP25 = new double[0][];
        private double[][] RIGP50 = new double[0][];
        private double[][] RKGM = new double[0][];
        private double[][] RKSG = new double[0][];
        private double[][] RPMC71P = new double[0][];
        private double[][] RPMC71S = new double[0][];
        private double[][] RPMP71MP = new double[0][];
        private double[][] RPMP71MS = new double[0][];
        private double[][] RPMP71P = new double[0][];
        private double[][] RPMP71S = new double[0][];
        private double[][] RPMP75P = new double[0][];
        private double[][] RPMP75S = new double[0][];
        private double[][] RPTX600 = new double[0][];
        private double[][] RSST0310GP = new double[0][];
        /// <summary>
        /// The fields are not readonly, so BL001 code may assign a filled array to any of them
        /// after construction; each stays empty until then.
        /// </summary>
        private double[][] R_P310 = new double[0][];
        private double[][] R_P410 = new double[0][];
        private double[][] R_PDS3 = new double[0][];
        private double[][] ST2000 = new double[0][];
        private double[][] ST3000100 = new double[0][];
        private double[][] ST3000900 = new double[0][];
        private double[][] ST3000HT = new double[0][];
    }
}
