/*
 * Hands out an ad controller; every network value yields a new AdMobController.
 */
namespace Assets.Scripts.Common.Environment 
{
	public class AdvertisementManager 
	{
        public static IAdvertisementController CreateController(AdNetworks network)
        {
            return new AdMobController();
        }
	}
}
