// Stand-in for the plug-in contract of the Cydemex PS system manager (the host program):
// only the members that the Systeminformation plug-in calls.
using System;

namespace PluginInterface
{
    /// <summary>
    /// Det läge som värdprogrammet körs i.
    /// </summary>
    [Flags]
    public enum RunMode
    {
        Normal = 0,
        UserSession = 1
    }

    /// <summary>
    /// Värdprogrammet som laddar och dockar pluginerna.
    /// </summary>
    public interface IPluginHost
    {
        /// <summary>
        /// Hämtar läget som värdprogrammet körs i.
        /// </summary>
        RunMode RunMode { get; }

        /// <summary>
        /// Hämtar värdprogrammets instans av den angivna plugin-typen.
        /// </summary>
        object GetInstance(Type type);
    }
}
