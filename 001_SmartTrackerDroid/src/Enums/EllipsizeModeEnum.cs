namespace SmartTracker.Enums
{
    /// <summary>
    /// Values of ExtendedLabel.EllipsizeMode; 0 leaves the label as it is.
    /// </summary>
    public enum EllipsizeModeEnum
    {
        Start = 1,
        End = 2
    }
}
