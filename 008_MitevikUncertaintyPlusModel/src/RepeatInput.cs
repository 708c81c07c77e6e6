/*
 * Ties a repeating input to the run identifier it belongs to.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class RepeatInput : BaseModel
    {
        public int RunId { get; set; }
        public Input RepeatingInput { get; set; }
    }
}
