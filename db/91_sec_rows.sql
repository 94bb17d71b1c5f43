-- The rows a first start needs for the menu and security (loaded after 90_rows.sql): the system
-- operations, the system functions (the portal's menu: first, second and third levels, with the
-- operations each offers) and the role Administrators, which grants every function with all its
-- operations. The default admin of the settings sees every function; an account sees what its
-- roles grant (give it Administrators for the whole menu).
-- IDs are fixed 32-character keys: 5EC0A... operations, 5EC0F... functions, 5EC0B... roles.

insert into "SEC"."SysOperation" ("OprID", "OprKey", "OprTitle", "OprCategory", "OprSortBy") values
    ('5EC0A000000000000000000000000001', 'VIEW', 'View', 'Data', 10),
    ('5EC0A000000000000000000000000002', 'ADD', 'Add', 'Data', 20),
    ('5EC0A000000000000000000000000003', 'EDIT', 'Edit', 'Data', 30),
    ('5EC0A000000000000000000000000004', 'DELETE', 'Delete', 'Data', 40),
    ('5EC0A000000000000000000000000005', 'RUN', 'Run', 'Action', 50),
    ('5EC0A000000000000000000000000006', 'EXPORT', 'Export', 'Action', 60),
    ('5EC0A000000000000000000000000007', 'APPROVE', 'Approve', 'Action', 70);

