/*
 * Reuses BL501 unchanged except for a false gas flag and its own title.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    public class BL502 : BL501
    {
        /// <summary>
        /// The base class declares this flag; this subclass always reports false.
        /// </summary>
        protected override bool IsGas => false;

        /// <summary>
        /// 计算标题
        /// </summary>
        public override string CalcTitle => "Liquid Cone Flow Rate";
    }
}
