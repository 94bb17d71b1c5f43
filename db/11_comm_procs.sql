-- Stored procedures of the common data (COMM, META, BIZ, RPT, PLT) and the data-role look-ups of
-- databases and tables (PKG.QueryDatabaseByDataRole, PKG.QueryDataTableByDataRole), as PL/pgSQL
-- functions (see repository.sql for the convention). Loaded after 10_comm.sql; they also read SEC
-- (20_sec.sql) and PKG (30_pkg.sql), which PL/pgSQL resolves only when a function runs.

create schema if not exists "PKG";

------------------------------------------------------------------------------------------------
-- PLT: the resource dispatcher
------------------------------------------------------------------------------------------------
-- The rank of a data access level (enuDataAccessLevel: A_NoNeedControl < B_ReadOnly <
-- C_ReadAndWrite < D_SuperAccount); an account's level covers every level of the same or a lower
-- rank. An unknown or empty level ranks lowest.
create or replace function "PLT"."DataAccessLevelRank"(level varchar)
returns int language sql immutable as $$
    select case level when 'A_NoNeedControl' then 1 when 'B_ReadOnly' then 2
        when 'C_ReadAndWrite' then 3 when 'D_SuperAccount' then 4 else 0 end
$$;

-- Picks a resource of the requested type (ResType, a member of enuResourceCategory) and gives its
-- ID (ResID) and what goes with it (ResContent); when none fits, ResID is empty and ResContent
-- says why.
--   DatabaseAccount:   an account of the database DatabaseID with the category AccountCategory
--                      whose access level covers DataAccessLevel (the least one that does);
--                      ResContent is the account name. A working database the platform made
--                      (IsSysSQLFarmDB) has no accounts of its own: an account of any database of
--                      its data source (the SQL farm worker) serves it.
--   DataSourceAccount: the same, of any database of the data source DataSourceID.
--   ServiceCategory:   an enabled, not failed host (PLT.ServiceSlave) of ServiceCategory and
--                      TaskCategory for the environment EnvironmentType (a host without one serves
--                      any), the one with the fewest running tasks; ResContent is its ServiceURL.
--   SQLFarmWorker:     a data source that is a SQL farm worker, the one with the fewest working
--                      databases the platform made there (ExecCaseID is not used to choose);
--                      ResContent is its SourceName.
-- Accounts, databases and data sources must be enabled and not deleted, accounts not expired.
create or replace function "PLT"."ResourceDispatcher"("ResType" varchar default null,
    "ExecCaseID" varchar default null, "DataSourceID" varchar default null,
    "DatabaseID" varchar default null, "AccountCategory" varchar default null,
    "DataAccessLevel" varchar default null, "ServiceCategory" varchar default null,
    "TaskCategory" varchar default null, "EnvironmentType" varchar default null,
    out "ResID" varchar, out "ResContent" varchar)
language plpgsql as $$
declare
    req_type varchar := "ResType";
    req_ds varchar := "DataSourceID";
    req_db varchar := "DatabaseID";
    req_cat varchar := "AccountCategory";
    req_level varchar := "DataAccessLevel";
    req_svc varchar := "ServiceCategory";
    req_task varchar := "TaskCategory";
    req_env varchar := "EnvironmentType";
begin
    if req_type in ('DatabaseAccount', 'DataSourceAccount') then
        select a."DatabaseAccountID", a."Account" into "ResID", "ResContent"
        from "COMM"."DatabaseAccount" a
        join "COMM"."Database" d on d."DatabaseID" = a."DatabaseID"
        join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID"
        where (case when req_type = 'DatabaseAccount'
                    then d."DatabaseID" = req_db
                         or d."DataSourceID" = (select w."DataSourceID" from "COMM"."Database" w
                                                where w."DatabaseID" = req_db and w."IsSysSQLFarmDB" = 1
                                                  and w."IsDeleted" = 0)
                    else s."DataSourceID" = req_ds end)
          and a."AccountCategory" = req_cat
          and "PLT"."DataAccessLevelRank"(a."DataAccessLevel") >= "PLT"."DataAccessLevelRank"(req_level)
          and (a."ExpireDate" is null or a."ExpireDate" > localtimestamp)
          and a."IsEnabled" = 1 and a."IsDeleted" = 0
          and d."IsEnabled" = 1 and d."IsDeleted" = 0
          and s."IsEnabled" = 1 and s."IsDeleted" = 0
        order by "PLT"."DataAccessLevelRank"(a."DataAccessLevel"), d."DatabaseID" is distinct from req_db,
                 d."IsSysSQLFarmDB", d."DatabaseName", a."Account", a."DatabaseAccountID"
        limit 1;
        if "ResID" is null then
            "ResContent" := format('No enabled %s account of the access level %s or above for the %s %s.',
                coalesce(req_cat, ''), coalesce(req_level, ''),
                case when req_type = 'DatabaseAccount' then 'database' else 'data source' end,
                coalesce(case when req_type = 'DatabaseAccount' then req_db else req_ds end, ''));
        end if;
    elsif req_type = 'ServiceCategory' then
        select v."ServiceID", v."ServiceURL" into "ResID", "ResContent"
        from "PLT"."ServiceSlave" v
        where v."ServiceCategory" = req_svc and v."TaskCategory" = req_task
          and (coalesce(v."EnvironmentType", '') = '' or v."EnvironmentType" = req_env)
          and v."IsEnabled" = 1 and v."IsDeleted" = 0 and v."IsFailed" = 0
        order by (select count(*) from "PLT"."ServiceInvokingItem" i where i."ServiceID" = v."ServiceID"),
                 coalesce(v."EnvironmentType", '') = '', v."ServiceID"
        limit 1;
        if "ResID" is null then
            "ResContent" := format('No enabled service host for %s / %s.', coalesce(req_svc, ''), coalesce(req_task, ''));
        end if;
    elsif req_type = 'SQLFarmWorker' then
        select s."DataSourceID", s."SourceName" into "ResID", "ResContent"
        from "COMM"."DataSource" s
        where s."IsSQLFarmWorker" = 1 and s."IsEnabled" = 1 and s."IsDeleted" = 0
        order by (select count(*) from "COMM"."Database" d
                   where d."DataSourceID" = s."DataSourceID" and d."IsSysSQLFarmDB" = 1 and d."IsDeleted" = 0),
                 s."SourceName", s."DataSourceID"
        limit 1;
        if "ResID" is null then
            "ResContent" := 'No enabled SQL farm worker.';
        end if;
    else
        "ResContent" := format('Unknown resource type %s.', coalesce(req_type, ''));
    end if;
    "ResID" := coalesce("ResID", '');
