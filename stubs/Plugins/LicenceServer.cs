// Stand-in for the maker's licence server: it refuses every registration key.
public static class LicenceServer
{
	public static bool Check(string registrationKey)
	{
		return false;
	}
}
