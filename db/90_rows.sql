-- The rows a first start needs.

-- The platform's settings: one row, unregistered (the trial limits apply until a registration code
-- is entered).
insert into "PLT"."PlatformConfigure" ("PlatformID", "FolderForGenerator", "FolderForGeneratorIsLocalSameServer")
values ('00000000000000000000000000000001', '/tmp/BISuit/Generator/', 1);
