namespace SmartTracker.Helper
{
    public static class CommonEnums
    {
        /// <summary>
        /// The unit a number is shown with: distance, consumption, consumption per distance.
        /// </summary>
        public enum Units { Km, Consume, ConsumeKilometer }
    }
}
