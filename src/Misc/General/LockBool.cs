/*
 * Wraps a volatile bool so that a value written by Change on one thread is seen by threads reading
 * Bool.
 */
namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// A flag shared by threads.
    /// </summary>
    public class LockBool
    {
        private volatile bool _value;

        public LockBool(bool value)
        {
            _value = value;
        }

        public bool Bool
        {
            get { return _value; }
        }

        public void Change(bool value)
        {
            _value = value;
        }
    }
}
