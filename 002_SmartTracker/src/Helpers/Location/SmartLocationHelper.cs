namespace SmartTracker.Helpers.Location
{
    public static class SmartLocationHelper
    {
        public static double MsToKmh(double metersPerSecond)
        {
            return metersPerSecond * 3.6;
        }
    }
}
