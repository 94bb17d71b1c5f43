-- The part of SQL Server's catalog that the suite's code reads and calls, which the SQL Server
-- stand-in creates in each PostgreSQL database it serves, on its first connection to it (and again
-- when this file changes: the comment on schema sys holds the file's version). Names and columns
-- are SQL Server's, object IDs are PostgreSQL OIDs. A login is a PostgreSQL role (a Windows login,
-- CREATE LOGIN [x] FROM WINDOWS, one that cannot log in to PostgreSQL), a user of a database a role
-- with the CONNECT privilege on it, a member of db_owner, db_datareader or db_datawriter a role
-- with the matching grants on every schema of the database. The part after the line "-- @master"
-- goes only into the database the stand-in takes for master (postgres): the linked servers and
-- their logins, which belong to the server. An error that SQL Server raises is raised with its
-- number as SQLSTATE (class 15), which the stand-in sends back as that number. Everything here is
-- made again over what a database has (create or replace: a view may only gain columns at its end).

create schema if not exists sys;

-- T-SQL's string concatenation: "+" of two texts.
do $$ begin
    if not exists (select 1 from pg_operator where oprname = '+' and oprleft = 'text'::regtype and oprright = 'text'::regtype) then
        create operator public.+ (leftarg = text, rightarg = text, function = textcat);
    end if;
end $$;

------------------------------------------------------------------------------------------------
-- Tables and columns, as clsMSSqlAccessOpr.PickupDataTableSchema reads them: syscolumns, systypes,
-- syscomments, sysobjects, sysindexes, sysindexkeys, sys.objects, sys.schemas,
-- sys.extended_properties and COLUMNPROPERTY, with SQL Server's type names. An auto-increment
-- column (status 128) is a serial or identity column; a default is written as SQL Server keeps
-- it, in parentheses.
------------------------------------------------------------------------------------------------
create or replace view sys.schemas as
select n.oid::bigint as schema_id, n.nspname::varchar as name
from pg_namespace n;

create or replace view sys.objects as
select c.oid::bigint as object_id, c.relname::varchar as name, c.relnamespace::bigint as schema_id,
       (case c.relkind when 'v' then 'V' else 'U' end)::varchar as type
from pg_class c
where c.relkind in ('r', 'p', 'v', 'm', 'f');

create or replace view sys.extended_properties as
select d.objoid::bigint as major_id, d.objsubid as minor_id, 'MS_Description'::varchar as name,
       d.description::varchar as value
from pg_description d
where d.classoid = 'pg_class'::regclass;

create or replace view public.systypes as
select t.oid::bigint as xtype,
       (case t.typname when 'int4' then 'int' when 'int8' then 'bigint' when 'int2' then 'smallint'
            when 'bpchar' then 'char' when 'numeric' then 'decimal' when 'timestamp' then 'datetime'
            when 'timestamptz' then 'datetimeoffset' when 'bool' then 'bit' when 'float8' then 'float'
            when 'float4' then 'real' when 'uuid' then 'uniqueidentifier' when 'bytea' then 'varbinary'
            else t.typname::text end)::varchar as name
from pg_type t;

create or replace view public.syscolumns as
select a.attrelid::bigint as id, a.attname::varchar as name, a.attnum::int as colorder,
       a.attnum::int as colid, a.atttypid::bigint as xtype,
       (case when a.atttypid in ('varchar'::regtype, 'bpchar'::regtype) and a.atttypmod > 0 then a.atttypmod - 4
             when a.atttypid = 'numeric'::regtype then 17
             when a.attlen > 0 then a.attlen else -1 end)::int as length,
       (case when a.attnotnull then 0 else 1 end)::int as isnullable,
       (case when a.attidentity <> '' or pg_get_expr(d.adbin, d.adrelid) like 'nextval(%' then 128 else 0 end)::int as status,
       (case when a.attidentity = '' and pg_get_expr(d.adbin, d.adrelid) not like 'nextval(%' then d.oid::bigint else 0 end)::bigint as cdefault
