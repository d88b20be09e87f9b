-- Stand-in for SQL Server's rowversion on PostgreSQL (the checkup database of Checkup.Server).
-- SQL Server gives a [Timestamp] column a new value on every insert and update; PostgreSQL does not, so the
-- optimistic concurrency check (409 on a stale RowVersion) could never fail. The server runs this script at its
-- start when "DatabaseProvider" is "PostgreSQL": every table with a "RowVersion" column gets a trigger that sets a
-- new value on each insert and update. It can run any number of times.
CREATE OR REPLACE FUNCTION checkup_new_rowversion() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    NEW."RowVersion" := uuid_send(gen_random_uuid());
    RETURN NEW;
END $$;

DO $$
DECLARE t record;
BEGIN
    FOR t IN SELECT table_schema, table_name FROM information_schema.columns
             WHERE column_name = 'RowVersion' AND table_schema = current_schema() LOOP
        EXECUTE format('DROP TRIGGER IF EXISTS checkup_rowversion ON %I.%I', t.table_schema, t.table_name);
        EXECUTE format('CREATE TRIGGER checkup_rowversion BEFORE INSERT OR UPDATE ON %I.%I '
                       'FOR EACH ROW EXECUTE FUNCTION checkup_new_rowversion()', t.table_schema, t.table_name);
    END LOOP;
END $$;
