// Feeds the gyro plug-in stand-in (LingUnityPlugin.c) with the host's head: the orientation is
// set when this assembly loads, on each `look` (Host.HeadChanged) and on Host.Reset.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using StandIn;

namespace StandIn.Gyro
{
    static class LingUnityPlugin
    {
        [DllImport("LingUnityPlugin")]
        static extern void Ling_SetOrientation(float x, float y, float z, float w);

#pragma warning disable CA2255 // the plug-in stand-in must attach as soon as the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Attach()
        {
            Host.HeadChanged += Set;
            Host.ResetHooks += Set;
            Set();
        }

        static void Set()
        {
            try { Ling_SetOrientation(Host.Head.x, Host.Head.y, Host.Head.z, Host.Head.w); }
            catch (DllNotFoundException) { }
        }
    }
}
