-- The suite's repository, as the portal and its business classes use it, in PostgreSQL's dialect.
-- The classes address it as SQL Server through the stand-in (stubs/SqlServerStandIn): tables and
-- columns keep the exact names the code writes in brackets, flags are integers, and each stored
-- procedure [S].[P] is the function "S"."P" whose arguments are named like the procedure's
-- parameters (all DEFAULT NULL, as the stand-in leaves out parameters without a value); output
-- parameters are the columns of its result.

create or replace function public.new_id() returns varchar
    language sql as $$ select replace(gen_random_uuid()::text, '-', '') $$;

------------------------------------------------------------------------------------------------
-- LOG: service and system operation logs and their daily summaries
------------------------------------------------------------------------------------------------
create schema "LOG";

create table "LOG"."ServiceOperation" (
    "SvcLogID" varchar(32) primary key default public.new_id(),
    "OpearationDateTime" timestamp default localtimestamp,
    "HostServerName" varchar(50), "HostServerIP" varchar(200),
    "ServiceCategory" varchar(50), "ServiceID" varchar(32), "ServiceURL" varchar(1000),
    "ServiceName" varchar(50), "Action" varchar(50), "ActionData" varchar(1000),
    "ScheduleID" varchar(32), "ExecCaseID" varchar(32), "ExecTaskID" varchar(32),
    "TaskID" varchar(32), "TaskName" varchar(400), "TaskCategory" varchar(50),
    "DataVersion" int not null default 0, "LogPriority" int not null default 0,
    "ImpactedRecords" int not null default 0, "TaskStatus" varchar(50),
    "ResultDescription" varchar(1000), "ResultData" varchar(2000),
    "OpearatorID" varchar(32), "OpearatorName" varchar(100), "OpearatorEmail" varchar(100),
    "DLLCalssName" varchar(200), "DLLCallMethodName" varchar(200));

create table "LOG"."SystemOperation" (
    "SysLogID" varchar(32) primary key default public.new_id(),
    "OpsDateTime" timestamp default localtimestamp,
    "FunctionName" varchar(400), "Action" varchar(400), "Priority" int not null default 0,
    "MessageCategory" varchar(50), "MessageContent" text,
    "ExecCaseID" varchar(32), "ExecCaseName" varchar(400),
    "ExecTaskID" varchar(32), "ExecTaskName" varchar(400));

create table "LOG"."SummaryData" (
    "OperationDay" varchar(10) primary key,
    "ExecCaseQty" int not null default 0, "ExecTaskQty" int not null default 0,
    "FetchDataVolune" int not null default 0);

create table "LOG"."TaskCategoryData" (
    "OperationDay" varchar(10) not null, "TaskCategory" varchar(50) not null,
    "InvokedQty" int not null default 0,
    primary key ("OperationDay", "TaskCategory"));

create function "LOG"."RecordServiceOperation"(
    "HostServerName" varchar default null, "HostServerIP" varchar default null,
    "ServiceCategory" varchar default null, "ServiceID" varchar default null,
    "ServiceURL" varchar default null, "ServiceName" varchar default null,
    "Action" varchar default null, "ActionData" varchar default null,
    "ScheduleID" varchar default null, "ExecCaseID" varchar default null,
    "ExecTaskID" varchar default null, "TaskID" varchar default null,
    "TaskName" varchar default null, "TaskCategory" varchar default null,
    "DataVersion" int default 0, "LogPriority" int default 0, "ImpactedRecords" int default 0,
    "TaskStatus" varchar default null, "ResultDescription" varchar default null,
    "ResultData" varchar default null, "OpearatorID" varchar default null,
    "OpearatorName" varchar default null, "OpearatorEmail" varchar default null,
    "DLLCalssName" varchar default null, "DLLCallMethodName" varchar default null)
