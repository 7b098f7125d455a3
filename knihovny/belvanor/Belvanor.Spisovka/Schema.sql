-- Databáze Spisovka (MariaDB místo SQL Serveru): tabulky a pohled, které potřebují mapování Belvanor.Spisovka a Belvanor.TISNet.
-- Lze nahrát znovu: vše nejdřív zahodí.
SET FOREIGN_KEY_CHECKS = 0;
DROP VIEW IF EXISTS ZobrazeniPisemnostFunkceZasilka;
DROP TABLE IF EXISTS UlozisteTISu, PrilohaPisemnosti, Zasilka, Pisemnost, PodaciDenik, FunkceUzivatele, UzivatelDs, Historie, WsSada, CiselnikTypZmeny;
SET FOREIGN_KEY_CHECKS = 1;

CREATE TABLE FunkceUzivatele (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    UzivatelId CHAR(36) NULL
);

CREATE TABLE PodaciDenik (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Rok INT NOT NULL
);

CREATE TABLE Pisemnost (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Typ INT NOT NULL,
    Stav TINYINT UNSIGNED NULL,
    VlastnikId CHAR(36) NOT NULL,
    PodaciDenikId CHAR(36) NULL,
    Aktivita INT NOT NULL DEFAULT 10,
    Vec VARCHAR(255) NULL,
    DatumPodani DATETIME(6) NULL
);

CREATE TABLE Zasilka (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    PisemnostId CHAR(36) NOT NULL,
    Poradi INT NOT NULL DEFAULT 1,
    Typ INT NOT NULL,
    Stav TINYINT UNSIGNED NULL,
    ZpusobOdeslani INT NOT NULL,
    ZpusobOdeslaniPodrobne INT NULL,
    Aktivita INT NOT NULL DEFAULT 10,
    DatumVytvoreni DATETIME(6) NOT NULL,
    DatumOdeslani DATETIME(6) NULL,
    DatumDoruceni DATETIME(6) NULL,
    DmID VARCHAR(20) NULL,
    DbID VARCHAR(7) NULL,
    DbIDOwn VARCHAR(7) NULL,
    Nazev VARCHAR(255) NULL,
    Ulice VARCHAR(255) NULL,
    CisloJednaci VARCHAR(50) NULL,
    SpisovaZnacka VARCHAR(50) NULL,
    CisloJednaciOwn VARCHAR(50) NULL,
    SpisovaZnackaOwn VARCHAR(50) NULL,
    KRukam VARCHAR(255) NULL,
    DoVlastnichRukou BOOLEAN NOT NULL DEFAULT 0,
    PovolitDoruceniFikci BOOLEAN NULL,
    dmLegalTitleLaw VARCHAR(10) NULL,
    dmLegalTitleYear INT NULL,
    dmLegalTitleSect VARCHAR(10) NULL,
    dmLegalTitlePar VARCHAR(10) NULL,
    dmLegalTitlePoint VARCHAR(10) NULL,
    Poznamka TEXT NULL,
    KEY IX_Zasilka_DmID (DmID),
    CONSTRAINT FK_Zasilka_Pisemnost FOREIGN KEY (PisemnostId) REFERENCES Pisemnost (Id)
);

CREATE TABLE PrilohaPisemnosti (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    PisemnostId CHAR(36) NOT NULL,
    Nazev VARCHAR(255) NULL,
    PodminkaOdeslaniPrilohy VARCHAR(20) NULL,
    Aktivita INT NOT NULL DEFAULT 10,
    CONSTRAINT FK_PrilohaPisemnosti_Pisemnost FOREIGN KEY (PisemnostId) REFERENCES Pisemnost (Id)
);

-- Úložiště souborů: obsah přílohy pod jejím Id.
CREATE TABLE UlozisteTISu (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    NazevSouboru VARCHAR(255) NULL,
    Data LONGBLOB NULL
);

-- Přihlašovací údaje uživatele do datové schránky (heslo prosté nebo ENC:...).
CREATE TABLE UzivatelDs (
    UzivatelId CHAR(36) NOT NULL PRIMARY KEY,
    DbID VARCHAR(7) NOT NULL,
    Login VARCHAR(100) NULL,
    Heslo VARCHAR(500) NULL,
    Certifikat VARCHAR(500) NULL
);

CREATE TABLE Historie (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    ObjektId CHAR(36) NOT NULL,
    UzivatelId CHAR(36) NOT NULL,
    TypZmeny INT NOT NULL,
    Popis VARCHAR(1000) NULL,
    Datum DATETIME(6) NOT NULL,
    KEY IX_Historie_ObjektId (ObjektId)
);

-- Sada webových služeb ISDS: jeden řádek na službu.
CREATE TABLE WsSada (
    WsSadaId CHAR(36) NOT NULL,
    NazevSluzby VARCHAR(50) NOT NULL,
    UrlPripojeniHeslo VARCHAR(500) NULL,
    UrlPripojeniCertifikat VARCHAR(500) NULL,
    PRIMARY KEY (WsSadaId, NazevSluzby)
);

CREATE TABLE CiselnikTypZmeny (
    Kod INT NOT NULL PRIMARY KEY,
    Text VARCHAR(200) NOT NULL
);

INSERT INTO CiselnikTypZmeny (Kod, Text) VALUES
(100, 'Pořízení písemnosti'),
(400, 'Zásilka bez stavu'),
(430, 'Zásilka připravena k odeslání datovou schránkou'),
(440, 'Zásilka vypravena do datové schránky'),
(441, 'Datová zpráva podána'),
(442, 'Datové zprávě vytvořen otisk a časové razítko'),
(443, 'Datová zpráva neprošla antivirovou kontrolou'),
(444, 'Datová zpráva dodána do datové schránky'),
(445, 'Datová zpráva doručena fikcí'),
(446, 'Datová zpráva doručena přihlášením'),
(447, 'Datová zpráva přečtena'),
(448, 'Datovou zprávu nelze doručit, schránka znepřístupněna'),
(449, 'Obsah datové zprávy smazán'),
(460, 'Zásilka přijata z datové schránky'),
(461, 'Zásilka přenesena do podatelny');

-- Zásilka s její písemností; aktualizovatelný (sloupce zásilky).
CREATE VIEW ZobrazeniPisemnostFunkceZasilka AS
SELECT
    z.Id AS IdZasilky, p.Id, p.Typ, p.Stav, p.Vec,
    z.Stav AS StavZasilky, z.Poradi, z.ZpusobOdeslani, z.DmID, z.DbID, z.DbIDOwn,
    z.DatumOdeslani, z.DatumDoruceni, z.CisloJednaci,
    z.SpisovaZnacka AS ZasilkaSpisovaZnacka, z.CisloJednaciOwn AS ZasilkaCisloJednaciOwn, z.SpisovaZnackaOwn AS ZasilkaSpisovaZnackaOwn,
    z.KRukam, z.DoVlastnichRukou, z.PovolitDoruceniFikci,
    z.dmLegalTitleLaw, z.dmLegalTitleYear, z.dmLegalTitleSect, z.dmLegalTitlePar, z.dmLegalTitlePoint, z.Poznamka
FROM Zasilka z
JOIN Pisemnost p ON p.Id = z.PisemnostId;
