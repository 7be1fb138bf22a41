/*
 * Static transform kinds, with RMS as 0 and Normalization as 1.
 */
namespace EldaDex.Models.Enums;

public enum StaticTransformType
{
    RMS,
    Normalization,
}
