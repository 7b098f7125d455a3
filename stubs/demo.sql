-- Ukázková podatelna (data pro zástupce SQL Serveru): dva úřady, každý se svou datovou schránkou v zástupci ISDS
-- (stubs/isds/schranky.json): uživatel s přihlášením do DS, funkce uživatele, podací deník letošního roku,
-- sada webových služeb na zástupce ISDS a jedna písemnost prvního úřadu připravená k odeslání druhému.
-- Úřad 1: schránka pd7a2k3, heslo uložené prostě. Úřad 2: schránka mu9b4x2, heslo uložené šifrovaně (README.md).

INSERT INTO FunkceUzivatele (Id, UzivatelId) VALUES
('11111111-0000-4000-8000-000000000111', '11111111-0000-4000-8000-000000000101'),
('11111111-0000-4000-8000-000000000211', '11111111-0000-4000-8000-000000000201');

INSERT INTO PodaciDenik (Id, Rok) VALUES
('11111111-0000-4000-8000-000000000121', YEAR(CURDATE())),
('11111111-0000-4000-8000-000000000221', YEAR(CURDATE()));

INSERT INTO UzivatelDs (UzivatelId, DbID, Login, Heslo, Certifikat) VALUES
('11111111-0000-4000-8000-000000000101', 'pd7a2k3', 'podatelna1', 'Heslo1234', NULL),
('11111111-0000-4000-8000-000000000201', 'mu9b4x2', 'podatelna2', 'ENC:FV9s4NWdpQq40dBwZxeTKfWa02/pH0bC8nz94o7H7wU=', NULL);

INSERT INTO WsSada (WsSadaId, NazevSluzby, UrlPripojeniHeslo, UrlPripojeniCertifikat) VALUES
('11111111-0000-4000-8000-000000000001', 'dmInfoWebService', 'http://127.0.0.1:8765/DS/dx', NULL),
('11111111-0000-4000-8000-000000000001', 'dmOperationsWebService', 'http://127.0.0.1:8765/DS/dz', NULL),
('11111111-0000-4000-8000-000000000001', 'DataBoxSearchWebService', 'http://127.0.0.1:8765/DS/df', NULL),
('11111111-0000-4000-8000-000000000001', 'DataBoxAccessWebService', 'http://127.0.0.1:8765/DS/DsManage', NULL);

INSERT INTO Pisemnost (Id, Typ, Stav, VlastnikId, PodaciDenikId, Aktivita, Vec, DatumPodani) VALUES
('11111111-0000-4000-8000-000000000131', 100, 10, '11111111-0000-4000-8000-000000000111', '11111111-0000-4000-8000-000000000121',
 10, 'Žádost o součinnost', NOW(6));

INSERT INTO Zasilka (Id, PisemnostId, Poradi, Typ, Stav, ZpusobOdeslani, ZpusobOdeslaniPodrobne, Aktivita, DatumVytvoreni,
    DbID, DbIDOwn, Nazev, Ulice, CisloJednaci, SpisovaZnacka, CisloJednaciOwn, SpisovaZnackaOwn, KRukam, DoVlastnichRukou, PovolitDoruceniFikci) VALUES
('11111111-0000-4000-8000-000000000141', '11111111-0000-4000-8000-000000000131', 1, 10, 30, 40, 440, 10, NOW(6),
 'mu9b4x2', 'pd7a2k3', 'Obecní úřad Dolní Lhota', 'Hlavní 3, Dolní Lhota', 'MUHL/123/2026', 'SZ-45/2026', 'OUDL/7/2026', 'SZ-DL-2/2026',
 'Petr Svoboda', 0, 1);

INSERT INTO PrilohaPisemnosti (Id, PisemnostId, Nazev, PodminkaOdeslaniPrilohy, Aktivita) VALUES
('11111111-0000-4000-8000-000000000151', '11111111-0000-4000-8000-000000000131', 'zadost.txt', 'pouzeds', 10),
('11111111-0000-4000-8000-000000000152', '11111111-0000-4000-8000-000000000131', 'priloha.txt', 'vzdy', 10);

INSERT INTO UlozisteTISu (Id, NazevSouboru, Data) VALUES
('11111111-0000-4000-8000-000000000151', 'zadost.txt', 'Žádáme o součinnost ve věci SZ-45/2026.'),
('11111111-0000-4000-8000-000000000152', 'priloha.txt', 'Příloha: seznam podkladů.');
