namespace SmartTracker.Util
{
    public static class Guard
    {
    }
}
