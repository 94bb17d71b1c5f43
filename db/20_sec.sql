-- SEC: the portal's security: login accounts of the users (COMM.User), the roles that grant
-- operations of system functions (the portal's menu), and the data roles that grant database
-- accounts (COMM.DatabaseAccount). Loaded after repository.sql and 10_comm.sql.
-- No rows are written here; IDs are 32-character GUIDs that the code makes (clsGUIDOpr).

create schema if not exists "SEC";

------------------------------------------------------------------------------------------------
-- accounts
------------------------------------------------------------------------------------------------
-- A login account of a user. AccountName is the name to log in with; Password is checked by
-- SEC.ValidateUserAccess (not for a domain login, which checks the name only).
create table "SEC"."Account" (
    "AccountID" varchar(32) primary key,
    "UserID" varchar(32),
    "AccountName" varchar(100) not null,
    "Password" varchar(200),
    "ExpiredDate" timestamp,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "SEC"."Account" ("AccountName");
create index on "SEC"."Account" ("UserID");

-- A role (RoleID) or a data role (DataRoleID) granted to an account: each row sets one of them.
create table "SEC"."AccountRoles" (
    "AccountRoleID" varchar(32) primary key,
    "AccountID" varchar(32) not null,
    "RoleID" varchar(32),
    "DataRoleID" varchar(32));
create index on "SEC"."AccountRoles" ("AccountID");

------------------------------------------------------------------------------------------------
-- roles and what they grant
------------------------------------------------------------------------------------------------
create table "SEC"."Role" (
    "RoleID" varchar(32) primary key,
    "RoleTitle" varchar(200) not null,
    "SecurityLevel" int not null default 0,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A system function a role grants; OprIDs holds the IDs of the operations granted on it (the
-- code finds an operation by CHARINDEX of its OprID in that text).
create table "SEC"."RoleFunctions" (
    "RoleFunID" varchar(32) primary key,
    "RoleID" varchar(32) not null,
    "FunID" varchar(32) not null,
    "OprIDs" text);
create index on "SEC"."RoleFunctions" ("RoleID");

------------------------------------------------------------------------------------------------
-- data roles: database accounts granted to the accounts that hold the data role
------------------------------------------------------------------------------------------------
create table "SEC"."DataRole" (
    "DataRoleID" varchar(32) primary key,
    "RoleTitle" varchar(200) not null,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- AccountID is a database account (COMM.DatabaseAccount.DatabaseAccountID), not a login account
-- of SEC.Account; the code keeps one row per DataRoleID and AccountID.
create table "SEC"."DataRoleItems" (
    "DataRoleItemID" varchar(32) primary key,
    "DataRoleID" varchar(32) not null,
    "AccountID" varchar(32) not null,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "SEC"."DataRoleItems" ("DataRoleID");

------------------------------------------------------------------------------------------------
-- system operations and functions (the menu)
------------------------------------------------------------------------------------------------
create table "SEC"."SysOperation" (
    "OprID" varchar(32) primary key,
    "OprKey" varchar(100) not null,
    "OprTitle" varchar(200),
    "OprCategory" varchar(50),
    "OprSortBy" int not null default 0,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A function of the function tree, which is the portal's menu. FunStructurePath is the
-- concatenation of the IDs of its ancestors (empty for a top-level function); MenuType is the menu
-- level (1, 2, 3: clsMenuSetting.VisibleType); IsSplit draws a divider before a first-level item.
create table "SEC"."SysFunction" (
    "FunID" varchar(32) primary key,
    "ParentFunID" varchar(32),
    "FunKey" varchar(100),
    "FunTitle" varchar(200),
    "FunURL" varchar(1000),
    "FunDesc" varchar(1000),
    "IconKey" varchar(100),
    "IsPopup" int not null default 0,
    "IsSplit" int not null default 0,
    "MenuType" int not null default 1,
    "FunSortBy" int not null default 0,
    "FunStructurePath" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "SEC"."SysFunction" ("ParentFunID");

-- An operation a function offers.
create table "SEC"."SysFunctionOpr" (
    "FunOprID" varchar(32) primary key,
    "FunID" varchar(32) not null,
    "OprID" varchar(32) not null);
create index on "SEC"."SysFunctionOpr" ("FunID");

------------------------------------------------------------------------------------------------
-- views
------------------------------------------------------------------------------------------------
-- A function with its parent's structure path (the column name keeps the code's spelling
-- "Strucutre") and FunOprSet, the IDs of its operations joined by commas, in the operations' order.
create view "SEC"."SysFunctionVw" as
select f."FunID", f."ParentFunID", f."FunKey", f."FunTitle", f."FunURL", f."FunDesc", f."IconKey",
       f."IsPopup", f."IsSplit", f."MenuType", f."FunSortBy", f."FunStructurePath",
       p."FunStructurePath" as "ParentFunStrucutrePath",
       (select string_agg(fo."OprID", ',' order by o."OprSortBy", o."OprKey")
          from "SEC"."SysFunctionOpr" fo
          join "SEC"."SysOperation" o on o."OprID" = fo."OprID"
         where fo."FunID" = f."FunID" and o."IsDeleted" = 0) as "FunOprSet",
       f."IsEnabled", f."IsDeleted", f."SYS_UpdatedBy", f."SYS_UpdatedTime", f."SYS_UpdatedKey"
from "SEC"."SysFunction" f
left join "SEC"."SysFunction" p on p."FunID" = f."ParentFunID";

-- An operation of a function, with the operation's key, title, order and flags.
create view "SEC"."SysFunctionOprVw" as
select fo."FunOprID", fo."FunID", fo."OprID", o."OprKey", o."OprTitle", o."OprCategory",
       o."OprSortBy", o."IsEnabled", o."IsDeleted"
from "SEC"."SysFunctionOpr" fo
join "SEC"."SysOperation" o on o."OprID" = fo."OprID";

-- An account with its user (COMM.User), the user's department and the department's manager: the
-- columns of the logged-in user (clsLoginProvider) and of the account list. The password is left
-- out.
create view "SEC"."AccountVw" as
select a."AccountID", a."UserID", a."AccountName", a."ExpiredDate",
       u."Name" as "EmployeeName", u."Sex" as "EmployeeSex", u."NTAccount" as "EmployeeNTAccount",
       u."EmployeeNo", u."Email" as "EmployeeEmail",
       u."DepartmentID", d."Name" as "DepartmentName",
       m."Name" as "DepartmentMgrName", m."Email" as "DepartmentMgrEmail",
       a."IsEnabled", a."IsDeleted", a."SYS_UpdatedBy", a."SYS_UpdatedTime", a."SYS_UpdatedKey"
from "SEC"."Account" a
left join "COMM"."User" u on u."UserID" = a."UserID"
left join "COMM"."Department" d on d."DepartmentID" = u."DepartmentID"
left join "COMM"."User" m on m."UserID" = d."DepartmentMgrID";

-- A database account of a data role with its database and data source (DSName is the data
-- source's SourceName, as in COMM.DatabaseAccountVw). The account's password is left out.
create view "SEC"."DataRoleItemsVw" as
select i."DataRoleItemID", i."DataRoleID", i."AccountID",
       da."Account", da."AccountCategory", da."DataAccessLevel",
       db."DatabaseID", db."DatabaseName",
       s."DataSourceID", s."DataSourceCategory", s."SourceName" as "DSName",
       i."SYS_UpdatedBy", i."SYS_UpdatedTime", i."SYS_UpdatedKey"
from "SEC"."DataRoleItems" i
left join "COMM"."DatabaseAccount" da on da."DatabaseAccountID" = i."AccountID"
left join "COMM"."Database" db on db."DatabaseID" = da."DatabaseID"
left join "COMM"."DataSource" s on s."DataSourceID" = db."DataSourceID";

------------------------------------------------------------------------------------------------
-- procedures
------------------------------------------------------------------------------------------------
-- A sign-in: the account of that name (in any case) that is not deleted, and then why it may not
-- sign in: disabled, expired, or (unless only the name counts, for a domain sign-in) the wrong
-- password. AccountID is given only when ErrDesc is empty.
create function "SEC"."ValidateUserAccess"("UserName" varchar default null,
    "Password" varchar default null, "UserNameOnly" int default 0,
    out "AccountID" varchar, out "ErrDesc" varchar)
language plpgsql as $$
declare
    acc "SEC"."Account";
begin
    select a.* into acc from "SEC"."Account" a
    where lower(a."AccountName") = lower("UserName") and a."IsDeleted" = 0
    order by a."IsEnabled" desc limit 1;
    if acc."AccountID" is null then
        "ErrDesc" := 'The account does not exist.';
    elsif acc."IsEnabled" <> 1 then
        "ErrDesc" := 'The account is disabled.';
    elsif acc."ExpiredDate" is not null and acc."ExpiredDate" < localtimestamp then
        "ErrDesc" := 'The account has expired.';
    elsif coalesce("UserNameOnly", 0) = 0 and coalesce(acc."Password", '') <> coalesce("Password", '') then
        "ErrDesc" := 'The password is not right.';
    else
        "AccountID" := acc."AccountID";
        "ErrDesc" := '';
    end if;
end $$;
