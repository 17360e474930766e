-- SQL Server's stand-in: the Visa rechargeable cards of a date and origin.
SELECT nro_tarjeta, saldo FROM adtarjetas_recargables_visa
WHERE cod_adm = @n_2_cod_adm AND fecha_proc = date(@D_16_fecha_proc) AND cod_orisol = @N_5_cod_orisol
ORDER BY nro_tarjeta;
