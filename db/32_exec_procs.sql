-- EXEC procedures of the activity page: the execution cases an account sees and the rerun or
-- cancel of a case. Loaded after 31_pkg_procs.sql (PKG.PackagesOfAccount tells which packages an
-- account sees). Each procedure [EXEC].[P] is the function "EXEC"."P" with arguments named like
-- the parameters of its proc* class (all DEFAULT NULL).
-- Statuses are members of enuTaskStatusCategory. A case or task is running while it is NotStart,
-- Ready, Processing or Pending; Completed, Warning and Ignore are done well; Failed,
-- ValidationFailed, Rejected, Cancelling and Cancelled are done badly.

-- The execution case list (clsPackageProvider.Get_Activity_ExecCaseList): the cases that are not
-- deleted of the packages the account sees (an empty account, the default admin, sees every case,
-- also those of no package), of a status (TaskStatusCategory: CaseStatus, when given) and holding a
-- key word (KeyWord, when given, in the case's name, the package's number or name, the schedule's,
-- task group's or report's name or the starter's name, in any case), the latest first. The columns
-- are those of EXEC.ExecutionVw. In the body $1, $2, $3 are the arguments.
create or replace function "EXEC"."QueryExecutionByDataRole"("UserAccountID" varchar default null,
    "TaskStatusCategory" varchar default null, "KeyWord" varchar default null)
returns setof "EXEC"."ExecutionVw"
language sql stable as $$
    select v.* from "EXEC"."ExecutionVw" v
    where v."IsDeleted" = 0
      and (coalesce($1, '') = '' or v."PackageID" in (select "PKG"."PackagesOfAccount"($1)))
      and (coalesce($2, '') = '' or v."CaseStatus" = $2)
      and (coalesce($3, '') = ''
           or strpos(lower(concat_ws(' ', v."ExecCaseName", v."PackageNo", v."PackageName",
                                     v."ScheduleName", v."TaskGroupName", v."ReportName",
                                     v."ExecUserName")), lower($3)) > 0)
    order by v."StartDateTime" desc, v."ExecCaseID"
$$;

-- Reruns or cancels an execution case (clsSchedulerProvider.Activity_ExecCase_Rerun, _Cancel);
-- an unknown or deleted case, or an unknown ReTryType, is an error.
--   rerun:  a case that is not running goes back to Processing, and its tasks that did not end
--           well go back to NotStart, their results cleared, so that the schedule centre runs
--           them again from the next step (RegisterNextStepTask); a running case is an error.
--   cancel: a running case and its running tasks become Cancelled; a case that has ended is an
--           error.
-- Each task that changes gets a new TaskDataVersion, so a service still working on it stops
-- (clsExecCaseProvider.CheckExecTaskDataVersionIsAligned).
create or replace function "EXEC"."UpdateExecCaseStatus"("ExecCaseID" varchar default null,
    "ReTryType" varchar default null)
returns void
language plpgsql as $$
declare
    case_id varchar := "ExecCaseID";
    retry varchar := lower(coalesce("ReTryType", ''));
    running varchar[] := array['NotStart', 'Ready', 'Processing', 'Pending'];
    status varchar;
begin
    select e."CaseStatus" into status from "EXEC"."Execution" e
    where e."ExecCaseID" = case_id and e."IsDeleted" = 0
    for update;
    if not found then
        raise exception 'The execution case % does not exist.', coalesce(case_id, '');
    end if;
    if retry = 'rerun' then
        if status = any(running) then
            raise exception 'The execution case is still running (%).', status;
        end if;
        update "EXEC"."TaskList" t
        set "TaskStatus" = 'NotStart', "TaskDataVersion" = t."TaskDataVersion" + 1,
            "ResultDesc" = null, "TaskReturnData" = null, "QtyOfTaskData" = 0,
            "StartDateTime" = null, "EndDateTime" = null
        where t."ExecCaseID" = case_id
          and coalesce(t."TaskStatus", '') not in ('Completed', 'Warning', 'Ignore');
        update "EXEC"."Execution" e set "CaseStatus" = 'Processing', "EndDateTime" = null
        where e."ExecCaseID" = case_id;
    elsif retry = 'cancel' then
        if not coalesce(status, 'NotStart') = any(running) then
            raise exception 'The execution case has already ended (%).', status;
        end if;
        update "EXEC"."TaskList" t
        set "TaskStatus" = 'Cancelled', "TaskDataVersion" = t."TaskDataVersion" + 1,
            "EndDateTime" = localtimestamp
        where t."ExecCaseID" = case_id and coalesce(t."TaskStatus", 'NotStart') = any(running);
        update "EXEC"."Execution" e set "CaseStatus" = 'Cancelled', "EndDateTime" = localtimestamp
        where e."ExecCaseID" = case_id;
    else
        raise exception 'Unknown retry type %.', coalesce("ReTryType", '');
    end if;
end $$;
