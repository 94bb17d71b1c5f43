-- COMM, META, BIZ, RPT, PLT: the suite's common data (users, departments, approver groups, data
-- sources, databases, their accounts and table definitions), pick lists, announcements, reports
-- and the platform's settings and service hosts. Loaded after repository.sql (public.new_id, LOG).
-- No rows are written here; IDs are 32-character GUIDs that the code makes (clsGUIDOpr), except
-- in the tables that the database fills itself (PLT.ServiceSlave, PLT.ServiceInvokingItem).
-- Flags are int 0/1. Category columns hold the member names of the code's enums.
-- The names of a data source in the views over it: DSName is COMM.DataSource.SourceName (the
-- server a connection goes to), DSInstanceName its InstanceName, DSAliasName its Alias.

create schema if not exists "COMM";
create schema if not exists "META";
create schema if not exists "BIZ";
create schema if not exists "RPT";
create schema if not exists "PLT";

------------------------------------------------------------------------------------------------
-- COMM: organisation
------------------------------------------------------------------------------------------------
-- A department of the organisation tree. DepartmentStructurePath is the concatenation of the
-- IDs of its ancestors and its own ID (the code writes it after each save); DepartmentMgrID is
-- the manager (COMM.User).
create table "COMM"."Department" (
    "DepartmentID" varchar(32) primary key,
    "ParentDepartmentID" varchar(32),
    "Name" varchar(255) not null,
    "DepartmentMgrID" varchar(32),
    "DepartmentStructurePath" varchar(2000),
    "PreferOrder" int not null default 0,
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."Department" ("ParentDepartmentID");

-- A user (employee). NTAccount, Email, SupplementalAccount, EmployeeNo and UserID each identify
-- a user at login (clsUserOpr). Sex: a member of enuSex/enuSexEn; EmployeeStatus: of
-- enuEmployeeStatus/enuEmployeeStatusEn; EmployeeCategory: a META.KeyValues value (EmployeeCategory).
create table "COMM"."User" (
    "UserID" varchar(32) primary key,
    "NTAccount" varchar(100),
    "Name" varchar(255) not null,
    "EmployeeNo" varchar(50),
    "Email" varchar(100),
    "SupplementalAccount" varchar(100),
    "Sex" varchar(20),
    "EmployeeStatus" varchar(50),
    "EmployeeCategory" varchar(100),
    "DepartmentID" varchar(32),
    "BirthDay" timestamp,
    "OnboardDate" timestamp,
    "DepartureDate" timestamp,
    "PictureURL" varchar(500),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."User" ("NTAccount");
create index on "COMM"."User" ("Email");
create index on "COMM"."User" ("DepartmentID");

create table "COMM"."ApproverGroup" (
    "ApproverGroupID" varchar(32) primary key,
    "ApproverGroupName" varchar(200) not null,
    "GroupType" varchar(100),
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A user of an approver group (removed by a real delete).
create table "COMM"."ApproverGroupMembers" (
    "ApproverGroupMemberID" varchar(32) primary key,
    "ApproverGroupID" varchar(32) not null,
    "UserID" varchar(32) not null,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."ApproverGroupMembers" ("ApproverGroupID");

------------------------------------------------------------------------------------------------
-- COMM: data sources, databases, accounts, table definitions
------------------------------------------------------------------------------------------------
-- A database server or other source (DataSourceCategory: a member of enuDataSourceCategory).
-- SourceName is the server (host[,port] or TNS name) a connection goes to; DBProviderName and
-- OLEDBProvider the providers of its connection strings; DSIdleTimeOut, DSPeakConnectionLimit and
-- DSPoolSize the connection pool settings; LocationCategory: a member of enuLocation.
-- IsSQLFarmWorker: a server the platform creates working databases on; IsSharedWorker: one that
-- execution cases share. DataSourceOwnerID is a user (COMM.User).
create table "COMM"."DataSource" (
    "DataSourceID" varchar(32) primary key,
    "DataSourceCategory" varchar(50) not null,
    "SourceName" varchar(400) not null,
    "InstanceName" varchar(200),
    "Alias" varchar(200),
    "DBProviderName" varchar(200),
    "OLEDBProvider" varchar(200),
    "ServicePort" int not null default 0,
    "LocationCategory" varchar(50),
    "DSIdleTimeOut" int not null default 0,
    "DSPeakConnectionLimit" int not null default 0,
    "DSPoolSize" int not null default 0,
    "IsSQLFarmWorker" int not null default 0,
    "IsSharedWorker" int not null default 0,
    "DataSourceOwnerID" varchar(32),
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A database of a data source (DatabaseName '*' on a SQL farm worker stands for the databases the
-- platform creates there). IsSysSQLFarmDB: a working database the platform created
-- (clsDatabaseHelper). AppServerHost, ClientLanguage, ClientNumber, GrpServer and SystemNumber are
-- the SAP logon settings of the database. DatabaseOwnerID is a user (COMM.User).
create table "COMM"."Database" (
    "DatabaseID" varchar(32) primary key,
    "DataSourceID" varchar(32) not null,
    "DatabaseName" varchar(400) not null,
    "DatabaseOwnerID" varchar(32),
    "Description" varchar(1000),
    "IsSysSQLFarmDB" int not null default 0,
    "AppServerHost" varchar(200),
    "ClientLanguage" varchar(20),
    "ClientNumber" varchar(20),
    "GrpServer" varchar(200),
    "SystemNumber" varchar(20),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."Database" ("DataSourceID");

-- An account to log in to a database (and so to its data source). AccountCategory: a member of
-- enuAccountCategory; DataAccessLevel: of enuDataAccessLevel. AccountOwnerID is a user
-- (COMM.User). The resource dispatcher (PLT.ResourceDispatcher) gives a DatabaseAccountID.
create table "COMM"."DatabaseAccount" (
    "DatabaseAccountID" varchar(32) primary key,
    "DatabaseID" varchar(32) not null,
    "AccountCategory" varchar(50) not null,
    "DataAccessLevel" varchar(50),
    "AccountDomain" varchar(100),
    "Account" varchar(200),
    "Password" varchar(500),
    "ExpireDate" timestamp,
    "AccountOwnerID" varchar(32),
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."DatabaseAccount" ("DatabaseID");

-- A table definition of a database. TableOwnerID is a user (COMM.User).
create table "COMM"."DataTable" (
    "DataTableID" varchar(32) primary key,
    "DatabaseID" varchar(32),
    "DataTableSchema" varchar(128),
    "DataTableName" varchar(256) not null,
    "TableOwnerID" varchar(32),
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."DataTable" ("DatabaseID");

-- A column of a table definition, as clsDataTableBasic reads and writes it (FieldDBType: the
-- type name of the source database; IsLong: a max-length column).
create table "COMM"."DataTableField" (
    "DataTableFieldID" varchar(32) primary key,
    "DataTableID" varchar(32) not null,
    "FieldName" varchar(256) not null,
    "FieldDBType" varchar(100),
    "FieldLength" int not null default 0,
    "FieldPrecision" int not null default 0,
    "FieldScale" int not null default 0,
    "FieldOrdinal" int not null default 0,
    "DefaultValue" varchar(1000),
    "FieldComments" varchar(1000),
    "IsPrimaryKey" int not null default 0,
    "IsNullable" int not null default 1,
    "IsIncrease" int not null default 0,
    "IsIndex" int not null default 0,
    "IsComputedField" int not null default 0,
    "IsLong" int not null default 0,
    "IsSysField" int not null default 0,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "COMM"."DataTableField" ("DataTableID");

------------------------------------------------------------------------------------------------
-- META: pick lists
------------------------------------------------------------------------------------------------
-- A value of a pick list; Category: a member of enuKeyValuesCategory.
create table "META"."KeyValues" (
    "KeyValueID" varchar(32) primary key,
    "Category" varchar(50) not null,
    "ItemValue" varchar(400) not null,
    "PreferOrder" int not null default 0,
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "META"."KeyValues" ("Category");

------------------------------------------------------------------------------------------------
-- BIZ: announcements
------------------------------------------------------------------------------------------------
-- An announcement to the portal's users, shown from StartDate to EndDate (either may be empty).
create table "BIZ"."Announcement" (
    "AnnounceID" varchar(32) primary key,
    "Title" varchar(400) not null,
    "Content" text,
    "StartDate" timestamp,
    "EndDate" timestamp,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A user (COMM.User) has read an announcement; a row per reading.
create table "BIZ"."AnnouncementChecked" (
    "AnnounceCheckedID" varchar(32) primary key,
    "AnnounceID" varchar(32) not null,
    "UserID" varchar(32) not null,
    "CheckedDateTime" timestamp);
create index on "BIZ"."AnnouncementChecked" ("AnnounceID", "UserID");

------------------------------------------------------------------------------------------------
-- RPT: reports
------------------------------------------------------------------------------------------------
-- A report that execution cases (EXEC.Execution.ReportID) produce data for. ReportOwnerID is a
-- user (COMM.User).
create table "RPT"."Report" (
    "ReportID" varchar(32) primary key,
    "ReportNo" varchar(50),
    "Name" varchar(400) not null,
    "Alias" varchar(400),
    "ReportType" varchar(50),
    "ReportURL" varchar(1000),
    "ReportOwnerID" varchar(32),
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

------------------------------------------------------------------------------------------------
-- PLT: platform settings, date parameters, service hosts
------------------------------------------------------------------------------------------------
-- The platform's settings (one row): the shared folder that generators write to and the account
-- to reach it (FolderForGeneratorIsLocalSameServer: the folder is on the portal's server), and
-- the registration (clsAuthenticationOps).
create table "PLT"."PlatformConfigure" (
    "PlatformID" varchar(32) primary key,
    "FolderForGenerator" varchar(1000),
    "FolderForGeneratorDomain" varchar(100),
    "FolderForGeneratorAcc" varchar(100),
    "FolderForGeneratorPwd" varchar(500),
    "FolderForGeneratorIsLocalSameServer" int not null default 0,
    "AuthenticatedCompanyName" varchar(400),
    "AuthenticatedExpiredDate" timestamp,
    "AuthenticatedCode" text,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A script the platform runs on a new working database (DBName: the database it was written
-- for; ScriptCategory: a member of enuDBObject).
create table "PLT"."PlatformConfigurePreScript" (
    "PreScriptID" varchar(32) primary key,
    "Title" varchar(400),
    "DBName" varchar(400),
    "ScriptCategory" varchar(50),
    "ScriptContent" text,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A customized business date parameter (ParamCategory 'CstDate') and the script that computes
-- its value.
create table "PLT"."CustomizedDateParameterSet" (
    "ParamID" varchar(32) primary key,
    "ParamCategory" varchar(50) not null default 'CstDate',
    "ParamName" varchar(200) not null,
    "ParamScript" text,
    "Description" varchar(1000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0);

-- A host that serves a service category (enuServiceCategory) and task category; hosts register
-- themselves (PLT.ServiceSlaveRegister), so the database gives the ID. IsFailed, ErrMsg and
-- LastDispatchDateTime: the last failed call; EnvironmentType: the environment it serves (empty:
-- any).
create table "PLT"."ServiceSlave" (
    "ServiceID" varchar(32) primary key default public.new_id(),
    "ServiceCategory" varchar(50) not null,
    "TaskCategory" varchar(50) not null,
    "HostName" varchar(200),
    "ServiceURL" varchar(1000) not null,
    "InvokeMethod" varchar(50),
    "EnvironmentType" varchar(50),
    "IsFailed" int not null default 0,
    "ErrMsg" varchar(4000),
    "LastDispatchDateTime" timestamp,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PLT"."ServiceSlave" ("ServiceCategory", "TaskCategory");

-- The tasks a host runs now (PLT.RecordServiceInvokingItem adds a row, PLT.ReleaseServiceInvokingItem
-- removes it); no record class reads it.
create table "PLT"."ServiceInvokingItem" (
    "InvokingItemID" varchar(32) primary key default public.new_id(),
    "ServiceID" varchar(32) not null,
    "ServiceURL" varchar(1000),
    "ExecCaseID" varchar(32),
    "ExecTaskID" varchar(32),
    "InvokedDateTime" timestamp not null default localtimestamp);
create index on "PLT"."ServiceInvokingItem" ("ServiceID");
create index on "PLT"."ServiceInvokingItem" ("ExecCaseID", "ExecTaskID");

------------------------------------------------------------------------------------------------
-- views
------------------------------------------------------------------------------------------------
-- A department with its parent's name and structure path (the column name keeps the code's
-- spelling "Struture") and its manager.
create view "COMM"."DepartmentVw" as
select d."DepartmentID", d."ParentDepartmentID", d."Name", d."DepartmentMgrID",
       d."DepartmentStructurePath", d."PreferOrder", d."Description",
       p."Name" as "ParentDepartmentName",
       p."DepartmentStructurePath" as "ParentDepartmentStruturePath",
       m."Name" as "DepartmentMgrName", m."Email" as "DepartmentMgrEmail",
       d."IsEnabled", d."IsDeleted", d."SYS_UpdatedBy", d."SYS_UpdatedTime", d."SYS_UpdatedKey"
from "COMM"."Department" d
left join "COMM"."Department" p on p."DepartmentID" = d."ParentDepartmentID"
left join "COMM"."User" m on m."UserID" = d."DepartmentMgrID";

-- A user with the department and its manager.
create view "COMM"."UserVw" as
select u."UserID", u."NTAccount", u."Name", u."EmployeeNo", u."Email", u."SupplementalAccount",
       u."Sex", u."EmployeeStatus", u."EmployeeCategory", u."DepartmentID",
       u."BirthDay", u."OnboardDate", u."DepartureDate", u."PictureURL",
       d."Name" as "DepartmentName", d."DepartmentStructurePath", d."DepartmentMgrID",
       m."Name" as "DepartmentMgrName", m."Email" as "DepartmentMgrEmail",
       u."IsEnabled", u."IsDeleted", u."SYS_UpdatedBy", u."SYS_UpdatedTime", u."SYS_UpdatedKey"
from "COMM"."User" u
left join "COMM"."Department" d on d."DepartmentID" = u."DepartmentID"
left join "COMM"."User" m on m."UserID" = d."DepartmentMgrID";

-- A member of an approver group with the group's name and the employee.
create view "COMM"."ApproverGroupMembersVw" as
select gm."ApproverGroupMemberID", gm."ApproverGroupID", gm."UserID",
       g."ApproverGroupName",
       u."Name" as "EmployeeName", u."EmployeeNo", u."Email" as "EmployeeEmail",
       u."NTAccount" as "EmployeeNTAccount", d."Name" as "DepartmentName",
       u."IsEnabled" as "EmployeeIsEnabled", u."IsDeleted" as "EmployeeIsDeleted",
       gm."SYS_UpdatedBy", gm."SYS_UpdatedTime", gm."SYS_UpdatedKey"
from "COMM"."ApproverGroupMembers" gm
left join "COMM"."ApproverGroup" g on g."ApproverGroupID" = gm."ApproverGroupID"
left join "COMM"."User" u on u."UserID" = gm."UserID"
left join "COMM"."Department" d on d."DepartmentID" = u."DepartmentID";

-- A data source with its owner's name and email.
create view "COMM"."DataSourceVw" as
select s."DataSourceID", s."DataSourceCategory", s."SourceName", s."InstanceName", s."Alias",
       s."DBProviderName", s."OLEDBProvider", s."ServicePort", s."LocationCategory",
       s."DSIdleTimeOut", s."DSPeakConnectionLimit", s."DSPoolSize",
       s."IsSQLFarmWorker", s."IsSharedWorker", s."DataSourceOwnerID", s."Description",
       o."Name" as "DataSourceOwnerName", o."Email" as "DataSourceOwnerEmail",
       s."IsEnabled", s."IsDeleted", s."SYS_UpdatedBy", s."SYS_UpdatedTime", s."SYS_UpdatedKey"
from "COMM"."DataSource" s
left join "COMM"."User" o on o."UserID" = s."DataSourceOwnerID";

-- A database with its data source and its owner's name.
create view "COMM"."DatabaseVw" as
select d."DatabaseID", d."DataSourceID", d."DatabaseName", d."DatabaseOwnerID", d."Description",
       d."IsSysSQLFarmDB", d."AppServerHost", d."ClientLanguage", d."ClientNumber",
       d."GrpServer", d."SystemNumber",
       s."DataSourceCategory", s."SourceName" as "DSName", s."InstanceName" as "DSInstanceName",
       s."Alias" as "DSAliasName", s."DBProviderName", s."OLEDBProvider", s."ServicePort",
       s."LocationCategory", s."IsSQLFarmWorker", s."IsSharedWorker",
       s."IsEnabled" as "IsEnabledDataSource", s."IsDeleted" as "IsDeletedDataSource",
       o."Name" as "DatabaseOwnerName", o."Email" as "DatabaseOwnerEmail",
       d."IsEnabled", d."IsDeleted", d."SYS_UpdatedBy", d."SYS_UpdatedTime", d."SYS_UpdatedKey"
from "COMM"."Database" d
join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID"
left join "COMM"."User" o on o."UserID" = d."DatabaseOwnerID";

-- An account with its database, the data source's connection settings and the owners' names;
-- the resource dispatcher's credential is read from here.
create view "COMM"."DatabaseAccountVw" as
select a."DatabaseAccountID", a."DatabaseID", a."AccountCategory", a."DataAccessLevel",
       a."AccountDomain", a."Account", a."Password", a."ExpireDate", a."AccountOwnerID",
       a."Description", a."IsEnabled",
       ao."Name" as "AccountOwnerName", ao."Email" as "AccountOwnerEmail",
       d."DatabaseName", d."IsEnabled" as "IsEnabledDatabase", d."IsDeleted" as "IsDeletedDatabase",
       dbo."Name" as "DatabaseOwnerName",
       s."DataSourceID", s."DataSourceCategory", s."SourceName" as "DSName",
       s."InstanceName" as "DSInstanceName", s."Alias" as "DSAliasName",
       s."DBProviderName", s."OLEDBProvider", s."ServicePort",
       s."DSIdleTimeOut", s."DSPeakConnectionLimit", s."DSPoolSize", s."IsSQLFarmWorker",
       s."IsEnabled" as "IsEnabledDataSource", s."IsDeleted" as "IsDeletedDataSource",
       a."IsDeleted", a."SYS_UpdatedBy", a."SYS_UpdatedTime", a."SYS_UpdatedKey"
from "COMM"."DatabaseAccount" a
join "COMM"."Database" d on d."DatabaseID" = a."DatabaseID"
join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID"
left join "COMM"."User" ao on ao."UserID" = a."AccountOwnerID"
left join "COMM"."User" dbo on dbo."UserID" = d."DatabaseOwnerID";

-- A table definition with its database, data source and owner's name (here the data source's
-- name is SourceName and the flags are IsDatabaseDeleted / IsDataSourceDeleted, as the code
-- writes them for this view).
create view "COMM"."DataTableVw" as
select t."DataTableID", t."DatabaseID", t."DataTableSchema", t."DataTableName", t."TableOwnerID",
       t."Description",
       d."DatabaseName", d."IsDeleted" as "IsDatabaseDeleted",
       s."DataSourceID", s."DataSourceCategory", s."SourceName", s."Alias" as "DSAliasName",
       s."IsSQLFarmWorker", s."IsDeleted" as "IsDataSourceDeleted",
       o."Name" as "TableOwnerName",
       t."IsEnabled", t."IsDeleted", t."SYS_UpdatedBy", t."SYS_UpdatedTime", t."SYS_UpdatedKey"
from "COMM"."DataTable" t
left join "COMM"."Database" d on d."DatabaseID" = t."DatabaseID"
left join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID"
left join "COMM"."User" o on o."UserID" = t."TableOwnerID";

-- A pick list value with the name of the user who last changed it.
create view "META"."KeyValuesVw" as
select k."KeyValueID", k."Category", k."ItemValue", k."PreferOrder", k."Description",
       u."Name" as "UpdatedByName",
       k."IsEnabled", k."IsDeleted", k."SYS_UpdatedBy", k."SYS_UpdatedTime", k."SYS_UpdatedKey"
from "META"."KeyValues" k
left join "COMM"."User" u on u."UserID" = k."SYS_UpdatedBy";

-- An announcement with the name of the user who last changed it.
create view "BIZ"."AnnouncementVw" as
select a."AnnounceID", a."Title", a."Content", a."StartDate", a."EndDate",
       u."Name" as "UpdatedByName",
       a."IsEnabled", a."IsDeleted", a."SYS_UpdatedBy", a."SYS_UpdatedTime", a."SYS_UpdatedKey"
from "BIZ"."Announcement" a
left join "COMM"."User" u on u."UserID" = a."SYS_UpdatedBy";

-- A report with its owner's name and email.
create view "RPT"."ReportVw" as
select r."ReportID", r."ReportNo", r."Name", r."Alias", r."ReportType", r."ReportURL",
       r."ReportOwnerID", r."Description",
       o."Name" as "ReportOwnerName", o."Email" as "ReportOwnerEmail",
       r."IsEnabled", r."IsDeleted", r."SYS_UpdatedBy", r."SYS_UpdatedTime", r."SYS_UpdatedKey"
from "RPT"."Report" r
left join "COMM"."User" o on o."UserID" = r."ReportOwnerID";

-- The last record number given per category, subcategory and day.
create table "PLT"."RecordNo" (
    "Category" varchar(50) not null, "SubCategory" varchar(50) not null default '',
    "NoDay" varchar(8) not null, "LastNo" int not null,
    primary key ("Category", "SubCategory", "NoDay"));

-- A new record number: the category, the subcategory, the day and the next number of that day,
-- e.g. PKG20240131-0001.
create function "PLT"."GetNewRecordNo"("Category" varchar default null,
    "SubCategory" varchar default null, out "NO" varchar)
language plpgsql as $$
declare
    day varchar := to_char(localtimestamp, 'YYYYMMDD');
    next int;
begin
    insert into "PLT"."RecordNo" as r values ("Category", coalesce("SubCategory", ''), day, 1)
    on conflict ("Category", "SubCategory", "NoDay") do update set "LastNo" = r."LastNo" + 1
    returning r."LastNo" into next;
    "NO" := "Category" || coalesce("SubCategory", '') || day || '-' || lpad(next::text, 4, '0');
end $$;
