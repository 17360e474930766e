-- SQL Server's stand-in: an administradora's rechargeable product types.
SELECT cod_prod, descripcion FROM adtipos_prod_recargable WHERE cod_adm = @n_2_cod_adm ORDER BY cod_prod;
