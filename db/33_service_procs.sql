-- EXEC procedures that the suite's service calls through the library for the steps of an execution
-- case on its working database (002 clsDatabaseProvider, 007 clsServiceBasicDataOpr): the working
-- database of a case and the status of a task. Loaded after 30_pkg.sql and 32_exec_procs.sql. Each
-- procedure [EXEC].[P] is the function "EXEC"."P" with arguments named like the parameters of its
-- proc* class (all DEFAULT NULL).

-- Makes the database WorkingDBID, which the step CreateWorkingDB made for the case on a SQL farm
-- worker (clsDatabaseProvider.CreateDBInstance), the working database of the execution case
-- ExecCaseID: the case's ExecOnDatabaseID, and in its tasks the source and target databases that
-- stand for the working database (a database named '*' of a SQL farm worker, which the package
-- editor offers for it: clsCommProvider.Get_DataBase_SysFarmDB), and the target of the steps on the
-- working database (CreateTable, CreateDBLinkServer, CreateSQLScript, CreateSysPreSQLScript,
-- GrantAccess) that have none. An unknown or deleted case, or an unknown database, is an error.
create or replace function "EXEC"."InitiateWorkingDBForCase"("ExecCaseID" varchar default null,
    "WorkingDBID" varchar default null)
returns void
language plpgsql as $$
declare
    case_id varchar := "ExecCaseID";
    db_id varchar := "WorkingDBID";
    farm varchar[];
begin
    if not exists (select 1 from "COMM"."Database" d where d."DatabaseID" = db_id) then
        raise exception 'The working database % does not exist.', coalesce(db_id, '');
    end if;
    update "EXEC"."Execution" e set "ExecOnDatabaseID" = db_id
    where e."ExecCaseID" = case_id and e."IsDeleted" = 0;
    if not found then
        raise exception 'The execution case % does not exist.', coalesce(case_id, '');
    end if;
    farm := array(select d."DatabaseID" from "COMM"."Database" d
                  join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID"
                  where d."DatabaseName" = '*' and s."IsSQLFarmWorker" = 1);
    update "EXEC"."TaskList" t
    set "DstDatabaseID" = case when t."DstDatabaseID" = any(farm)
                                 or (coalesce(t."DstDatabaseID", '') = ''
                                     and t."TaskCategory" in ('CreateTable', 'CreateDBLinkServer', 'CreateSQLScript',
                                                              'CreateSysPreSQLScript', 'GrantAccess'))
                               then db_id else t."DstDatabaseID" end,
        "SrcDatabaseID" = case when t."SrcDatabaseID" = any(farm) then db_id else t."SrcDatabaseID" end
    where t."ExecCaseID" = case_id;
end $$;

-- Writes the status of a task of an execution case (clsServiceBasicDataOpr.Update_ExecTask_Status):
-- TaskStatus, IsPastAudit, ResultDesc and QtyOfTaskData as given; RerunByID, TaskData and
-- TaskReturnData only when given (the short form passes them empty, and a step such as
-- CreateDBLinkServer has written its TaskReturnData before); StartDateTime when the task first is
-- Processing, EndDateTime when it has ended (a status other than NotStart, Ready, Processing and
-- Pending); and a new TaskDataVersion, so a service still working on the task with the old one
-- stops (clsExecCaseProvider.CheckExecTaskDataVersionIsAligned). An unknown task changes nothing.
create or replace function "EXEC"."UpdateExecTaskStatus"("ExecTaskID" varchar default null,
    "TaskStatus" varchar default null, "IsPastAudit" int default null,
    "RerunByID" varchar default null, "ResultDesc" text default null, "TaskData" text default null,
    "TaskReturnData" text default null, "QtyOfTaskData" int default null)
returns void
language sql as $$
    update "EXEC"."TaskList" t
    set "TaskStatus" = $2,
        "IsPastAudit" = coalesce($3, 0),
        "RerunByID" = coalesce(nullif($4, ''), t."RerunByID"),
        "ResultDesc" = $5,
        "TaskData" = coalesce(nullif($6, ''), t."TaskData"),
        "TaskReturnData" = coalesce(nullif($7, ''), t."TaskReturnData"),
        "QtyOfTaskData" = coalesce($8, 0),
        "TaskDataVersion" = t."TaskDataVersion" + 1,
        "StartDateTime" = case when $2 = 'Processing' then coalesce(t."StartDateTime", localtimestamp)
                               else t."StartDateTime" end,
        "EndDateTime" = case when $2 in ('NotStart', 'Ready', 'Processing', 'Pending') then null
                             else localtimestamp end
    where t."ExecTaskID" = $1
$$;
