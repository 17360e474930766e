-- SQL Server's stand-in: writes a procedure's log line when @I_10_GrabaLog is 1, after clearing that procedure's
-- earlier lines when @I_10_Limpia is 1.
DELETE FROM adlog_sp WHERE @I_10_Limpia = 1 AND storedproc = @S_30_StoredProc;
INSERT INTO adlog_sp (storedproc, texto, tab, fecha)
SELECT @S_30_StoredProc, @S_500_Texto, @N_1_tab, datetime('now') WHERE @I_10_GrabaLog = 1;