from pg_attribute a
left join pg_attrdef d on d.adrelid = a.attrelid and d.adnum = a.attnum
where a.attnum > 0 and not a.attisdropped;

create or replace view public.syscomments as
select d.oid::bigint as id, ('(' || pg_get_expr(d.adbin, d.adrelid) || ')')::varchar as text
from pg_attrdef d;

create or replace view public.sysobjects as
select c.conname::varchar as name, 'PK'::varchar as xtype, c.conrelid::bigint as parent_obj,
       c.oid::bigint as id
from pg_constraint c
where c.contype = 'p';

create or replace view public.sysindexes as
select i.relname::varchar as name, x.indrelid::bigint as id, x.indexrelid::bigint as indid
from pg_index x
join pg_class i on i.oid = x.indexrelid;

create or replace view public.sysindexkeys as
select x.indrelid::bigint as id, x.indexrelid::bigint as indid, k.colid::int as colid
from pg_index x, unnest(x.indkey::int2[]) as k(colid);

-- COLUMNPROPERTY(id, column, 'PRECISION' | 'Scale'): the precision (digits, or characters of a
-- character column) and scale of a column; empty for other properties and types.
create or replace function public.columnproperty(object_id bigint, column_name text, property text)
returns int language sql stable as $$
    select case lower(property)
        when 'precision' then
            case when a.atttypid = 'numeric'::regtype and a.atttypmod > 0 then ((a.atttypmod - 4) >> 16) & 65535
                 when a.atttypid in ('varchar'::regtype, 'bpchar'::regtype) and a.atttypmod > 0 then a.atttypmod - 4
                 when a.atttypid = 'int4'::regtype then 10 when a.atttypid = 'int8'::regtype then 19
                 when a.atttypid = 'int2'::regtype then 5 when a.atttypid = 'float8'::regtype then 53
                 when a.atttypid = 'float4'::regtype then 24 when a.atttypid = 'timestamp'::regtype then 23
                 when a.atttypid = 'date'::regtype then 10 when a.atttypid = 'bool'::regtype then 1 end
        when 'scale' then
            case when a.atttypid = 'numeric'::regtype and a.atttypmod > 0 then (a.atttypmod - 4) & 65535
                 when a.atttypid in ('int4'::regtype, 'int8'::regtype, 'int2'::regtype, 'bool'::regtype) then 0
                 when a.atttypid = 'timestamp'::regtype then 3 end
        end
    from pg_attribute a
    where a.attrelid = object_id::oid and a.attname = column_name and not a.attisdropped
$$;

