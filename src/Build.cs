public static class Build
{
	/// <summary>
	/// The app's bundle version; the A/B config list is keyed by it.
	/// </summary>
	public static string BundleVersion = "1.0";
}
