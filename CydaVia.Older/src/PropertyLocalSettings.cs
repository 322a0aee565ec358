/*
 * Shares one instance whose Values field holds the LocalSettings singleton.
 */
using AppUtilities;
using CydaVia.Params;


namespace CydaVia
{
    public class PropertyLocalSettings
    {
        public LocalSettings Values = LocalSettings.Instance;

        public static PropertyLocalSettings Instance = new PropertyLocalSettings();
    }


}
