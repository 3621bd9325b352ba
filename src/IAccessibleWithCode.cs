/*
 * Requires implementers to expose a read-only string access code.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public interface IAccessibleWithCode
    {
        String AccessCode { get; }
    }
}
