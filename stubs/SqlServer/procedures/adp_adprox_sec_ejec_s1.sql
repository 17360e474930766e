-- SQL Server's stand-in: the next step numbers recorded, the latest last.
SELECT prox_nro_arch FROM adprox_sec_ejec ORDER BY fecha_modif;
