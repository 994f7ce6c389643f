using UnityEngine;

namespace Hexagon
{
    public static class ConnectionUtil
    {
        /// <summary>
        /// True when the device reports a carrier or local network; the market, Facebook and ads
        /// are only tried then.
        /// </summary>
        public static bool InternetAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
