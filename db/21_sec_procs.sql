-- SEC procedures of the menu and of role access (SEC.ValidateUserAccess, the sign-in, is in
-- 20_sec.sql). They decide from the roles an account holds: an account that is deleted, disabled
-- or expired holds none, nor does a role that is deleted or disabled; a function counts only while
-- it and every function above it are enabled and not deleted. Loaded after 20_sec.sql.

-- The enabled functions of the tree in menu order: a parent before its children, siblings by
-- FunSortBy and title. Ids holds the IDs from the top function down to the function itself.
create or replace function "SEC"."FunctionTree"()
returns table ("FunID" varchar, "Ids" varchar[], "SortKey" text[])
language sql stable as $$
    with recursive t as (
        select f."FunID", array[f."FunID"]::varchar[] as ids,
               array[lpad((f."FunSortBy"::bigint + 2147483648)::text, 10, '0') || coalesce(f."FunTitle", '') || f."FunID"] as sk
        from "SEC"."SysFunction" f
        where coalesce(f."ParentFunID", '') = '' and f."IsEnabled" = 1 and f."IsDeleted" = 0
        union all
        select f."FunID", t.ids || f."FunID"::varchar,
               t.sk || (lpad((f."FunSortBy"::bigint + 2147483648)::text, 10, '0') || coalesce(f."FunTitle", '') || f."FunID")
        from "SEC"."SysFunction" f
        join t on f."ParentFunID" = t."FunID"
        where f."IsEnabled" = 1 and f."IsDeleted" = 0 and not f."FunID" = any(t.ids)
    )
    select t."FunID", t.ids, t.sk from t
$$;

-- The functions that the roles of an account grant, with the text of the operations granted on
-- each (SEC.RoleFunctions.OprIDs).
create or replace function "SEC"."AccountFunctions"("AccountID" varchar)
returns table ("FunID" varchar, "OprIDs" text)
language sql stable as $$
    select rf."FunID", rf."OprIDs"
    from "SEC"."Account" a
    join "SEC"."AccountRoles" ar on ar."AccountID" = a."AccountID"
    join "SEC"."Role" r on r."RoleID" = ar."RoleID" and r."IsEnabled" = 1 and r."IsDeleted" = 0
    join "SEC"."RoleFunctions" rf on rf."RoleID" = r."RoleID"
    where a."AccountID" = $1 and a."IsEnabled" = 1 and a."IsDeleted" = 0
      and (a."ExpiredDate" is null or a."ExpiredDate" >= localtimestamp)
$$;

-- The menu of an account (clsPlatformProvider.Get_CurrentUserMenuList): the functions its roles
-- grant and the functions above them, or every function for the default admin (isDefAdmin = 1),
-- in menu order, MenuType being the level (1, 2, 3). errDesc is the procedure's output
-- parameter, empty on every row: an account with nothing to show gets no rows, and then no
-- output value reaches the caller (the stand-in reads output parameters from the first row), so
-- the page writes an empty menu.
create or replace function "SEC"."GetUserMenu"("accountID" varchar default null,
    "isDefAdmin" int default 0)
returns table ("FunID" varchar, "ParentFunID" varchar, "FunKey" varchar, "FunTitle" varchar,
    "FunURL" varchar, "FunDesc" varchar, "IconKey" varchar, "IsPopup" int, "IsSplit" int,
    "MenuType" int, "FunSortBy" int, "errDesc" varchar)
language sql stable as $$
    with t as (select * from "SEC"."FunctionTree"()),
         shown as (select distinct unnest(t."Ids") as "FunID"
                   from t join "SEC"."AccountFunctions"($1) g on g."FunID" = t."FunID")
    select f."FunID", f."ParentFunID", f."FunKey", f."FunTitle", f."FunURL", f."FunDesc", f."IconKey",
           f."IsPopup", f."IsSplit", f."MenuType", f."FunSortBy", ''::varchar
    from t
    join "SEC"."SysFunction" f on f."FunID" = t."FunID"
    where coalesce($2, 0) = 1 or t."FunID" in (select s."FunID" from shown s)
    order by t."SortKey"
$$;

-- What the roles of an account grant (svcPlatformProvider.Get_UserRoleAccess): one row per
-- granted function and operation of it (an operation of the function whose OprID is in the
-- role's OprIDs, found as CHARINDEX finds it, and enabled); a function granted without an
-- operation comes once with the operation columns empty.
create or replace function "SEC"."GetUserRoleAccess"("AccountID" varchar default null)
returns table ("FunID" varchar, "FunKey" varchar, "FunTitle" varchar, "FunURL" varchar,
    "OprID" varchar, "OprKey" varchar, "OprTitle" varchar)
language sql stable as $$
    with g as (
        select g."FunID", string_agg(coalesce(g."OprIDs", ''), ',') as oprs
        from "SEC"."AccountFunctions"($1) g
        join "SEC"."FunctionTree"() t on t."FunID" = g."FunID"
        group by g."FunID"
    )
    select f."FunID", f."FunKey", f."FunTitle", f."FunURL", o."OprID", o."OprKey", o."OprTitle"
    from g
    join "SEC"."SysFunction" f on f."FunID" = g."FunID"
    left join "SEC"."SysFunctionOprVw" o on o."FunID" = g."FunID" and o."IsEnabled" = 1
         and o."IsDeleted" = 0 and strpos(g.oprs, o."OprID") > 0
    order by f."FunKey", f."FunID", o."OprSortBy", o."OprKey"
$$;

-- Whether an account may use a feature: ChkResult is PASS when one of its roles grants a function
-- whose FunKey is FunctionKey (in any case), and FAIL otherwise.
create or replace function "SEC"."ValidateUserFeatureAccess"("AccountID" varchar default null,
    "FunctionKey" varchar default null, out "ChkResult" varchar)
language sql stable as $$
    select case when exists (
        select 1 from "SEC"."AccountFunctions"($1) g
        join "SEC"."FunctionTree"() t on t."FunID" = g."FunID"
        join "SEC"."SysFunction" f on f."FunID" = g."FunID"
        where lower(f."FunKey") = lower($2)) then 'PASS' else 'FAIL' end
$$;
