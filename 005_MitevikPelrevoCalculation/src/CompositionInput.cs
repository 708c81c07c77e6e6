/*
 * Holds one primary input with up to four related inputs and four related outputs, as settable
 * properties with no logic or checks; any slot may be left null.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public class CompositionInput
    {
        private Input primaryInput;
        /// <summary>
        /// The first related input has no number, while the related outputs are numbered from 1.
        /// </summary>
        private Input relatedInput, relatedInput2, relatedInput3, relatedInput4;
        private Output relatedOutput1, relatedOutput2, relatedOutput3, relatedOutput4;
        public Input PrimaryInput { get { return primaryInput; } set { primaryInput = value; } }
        public Input RelatedInput { get { return relatedInput; } set { relatedInput = value; } }
        public Input RelatedInput2 { get { return relatedInput2; } set { relatedInput2 = value; } }
        public Input RelatedInput3 { get { return relatedInput3; } set { relatedInput3 = value; } }
        public Input RelatedInput4 { get { return relatedInput4; } set { relatedInput4 = value; } }

        public Output RelatedOutput1 { get { return relatedOutput1; } set { relatedOutput1 = value; } }
        public Output RelatedOutput2 { get { return relatedOutput2; } set { relatedOutput2 = value; } }
        public Output RelatedOutput3 { get { return relatedOutput3; } set { relatedOutput3 = value; } }
        public Output RelatedOutput4 { get { return relatedOutput4; } set { relatedOutput4 = value; } }
    }
}
