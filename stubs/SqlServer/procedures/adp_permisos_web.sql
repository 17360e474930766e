-- SQL Server's stand-in: the user's permission codes on a program.
SELECT cod_permiso FROM adpermisos WHERE codprg = @s_8_codprg AND login = @s_16_login;
