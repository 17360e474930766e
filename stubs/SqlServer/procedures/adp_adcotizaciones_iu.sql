-- SQL Server's stand-in: writes a currency's rate of a date.
INSERT INTO adcotizaciones (cod_mon, fecha_cot, comprador_cot, vendedor_cot, login_modif, fecha_modif, term_modif)
VALUES (@N_1_cod_mon, @d_16_fecha_cot, @n_13_comprador_cot, @n_13_vendedor_cot, @s_16_login_modif, @d_16_fecha_modif,
    @s_15_term_modif)
ON CONFLICT (cod_mon, fecha_cot) DO UPDATE SET comprador_cot = excluded.comprador_cot, vendedor_cot = excluded.vendedor_cot,
    login_modif = excluded.login_modif, fecha_modif = excluded.fecha_modif, term_modif = excluded.term_modif;
