/*
 * Opens a database fixture, builds a BusinessCore on its connection string and prints a few
 * lookups of the core. It then writes two values into a new StateHolder, saves it, and reads them
 * back through a second StateHolder loaded by the saved key.
 */
using System;
using BusinessLayer.Tests;
using Quaretix.InShop.BusinessLayer;

namespace Example
{
    /// <summary>
    /// Starts a BusinessCore on the SQL Server stand-in and runs a few jobs of the library.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The using block disposes the fixture after all the steps, so every call on core must
            // stay inside it.
            using (StandInFixture database = new StandInFixture())
            {
                BusinessCore core = new BusinessCore(database.ConnectionString);
                Console.WriteLine("Table Account exists: " + core.ExistsTable("Account"));
                Console.WriteLine("Server nest: " + core.ServerNest.Code);
                Console.WriteLine("Main product text variant: " + core.MainProductTextVariant.IDProductTextVariant);

                StateHolder holder = new StateHolder(core);
                holder.SetState(EnumObjectStateGroup.USERREQUESTS, "GREETING", "Hello");
                holder.SetState(EnumObjectStateGroup.USERREQUESTS, "COUNT", 3L);
                holder.Save();
                // A separate instance loaded by IDStateHolder shows that the values come from the
                // saved row and not from the first object, so Save must run before this line.
                StateHolder loaded = new StateHolder(core, holder.IDStateHolder);
                Console.WriteLine("State holder " + loaded.IDStateHolder + ": GREETING = "
                    + loaded.GetState(EnumObjectStateGroup.USERREQUESTS, "GREETING", "")
                    + ", COUNT = " + loaded.GetState(EnumObjectStateGroup.USERREQUESTS, "COUNT", 0L));

                Console.WriteLine("Last account with e-mail a@b.cz: " + (core.GetLastAccountWithEmail("a@b.cz") == null ? "none" : "found"));
                Console.WriteLine("Session context: " + core.GetDBSessionContext());
            }
        }
    }
}
