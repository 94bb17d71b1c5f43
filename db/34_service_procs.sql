-- Procedures that the suite's service calls through the library (007 clsServiceBasicDataOpr):
-- the pre-condition check of a task in an execution case, the tasks a service host runs, and the
-- registration of a host. Loaded after 30_pkg.sql and 33_service_procs.sql. Each procedure [S].[P]
-- is the function "S"."P" with arguments named like the parameters of its proc* class (all DEFAULT
-- NULL); output parameters are the columns of its result.

------------------------------------------------------------------------------------------------
-- EXEC: conditions of a task in an execution case
------------------------------------------------------------------------------------------------
-- Whether a parameter's value (text) holds against CompareValue by CompareType
-- (enuValueCompareType). Two numbers compare as numbers, anything else as text, without regard to
-- case (as SQL Server's default collation does); Contain and NotContain look for CompareValue in
-- the value. A parameter without a value holds for nothing; an unknown CompareType neither.
create or replace function "EXEC"."ConditionValueHolds"(val varchar, compare_type varchar,
    compare_value varchar)
returns boolean language plpgsql immutable as $$
declare
    num varchar := '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][-+]?[0-9]+)?\s*$';
    c int;
begin
    if val is null then
        return false;
    end if;
    if compare_type in ('Contain', 'NotContain') then
        return (strpos(lower(val), lower(coalesce(compare_value, ''))) > 0) = (compare_type = 'Contain');
    end if;
    if val ~ num and coalesce(compare_value, '') ~ num then
        c := sign(val::numeric - compare_value::numeric);
    else
        c := case when lower(val) < lower(coalesce(compare_value, '')) then -1
                  when lower(val) > lower(coalesce(compare_value, '')) then 1 else 0 end;
    end if;
    return case compare_type
        when 'MoreThan' then c > 0 when 'LessThan' then c < 0
        when 'NotMoreThan' then c <= 0 when 'NotLessThan' then c >= 0
        when 'Equal' then c = 0 when 'NotEqual' then c <> 0
        else false end;
end $$;

-- The items of a condition set (PKG.TaskConditionItems: ConditionSetID, ConditionCategory, not
-- deleted) under the group parent_id (null: the top level), joined by logic ('OR', otherwise AND),
-- in SortIndex order. A group item holds by its own items and LogicType; an item compares the
-- value that the case (EXEC.ParameterSet) gives its parameter: the case's row of that ParameterID,
-- else the one of the parameter's name (PKG.ParameterSet.ParamName). An empty set holds.
-- reasons: the items that do not hold, as 'name (value) CompareType CompareValue' joined by '; '.
create or replace function "EXEC"."ConditionItemsHold"(case_id varchar, set_id varchar,
    category varchar, parent_id varchar, logic varchar, out holds boolean, out reasons varchar)
language plpgsql stable as $$
declare
    is_or boolean := upper(coalesce(logic, '')) = 'OR';
    item record;
    val varchar;
    item_holds boolean;
    item_reasons varchar;
    failed varchar[] := '{}';
    any_item boolean := false;
begin
    holds := not is_or;
    for item in
        select i."ConditionItemID", i."IsGroup", i."LogicType", i."ParameterID", i."CompareType",
               i."CompareValue", p."ParamName"
        from "PKG"."TaskConditionItems" i
        left join "PKG"."ParameterSet" p on p."ParameterID" = i."ParameterID"
        where i."ConditionSetID" = set_id and lower(i."ConditionCategory") = lower(category)
          and i."IsDeleted" = 0
          and coalesce(i."ParentConditionItemID", '') = coalesce(parent_id, '')
        order by i."SortIndex", i."ConditionItemID"
    loop
        any_item := true;
        if item."IsGroup" = 1 then
            select h.holds, h.reasons into item_holds, item_reasons
            from "EXEC"."ConditionItemsHold"(case_id, set_id, category, item."ConditionItemID",
                                            item."LogicType") h;
        else
            select e."ParameterValue" into val from "EXEC"."ParameterSet" e
            where e."ExecCaseID" = case_id
              and (e."ParameterID" = item."ParameterID" or e."ParameterName" = item."ParamName")
            order by e."ParameterID" = item."ParameterID" desc nulls last
            limit 1;
            if not found then
                val := null;
            end if;
            item_holds := "EXEC"."ConditionValueHolds"(val, item."CompareType", item."CompareValue");
            item_reasons := format('%s (%s) %s %s', coalesce(item."ParamName", item."ParameterID", ''),
                coalesce(val, 'no value'), coalesce(item."CompareType", ''), coalesce(item."CompareValue", ''));
        end if;
        if is_or then
            holds := holds or item_holds;
        else
            holds := holds and item_holds;
        end if;
        if not item_holds then
            failed := failed || item_reasons;
        end if;
    end loop;
    if not any_item then
        holds := true;
    end if;
    reasons := case when holds then '' else array_to_string(failed, '; ') end;
end $$;

-- Whether a task may go ahead in an execution case (clsServiceBasicDataOpr.
-- Check_ExecutionCase_PreCondition): ConditionCategory 'PreCondition' checks the task's
-- pre-condition items (ConditionSetID = TaskID, joined by the LogicType of PKG.TaskPreCondition,
-- AND when it has none); 'LogicCondition' the items of the switch branch TaskID (joined by its
-- PKG.TaskConditionSwitch.LogicType). FinalCheckResult is 1 and FinalDesc 'GoAhead' when the items
-- hold (or there are none); otherwise FinalCheckResult is 0 and FinalDesc tells which items do not
-- hold, or that the case does not exist (or is deleted).
create or replace function "EXEC"."ConditionCheck"("ExecCaseID" varchar default null,
    "TaskID" varchar default null, "ConditionCategory" varchar default null,
    out "FinalCheckResult" int, out "FinalDesc" varchar)
language plpgsql stable as $$
declare
    case_id varchar := "ExecCaseID";
    set_id varchar := "TaskID";
    category varchar := coalesce(nullif("ConditionCategory", ''), 'PreCondition');
    logic varchar;
    res record;
begin
    if not exists (select 1 from "EXEC"."Execution" e where e."ExecCaseID" = case_id and e."IsDeleted" = 0) then
        "FinalCheckResult" := 0;
        "FinalDesc" := format('The execution case %s does not exist.', coalesce(case_id, ''));
        return;
    end if;
    if lower(category) = 'logiccondition' then
        select s."LogicType" into logic from "PKG"."TaskConditionSwitch" s where s."SwitchID" = set_id;
    else
        select c."LogicType" into logic from "PKG"."TaskPreCondition" c where c."TaskID" = set_id
        order by c."PreConditionID" limit 1;
    end if;
    select h.holds, h.reasons into res from "EXEC"."ConditionItemsHold"(case_id, set_id, category, null, logic) h;
    if res.holds then
        "FinalCheckResult" := 1;
        "FinalDesc" := 'GoAhead';
    else
        "FinalCheckResult" := 0;
        "FinalDesc" := format('%s not met: %s', category, res.reasons);
    end if;
end $$;

------------------------------------------------------------------------------------------------
-- PLT: service hosts and the tasks they run
------------------------------------------------------------------------------------------------
-- A host registers itself for a service and task category (clsServiceBasicDataOpr.
-- RegisterHostService): the host of that ServiceCategory, TaskCategory and ServiceURL that is not
-- deleted gets the new HostName and InvokeMethod and is no longer failed (it has just started);
-- when there is none, a new enabled host is added. Whether a host is enabled stays the portal's
-- choice.
create or replace function "PLT"."ServiceSlaveRegister"("ServiceCategory" varchar default null,
    "TaskCategory" varchar default null, "HostName" varchar default null,
    "ServiceURL" varchar default null, "InvokeMethod" varchar default null)
returns void language plpgsql as $$
declare
    svc varchar := "ServiceCategory";
    task varchar := "TaskCategory";
    host varchar := "HostName";
    url varchar := "ServiceURL";
    invoke varchar := "InvokeMethod";
begin
    update "PLT"."ServiceSlave" s
    set "HostName" = host, "InvokeMethod" = invoke, "IsFailed" = 0, "ErrMsg" = null,
        "SYS_UpdatedTime" = localtimestamp
    where s."ServiceCategory" = svc and s."TaskCategory" = task and s."ServiceURL" = url
      and s."IsDeleted" = 0;
    if not found then
        insert into "PLT"."ServiceSlave" ("ServiceCategory", "TaskCategory", "HostName",
            "ServiceURL", "InvokeMethod", "SYS_UpdatedTime")
        values (svc, task, host, url, invoke, localtimestamp);
    end if;
end $$;

-- A host (ServiceID, a PLT.ServiceSlave that is not deleted; otherwise an error) takes on a task
-- of a case (clsServiceBasicDataOpr.Register_Service_Invokeing_Item): the task's row of
-- PLT.ServiceInvokingItem replaces any earlier one of the same case and task, so the dispatcher
-- (PLT.ResourceDispatcher) counts it on this host, and the host's LastDispatchDateTime is now.
create or replace function "PLT"."RecordServiceInvokingItem"("ServiceID" varchar default null,
    "ServiceURL" varchar default null, "ExecCaseID" varchar default null,
    "ExecTaskID" varchar default null)
returns void language plpgsql as $$
declare
    service_id varchar := "ServiceID";
    url varchar := "ServiceURL";
    case_id varchar := "ExecCaseID";
    task_id varchar := "ExecTaskID";
begin
    update "PLT"."ServiceSlave" s set "LastDispatchDateTime" = localtimestamp
    where s."ServiceID" = service_id and s."IsDeleted" = 0;
    if not found then
        raise exception 'The service host % is not registered.', coalesce(service_id, '');
    end if;
    delete from "PLT"."ServiceInvokingItem" i
    where i."ExecCaseID" is not distinct from case_id and i."ExecTaskID" is not distinct from task_id;
    insert into "PLT"."ServiceInvokingItem" ("ServiceID", "ServiceURL", "ExecCaseID", "ExecTaskID")
    values (service_id, coalesce(url, (select s."ServiceURL" from "PLT"."ServiceSlave" s
                                        where s."ServiceID" = service_id)), case_id, task_id);
end $$;

-- A task of a case has ended on its host (clsServiceBasicDataOpr.Release_Service_Invoke_Item):
-- its rows of PLT.ServiceInvokingItem go; without ExecTaskID those of every task of the case.
create or replace function "PLT"."ReleaseServiceInvokingItem"("ExecCaseID" varchar default null,
    "ExecTaskID" varchar default null)
returns void language plpgsql as $$
declare
    case_id varchar := "ExecCaseID";
    task_id varchar := nullif("ExecTaskID", '');
begin
    delete from "PLT"."ServiceInvokingItem" i
    where i."ExecCaseID" = case_id and (task_id is null or i."ExecTaskID" = task_id);
end $$;
