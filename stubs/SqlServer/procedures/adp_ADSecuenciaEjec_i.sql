-- SQL Server's stand-in: records that a step was run from a terminal.
INSERT INTO adsecuencia_ejec (codpaso_bat, terminal, fecha) VALUES (@S_100_codpaso_bat, @s_15_terminal, datetime('now'));
