// Stand-in for the Android immersive-mode plugin: a device feature, nothing to do here.
public static class ImmersiveMode
{
	public static void AddCurrentActivity()
	{
	}
}
