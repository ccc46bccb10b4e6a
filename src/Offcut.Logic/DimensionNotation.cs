/*
 * Selects one of three notations for writing dimensions.
 */
namespace Offcut.Logic.Core;

public enum DimensionNotation
{
    MixedFractions,
    Millimeters,
    DecimalInches,
}
