namespace Quaretix.InShop.Misc.General
{
    public static class StringUtils
    {
        /// <summary>
        /// A hash of the text that is the same in every process and on every platform (string.GetHashCode is not).
        /// </summary>
        public static int GetHashCodeInvariant(string value)
        {
            unchecked
            {
                int hash = 23;
                foreach (char c in value ?? string.Empty)
                    hash = hash * 31 + c;
                return hash;
            }
        }
    }
}