returns void language sql as $$
    insert into "LOG"."ServiceOperation" ("HostServerName", "HostServerIP", "ServiceCategory",
        "ServiceID", "ServiceURL", "ServiceName", "Action", "ActionData", "ScheduleID",
        "ExecCaseID", "ExecTaskID", "TaskID", "TaskName", "TaskCategory", "DataVersion",
        "LogPriority", "ImpactedRecords", "TaskStatus", "ResultDescription", "ResultData",
        "OpearatorID", "OpearatorName", "OpearatorEmail", "DLLCalssName", "DLLCallMethodName")
    values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, coalesce($15, 0),
        coalesce($16, 0), coalesce($17, 0), $18, $19, $20, $21, $22, $23, $24, $25)
$$;

create function "LOG"."RecordSystemOperation"(
    "FunctionName" varchar default null, "Action" varchar default null, "Priority" int default 0,
    "MessageCategory" varchar default null, "MessageContent" text default null,
    "ExecCaseID" varchar default null, "ExecTaskID" varchar default null,
    "ExecCaseName" varchar default null, "ExecTaskName" varchar default null)
returns void language sql as $$
    insert into "LOG"."SystemOperation" ("FunctionName", "Action", "Priority", "MessageCategory",
        "MessageContent", "ExecCaseID", "ExecTaskID", "ExecCaseName", "ExecTaskName")
    values ($1, $2, coalesce($3, 0), $4, $5, $6, $7, $8, $9)
$$;

-- Recounts the last days from the service log, then gives the days of the range: the execution
-- cases and tasks that ran, and the rows that fetches brought in.
create function "LOG"."GetExecutionData"("StartDate" varchar default null,
    "EndDate" varchar default null, "RefreshLastDays" int default 0)
returns table ("OperationDay" varchar, "ExecCaseQty" int, "ExecTaskQty" int, "FetchDataVolune" int)
language plpgsql as $$
#variable_conflict use_column
declare
    since date := current_date - coalesce("RefreshLastDays", 0);
begin
    delete from "LOG"."SummaryData" s where s."OperationDay" >= to_char(since, 'YYYY-MM-DD');
    insert into "LOG"."SummaryData"
    select to_char(o."OpearationDateTime", 'YYYY-MM-DD'), count(distinct o."ExecCaseID"),
           count(distinct o."ExecTaskID"),
           coalesce(sum(o."ImpactedRecords") filter (where o."Action" = 'FetchData' and o."TaskStatus" = 'Completed'), 0)
    from "LOG"."ServiceOperation" o
    where o."OpearationDateTime" >= since
    group by 1;
    return query
    select s."OperationDay", s."ExecCaseQty", s."ExecTaskQty", s."FetchDataVolune"
    from "LOG"."SummaryData" s
    where s."OperationDay" between "StartDate" and "EndDate"
    order by s."OperationDay";
end $$;

-- Recounts the last days from the service log, then gives per day and task category how many
-- tasks were run.
create function "LOG"."GetTaskCategoryData"("StartDate" varchar default null,
    "EndDate" varchar default null, "RefreshLastDays" int default 0)
returns table ("OperationDay" varchar, "TaskCategory" varchar, "InvokedQty" int)
language plpgsql as $$
#variable_conflict use_column
declare
    since date := current_date - coalesce("RefreshLastDays", 0);
begin
    delete from "LOG"."TaskCategoryData" t where t."OperationDay" >= to_char(since, 'YYYY-MM-DD');
    insert into "LOG"."TaskCategoryData"
    select to_char(o."OpearationDateTime", 'YYYY-MM-DD'), o."TaskCategory", count(distinct o."ExecTaskID")
    from "LOG"."ServiceOperation" o
    where o."OpearationDateTime" >= since and o."TaskCategory" is not null
    group by 1, 2;
    return query
    select t."OperationDay", t."TaskCategory", t."InvokedQty"
    from "LOG"."TaskCategoryData" t
    where t."OperationDay" between "StartDate" and "EndDate"
    order by t."OperationDay", t."TaskCategory";
end $$;
