/// <summary>
/// The Android flavour of the plugin entry point, the one PluginInterface.Instance creates.
/// </summary>
public class PluginInterfaceAndroid : PluginInterface
{
}
