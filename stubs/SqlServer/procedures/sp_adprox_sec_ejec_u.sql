-- SQL Server's stand-in: writes the program's next step number.
INSERT INTO adprox_sec_ejec (codprg, prox_nro_arch, desc_paso, fecha_modif, login_modif, term_modif)
VALUES (@S_8_CodPrg, @N_3_prox_nro_arch, @S_100_desc_paso, @D_16_fecha_modif, @S_16_login_modif, @S_15_term_modif)
ON CONFLICT (codprg) DO UPDATE SET prox_nro_arch = excluded.prox_nro_arch, desc_paso = excluded.desc_paso,
    fecha_modif = excluded.fecha_modif, login_modif = excluded.login_modif, term_modif = excluded.term_modif;
