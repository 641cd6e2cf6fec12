/*
 * Lists two ad networks; Chartboost implicitly takes the value 1.
 */
namespace Assets.Scripts.Common.Environment
{
    public enum AdNetworks
    {
        GoogleAdMob = 0,
        Chartboost
    }
}
