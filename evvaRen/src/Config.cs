/*
 * Supplies settings for the API calls, reading the service address and retry count from
 * appSettings with built-in fallbacks. The address and auth code are cached in static fields after
 * first use and can be replaced through their setters, while the retry count is read on every
 * access.
 */
using System;
using System.Configuration;

namespace _evvaRen
{
    public class Config
    {
        /// <summary>
        /// An empty string marks the value as not loaded, so setting it to empty makes the next get
        /// reread appSettings.
        /// </summary>
        private static string web3DWebSite = string.Empty;
        public static string Web3DWebSite
        {
            get
            {
                if (web3DWebSite == string.Empty)
                {
                    web3DWebSite = string.IsNullOrEmpty(ConfigurationManager.AppSettings["Web3DWebSite"]) ? "http://web3d.example/web3d.axd" : ConfigurationManager.AppSettings["Web3DWebSite"];                    
                }
                return Config.web3DWebSite;
            }
            set { Config.web3DWebSite = value; }
        }

        private static string staticAuthCode = string.Empty;
        public static string StaticAuthCode
        {
            get
            {
                if (staticAuthCode == string.Empty)
                {
                    staticAuthCode = "YOUR_AUTH_CODE";
                }
                return Config.staticAuthCode;
            }
            set { Config.staticAuthCode = value; }
        }

        public static int ApiFailTime
        {
            get
            {
                // A non-numeric entry makes Convert.ToInt32 throw a FormatException on every
                // access.
                return string.IsNullOrEmpty(ConfigurationManager.AppSettings["ApiFailTime"]) ? 3 : Convert.ToInt32(ConfigurationManager.AppSettings["ApiFailTime"]);
            }
        }
    }
}
