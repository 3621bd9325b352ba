using System;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Data read or written by a module that does not fit its object.
    /// </summary>
    public class EDataError : Exception
    {
        public EDataError(string message) : base(message) { }
    }
}