-- ID, parent, key (also the menu's i18n key), title, URL, icon (Font Awesome), divider before it,
-- level, order, and the operations it offers (their keys).
create temporary table sec_menu (id varchar(32), parent varchar(32), fkey varchar(100), title varchar(200),
    url varchar(1000), icon varchar(100), split int, level int, sortby int, oprs text);
insert into sec_menu values
    ('5EC0F000000000000000000000000001', null, 'MENU_HOME', 'Home', 'views/home/console.html?rdt=$rdt$', 'fa-home', 0, 1, 10, 'VIEW'),
    ('5EC0F000000000000000000000000010', null, 'MENU_PKG', 'Packages', null, 'fa-cubes', 0, 1, 20, ''),
    ('5EC0F000000000000000000000000011', '5EC0F000000000000000000000000010', 'MENU_PKG_LIST', 'Packages and tasks', 'views/package/package_list.html', 'fa-cube', 0, 2, 10, 'VIEW,ADD,EDIT,DELETE,RUN'),
    ('5EC0F000000000000000000000000012', '5EC0F000000000000000000000000010', 'MENU_PKG_EXECUTION', 'Execution cases', 'views/package/execution_list.html', 'fa-tasks', 0, 2, 20, 'VIEW,RUN,DELETE,EXPORT'),
    ('5EC0F000000000000000000000000013', '5EC0F000000000000000000000000010', 'MENU_PKG_SCHEDULER', 'Schedulers', 'views/package/scheduler_list.html', 'fa-clock-o', 0, 2, 30, 'VIEW,ADD,EDIT,DELETE,RUN'),
    ('5EC0F000000000000000000000000014', '5EC0F000000000000000000000000010', 'MENU_PKG_RESOURCE', 'Package resources', null, 'fa-folder-open', 0, 2, 40, ''),
    ('5EC0F000000000000000000000000015', '5EC0F000000000000000000000000014', 'MENU_PKG_DBSCRIPT', 'DB scripts', 'views/package/dbscript_list.html', null, 0, 3, 10, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000016', '5EC0F000000000000000000000000014', 'MENU_PKG_WORKINGTABLE', 'Working tables', 'views/package/workingtable_list.html', null, 0, 3, 20, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000017', '5EC0F000000000000000000000000014', 'MENU_PKG_LINKEDSERVER', 'Linked servers', 'views/package/linkedserver_list.html', null, 0, 3, 30, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000018', '5EC0F000000000000000000000000014', 'MENU_PKG_PARAMETERSET', 'Parameter sets', 'views/package/parameterset_list.html', null, 0, 3, 40, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000020', null, 'MENU_COMM', 'Master data', null, 'fa-database', 0, 1, 30, ''),
    ('5EC0F000000000000000000000000021', '5EC0F000000000000000000000000020', 'MENU_COMM_DATASOURCE', 'Data sources', 'views/comm/datasource_list.html', 'fa-plug', 0, 2, 10, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000022', '5EC0F000000000000000000000000020', 'MENU_COMM_DATABASE', 'Databases', 'views/comm/database_list.html', 'fa-server', 0, 2, 20, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000023', '5EC0F000000000000000000000000020', 'MENU_COMM_DATATABLE', 'Data tables', 'views/comm/datatable_list.html', 'fa-table', 0, 2, 30, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000024', '5EC0F000000000000000000000000020', 'MENU_COMM_DBACCOUNT', 'Database accounts', 'views/comm/databaseaccount_list.html', 'fa-key', 0, 2, 40, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000025', '5EC0F000000000000000000000000020', 'MENU_COMM_ORGANISATION', 'Organisation', null, 'fa-sitemap', 0, 2, 50, ''),
    ('5EC0F000000000000000000000000026', '5EC0F000000000000000000000000025', 'MENU_COMM_USER', 'Users', 'views/comm/user_list.html', null, 0, 3, 10, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000027', '5EC0F000000000000000000000000025', 'MENU_COMM_DEPARTMENT', 'Departments', 'views/comm/department_list.html', null, 0, 3, 20, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000028', '5EC0F000000000000000000000000020', 'MENU_COMM_KEYVALUE', 'Key values', 'views/comm/keyvalue_list.html', 'fa-list', 0, 2, 60, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000029', '5EC0F000000000000000000000000020', 'MENU_COMM_APPROVERGROUP', 'Approver groups', 'views/comm/approvergroup_list.html', 'fa-users', 0, 2, 70, 'VIEW,ADD,EDIT,DELETE,APPROVE'),
    ('5EC0F000000000000000000000000030', '5EC0F000000000000000000000000020', 'MENU_COMM_ANNOUNCEMENT', 'Announcements', 'views/comm/announcement_list.html', 'fa-bullhorn', 0, 2, 80, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000040', null, 'MENU_RPT', 'Reports', null, 'fa-bar-chart', 0, 1, 40, ''),
    ('5EC0F000000000000000000000000041', '5EC0F000000000000000000000000040', 'MENU_RPT_LIST', 'Reports', 'views/report/report_list.html', 'fa-file-text-o', 0, 2, 10, 'VIEW,ADD,EDIT,DELETE,EXPORT'),
    ('5EC0F000000000000000000000000042', '5EC0F000000000000000000000000040', 'MENU_RPT_EXECUTIONSUMMARY', 'Execution summary', 'views/report/execution_summary.html', 'fa-line-chart', 0, 2, 20, 'VIEW,EXPORT'),
    ('5EC0F000000000000000000000000043', '5EC0F000000000000000000000000040', 'MENU_RPT_TASKSUMMARY', 'Task summary', 'views/report/task_summary.html', 'fa-pie-chart', 0, 2, 30, 'VIEW,EXPORT'),
    ('5EC0F000000000000000000000000050', null, 'MENU_SEC', 'Security', null, 'fa-shield', 1, 1, 50, ''),
    ('5EC0F000000000000000000000000051', '5EC0F000000000000000000000000050', 'MENU_SEC_ACCOUNT', 'Accounts', 'views/security/account_list.html', 'fa-user', 0, 2, 10, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000052', '5EC0F000000000000000000000000050', 'MENU_SEC_ROLE', 'Roles', 'views/security/role_list.html', 'fa-id-badge', 0, 2, 20, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000053', '5EC0F000000000000000000000000050', 'MENU_SEC_DATAROLE', 'Data roles', 'views/security/datarole_list.html', 'fa-lock', 0, 2, 30, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000054', '5EC0F000000000000000000000000050', 'MENU_SEC_FUNCTION', 'System functions', 'views/security/function_list.html', 'fa-bars', 0, 2, 40, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000055', '5EC0F000000000000000000000000050', 'MENU_SEC_OPERATION', 'System operations', 'views/security/operation_list.html', 'fa-hand-pointer-o', 0, 2, 50, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000060', null, 'MENU_PLT', 'Platform', null, 'fa-cogs', 0, 1, 60, ''),
    ('5EC0F000000000000000000000000061', '5EC0F000000000000000000000000060', 'MENU_PLT_SERVICESLAVE', 'Service slaves', 'views/platform/serviceslave_list.html', 'fa-server', 0, 2, 10, 'VIEW,ADD,EDIT,DELETE'),
    ('5EC0F000000000000000000000000062', '5EC0F000000000000000000000000060', 'MENU_PLT_CONFIGURE', 'Platform configuration', 'views/platform/configure.html', 'fa-wrench', 0, 2, 20, 'VIEW,EDIT'),
    ('5EC0F000000000000000000000000063', '5EC0F000000000000000000000000060', 'MENU_PLT_REGISTRATION', 'Registration', 'views/platform/registration.html', 'fa-certificate', 0, 2, 30, 'VIEW,EDIT'),
    ('5EC0F000000000000000000000000064', '5EC0F000000000000000000000000060', 'MENU_PLT_WEIXIN', 'WeChat messages', 'views/platform/weixin_list.html', 'fa-weixin', 0, 2, 40, 'VIEW,ADD,EDIT,DELETE');

-- FunStructurePath: the IDs of the ancestors, from the top down (empty for a top-level function).
insert into "SEC"."SysFunction" ("FunID", "ParentFunID", "FunKey", "FunTitle", "FunURL", "IconKey",
    "IsSplit", "MenuType", "FunSortBy", "FunStructurePath")
select m.id, m.parent, m.fkey, m.title, m.url, m.icon, m.split, m.level, m.sortby,
       coalesce(p.parent, '') || coalesce(m.parent, '')
from sec_menu m left join sec_menu p on p.id = m.parent;

insert into "SEC"."SysFunctionOpr" ("FunOprID", "FunID", "OprID")
select public.new_id(), m.id, o."OprID"
from sec_menu m join "SEC"."SysOperation" o on o."OprKey" = any(string_to_array(m.oprs, ','));

insert into "SEC"."Role" ("RoleID", "RoleTitle", "SecurityLevel")
values ('5EC0B000000000000000000000000001', 'Administrators', 100);

insert into "SEC"."RoleFunctions" ("RoleFunID", "RoleID", "FunID", "OprIDs")
select public.new_id(), '5EC0B000000000000000000000000001', v."FunID", coalesce(v."FunOprSet", '')
from "SEC"."SysFunctionVw" v;

drop table sec_menu;
