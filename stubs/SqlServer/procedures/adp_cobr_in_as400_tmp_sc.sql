-- SQL Server's stand-in: posts the temporary collections; returns 1 when there were none.
INSERT INTO adcobranzas (fecha, nro_cuenta, importe, cod_adm, nom_arch, login)
SELECT fecha, nro_cuenta, importe, @N_2_cod_adm, @S_30_nom_arch, @S_16_login FROM adcobr_in_as400_tmp;
SELECT CASE WHEN changes() = 0 THEN 'Sin cobranzas a incorporar' ELSE '' END AS "@s_500_ErrMsg",
       CASE WHEN changes() = 0 THEN 1 ELSE 0 END AS "@RETURN_VALUE";
DELETE FROM adcobr_in_as400_tmp;
