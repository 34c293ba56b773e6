namespace SmartTracker.Models.Wrappers
{
    /// <summary>
    /// Lets a value type be stored where a class is required.
    /// </summary>
    public class GenericWrapper<T>
    {
        public GenericWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
