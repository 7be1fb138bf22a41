/*
 * Kinds of Trigno base, with None at 0, so a default value means None.
 */
namespace EldaDex.API.Enums;

public enum TrignoBaseType
{
    None = 0,
    Base = 1,
    Lite = 2,
    Centro = 3,
}
