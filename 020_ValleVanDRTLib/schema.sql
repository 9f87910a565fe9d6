-- Tables that the delivery-note tracking (DRT) reads and writes, one set per client directory.
-- Columns and types as the DRT SQL uses them, artikel is a string unless setup.ini [DRT] Num_Artikel=1.
-- Time stamps of the drt_ tables are strings yyyyMMddHHmmss.
CREATE TABLE mandanten (liefer VARCHAR(254));
CREATE TABLE richtung (richtung INTEGER, buchtyp INTEGER);
CREATE TABLE lager (lager INTEGER, maxcbm NUMERIC(10,2));

CREATE TABLE lfs100 (lfs_guid VARCHAR(38), richtung INTEGER, dat_zweit DATE, zeit_zweit VARCHAR(8));
CREATE TABLE lfs200 (LIKE lfs100);
CREATE TABLE lfs500 (LIKE lfs100);
CREATE TABLE drt_lfsreset (LIKE lfs100);
CREATE TABLE lfsart10 (la_guid VARCHAR(38), lfs_guid VARCHAR(38), lnummer INTEGER, artikel VARCHAR(20),
  lag_von INTEGER, lag_nach INTEGER, netto NUMERIC(12,3), drt_done BOOLEAN DEFAULT FALSE);
CREATE TABLE lfsart20 (LIKE lfsart10 INCLUDING DEFAULTS);
CREATE TABLE lfsart50 (LIKE lfsart10 INCLUDING DEFAULTS);
CREATE TABLE drt_lfsartreset (LIKE lfsart10 INCLUDING DEFAULTS);

CREATE TABLE drt_leer (leerung INTEGER, lager INTEGER, artikel VARCHAR(20), leer_ts VARCHAR(14), drt_done BOOLEAN DEFAULT FALSE);
CREATE TABLE drt_umlag (ulnummer INTEGER, um_ts VARCHAR(14), lag_von INTEGER, artikel VARCHAR(20), net_von NUMERIC(12,3),
  lag_nach1 INTEGER, art_neu1 VARCHAR(20), net_nach1 NUMERIC(12,3),
  lag_nach2 INTEGER, art_neu2 VARCHAR(20), net_nach2 NUMERIC(12,3),
  lag_nach3 INTEGER, art_neu3 VARCHAR(20), net_nach3 NUMERIC(12,3),
  gueltig BOOLEAN, drt_done BOOLEAN DEFAULT FALSE);
CREATE TABLE drt_lager (guid VARCHAR(38), lager INTEGER, ein_ts VARCHAR(14), artikel VARCHAR(20), lnummer INTEGER,
  lfs_guid VARCHAR(38), la_guid VARCHAR(38), ulnummer INTEGER, netto NUMERIC(12,3), geleert BOOLEAN, leerung INTEGER);
CREATE TABLE drt_ausein (guid VARCHAR(38), lnum_aus INTEGER, alfs_guid VARCHAR(38), ala_guid VARCHAR(38), aus_ts VARCHAR(14),
  lager INTEGER, artikel VARCHAR(20), lnum_ein INTEGER, elfs_guid VARCHAR(38), ela_guid VARCHAR(38), base BOOLEAN);

CREATE TABLE lagerpos (lager INTEGER, artikel VARCHAR(20), input NUMERIC(12,3), output NUMERIC(12,3), bestand NUMERIC(12,3),
  maxcbm NUMERIC(10,2));
CREATE TABLE lagerbuch (nummer INTEGER, datum DATE, zeit VARCHAR(5), nutzer VARCHAR(10), lnummer INTEGER, lager INTEGER,
  artikel VARCHAR(20), best_alt NUMERIC(12,3), input NUMERIC(12,3), output NUMERIC(12,3), best_neu NUMERIC(12,3),
  bemerk VARCHAR(60));
