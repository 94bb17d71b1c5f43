/*
 * Runs dtBaseOpr, the SQL Server and PostgreSQL access classes, the operation log writer and two
 * summary procedures against running databases. Each test tags its rows with a fresh GUID mark in
 * FunctionName or ExecCaseID, so it finds only its own rows among whatever else the tables hold.
 * NewSysLog makes a system-operation record whose Action and Priority follow its number.
 * QueryByMark selects one mark's records ordered by Priority; the paging, transaction and count
 * checks all read through it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.LogData;
using PrilaNor.BISuit.DataAccess;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// dtBaseOpr, procBase and the log writer against the running repository.
    /// </summary>
    public class RepositoryTests
    {
        private static dtLOGSystemOperation NewSysLog(string mark, int priority)
        {
            dtLOGSystemOperation dt = new dtLOGSystemOperation(new typLoginUserInfo());
            // New runs before the fields are filled, so nothing New sets can overwrite them.
            dt.New();
            dt.mFunctionName = mark;
            dt.mAction = "Act" + priority;
            dt.mPriority = priority;
            return dt;
        }

        private static clsQuery QueryByMark(dtBaseOpr opr, string mark)
        {
            clsQuery query = opr.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem(dtLOGSystemOperation.colFunctionName, mark);
            // The ascending Priority order is what the paging check below depends on.
            query.mOrderBySet.AddOrderBy(dtLOGSystemOperation.colPriority);
            return query;
        }

        [Fact]
        public void RecordsAreInsertedUpdatedPagedCountedAndDeleted()
        {
            string mark = Repository.NewMark();
            dtBaseOpr opr = new dtBaseOpr(new dtLOGSystemOperation(new typLoginUserInfo()), Repository.NewProvider());
            string secondID = null;
            for (int i = 1; i <= 5; i++)
            {
                dtLOGSystemOperation dt = NewSysLog(mark, i);
                // Only the second insert uses the overload that hands back the new ID; every
                // insert has to report one affected row.
                Assert.Equal(1, i == 2 ? opr.Insert(dt, out secondID) : opr.Insert(dt));
            }

            dtLOGSystemOperation second = opr.SearchByID(secondID) as dtLOGSystemOperation;
            Assert.Equal("Act2", second.mAction);
            // NewSysLog never sets mOpsDateTime, so a value here was filled in when the row was
            // written.
            Assert.False(string.IsNullOrEmpty(second.mOpsDateTime));
            second.mAction = "Changed";
            second.mPriority = 20;
            Assert.Equal(1, opr.Update(second));
            Assert.Equal("Changed", opr.SearchByIDIntoHashTable(secondID)[dtLOGSystemOperation.colAction]);

            clsQuery page = QueryByMark(opr, mark);
            page.mStartPage = 1;
            page.mPageSize = 2;
            // After the update the priorities are 1, 3, 4, 5 and 20. With page size 2, page 1
            // returns 4 and 5, so pages count from zero.
            ArrayList rows = opr.SearchIntoArrayList(page);
            Assert.Equal(new object[] { 4, 5 }, new object[] { ((Hashtable)rows[0])["Priority"], ((Hashtable)rows[1])["Priority"] });
            // The fresh query carries no paging, so ExecuteCount sees all five rows.
            Assert.Equal(5, opr.mDataAccessProvider.ExecuteCount(QueryByMark(opr, mark)));

            Hashtable removed = new Hashtable { { "_state", "removed" }, { dtLOGSystemOperation.colSysLogID, secondID } };
            // A row whose _state is removed deletes the record with that SysLogID, and the count
            // drops from 5 to 4.
            Assert.True(opr.FulfillUserOperate(new ArrayList { removed }, true));
            Assert.Equal(4, opr.mDataAccessProvider.ExecuteCount(QueryByMark(opr, mark)));
            Assert.False(opr.IsExist(secondID));
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            string mark = Repository.NewMark();
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            dtBaseOpr opr = new dtBaseOpr(new dtLOGSystemOperation(new typLoginUserInfo()), provider);
            provider.TransactionBegin();
            opr.Insert(NewSysLog(mark, 1));
            // The count runs on the provider that opened the transaction, so it sees the
            // uncommitted row.
            Assert.Equal(1, provider.ExecuteCount(QueryByMark(opr, mark)));
            provider.TransactionRollBack();
            Assert.Equal(0, provider.ExecuteCount(QueryByMark(opr, mark)));

            provider.TransactionBegin();
            opr.Insert(NewSysLog(mark, 1));
            provider.TransactionCommit();
            // A new provider has its own connection, so finding the row there shows the commit
            // took effect.
            Assert.Equal(1, Repository.NewProvider().ExecuteCount(QueryByMark(opr, mark)));
        }

        [Fact]
        public void SchemaReadsLeaveTheConnectionFreeForTheNextCommand()
        {
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            // Each schema read is followed by a plain command on the same provider. SqlClient
            // refuses a new command while a reader is still open on the connection, so these pass
            // only if the schema reads close theirs.
            Assert.Equal("A", provider.PickupDataQuerySchema("Select 1 as A").Rows[0]["ColumnName"]);
            Assert.Equal(2, Convert.ToInt32(provider.ExecuteScalar("Select 2")));
            Assert.Equal("B", provider.GetQuerySchemaStructureList("Select 1 as B", enuDataSourceCategory.MSSqlServer)[0].ColumnName);
            Assert.Equal(3, Convert.ToInt32(provider.ExecuteScalar("Select 3")));

            int port = int.Parse(Environment.GetEnvironmentVariable("REPO_PG_PORT") ?? "55432");
            // The port comes from REPO_PG_PORT when it is set, and clsConnectionCredential builds
            // the connection string.
            clsPostgreSQLAccessOpr pg = new clsPostgreSQLAccessOpr(new clsConnectionCredential(enuDataSourceCategory.PostgreSQL, "127.0.0.1", "BISuit", enuAccountCategory.DatabaseAccount, "", "postgres", "") { ServicePort = port }.GetConnectionString());
            Assert.Equal("c", pg.PickupDataQuerySchema("select 1 as c").Rows[0]["ColumnName"]);
            Assert.Equal(2, Convert.ToInt32(pg.ExecuteScalar("select 2")));
        }

        [Fact]
        public void ReaderOfAnOpenTransactionSeesItsRows()
        {
            string mark = Repository.NewMark();
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            dtBaseOpr opr = new dtBaseOpr(new dtLOGSystemOperation(new typLoginUserInfo()), provider);
            provider.TransactionBegin();
            opr.Insert(NewSysLog(mark, 1));
            // The reader is opened while the transaction holds an uncommitted row, and the using
            // block closes it before the rollback runs on the same provider.
            using (IDataReader rdr = provider.ExecuteReader(QueryByMark(opr, mark).ToString()))
            {
                Assert.True(rdr.Read());
            }
            provider.TransactionRollBack();
        }

        [Fact]
        public void BulkCopyTakesAReaderOfTheSameProvider()
        {
            // A GUID in the table name keeps concurrent runs apart, and finally drops the table
            // even when an assertion fails.
            string table = "[dbo].[Bulk" + Repository.NewMark() + "]";
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            provider.ExecuteNonQuery("Create Table " + table + " ([A] int)");
            try
            {
                using (IDataReader rdr = provider.ExecuteReader("Select 1 as A union all Select 2"))
                {
                    // The reader and the bulk copy share one provider; the sum 1 + 2 = 3 shows
                    // both rows arrived.
                    Assert.True(provider.BulkCopy(rdr, table));
                }
                Assert.Equal(3, Convert.ToInt32(provider.ExecuteScalar("Select Sum(A) From " + table)));
            }
            finally
            {
                provider.ExecuteNonQuery("Drop Table " + table);
            }
        }

        [Fact]
        public void BadStatementGivesTheDatabaseError()
        {
            // The SqlException surfaces unwrapped, and its message names the missing table.
            SqlException ex = Assert.Throws<SqlException>(() => Repository.NewProvider().ExecuteTable("Select * From [LOG].[NoSuchTable]"));
            Assert.Contains("NoSuchTable", ex.Message);
        }

        [Fact]
        public void LogWriterRecordsServiceAndSystemOperationsThatTheSummariesCount()
        {
            string mark = Repository.NewMark();
            clsServiceOpeartionLog log = new clsServiceOpeartionLog(Repository.ConnectionString);
            // Both records share the mark as TaskCategory and ExecCaseID but get different
            // ExecTaskIDs: the first 16 characters of the mark plus A or B.
            foreach (string execTaskID in new[] { mark.Substring(0, 16) + "A", mark.Substring(0, 16) + "B" })
            {
                log.RecordServiceOpeartionLog(new dtLOGServiceOperation(new typLoginUserInfo())
                {
                    mServiceCategory = "DataFlowService", mTaskCategory = mark, mExecCaseID = mark,
                    mExecTaskID = execTaskID, mAction = "FetchData", mTaskStatus = "Completed",
                    mImpactedRecords = 7, mResultDescription = "Data sync completed"
                });
            }
            log.RecordSysLog(new dtLOGSystemOperation(new typLoginUserInfo())
            {
                mFunctionName = mark, mAction = "SlaveTaskInvoke", mPriority = 1, mMessageContent = "slave down"
            });

            dtBaseOpr svc = new dtBaseOpr(new dtLOGServiceOperation(new typLoginUserInfo()), Repository.NewProvider());
            clsQuery query = svc.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem(dtLOGServiceOperation.colExecCaseID, mark);
            DataTable table = svc.SearchIntoDataTable(query);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(7, table.Rows[0][dtLOGServiceOperation.colImpactedRecords]);
            dtBaseOpr sys = new dtBaseOpr(new dtLOGSystemOperation(new typLoginUserInfo()), Repository.NewProvider());
            Assert.Equal("slave down", ((Hashtable)sys.SearchIntoArrayList(QueryByMark(sys, mark))[0])["MessageContent"]);

            // The local date in yyyy-MM-dd form, which OperationDay is compared against below.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            procLOGGetTaskCategoryData byCategory = new procLOGGetTaskCategoryData(Repository.NewProvider())
            {
                mStartDate = today, mEndDate = today, mRefreshLastDays = 1
            };
            // DataTable.Select filters the procedure's result to this mark; the two service
            // records above give InvokedQty 2.
            DataRow[] mine = byCategory.ProcExecuteReturnTable().Select("TaskCategory = '" + mark + "'");
            Assert.Equal(2, mine[0]["InvokedQty"]);

            procLOGGetExecutionData summary = new procLOGGetExecutionData(Repository.NewProvider())
            {
                mStartDate = today, mEndDate = today, mRefreshLastDays = 1
            };
            DataTable days = summary.ProcExecuteReturnTable();
            Assert.Equal(today, days.Rows[0]["OperationDay"]);
            // Each record carried 7 impacted records, so today's volume is at least 2 × 7 = 14;
            // other rows written today can raise it.
            Assert.True((int)days.Rows[0]["FetchDataVolune"] >= 14);
        }
    }
}
