-- SQL Server's stand-in: an administradora's currency codes.
SELECT cod_mon, codmon_adm FROM admonedas_adm WHERE cod_adm = @N_2_cod_adm ORDER BY cod_mon;
