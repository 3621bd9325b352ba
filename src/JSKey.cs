using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// One key of a JSKeys selection: the property and the values it may have; an excluding key selects the
    /// items whose value is none of them.
    /// </summary>
    public class JSKey
    {
        public JSKey(string name, List<string> values, bool exclude)
        {
            Name = name;
            Values = values;
            Exclude = exclude;
        }

        public string Name { get; private set; }
        public List<string> Values { get; private set; }
        public bool Exclude { get; private set; }
    }
}