end $$;

------------------------------------------------------------------------------------------------
-- PKG: databases and tables a login account may see
------------------------------------------------------------------------------------------------
-- The databases whose accounts (COMM.DatabaseAccount) the data roles of a login account grant:
-- SEC.AccountRoles (DataRoleID) -> SEC.DataRole (enabled, not deleted) -> SEC.DataRoleItems
-- (AccountID, a database account that is not deleted). An empty account ID is the default admin
-- of the settings, who has no login account and sees every database.
create or replace function "PKG"."DatabaseIDsByDataRole"(account_id varchar)
returns table ("DatabaseID" varchar) language plpgsql stable as $$
begin
    if coalesce(account_id, '') = '' then
        return query select d."DatabaseID" from "COMM"."Database" d;
    else
        return query
        select distinct da."DatabaseID"
        from "SEC"."AccountRoles" ar
        join "SEC"."DataRole" r on r."DataRoleID" = ar."DataRoleID" and r."IsEnabled" = 1 and r."IsDeleted" = 0
        join "SEC"."DataRoleItems" ri on ri."DataRoleID" = r."DataRoleID"
        join "COMM"."DatabaseAccount" da on da."DatabaseAccountID" = ri."AccountID" and da."IsDeleted" = 0
        where ar."AccountID" = account_id;
    end if;
end $$;

