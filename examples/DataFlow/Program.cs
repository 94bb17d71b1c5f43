/*
 * Runs a package's FetchDB tasks outside the services. It reads the package's enabled, non-deleted
 * FetchDB tasks in SequenceValue order, saves a new execution case, then saves one step row per
 * task behind a CreateWorkingDB step. The first step goes to CreateDBInstance and every later step
 * goes to FetchFromDatabase. Each step is then read back to print what the providers recorded,
 * along with the case's working database.
 */
using System;
using System.Collections;
using System.Configuration;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Utilities.Database;

namespace PrilaNor.BISuit.Examples.DataFlow
{
    /// <summary>
    /// Runs the FetchDB tasks of a package as the suite's services do: the schedule centre's part
    /// makes an execution case with its task rows, the data flow service's part runs them through
    /// 002's clsDatabaseProvider and clsFetchDBProvider.
    /// Usage: mono DataFlow.exe PackageID
    /// </summary>
    class Program
    {
        /// <summary>
        /// One login object is shared by every record object this program makes.
        /// </summary>
        static readonly typLoginUserInfo Service = new typLoginUserInfo();

        static int Main(string[] args)
        {
            // The exit codes are 2 for a wrong argument count, 1 for a package with no FetchDB
            // task, and 0 once all steps have run.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono DataFlow.exe PackageID");
                return 2;
            }
            string packageID = args[0];
            // If the configuration has no entry of this name, the indexer gives null and reading
            // ConnectionString throws before any work starts.
            clsMSSqlAccessOpr repository = new clsMSSqlAccessOpr(ConfigurationManager.ConnectionStrings["FE_BISuit_SupportDBConnectionSet"].ConnectionString);

            // The package's FetchDB tasks, in their order.
            dtBaseOpr packageTasks = new dtBaseOpr(new dtPKGTask(Service), repository);
            clsQuery query = packageTasks.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("PackageID", packageID);
            query.mWhereSet.AddItem("TaskCategory", "FetchDB");
            query.mWhereSet.AddItem("IsEnabled", 1);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SequenceValue");
            // Each result row is a Hashtable keyed by column name, which the step-building loop
            // below relies on.
            ArrayList fetchTasks = packageTasks.SearchIntoArrayList(query);
            if (fetchTasks.Count == 0)
            {
                Console.Error.WriteLine("The package " + packageID + " has no FetchDB task.");
                return 1;
            }

            // The schedule centre's part: the case, a CreateWorkingDB step, then the FetchDB tasks.
            string caseID = Insert(new dtEXECExecution(Service), repository, new Hashtable {
                { "PackageID", packageID }, { "ExecCaseName", "DataFlow example" }, { "CaseStatus", "Processing" }, { "StartDateTime", DateTime.Now } });
            ArrayList steps = new ArrayList();
            steps.Add(Insert(new dtEXECTaskList(Service), repository, new Hashtable {
                { "ExecCaseID", caseID }, { "TaskName", "Working database" }, { "TaskCategory", "CreateWorkingDB" }, { "TaskStatus", "Processing" } }));
            foreach (Hashtable task in fetchTasks)
            {
                // TaskSequence is the step's index in the steps list. The working-database step
                // sits at 0, so with three tasks the FetchDB steps get 1, 2 and 3, in
                // SequenceValue order.
                Hashtable step = new Hashtable { { "ExecCaseID", caseID }, { "TaskStatus", "Processing" }, { "TaskSequence", steps.Count } };
                // The task's columns are copied onto its step. A column the row lacks is stored as
                // null, since the Hashtable indexer gives null for a missing key.
                foreach (string column in new[] { "TaskID", "TaskName", "TaskCategory", "SrcDatabaseID", "DstDatabaseID", "DstDataTableID",
                    "ScriptOnSrc", "PreScriptOnDst", "FinScriptOnDst", "IsCleanDstDataTableBeforeSyncData" })
                {
                    step[column] = task[column];
                }
                steps.Add(Insert(new dtEXECTaskList(Service), repository, step));
            }

            // The data flow service's part: each step writes its task's status and the service log.
            new clsDatabaseProvider().CreateDBInstance(caseID, (string)steps[0]);
            // The loop starts at 1 because steps[0] is the CreateWorkingDB step, which runs first.
            // The fetch steps then follow in TaskSequence order.
            for (int i = 1; i < steps.Count; i++)
            {
                new clsFetchDBProvider().FetchFromDatabase(caseID, (string)steps[i], "FetchDB");
            }

            Console.WriteLine("Execution case " + caseID);
            foreach (string stepID in steps)
            {
                // Each step is reloaded from the database, so the status and ResultDesc shown are
                // what the providers wrote, not the "Processing" value inserted above.
                Hashtable step = new dtBaseOpr(new dtEXECTaskList(Service), repository).SearchByIDIntoHashTable(stepID);
                Console.WriteLine("  {0} ({1}): {2} {3}", step["TaskName"], step["TaskCategory"], step["TaskStatus"], step["ResultDesc"]);
            }
            string workingDBID = dtBaseOpr.GetArrayListVal(new dtBaseOpr(new dtEXECExecution(Service), repository).SearchByIDIntoHashTable(caseID), "ExecOnDatabaseID");
            // When the case has no ExecOnDatabaseID, either null or empty, the database lookup is
            // skipped and "none" is printed.
            Hashtable workingDB = string.IsNullOrEmpty(workingDBID) ? null : new dtBaseOpr(new dtCOMMDatabase(Service), repository).SearchByIDIntoHashTable(workingDBID);
            Console.WriteLine("Working database: " + (workingDB == null ? "none" : workingDB["DatabaseName"]));
            return 0;
        }

        /// <summary>Saves a new record and gives its ID.</summary>
        static string Insert(dtBase record, clsDataAccessOpr repository, Hashtable row)
        {
            ArrayList ids = new ArrayList();
            // FulfillUserOperate fills ids with the saved rows. A false result throws, which ends
            // Main with no exit code.
            if (!new dtBaseOpr(record, repository).FulfillUserOperate(row, ids))
            {
                throw new Exception("Can't save the " + record.GetType().Name + " record.");
            }
            // The new ID is read from the first saved row, under the key field name of this record
            // type.
            return (string)((Hashtable)ids[0])[record.mTableKeyField];
        }
    }
}
