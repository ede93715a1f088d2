-- Stand-in for Microsoft SQL Server: what Transact-SQL has and PostgreSQL lacks, for the program's
-- queries.
create domain datetime as timestamp;

create function isnull(numeric, numeric) returns numeric
	as 'select coalesce($1, $2)' language sql immutable;

-- convert(varchar(N), x, 120): 'yyyy-mm-dd hh:mi:ss' cut to N characters.
create function convert_varchar(integer, timestamp, integer) returns text
	as 'select left(to_char($2, ''YYYY-MM-DD HH24:MI:SS''), $1)' language sql immutable;

-- convert(datetime, text): a datetime from 'yyyy' or 'yyyy-mm-dd'.
create function convert_datetime(text) returns timestamp
	as 'select to_timestamp($1, ''YYYY-MM-DD'')::timestamp' language sql immutable;

create operator + (leftarg = text, rightarg = text, function = textcat);