-- The databases the account may see (PKG.DatabaseIDsByDataRole), enabled and not deleted on an
-- enabled data source that is not deleted, without the working databases the platform made
-- (IsSysSQLFarmDB); those of SQL farm workers only with IncludWorkingDB = 1. DataSourceCategory
-- and KeyWord (a part of the database's, data source's or owner's name) narrow them. Rows are
-- those of COMM.DatabaseVw.
create or replace function "PKG"."QueryDatabaseByDataRole"("UserAccountID" varchar default null,
    "DataSourceCategory" varchar default null, "KeyWord" varchar default null,
    "IncludWorkingDB" int default 0)
returns setof "COMM"."DatabaseVw"
language plpgsql stable as $$
declare
    account_id varchar := "UserAccountID";
    category varchar := nullif("DataSourceCategory", '');
    kw varchar := '%' || coalesce("KeyWord", '') || '%';
    with_working int := coalesce("IncludWorkingDB", 0);
begin
    return query
    select v.* from "COMM"."DatabaseVw" v
    where v."DatabaseID" in (select g."DatabaseID" from "PKG"."DatabaseIDsByDataRole"(account_id) g)
      and v."IsEnabled" = 1 and v."IsDeleted" = 0
      and v."IsEnabledDataSource" = 1 and v."IsDeletedDataSource" = 0
      and v."IsSysSQLFarmDB" = 0
      and (with_working = 1 or v."IsSQLFarmWorker" = 0)
      and (category is null or v."DataSourceCategory" = category)
      and (v."DatabaseName" ilike kw or v."DSName" ilike kw or v."DSInstanceName" ilike kw
           or v."DSAliasName" ilike kw or v."DatabaseOwnerName" ilike kw)
    order by v."DataSourceCategory", v."DSName", v."DatabaseName";
end $$;

-- The table definitions (COMM.DataTable, not deleted) of the databases the account may see
-- (PKG.DatabaseIDsByDataRole) that are not on a SQL farm worker, and with PackageID the working
-- tables of that package (PKG.WorkingTable) as well: with TaskGroupID only those of that task
-- group (TaskGroupIDs empty or holding it). DataSourceCategory, DatabaseName and TableName (parts
-- of the names) and KeyWord (a part of the table's, schema's, database's or data source's name)
-- narrow them; the working tables come first. Rows are those of COMM.DataTableVw.
create or replace function "PKG"."QueryDataTableByDataRole"("UserAccountID" varchar default null,
    "PackageID" varchar default null, "DataSourceCategory" varchar default null,
    "DatabaseName" varchar default null, "TableName" varchar default null,
    "KeyWord" varchar default null, "TaskGroupID" varchar default null)
returns setof "COMM"."DataTableVw"
language plpgsql stable as $$
declare
    account_id varchar := "UserAccountID";
    package_id varchar := nullif("PackageID", '');
    group_id varchar := nullif("TaskGroupID", '');
    category varchar := nullif("DataSourceCategory", '');
    db_name varchar := '%' || coalesce("DatabaseName", '') || '%';
    tbl_name varchar := '%' || coalesce("TableName", '') || '%';
    kw varchar := '%' || coalesce("KeyWord", '') || '%';
begin
    return query
    select v.* from "COMM"."DataTableVw" v
    left join (select distinct wt."DataTableID" from "PKG"."WorkingTable" wt
               where package_id is not null and wt."PackageID" = package_id
                 and (group_id is null or coalesce(wt."TaskGroupIDs", '') = ''
                      or wt."TaskGroupIDs" like '%' || group_id || '%')) w
           on w."DataTableID" = v."DataTableID"
    where v."IsDeleted" = 0
      and (w."DataTableID" is not null
           or (coalesce(v."IsSQLFarmWorker", 0) = 0
               and coalesce(v."IsDatabaseDeleted", 0) = 0 and coalesce(v."IsDataSourceDeleted", 0) = 0
               and v."DatabaseID" in (select g."DatabaseID" from "PKG"."DatabaseIDsByDataRole"(account_id) g)))
      and (category is null or v."DataSourceCategory" = category)
      and coalesce(v."DatabaseName", '') ilike db_name
      and v."DataTableName" ilike tbl_name
      and (v."DataTableName" ilike kw or coalesce(v."DataTableSchema", '') ilike kw
           or coalesce(v."DatabaseName", '') ilike kw or coalesce(v."SourceName", '') ilike kw
           or coalesce(v."DSAliasName", '') ilike kw)
    order by w."DataTableID" is null, v."DataSourceCategory", v."SourceName", v."DatabaseName",
             v."DataTableSchema", v."DataTableName";
end $$;

------------------------------------------------------------------------------------------------
-- BIZ: the announcements a user gets
------------------------------------------------------------------------------------------------
-- The enabled announcements that are not deleted and are shown now (StartDate and EndDate, either
-- may be empty; the dates count whole days), newest first, with IsChecked: whether the user has
-- read it (BIZ.AnnouncementChecked). With OnlyCheck = 1 only those the user has not read.
create or replace function "BIZ"."GetMessageList"("UserID" varchar default null,
    "OnlyCheck" int default 0)
returns table ("AnnounceID" varchar, "Title" varchar, "Content" text, "StartDate" timestamp,
    "EndDate" timestamp, "UpdatedByName" varchar, "SYS_UpdatedTime" timestamp, "IsChecked" int)
language plpgsql stable as $$
declare
    user_id varchar := "UserID";
    only_unread int := coalesce("OnlyCheck", 0);
begin
    return query
    select q.* from (
        select a."AnnounceID", a."Title", a."Content", a."StartDate", a."EndDate", a."UpdatedByName",
               a."SYS_UpdatedTime",
               case when exists (select 1 from "BIZ"."AnnouncementChecked" c
                                 where c."AnnounceID" = a."AnnounceID" and c."UserID" = user_id)
                    then 1 else 0 end as "IsChecked"
        from "BIZ"."AnnouncementVw" a
        where a."IsEnabled" = 1 and a."IsDeleted" = 0
          and (a."StartDate" is null or a."StartDate"::date <= current_date)
          and (a."EndDate" is null or a."EndDate"::date >= current_date)) q
    where only_unread = 0 or q."IsChecked" = 0
    order by coalesce(q."StartDate", q."SYS_UpdatedTime") desc, q."SYS_UpdatedTime" desc;
end $$;

------------------------------------------------------------------------------------------------
-- SQL Server's catalog (syscolumns, sys.objects, COLUMNPROPERTY, ..., as
-- clsMSSqlAccessOpr.PickupDataTableSchema reads it) is made by the SQL Server stand-in itself in
-- every database it serves (stubs/SqlServerStandIn/Catalog.sql), so the repository, and any other
-- database behind the stand-in, can be a data source of category MSSqlServer.
------------------------------------------------------------------------------------------------
