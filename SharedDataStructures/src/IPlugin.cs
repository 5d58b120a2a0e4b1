namespace SharedDataStructures
{
    /// <summary>
    /// Base of every plug-in interface; PluginLoader finds plug-in classes by this interface's full name.
    /// </summary>
    public interface IPlugin
    {
    }
}
