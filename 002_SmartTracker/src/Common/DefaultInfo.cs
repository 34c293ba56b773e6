namespace SmartTracker.Common
{
    public static class DefaultInfo
    {
        /// <summary>
        /// Extras key of a push intent that carries a PushCommandTypeEnums number.
        /// </summary>
        public const string PushCommandTypeParemeter = "command";
    }
}
