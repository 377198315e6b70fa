/// <summary>
/// Bitwise checks and edits on enum flags by boxing to int, so T must be an enum backed by int or
/// the cast throws; HasFlag is true when any bit overlaps, and false for a zero flag.
/// </summary>
public static class FlagsHelper
{
    public static bool HasFlag<T>(T flags, T flag)
        where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;
        return (flagsValue & flagValue) != 0;
    }

    public static void AddFlag<T>(ref T flags, T flag)
        where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;
        flags = (T)(object)(flagsValue | flagValue);
    }

    public static void RemoveFlag<T>(ref T flags, T flag)
        where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;
        flags = (T)(object)(flagsValue & (~flagValue));
    }
}
