/*
 * Numeric display modes: full, rounded or truncated.
 */
using System.Windows;

namespace Mitevik.Base.Control
{
    public enum Precision
    {
        Full,
        Round,
        Truncate,
    }
}
