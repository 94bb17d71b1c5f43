-- PKG, EXEC, WF: the packages of tasks that the portal edits (PKG), the execution cases that run
-- them (EXEC) and the application forms of the approval workflow (WF).
-- Loaded after repository.sql, 10_comm.sql (COMM, META, BIZ, RPT, PLT) and 20_sec.sql (SEC).
-- No rows are written here. IDs are 32-character GUIDs that the code makes (clsGUIDOpr); only the
-- EXEC tables, whose rows the database's own procedures make, give a default ID.
-- Lists of task groups (TaskGroupIDs) are the IDs of the groups run together in one text; an
-- empty list means every group (the code matches TaskGroupIDs = '' or LIKE '%<id>%').

create schema if not exists "PKG";
create schema if not exists "EXEC";
create schema if not exists "WF";

------------------------------------------------------------------------------------------------
-- PKG: packages and their package-level objects
------------------------------------------------------------------------------------------------
-- A package: the tasks, scripts, tables, linked servers, parameters, schedules and users of one
-- data process. PackageOwnerID is a user (COMM.User).
create table "PKG"."Package" (
    "PackageID" varchar(32) primary key,
    "PackageNo" varchar(50),
    "PackageName" varchar(400),
    "PackageCategory" varchar(100),
    "PackageOwnerID" varchar(32),
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));

