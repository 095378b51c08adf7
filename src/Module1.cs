/*
 * Helpers for the join parameters, the ad component and the options: a bounded string copy, the
 * release of native buffers (allocated with Marshal.AllocHGlobal or StringToHGlobalAnsi), the
 * clock, and the options kept in the settings file.
 */
using System;
using System.Runtime.InteropServices;

public static unsafe class Module1
{
    /// <summary>
    /// Copies at most size-1 bytes of src and the terminating zero into dest.
    /// </summary>
    public static void strcpy_s(sbyte* dest, int size, sbyte* src)
    {
        int i = 0;
        for (; i < size - 1 && src[i] != 0; i++)
            dest[i] = src[i];
        dest[i] = 0;
    }

    public static void free(void* memory)
    {
        Marshal.FreeHGlobal((IntPtr)memory);
    }

    /// <summary>
    /// Seconds since 1970 (UTC); the argument is unused.
    /// </summary>
    public static int time(int timer)
    {
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public static void writeOptions(AMS.Profile.Xml xmlConfig, ConfigOptions* configOptions)
    {
        xmlConfig.SetValue("Options", "showResult", configOptions->showResult);
        xmlConfig.SetValue("Options", "deleteFiles", configOptions->deleteFiles);
        xmlConfig.SetValue("Options", "clearList", configOptions->clearList);
        xmlConfig.SetValue("Options", "sortFiles", configOptions->sortFiles);
        xmlConfig.SetValue("Options", "joinerForceEncode", configOptions->joinerForceEncode);
    }

    /// <summary>
    /// A missing entry takes the choice that the Options dialog checks by default.
    /// </summary>
    public static void readOptions(AMS.Profile.Xml xmlConfig, ConfigOptions* configOptions)
    {
        configOptions->showResult = xmlConfig.GetValue("Options", "showResult", 2);
        configOptions->deleteFiles = xmlConfig.GetValue("Options", "deleteFiles", 0);
        configOptions->clearList = xmlConfig.GetValue("Options", "clearList", 1);
        configOptions->sortFiles = xmlConfig.GetValue("Options", "sortFiles", 1);
        configOptions->joinerForceEncode = xmlConfig.GetValue("Options", "joinerForceEncode", 0);
    }
}
