/// <summary>
/// Tests, sets, clears and resets bit flags on int-backed enum values by boxing them to int and
/// back.
/// </summary>
public static class TPFlagsHelper
{
    public static bool IsSet<T>(T flags, T flag) where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;

        // A zero flag counts as set only when flags is also zero, so IsSet(0, 0) is true and
        // IsSet(3, 0) is false.
        return (flagsValue & flagValue) != 0 || (flagValue == 0 && flagsValue == 0);
    }

    public static void Set<T>(ref T flags, T flag) where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;

        flags = (T)(object)(flagsValue | flagValue);
    }

    public static void Unset<T>(ref T flags, T flag) where T : struct
    {
        int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;

        flags = (T)(object)(flagsValue & ~flagValue);
    }

    public static void SetToZero<T>(ref T flags) where T : struct
    {
        flags = (T)(object)0;
    }
};