-- A group of the tasks of a package; a schedule runs one group.
create table "PKG"."TaskGroup" (
    "TaskGroupID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupName" varchar(400),
    "PreferOrder" int not null default 0,
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskGroup" ("PackageID");

-- A script a case deploys on its working database (CreateSQLScript), in CreateSequence order.
create table "PKG"."DBScript" (
    "ScriptID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "ScriptName" varchar(400),
    "ScriptCategory" varchar(50),
    "ScriptContent" text,
    "CreateSequence" int not null default 0,
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."DBScript" ("PackageID");

-- A table definition (COMM.DataTable with its COMM.DataTableField rows) that a case creates in its
-- working database (CreateTable). The delete marks the COMM.DataTable row deleted, so this link
-- has no IsDeleted and no SYS_Updated* columns of its own.
create table "PKG"."WorkingTable" (
    "WorkingTableID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "DataTableID" varchar(32) not null);
create index on "PKG"."WorkingTable" ("PackageID");
create index on "PKG"."WorkingTable" ("DataTableID");

-- A linked server to a database (COMM.Database) that a case creates on its working database
-- (CreateDBLinkServer); its name gets the case's ID appended.
create table "PKG"."LinkedServer" (
    "LinkedServerID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "DBLinkedServerName" varchar(200),
    "DatabaseID" varchar(32),
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."LinkedServer" ("PackageID");

-- A customized parameter (#ParamName# in scripts) of a package; a case copies it to
-- EXEC.ParameterSet. IsDatabase: the parameter names a database (DatabaseID); IsBizDate: its value
-- is the business date of the case. ParamCategory: SystemParam, UserParam, ConditionParam.
create table "PKG"."ParameterSet" (
    "ParameterID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "ParamName" varchar(200),
    "ParamCategory" varchar(50),
    "ParamValue" varchar(4000),
    "IsBizDate" int not null default 0,
    "IsDatabase" int not null default 0,
    "DatabaseID" varchar(32),
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."ParameterSet" ("PackageID");

-- A schedule that runs a task group of a package. CronFrequency: OneTime, Recurring, InTime
-- (enuScheduleCategory); CronOrSimpleIntervalVal: the cron expression or interval the schedule
-- centre registers; CronTimePoint, PublishTimePoint: times of day, which the editor posts as
-- 'hh:mi:ss' (a SQL Server datetime takes that as 1900-01-01 hh:mi:ss; the stand-in gives a time
-- column to the client as such a datetime).
-- ScheduleOwnerID is a user (COMM.User); IsActivated: registered at the schedule centre.
create table "PKG"."Schedule" (
    "ScheduleID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupID" varchar(32),
    "ScheduleName" varchar(400),
    "ScheduleOwnerID" varchar(32),
    "CronFrequency" varchar(50),
    "CronOrSimpleIntervalVal" varchar(200),
    "CronStartDate" timestamp,
    "CronEndDate" timestamp,
    "CronTimePoint" time,
    "PublishTimePoint" time,
    "IsProd" int not null default 0,
    "IsEnabled" int not null default 1,
    "IsActivated" int not null default 0,
    "IsDeleted" int not null default 0,
    "Description" varchar(2000),
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."Schedule" ("PackageID");

-- A user (COMM.User, EmployeeID) of a package, who gets access to the package's working databases
-- (as owner when IsPkgOwner).
create table "PKG"."User" (
    "PackageUserID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "EmployeeID" varchar(32),
    "IsPkgOwner" int not null default 0,
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."User" ("PackageID");

------------------------------------------------------------------------------------------------
-- PKG: tasks and their settings
------------------------------------------------------------------------------------------------
-- A task (step) of a package, run in SequenceValue order. TaskCategory is a member of
-- enuTaskCategory_DataFlow (FetchDB, ExecSQL, GenerateExcel, SendEmail, LogicSwitch, ...).
-- hasPreCondition keeps the code's spelling: 1 when the task has precondition items.
create table "PKG"."Task" (
    "TaskID" varchar(32) primary key,
    "PackageID" varchar(32) not null,
    "TaskGroupIDs" varchar(2000) default '',
    "TaskNo" varchar(50),
    "TaskName" varchar(400),
    "TaskCategory" varchar(50),
    "SequenceValue" int not null default 0,
    "hasPreCondition" int not null default 0,
    "SrcDatabaseID" varchar(32),
    "SrcDataTableID" varchar(32),
    "DstDatabaseID" varchar(32),
    "DstDataTableID" varchar(32),
    "ScriptOnSrc" text,
    "PreScriptOnDst" text,
    "FinScriptOnDst" text,
    "IsCleanDstDataTableBeforeSyncData" int not null default 0,
    "Description" varchar(2000),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."Task" ("PackageID");

-- How the precondition of a task is checked; its items are PKG.TaskConditionItems with
-- ConditionSetID = TaskID and ConditionCategory 'precondition'. LogicType: AND, OR.
create table "PKG"."TaskPreCondition" (
    "PreConditionID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "LogicType" varchar(10),
    "MaxCheckTimes" int not null default 0,
    "CheckInterval" int not null default 0,
    "ActionOnFailed" varchar(50),
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskPreCondition" ("TaskID");

-- An item of a condition set: ConditionSetID is the task (precondition) or the switch branch
-- (PKG.TaskConditionSwitch, ConditionCategory 'LogicCondition'). Items nest: a group item
-- (IsGroup) holds the items whose ParentConditionItemID is its ID; ConditionItemStructurePath is
-- the parent's path followed by the item's ID. An item compares a parameter (PKG.ParameterSet)
-- with CompareValue by CompareType (enuValueCompareType).
create table "PKG"."TaskConditionItems" (
    "ConditionItemID" varchar(32) primary key,
    "TaskID" varchar(32),
    "ConditionSetID" varchar(32),
    "ConditionCategory" varchar(50),
    "ParentConditionItemID" varchar(32),
    "ConditionItemStructurePath" varchar(2000),
    "SortIndex" int not null default 0,
    "IsGroup" int not null default 0,
    "LogicType" varchar(10),
    "ParameterID" varchar(32),
    "CompareType" varchar(50),
    "CompareValue" varchar(4000),
    "Description" varchar(2000),
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskConditionItems" ("ConditionSetID");
create index on "PKG"."TaskConditionItems" ("TaskID");

-- A branch of a switch task (LogicSwitch): when its items hold, the case goes on with NextTaskID.
create table "PKG"."TaskConditionSwitch" (
    "SwitchID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "SwitchName" varchar(400),
    "SortIndex" int not null default 0,
    "LogicType" varchar(10),
    "NextTaskID" varchar(32),
    "Description" varchar(2000),
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskConditionSwitch" ("TaskID");

-- How an execution case runs a task.
create table "PKG"."TaskConfigure" (
    "TaskConfigureID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "RetryTimes" int not null default 0,
    "RetryInterval" int not null default 0,
    "TimeoutMinutes" int not null default 0,
    "IsIgnoreFailure" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskConfigure" ("TaskID");

-- The source field (and its data format) that fills a column (COMM.DataTableField, TableFieldID)
-- of the target table of a task. The task save deletes and inserts a task's rows.
create table "PKG"."TaskDBMapping" (
    "MappingID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "TableFieldID" varchar(32),
    "SrcFieldName" varchar(400),
    "DataFormat" varchar(200),
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskDBMapping" ("TaskID");

-- The file a task reads (Fetch...) or writes (Dispatch...): folder and file name templates, the
-- sheet and the data area of a workbook, the separator of a CSV file.
create table "PKG"."TaskFile" (
    "TaskFileID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "FolderNameTemplate" varchar(1000),
    "FileNameTemplate" varchar(1000),
    "SheetName" varchar(200),
    "CSVSeparator" varchar(10),
    "DataAreaRow" int not null default 0,
    "DataAreaColumn" int not null default 0,
    "AcceptEmptyFolder" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskFile" ("TaskID");

-- The file a task generates (GenerateExcel, GenerateFile).
create table "PKG"."TaskGenerator" (
    "GeneratorID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "FileCategory" varchar(50),
    "FolderNameTemplate" varchar(1000),
    "FileNameTemplate" varchar(1000),
    "TemplateFileName" varchar(1000),
    "CSVSeparator" varchar(10),
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskGenerator" ("TaskID");

-- A sheet of a generated workbook and the script that gives its rows.
create table "PKG"."TaskGenerator_Sheets" (
    "SheetID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "SheetName" varchar(200),
    "SheetIndex" int not null default 0,
    "DataScript" text,
    "IsIncludeHeader" int not null default 1,
    "StartRow" int not null default 1,
    "StartColumn" int not null default 1,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskGenerator_Sheets" ("TaskID");

-- The format of a column of a generated sheet.
create table "PKG"."TaskGenerator_SheetFormat" (
    "ColumnFormatID" varchar(32) primary key,
    "SheetID" varchar(32) not null,
    "ColumnName" varchar(200),
    "ColumnCaption" varchar(400),
    "ColumnFormat" varchar(200),
    "ColumnWidth" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskGenerator_SheetFormat" ("SheetID");

-- The mail a task sends (SendEmail); recipients are separated by ';'.
create table "PKG"."TaskEMail" (
    "EMailID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "MailFrom" varchar(400),
    "MailTo" varchar(4000),
    "MailCc" varchar(4000),
    "MailBcc" varchar(4000),
    "MailSubject" varchar(1000),
    "MailBody" text,
    "IsHtmlBody" int not null default 1,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskEMail" ("TaskID");

-- An attachment of a task's mail: an uploaded file (IsTaskRelated 0, the bytes in
-- AttachmentByteData; the upload inserts with plain SQL) or the file another task generates
-- (IsTaskRelated 1, RelatedTaskID).
create table "PKG"."TaskEMail_Attachments" (
    "AttachmentID" varchar(32) primary key,
    "EMailID" varchar(32) not null,
    "IsTaskRelated" int not null default 0,
    "RelatedTaskID" varchar(32),
    "AttachmentFileName" varchar(1000),
    "AttachSequence" int not null default 0,
    "AttachmentByteData" bytea,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskEMail_Attachments" ("EMailID");

-- An image embedded in a task's mail (uploaded with plain SQL).
create table "PKG"."TaskEMail_EmbeddedImgs" (
    "ImgID" varchar(32) primary key,
    "EMailID" varchar(32) not null,
    "ImgFileName" varchar(1000),
    "ImgFileType" varchar(100),
    "ImgByteData" bytea,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskEMail_EmbeddedImgs" ("EMailID");

-- A task that copies files (and zips them) to a folder (DispatchToFileCopy).
create table "PKG"."TaskFileCopy" (
    "FileCopyID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "DstFolderNameTemplate" varchar(1000),
    "DstFileNameTemplate" varchar(1000),
    "IsZip" int not null default 0,
    "ZipPassword" varchar(200),
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskFileCopy" ("TaskID");

-- A source of a file-copy task: an uploaded file (LocationCategory 'file', the bytes in
-- FileByteData; the upload inserts with plain SQL), a folder or the file of another task.
create table "PKG"."TaskFileCopy_SrcItems" (
    "FileCopySrcID" varchar(32) primary key,
    "FileCopyID" varchar(32) not null,
    "LocationCategory" varchar(50),
    "RelatedTaskID" varchar(32),
    "SrcFolderNameTemplate" varchar(1000),
    "SpecificFileName" varchar(1000),
    "FileExtension" varchar(50),
    "FileByteData" bytea,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskFileCopy_SrcItems" ("FileCopyID");

-- The WeChat message a task sends (DispatchToWX). MsgType: enuWeChatMessageType (text, image,
-- textcard, ...); TargetObjType: user, party, tag; TargetObjIDs: their IDs joined by '|'.
create table "PKG"."TaskWXMsg" (
    "WX_MsgID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "MsgType" varchar(50),
    "TargetObjType" varchar(50),
    "TargetObjIDs" varchar(4000),
    "AgentID" varchar(100),
    "MsgTitle" varchar(1000),
    "MsgContent" text,
    "MsgURL" varchar(2000),
    "IsSafe" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskWXMsg" ("TaskID");

-- A media file of a WeChat message: an uploaded file (IsTaskRelated 0, inserted with plain SQL;
-- MediaFileType image, voice, video, file) or another task's file (IsTaskRelated 1).
create table "PKG"."TaskWX_MediaFiles" (
    "MediaFileID" varchar(32) primary key,
    "WX_MsgID" varchar(32) not null,
    "IsTaskRelated" int not null default 0,
    "RelatedTaskID" varchar(32),
    "MediaFileName" varchar(1000),
    "MediaFileType" varchar(50),
    "MediaFileData" bytea,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."TaskWX_MediaFiles" ("WX_MsgID");

-- An approver of an approval task (ApproveNode, ApprovePickUpData): by ApproverType a user
-- (ApproverID, COMM.User), an approver group (ApproverGroupID, COMM.ApproverGroup) or a
-- functional role (FunctionalRoleID, SEC.Role).
create table "PKG"."WorkFlowNodeApprovers" (
    "NodeApproverID" varchar(32) primary key,
    "TaskID" varchar(32) not null,
    "ApproverType" varchar(50),
    "ApproverID" varchar(32),
    "ApproverGroupID" varchar(32),
    "FunctionalRoleID" varchar(32),
    "ApproveSequence" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "PKG"."WorkFlowNodeApprovers" ("TaskID");

------------------------------------------------------------------------------------------------
-- EXEC: execution cases (made by the database's procedures, so the IDs have defaults)
------------------------------------------------------------------------------------------------
-- A run of a task group of a package, started by a schedule (or for a report). ExecOnDatabaseID
-- is the working database (COMM.Database) made for the case. CaseStatus: a member of
-- enuTaskStatusCategory. A deleted case keeps its row (IsDeleted, DeletedByID, DeletedDate).
create table "EXEC"."Execution" (
    "ExecCaseID" varchar(32) primary key default public.new_id(),
    "PackageID" varchar(32),
    "ScheduleID" varchar(32),
    "TaskGroupID" varchar(32),
    "ReportID" varchar(32),
    "ExecCaseName" varchar(400),
    "BizOperateDate" timestamp,
    "ExecOnDatabaseID" varchar(32),
    "CaseStatus" varchar(50),
    "IsProd" int not null default 0,
    "ExecUserID" varchar(32),
    "StartDateTime" timestamp default localtimestamp,
    "EndDateTime" timestamp,
    "IsDeleted" int not null default 0,
    "DeletedByID" varchar(32),
    "DeletedDate" timestamp);
create index on "EXEC"."Execution" ("PackageID");

-- The value of a parameter in a case (from PKG.ParameterSet, ParameterID, or a system parameter).
create table "EXEC"."ParameterSet" (
    "ParamID" varchar(32) primary key default public.new_id(),
    "ExecCaseID" varchar(32) not null,
    "ParameterID" varchar(32),
    "ParameterName" varchar(200),
    "ParameterValue" varchar(4000),
    "IsSysParam" int not null default 0,
    "IsBizDate" int not null default 0,
    "IsDatabase" int not null default 0,
    "DatabaseID" varchar(32));
create index on "EXEC"."ParameterSet" ("ExecCaseID");

-- A task of a case, run in TaskSequence, SubTaskSequence order. TaskID is the package task, or
-- for the steps a case makes itself the table (CreateTable), linked server (CreateDBLinkServer) or
-- script (CreateSQLScript) the step works on. TaskDataVersion goes up with every status change
-- (the services check it before they write); TaskReturnData holds the step's result (the JSON
-- FilePath/FileName of a generated file, the name of a created linked server).
create table "EXEC"."TaskList" (
    "ExecTaskID" varchar(32) primary key default public.new_id(),
    "ExecCaseID" varchar(32) not null,
    "TaskID" varchar(32),
    "TaskName" varchar(400),
    "TaskCategory" varchar(50),
    "TaskStatus" varchar(50),
    "TaskData" text,
    "TaskReturnData" text,
    "TaskDataVersion" int not null default 0,
    "SrcDatabaseID" varchar(32),
    "SrcDataTableID" varchar(32),
    "DstDatabaseID" varchar(32),
    "DstDataTableID" varchar(32),
    "ScriptOnSrc" text,
    "PreScriptOnDst" text,
    "FinScriptOnDst" text,
    "IsCleanDstDataTableBeforeSyncData" int not null default 0,
    "TaskSequence" int not null default 0,
    "SubTaskSequence" int not null default 0,
    "IsPastAudit" int not null default 0,
    "RerunByID" varchar(32),
    "ResultDesc" text,
    "QtyOfTaskData" int not null default 0,
    "StartDateTime" timestamp,
    "EndDateTime" timestamp);
create index on "EXEC"."TaskList" ("ExecCaseID");

------------------------------------------------------------------------------------------------
-- WF: application forms
------------------------------------------------------------------------------------------------
-- An application form submitted for the approval workflow of a task group of a package.
-- SubmitterID, ApplicantID: users (COMM.User); ApplicantDeptID: a department (COMM.Department).
create table "WF"."ApplicationForms" (
    "ApplicationFormID" varchar(32) primary key,
    "PackageID" varchar(32),
    "TaskGroupID" varchar(32),
    "FormNo" varchar(100),
    "FormName" varchar(400),
    "FormName_EN" varchar(400),
    "SubmittedDateTime" timestamp,
    "FormContent" text,
    "SubmitterID" varchar(32),
    "ApplicantID" varchar(32),
    "ApplicantDeptID" varchar(32),
    "IsEnabled" int not null default 1,
    "IsDeleted" int not null default 0,
    "SYS_UpdatedBy" varchar(32), "SYS_UpdatedTime" timestamp, "SYS_UpdatedKey" varchar(32));
create index on "WF"."ApplicationForms" ("PackageID");

------------------------------------------------------------------------------------------------
-- views
------------------------------------------------------------------------------------------------
-- A package with its owner.
create view "PKG"."PackageVw" as
select p."PackageID", p."PackageNo", p."PackageName", p."PackageCategory", p."PackageOwnerID",
       u."Name" as "PackageOwnerName", u."NTAccount" as "PackageOwnerNTAccount",
       u."Email" as "PackageOwnerEmail", p."Description", p."IsEnabled", p."IsDeleted",
       p."SYS_UpdatedBy", p."SYS_UpdatedTime", p."SYS_UpdatedKey"
from "PKG"."Package" p
left join "COMM"."User" u on u."UserID" = p."PackageOwnerID";

-- A working table with its table definition and database. IsEnabled, IsDeleted and the
-- SYS_Updated* columns are the COMM.DataTable row's: the delete marks that row deleted and checks
-- its SYS_UpdatedKey.
create view "PKG"."WorkingTableVw" as
select w."WorkingTableID", w."PackageID", w."TaskGroupIDs", w."DataTableID", t."DataTableName",
       t."DataTableSchema", t."DatabaseID", d."DatabaseName", t."IsEnabled", t."IsDeleted",
       t."SYS_UpdatedBy", t."SYS_UpdatedTime", t."SYS_UpdatedKey"
from "PKG"."WorkingTable" w
join "COMM"."DataTable" t on t."DataTableID" = w."DataTableID"
left join "COMM"."Database" d on d."DatabaseID" = t."DatabaseID";

-- A linked server with its database and data source (the server it links to).
create view "PKG"."LinkedServerVw" as
select l."LinkedServerID", l."PackageID", l."TaskGroupIDs", l."DBLinkedServerName", l."DatabaseID",
       d."DatabaseName", d."DataSourceID", s."SourceName" as "DSName", s."DataSourceCategory",
       s."OLEDBProvider",
       l."Description", l."IsEnabled", l."IsDeleted",
       d."IsDeleted" as "IsDeletedDatabase", d."IsEnabled" as "IsEnabledDatabase",
       s."IsDeleted" as "IsDeletedDataSource", s."IsEnabled" as "IsEnabledDataSource",
       l."SYS_UpdatedBy", l."SYS_UpdatedTime", l."SYS_UpdatedKey"
from "PKG"."LinkedServer" l
left join "COMM"."Database" d on d."DatabaseID" = l."DatabaseID"
left join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID";

-- A parameter with its database and data source; a parameter without a database has nulls there
-- (the list treats a null IsEnabledDatabase as enabled).
create view "PKG"."ParameterSetVw" as
select p."ParameterID", p."PackageID", p."TaskGroupIDs", p."ParamName", p."ParamCategory",
       p."ParamValue", p."IsBizDate", p."IsDatabase", p."DatabaseID", d."DatabaseName",
       d."DataSourceID", s."SourceName" as "DSName", s."DataSourceCategory", p."Description",
       p."IsEnabled", p."IsDeleted",
       d."IsDeleted" as "IsDeletedDatabase", d."IsEnabled" as "IsEnabledDatabase",
       s."IsDeleted" as "IsDeletedDataSource", s."IsEnabled" as "IsEnabledDataSource",
       p."SYS_UpdatedBy", p."SYS_UpdatedTime", p."SYS_UpdatedKey"
from "PKG"."ParameterSet" p
left join "COMM"."Database" d on d."DatabaseID" = p."DatabaseID"
left join "COMM"."DataSource" s on s."DataSourceID" = d."DataSourceID";

-- A schedule with its owner (the column name keeps the code's "SchedulerOwnerName"), task group and
-- package.
create view "PKG"."ScheduleVw" as
select s."ScheduleID", s."PackageID", s."TaskGroupID", s."ScheduleName", s."ScheduleOwnerID",
       u."Name" as "SchedulerOwnerName", s."CronFrequency", s."CronOrSimpleIntervalVal",
       s."CronStartDate", s."CronEndDate", s."CronTimePoint", s."PublishTimePoint", s."IsProd",
       s."IsEnabled", s."IsActivated", s."IsDeleted", s."Description", g."TaskGroupName",
       p."PackageNo", p."PackageName", p."IsDeleted" as "IsDeletedPackage",
       p."IsEnabled" as "IsEnabledPackage",
       s."SYS_UpdatedBy", s."SYS_UpdatedTime", s."SYS_UpdatedKey"
from "PKG"."Schedule" s
join "PKG"."Package" p on p."PackageID" = s."PackageID"
left join "PKG"."TaskGroup" g on g."TaskGroupID" = s."TaskGroupID"
left join "COMM"."User" u on u."UserID" = s."ScheduleOwnerID";

-- A user of a package with the employee's name, account and flags.
create view "PKG"."UserVw" as
select pu."PackageUserID", pu."PackageID", pu."TaskGroupIDs", pu."EmployeeID",
       u."Name" as "EmployeeName", u."NTAccount" as "EmployeeNTAccount",
       u."Email" as "EmployeeEmail", pu."IsPkgOwner", pu."IsEnabled", pu."IsDeleted",
       u."IsDeleted" as "IsDeletedEmployee", u."IsEnabled" as "IsEnabledEmployee",
       pu."SYS_UpdatedBy", pu."SYS_UpdatedTime", pu."SYS_UpdatedKey"
from "PKG"."User" pu
join "COMM"."User" u on u."UserID" = pu."EmployeeID";

-- A task with the names of its source and target databases and tables. The names come from scalar
-- subqueries so that the view stays updatable (the task delete sets IsDeleted and SYS_Updated*
-- through it).
create view "PKG"."TaskVw" as
select t."TaskID", t."PackageID", t."TaskGroupIDs", t."TaskNo", t."TaskName", t."TaskCategory",
       t."SequenceValue", t."hasPreCondition",
       t."SrcDatabaseID",
       (select d."DatabaseName" from "COMM"."Database" d
         where d."DatabaseID" = t."SrcDatabaseID") as "SrcDatabaseName",
       t."SrcDataTableID",
       (select x."DataTableName" from "COMM"."DataTable" x
         where x."DataTableID" = t."SrcDataTableID") as "SrcDataTableName",
       t."DstDatabaseID",
       (select d."DatabaseName" from "COMM"."Database" d
         where d."DatabaseID" = t."DstDatabaseID") as "DstDatabaseName",
       t."DstDataTableID",
       (select x."DataTableName" from "COMM"."DataTable" x
         where x."DataTableID" = t."DstDataTableID") as "DstDataTableName",
       t."ScriptOnSrc", t."PreScriptOnDst", t."FinScriptOnDst",
       t."IsCleanDstDataTableBeforeSyncData",
       t."Description", t."IsEnabled", t."IsDeleted",
       t."SYS_UpdatedBy", t."SYS_UpdatedTime", t."SYS_UpdatedKey"
from "PKG"."Task" t;

-- A condition item with its parent's structure path and its parameter's name.
create view "PKG"."TaskConditionItemsVw" as
select i."ConditionItemID", i."TaskID", i."ConditionSetID", i."ConditionCategory",
       i."ParentConditionItemID", i."ConditionItemStructurePath",
       p."ConditionItemStructurePath" as "ParentConditionItemStructurePath", i."SortIndex",
       i."IsGroup", i."LogicType", i."ParameterID", ps."ParamName", i."CompareType",
       i."CompareValue", i."Description", i."IsDeleted",
       i."SYS_UpdatedBy", i."SYS_UpdatedTime", i."SYS_UpdatedKey"
from "PKG"."TaskConditionItems" i
left join "PKG"."TaskConditionItems" p on p."ConditionItemID" = i."ParentConditionItemID"
left join "PKG"."ParameterSet" ps on ps."ParameterID" = i."ParameterID";

-- A branch of a switch task with the task it goes on with.
create view "PKG"."TaskConditionSwitchVw" as
select s."SwitchID", s."TaskID", s."SwitchName", s."SortIndex", s."LogicType", s."NextTaskID",
       n."TaskNo" as "NextTaskNo", n."TaskName" as "NextTaskName", s."Description", s."IsDeleted",
       s."SYS_UpdatedBy", s."SYS_UpdatedTime", s."SYS_UpdatedKey"
from "PKG"."TaskConditionSwitch" s
left join "PKG"."Task" n on n."TaskID" = s."NextTaskID";

-- A mapping with the target column (COMM.DataTableField) it fills.
create view "PKG"."TaskDBMappingVw" as
select m."MappingID", m."TaskID", f."DataTableID", m."TableFieldID", f."FieldName",
       f."FieldDBType", m."SrcFieldName", m."DataFormat",
       m."SYS_UpdatedBy", m."SYS_UpdatedTime", m."SYS_UpdatedKey"
from "PKG"."TaskDBMapping" m
join "COMM"."DataTableField" f on f."DataTableFieldID" = m."TableFieldID";

-- A task with its generator settings (null for a task without them); one row a task.
create view "PKG"."TaskGeneratorVw" as
select t."TaskID", t."PackageID", t."TaskGroupIDs", t."TaskNo", t."TaskName", t."TaskCategory",
       t."SequenceValue", t."IsEnabled", t."IsDeleted", g."GeneratorID", g."FileCategory",
       g."FolderNameTemplate", g."FileNameTemplate", g."TemplateFileName", g."CSVSeparator"
from "PKG"."Task" t
left join "PKG"."TaskGenerator" g on g."TaskID" = t."TaskID";

-- An attachment of a task's mail without its bytes, with the task whose file it is.
create view "PKG"."TaskEMail_AttachmentsVw" as
select a."AttachmentID", a."EMailID", a."IsTaskRelated", a."RelatedTaskID",
       t."TaskNo" as "RelatedTaskNo", t."TaskName" as "RelatedTaskName", a."AttachmentFileName",
       a."AttachSequence", a."SYS_UpdatedBy", a."SYS_UpdatedTime", a."SYS_UpdatedKey"
from "PKG"."TaskEMail_Attachments" a
left join "PKG"."Task" t on t."TaskID" = a."RelatedTaskID";

-- A source of a file-copy task without the file bytes, with the task whose file it is.
create view "PKG"."TaskFileCopy_SrcItemsVw" as
select i."FileCopySrcID", i."FileCopyID", i."LocationCategory", i."RelatedTaskID",
       t."TaskNo" as "RelatedTaskNo", t."TaskName" as "RelatedTaskName",
       i."SrcFolderNameTemplate", i."SpecificFileName", i."FileExtension",
       i."SYS_UpdatedBy", i."SYS_UpdatedTime", i."SYS_UpdatedKey"
from "PKG"."TaskFileCopy_SrcItems" i
left join "PKG"."Task" t on t."TaskID" = i."RelatedTaskID";

-- A media file of a WeChat message without its bytes, with the task whose file it is.
create view "PKG"."TaskWX_MediaFilesVw" as
select m."MediaFileID", m."WX_MsgID", m."IsTaskRelated", m."RelatedTaskID",
       t."TaskNo" as "RelatedTaskNo", t."TaskName" as "RelatedTaskName", m."MediaFileName",
       m."MediaFileType", m."SYS_UpdatedBy", m."SYS_UpdatedTime", m."SYS_UpdatedKey"
from "PKG"."TaskWX_MediaFiles" m
left join "PKG"."Task" t on t."TaskID" = m."RelatedTaskID";

-- An approver with the names of the user, approver group or role. The flags are null when the
-- approver is not of that kind (the list's IsDeleted checks take a null as 0).
create view "PKG"."WorkFlowNodeApproversVw" as
select a."NodeApproverID", a."TaskID", a."ApproverType", a."ApproverID", a."ApproverGroupID",
       a."FunctionalRoleID", a."ApproveSequence", u."Name" as "ApproverName",
       u."NTAccount" as "ApproverNTAccount", u."Email" as "ApproverEmail",
       g."ApproverGroupName", r."RoleTitle" as "FunctionalRoleName",
       g."IsDeleted" as "ApproverGroupIsDeleted", u."IsDeleted" as "EmployeeIsDeleted",
       a."SYS_UpdatedBy", a."SYS_UpdatedTime", a."SYS_UpdatedKey"
from "PKG"."WorkFlowNodeApprovers" a
left join "COMM"."User" u on u."UserID" = a."ApproverID"
left join "COMM"."ApproverGroup" g on g."ApproverGroupID" = a."ApproverGroupID"
left join "SEC"."Role" r on r."RoleID" = a."FunctionalRoleID";

-- A case with its package, schedule, task group, report, starter and working database and server.
create view "EXEC"."ExecutionVw" as
select e."ExecCaseID", e."PackageID", p."PackageNo", p."PackageName", e."ScheduleID",
       s."ScheduleName", e."TaskGroupID", g."TaskGroupName", e."ReportID", r."ReportNo",
       r."Name" as "ReportName", e."ExecCaseName", e."BizOperateDate", e."ExecOnDatabaseID",
       d."DataSourceID" as "WkrDataSourceID", ds."SourceName" as "WkrDataSourceName",
       d."DatabaseName" as "WkrDatabaseName", e."CaseStatus", e."IsProd", e."ExecUserID",
       u."Name" as "ExecUserName", e."StartDateTime", e."EndDateTime", e."IsDeleted",
       e."DeletedByID", e."DeletedDate"
from "EXEC"."Execution" e
left join "PKG"."Package" p on p."PackageID" = e."PackageID"
left join "PKG"."Schedule" s on s."ScheduleID" = e."ScheduleID"
left join "PKG"."TaskGroup" g on g."TaskGroupID" = e."TaskGroupID"
left join "RPT"."Report" r on r."ReportID" = e."ReportID"
left join "COMM"."Database" d on d."DatabaseID" = e."ExecOnDatabaseID"
left join "COMM"."DataSource" ds on ds."DataSourceID" = d."DataSourceID"
left join "COMM"."User" u on u."UserID" = e."ExecUserID";

-- A task of a case with the names of its databases and tables.
create view "EXEC"."TaskListVw" as
select t.*, sd."DatabaseName" as "SrcDatabaseName", st."DataTableSchema" as "SrcDataTableSchema",
       st."DataTableName" as "SrcDataTableName", dd."DatabaseName" as "DstDatabaseName",
       dt."DataTableSchema" as "DstDataTableSchema", dt."DataTableName" as "DstDataTableName"
from "EXEC"."TaskList" t
left join "COMM"."Database" sd on sd."DatabaseID" = t."SrcDatabaseID"
left join "COMM"."DataTable" st on st."DataTableID" = t."SrcDataTableID"
left join "COMM"."Database" dd on dd."DatabaseID" = t."DstDatabaseID"
left join "COMM"."DataTable" dt on dt."DataTableID" = t."DstDataTableID";
