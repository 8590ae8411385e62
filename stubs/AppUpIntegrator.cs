// Stand-in for the store's licence check, not the store's code: there is no licence server here,
// so the check always refuses.
public static class AppUpIntegrator
{
	public static bool CheckAuthorization()
	{
		return false;
	}
}
