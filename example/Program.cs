/*
 * Starts StandInServer on port 14331 over a throwaway database file in the temp folder, then
 * drives the branch and department services through it. The branch is saved first so that its
 * returned BranchId can tie both departments to it and select them for printing.
 */
using System;
using System.IO;
using Office.DAL;
using Office.Model;
using SqlServerStandIn;

namespace Example
{
    /// <summary>
    /// Adds a branch and two departments of it through the services, then lists the branch's
    /// departments, all against the SQL Server stand-in on a new database file.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // A fresh GUID in the name gives every run a database file of its own.
            string databaseFile = Path.Combine(Path.GetTempPath(), "office-example-" + Guid.NewGuid().ToString("N") + ".db");
            using (StandInServer.Start(14331, databaseFile))
            {
                BranchInfo branch = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "Head office", BranchShortName = "HQ" });
                UserInfo principal = new UserInfo { UserId = "admin" };
                DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Sales", Branch = branch, PrincipalUser = principal, ConnectTelNo = 5550100, ConnectMobileTelNo = 13800000001, Faxes = 5550101 });
                DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Accounts", Branch = branch, PrincipalUser = principal, ConnectTelNo = 5550200, ConnectMobileTelNo = 13800000002, Faxes = 5550201 });

                Console.WriteLine("Branch " + branch.BranchId + ": " + branch.BranchName + " (" + branch.BranchShortName + ")");
                foreach (DepartInfo depart in DepartInfoService.GetDepartInfosByBranchId(branch.BranchId))
                {
                    Console.WriteLine("  Department " + depart.DepartId + ": " + depart.DepartName + " of " + depart.Branch.BranchName
                        + ", tel " + depart.ConnectTelNo + ", mobile " + depart.ConnectMobileTelNo + ", fax " + depart.Faxes);
                }
            }
            // This comes after the using block, so the server has been disposed before its
            // database file is deleted.
            File.Delete(databaseFile);
        }
    }
}
