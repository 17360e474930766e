-- SQL Server's stand-in: the zero-rate instalment rows.
SELECT nro_cuenta, cuota, importe FROM addesarrollo_tasacero ORDER BY nro_cuenta, cuota;