-- OBJECT_ID(N'[schema].[name]'): the table, view or function of that name, the case of its letters
-- ignored (schema dbo is public; without a schema the search path's), or null.
create or replace function public.object_id(object_name text, object_type text default null)
returns int language sql stable as $$
    with p as (select array(select btrim(x, '[]"') from unnest(string_to_array(object_name, '.')) x) as a),
         n as (select lower(a[cardinality(a)]) as obj,
                      case when cardinality(a) > 1 then (case when lower(a[cardinality(a) - 1]) = 'dbo' then 'public'
                                                              else a[cardinality(a) - 1] end) end as sch
               from p)
    select coalesce(
        (select c.oid::int from pg_class c, n
         where lower(c.relname) = n.obj and c.relkind in ('r', 'p', 'v', 'm', 'f', 'S')
           and case when n.sch is null then pg_table_is_visible(c.oid) else c.relnamespace = to_regnamespace(n.sch) end
         limit 1),
        (select f.oid::int from pg_proc f, n
         where lower(f.proname) = n.obj
           and case when n.sch is null then pg_function_is_visible(f.oid) else f.pronamespace = to_regnamespace(n.sch) end
         limit 1))
$$;

------------------------------------------------------------------------------------------------
-- The server's databases and logins, and the users of this database
------------------------------------------------------------------------------------------------
-- The databases, with the collation PostgreSQL sorts their text by.
create or replace view sys.databases as
select d.datname::varchar as name, d.oid::int as database_id, d.datcollate::varchar as collation_name,
       'ONLINE'::varchar as state_desc, 'SIMPLE'::varchar as recovery_model_desc
from pg_database d
where not d.datistemplate;

-- The logins: the roles (isntname: a Windows login, a role that cannot log in).
create or replace view public.syslogins as
select r.rolname::varchar as name, r.rolname::varchar as loginname,
       (not r.rolcanlogin)::int as isntname, (not r.rolcanlogin)::int as isntuser,
       r.rolsuper::int as sysadmin, 1 as hasaccess
from pg_roles r
where r.rolname !~ '^pg_';

-- The users of this database: the roles with the CONNECT privilege on it.
create or replace view sys.sysusers as
select r.oid::int as uid, r.rolname::varchar as name, 1 as hasdbaccess, (not r.rolcanlogin)::int as isntname
from pg_roles r
where r.oid in (select a.grantee from pg_database d, aclexplode(d.datacl) a
                where d.datname = current_database() and a.privilege_type = 'CONNECT');

-- CREATE LOGIN [name] FROM WINDOWS (password null) or WITH PASSWORD = 'password'.
create or replace function sys.create_login(login_name text, pwd text)
returns void language plpgsql as $$
begin
    if exists (select 1 from pg_roles where rolname = login_name) then
        raise exception 'The server principal ''%'' already exists.', login_name using errcode = '15025';
    end if;
    if pwd is null then
        execute format('create role %I', login_name);
    else
        execute format('create role %I login password %L', login_name, pwd);
    end if;
end $$;

-- DROP LOGIN [name]: the role goes (it must have no privileges left in any database).
create or replace function sys.drop_login(login_name text)
returns void language plpgsql as $$
begin
    if not exists (select 1 from pg_roles where rolname = login_name) then
        raise exception 'Cannot drop the login ''%'', because it does not exist or you do not have permission.', login_name using errcode = '15151';
    end if;
    execute format('drop role %I', login_name);
end $$;

-- CREATE USER [name] FROM LOGIN [login]: the login's role may connect to this database. A user is
-- named as its login here.
create or replace function sys.create_user(user_name text, login_name text)
returns void language plpgsql as $$
begin
    if user_name is distinct from login_name then
        raise exception 'A user named otherwise than its login (%, %) is not supported by the SQL Server stand-in.', user_name, login_name;
    end if;
    if not exists (select 1 from pg_roles where rolname = login_name) then
        raise exception '''%'' is not a valid login or you do not have permission.', login_name using errcode = '15007';
    end if;
    if exists (select 1 from sys.sysusers u where u.name = user_name) then
        raise exception 'User, group, or role ''%'' already exists in the current database.', user_name using errcode = '15023';
    end if;
    execute format('grant connect on database %I to %I', current_database(), login_name);
end $$;

-- sp_addrolemember 'role', 'user': the user gets the grants of the role on every schema of this
-- database, also on the tables made later: db_owner all of them (and the database's), db_datareader
-- SELECT, db_datawriter INSERT, UPDATE and DELETE.
create or replace function public.sp_addrolemember(rolename text, membername text)
returns void language plpgsql as $$
declare
    s text;
begin
    if not exists (select 1 from sys.sysusers u where u.name = membername) then
        raise exception 'User or role ''%'' does not exist in this database.', membername using errcode = '15410';
    end if;
    if rolename not in ('db_owner', 'db_datareader', 'db_datawriter') then
        raise exception 'The role ''%'' does not exist in the current database.', rolename using errcode = '15014';
    end if;
    if rolename = 'db_owner' then
        execute format('grant all on database %I to %I', current_database(), membername);
    end if;
    for s in select nspname from pg_namespace where nspname !~ '^pg_' and nspname <> 'information_schema' loop
        execute format('grant usage on schema %I to %I', s, membername);
        if rolename = 'db_owner' then
            execute format('grant all on schema %1$I to %2$I; grant all on all tables in schema %1$I to %2$I; '
                || 'grant all on all sequences in schema %1$I to %2$I; grant all on all functions in schema %1$I to %2$I; '
                || 'alter default privileges in schema %1$I grant all on tables to %2$I', s, membername);
        elsif rolename = 'db_datareader' then
            execute format('grant select on all tables in schema %1$I to %2$I; '
                || 'alter default privileges in schema %1$I grant select on tables to %2$I', s, membername);
        else
            execute format('grant insert, update, delete on all tables in schema %1$I to %2$I; '
                || 'alter default privileges in schema %1$I grant insert, update, delete on tables to %2$I', s, membername);
        end if;
    end loop;
end $$;

-- @master
------------------------------------------------------------------------------------------------
-- Linked servers (master.dbo.sysservers) and their logins, kept as told: the stand-in does not
-- reach the servers they name.
------------------------------------------------------------------------------------------------
create table if not exists public.sysservers (
    srvid serial primary key,
    srvname varchar(128) not null unique,
    srvproduct varchar(128), providername varchar(128), datasource varchar(4000),
    location varchar(4000), providerstring varchar(4000), catalog varchar(128));

-- A login of a linked server: local_login null maps every local login.
create table if not exists sys.linked_logins (
    server_id int not null references public.sysservers (srvid) on delete cascade,
    local_login varchar(128), uses_self_credential int not null default 0,
    remote_name varchar(128), remote_password varchar(128));
create unique index if not exists linked_logins_server_login on sys.linked_logins (server_id, coalesce(local_login, ''));

create or replace function public.sp_addlinkedserver(server text, srvproduct text default null,
    provider text default null, datasrc text default null, location text default null,
    provstr text default null, catalog text default null)
returns void language plpgsql as $$
#variable_conflict use_variable
begin
    if exists (select 1 from public.sysservers s where lower(s.srvname) = lower(server)) then
        raise exception 'The server ''%'' already exists.', server using errcode = '15028';
    end if;
    insert into public.sysservers (srvname, srvproduct, providername, datasource, location, providerstring, catalog)
    values (server, srvproduct, provider, datasrc, location, provstr, catalog);
end $$;

-- sp_dropserver: the server goes; while it has logins only with @droplogins = 'droplogins'.
create or replace function public.sp_dropserver(server text, droplogins text default null)
returns void language plpgsql as $$
#variable_conflict use_variable
declare
    id int;
begin
    select s.srvid into id from public.sysservers s where lower(s.srvname) = lower(server);
    if id is null then
        raise exception 'The server ''%'' does not exist. Use sp_helpserver to show available servers.', server using errcode = '15015';
    end if;
    if droplogins is null and exists (select 1 from sys.linked_logins l where l.server_id = id) then
        raise exception 'There are still remote logins or linked logins for the server ''%''.', server using errcode = '15190';
    end if;
    delete from public.sysservers s where s.srvid = id;
end $$;

-- sp_addlinkedsrvlogin: the remote login a local login (null: every local login) uses on the
-- linked server, or its own (@useself = 'True').
create or replace function public.sp_addlinkedsrvlogin(rmtsrvname text, useself text default 'True',
    locallogin text default null, rmtuser text default null, rmtpassword text default null)
returns void language plpgsql as $$
#variable_conflict use_variable
declare
    id int;
begin
    select s.srvid into id from public.sysservers s where lower(s.srvname) = lower(rmtsrvname);
    if id is null then
        raise exception 'The server ''%'' does not exist. Use sp_helpserver to show available servers.', rmtsrvname using errcode = '15015';
    end if;
    delete from sys.linked_logins l where l.server_id = id and coalesce(l.local_login, '') = coalesce(locallogin, '');
    insert into sys.linked_logins (server_id, local_login, uses_self_credential, remote_name, remote_password)
    values (id, locallogin, (lower(coalesce(useself, 'true')) in ('true', '1'))::int, rmtuser, rmtpassword);
end $$;
