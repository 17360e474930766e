-- SQL Server's stand-in: brings the core's collections of a yyyyMMdd date into the temporary table.
INSERT INTO adcobr_in_as400_tmp (fecha, nro_cuenta, importe, login_modif, fecha_modif, term_modif)
SELECT fecha, nro_cuenta, importe, @s_16_login_modif, @d_16_fecha_modif, @s_15_term_modif
FROM adcobranzas_core WHERE fecha = @S_8_fecha;
SELECT CASE WHEN changes() = 0 THEN 'No hay cobranzas del ' || @S_8_fecha ELSE '' END AS "@S_200_msgErr";
