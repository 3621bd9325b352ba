namespace Quaretix.InShop.Global
{
    /// <summary>
    /// One licence restriction: its name and its stored value.
    /// </summary>
    public class Restriction
    {
        public Restriction(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
