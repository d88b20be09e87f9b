-- Stand-in for the hospital's own SQL Server database that Checkup.Server's HospitalController and HospitalDbContext
-- read (and VNPRES, which they write). That database can't be had: this PostgreSQL script makes its schema (no data)
-- so that the controller's SQL runs unchanged.
-- * Schema dbo holds the tables with lower-case names: the controller's raw SQL names them unquoted (dbo.VNMST,
--   dbo.PATIENT_NAME.HN, ...), which PostgreSQL folds to lower case.
-- * Schema public holds views with the quoted upper-case names that EF's own queries use ("VNMST", "PATIENT_NAME",
--   "ResultView", ...); they are simple views, so EF can also insert into and delete from "VNPRES".
-- * The connection string sets "Search Path=dbo,public".
-- * T-SQL joins strings with +: the operator text + text does the same here.
-- scripts/start-postgres.sh loads it into the database "hospital".

CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

CREATE SCHEMA dbo;

CREATE TABLE dbo.patient_name (
    hn        varchar(20) PRIMARY KEY,
    firstname varchar(100),
    lastname  varchar(100)
);

CREATE TABLE dbo.patient_info (
    hn            varchar(20) PRIMARY KEY,
    sex           smallint NOT NULL,
    birthdatetime timestamp NOT NULL
);

-- REFTYPE '01' is the citizen ID.
CREATE TABLE dbo.patient_ref (
    hn      varchar(20) NOT NULL,
    reftype varchar(2)  NOT NULL,
    ref     varchar(50) NOT NULL
);

CREATE TABLE dbo.vnmst (
    visitdate timestamp   NOT NULL,
    vn        varchar(20) NOT NULL,
    hn        varchar(20) NOT NULL,
    PRIMARY KEY (visitdate, vn)
);

CREATE TABLE dbo.vnpres (
    visitdate timestamp   NOT NULL,
    vn        varchar(20) NOT NULL,
    suffix    smallint    NOT NULL,
    doctor    varchar(20),
    clinic    varchar(20),
    PRIMARY KEY (visitdate, vn, suffix)
);

CREATE TABLE dbo.xrayreq (
    requestno     varchar(20) PRIMARY KEY,
    hn            varchar(20) NOT NULL,
    entrydatetime timestamp   NOT NULL
);

CREATE TABLE dbo.xrayresult (
    requestno  varchar(20) NOT NULL,
    resultmemo text
);

-- The lab results view of the hospital (one row a lab result); a table here.
CREATE TABLE dbo.resultview (
    hn              varchar(20) NOT NULL,
    requestdate     timestamp   NOT NULL,
    internallabcode varchar(20),
    databaselabname varchar(200),
    result          varchar(200),
    normallimit     varchar(200),
    itmun           varchar(50),
    "กลุ่ม"         varchar(100)
);

CREATE VIEW public."PATIENT_NAME" AS
    SELECT hn AS "HN", firstname AS "FIRSTNAME", lastname AS "LASTNAME" FROM dbo.patient_name;

CREATE VIEW public."PATIENT_INFO" AS
    SELECT hn AS "HN", sex AS "SEX", birthdatetime AS "BIRTHDATETIME" FROM dbo.patient_info;

CREATE VIEW public."VNMST" AS
    SELECT visitdate AS "VISITDATE", vn AS "VN", hn AS "HN" FROM dbo.vnmst;

CREATE VIEW public."VNPRES" AS
    SELECT visitdate AS "VISITDATE", vn AS "VN", suffix AS "SUFFIX", doctor AS "DOCTOR", clinic AS "CLINIC"
    FROM dbo.vnpres;

CREATE VIEW public."ResultView" AS
    SELECT hn AS "HN", requestdate AS "RequestDate", internallabcode AS "InternalLabCode",
           databaselabname AS "DatabaseLabName", result AS "result",
           normallimit AS "NormalLimit", itmun AS "ITMUN", "กลุ่ม"
    FROM dbo.resultview;
