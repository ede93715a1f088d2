-- The trade overview's schema, in Transact-SQL: the tables, views and base rows that its queries
-- name. Amounts and quantities are signed: a receipt's stock lines add, a sale's take away.
create table tradebill (trbcode varchar(20) primary key, trbtype varchar(2), trbtimestamp datetime,
	trbdept varchar(20), trbstore varchar(20), trbempl varchar(20), trbbranch varchar(20), trboperstamp varchar(20),
	trbnum decimal(18,2), trbamt decimal(18,2), trboffer decimal(18,2), trbsettl decimal(18,2), trbstat varchar(1));
create table trademore (trmbill varchar(20) primary key, trmdept varchar(20), trmorder varchar(20), trmman varchar(40),
	trmtel varchar(40), trmaddr varchar(100));
create table deptinfo (dpicode varchar(20) primary key, dpiname varchar(40));
create table branchinfo (bricode varchar(20) primary key, briname varchar(40));
create table storeinfo (sricode varchar(20) primary key, sriname varchar(40));
create table emplinfo (emicode varchar(20) primary key, eminame varchar(40));
create table operinfo (opicode varchar(20) primary key, opiname varchar(40));
create table goodsinfo (gdicode varchar(20) primary key, gdiname varchar(40), gdiminnum decimal(18,2), gdimaxnum decimal(18,2));
create table stockitem (stibill varchar(20), stigoods varchar(20), stinum decimal(18,2), sticost decimal(18,2), stiamt decimal(18,2));
create table subjectinfo (sbicode varchar(20) primary key, sbiname varchar(40), sbiparent varchar(20), sbidirect varchar(1));
create table moneyitem (mnibill varchar(20), mnisubject varchar(20), mnidebit decimal(18,2), mnicredit decimal(18,2));
create table billtype (bltcode varchar(2) primary key, bltname varchar(40));

insert into billtype values ('03', '进货'), ('04', '销售'), ('07', '进货退货'), ('08', '销售退货');
insert into subjectinfo values ('0101', '现金', '01', 'D'), ('0102', '银行存款', '01', 'D'),
	('0104', '应收账款', '01', 'D'), ('0201', '应付账款', '02', 'C');
go
-- The bills that count: those whose trbstat is '1'.
create view vnormalbill as select * from tradebill where trbstat = '1';
go
create view vstocklist as select trbstore as stlstore, stigoods as stlgoods, sum(stinum) as stlnum
	from vnormalbill, stockitem where trbcode = stibill group by trbstore, stigoods;
go
create view vmoneylist as select mnisubject as mnlsubject, sum(mnidebit - mnicredit) as mnlamt
	from vnormalbill, moneyitem where trbcode = mnibill group by mnisubject;
go
