/*
 * Returns an empty string whatever init parameters and analytics are passed.
 */
using System.Windows;

namespace PlayerOOB.Data
{
	public class PlayerConfigPath
	{    
        public static string GetPath(PlayerInitparams initParams, Analytics analytics)
        {
            return "";
        }
	}
}
