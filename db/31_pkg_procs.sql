-- PKG procedures: which packages and schedules an account sees. Loaded after 30_pkg.sql.
-- Each procedure [PKG].[P] is the function "PKG"."P" with arguments named like the parameters of
-- its proc* class (all DEFAULT NULL); the rows it returns are the procedure's result set. The
-- names keep the code's spelling "DateRole".
--
-- What an account sees: the data roles of an account (SEC.AccountRoles rows with a DataRoleID, of
-- enabled data roles not deleted) grant database accounts (SEC.DataRoleItems.AccountID, a
-- COMM.DatabaseAccount not deleted), and so their databases (as PKG.DatabaseIDsByDataRole of
-- 11_comm_procs.sql reckons them for the database lists). An account sees a package
-- that is not deleted when
--   * the package uses one of those databases: the source or target of a task, the database of a
--     linked server or of a database parameter, or the database of a working table (each of them
--     not deleted), or
--   * its user owns the package (PackageOwnerID) or is one of its users (PKG.User, enabled and not
--     deleted).
-- An empty account is the default admin of the portal's settings, which has no SEC.Account: it
-- sees every package.

create or replace function "PKG"."PackagesOfAccount"("UserAccountID" varchar default null)
returns setof varchar
language sql stable as $$
    with roledb as (
        select da."DatabaseID"
        from "SEC"."AccountRoles" ar
        join "SEC"."DataRole" dr on dr."DataRoleID" = ar."DataRoleID"
            and dr."IsDeleted" = 0 and dr."IsEnabled" = 1
        join "SEC"."DataRoleItems" i on i."DataRoleID" = dr."DataRoleID"
        join "COMM"."DatabaseAccount" da on da."DatabaseAccountID" = i."AccountID"
            and da."IsDeleted" = 0
        where ar."AccountID" = "UserAccountID"),
    pkgdb as (
        select t."PackageID", t."SrcDatabaseID" as "DatabaseID" from "PKG"."Task" t
        where t."IsDeleted" = 0
        union all
        select t."PackageID", t."DstDatabaseID" from "PKG"."Task" t where t."IsDeleted" = 0
        union all
        select l."PackageID", l."DatabaseID" from "PKG"."LinkedServer" l where l."IsDeleted" = 0
        union all
        select p."PackageID", p."DatabaseID" from "PKG"."ParameterSet" p
        where p."IsDeleted" = 0 and p."IsDatabase" = 1
        union all
        select w."PackageID", d."DatabaseID" from "PKG"."WorkingTable" w
        join "COMM"."DataTable" d on d."DataTableID" = w."DataTableID" and d."IsDeleted" = 0),
    usr as (
        select a."UserID" from "SEC"."Account" a
        where a."AccountID" = "UserAccountID" and a."IsDeleted" = 0)
    select p."PackageID" from "PKG"."Package" p
    where coalesce("UserAccountID", '') = ''
       or p."PackageOwnerID" in (select "UserID" from usr)
       or exists (select 1 from "PKG"."User" u
                  where u."PackageID" = p."PackageID" and u."IsDeleted" = 0 and u."IsEnabled" = 1
                    and u."EmployeeID" in (select "UserID" from usr))
       or exists (select 1 from pkgdb
                  where pkgdb."PackageID" = p."PackageID"
                    and pkgdb."DatabaseID" in (select "DatabaseID" from roledb))
$$;

-- The package list (clsPackageProvider.Get_PackageList): the packages the account sees that are
-- not deleted, of a category (PackageCategory, when given) and holding a key word (KeyWord, when
-- given, in the number, name, description or owner's name, in any case), by number and name. The
-- columns are those of PKG.PackageVw (SYS_UpdatedKey for the delete). In the body $1, $2, $3 are
-- the arguments (a bare "PackageCategory" would be the view's column).
create or replace function "PKG"."QueryPackageByDateRole"("UserAccountID" varchar default null,
    "PackageCategory" varchar default null, "KeyWord" varchar default null)
returns setof "PKG"."PackageVw"
language sql stable as $$
    select v.* from "PKG"."PackageVw" v
    where v."IsDeleted" = 0
      and v."PackageID" in (select "PKG"."PackagesOfAccount"($1))
      and (coalesce($2, '') = '' or v."PackageCategory" = $2)
      and (coalesce($3, '') = ''
           or strpos(lower(concat_ws(' ', v."PackageNo", v."PackageName", v."Description",
                                     v."PackageOwnerName")), lower($3)) > 0)
    order by v."PackageNo", v."PackageName"
$$;

-- The schedule list of the activity page (clsPackageProvider.Get_Activity_SchedulerList): the
-- schedules that are not deleted of the packages the account sees (not deleted), of a frequency
-- (FrequencyCategory: CronFrequency, when given) and holding a key word (KeyWord, when given, in
-- the schedule's name, the package's number or name, the task group's name or the owner's name, in
-- any case), by package number and schedule name. The columns are those of PKG.ScheduleVw, with the
-- dates as 'yyyy-mm-dd' and the time points as 'hh:mi:ss' as the package's schedule list gives
-- them.
create or replace function "PKG"."QueryScheduleByDateRole"("UserAccountID" varchar default null,
    "FrequencyCategory" varchar default null, "KeyWord" varchar default null)
returns table ("ScheduleID" varchar, "PackageID" varchar, "PackageNo" varchar,
    "PackageName" varchar, "TaskGroupID" varchar, "TaskGroupName" varchar,
    "ScheduleName" varchar, "ScheduleOwnerID" varchar, "SchedulerOwnerName" varchar,
    "CronFrequency" varchar, "CronOrSimpleIntervalVal" varchar, "CronStartDate" varchar,
    "CronEndDate" varchar, "CronTimePoint" varchar, "PublishTimePoint" varchar, "IsProd" int,
    "IsEnabled" int, "IsActivated" int, "Description" varchar, "SYS_UpdatedKey" varchar)
language sql stable as $$
    select v."ScheduleID", v."PackageID", v."PackageNo", v."PackageName", v."TaskGroupID",
           v."TaskGroupName", v."ScheduleName", v."ScheduleOwnerID", v."SchedulerOwnerName",
           v."CronFrequency", v."CronOrSimpleIntervalVal",
           to_char(v."CronStartDate", 'YYYY-MM-DD')::varchar,
           to_char(v."CronEndDate", 'YYYY-MM-DD')::varchar,
           to_char(v."CronTimePoint", 'HH24:MI:SS')::varchar,
           to_char(v."PublishTimePoint", 'HH24:MI:SS')::varchar,
           v."IsProd", v."IsEnabled", v."IsActivated", v."Description", v."SYS_UpdatedKey"
    from "PKG"."ScheduleVw" v
    where v."IsDeleted" = 0 and v."IsDeletedPackage" = 0
      and v."PackageID" in (select "PKG"."PackagesOfAccount"($1))
      and (coalesce($2, '') = '' or v."CronFrequency" = $2)
      and (coalesce($3, '') = ''
           or strpos(lower(concat_ws(' ', v."ScheduleName", v."PackageNo", v."PackageName",
                                     v."TaskGroupName", v."SchedulerOwnerName")), lower($3)) > 0)
    order by v."PackageNo", v."ScheduleName"
$$;
