-- SQL Server's stand-in: the administradoras' parameters, one or all.
SELECT cod_adm, descripcion, dir_output_mainframe FROM adadministradoras
WHERE @n_2_cod_adm IS NULL OR cod_adm = @n_2_cod_adm
ORDER BY cod_adm;
