-- Database objects the back end needs: the request log and the paging procedure.
-- Batches are separated by GO lines; every batch can be run again on an existing database.

if not exists (select * from sysobjects where id = object_id(N'[日志]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [日志] (
    ID int identity(1,1) primary key,
    UserID nvarchar(50),
    TypeID nvarchar(50),
    名称 nvarchar(max),
    参数 nvarchar(max),
    子组件 nvarchar(200),
    时间 datetime
)
GO

if exists (select * from sysobjects where id = object_id(N'[_日志_增加]'))
    drop procedure [_日志_增加]
GO

-- Adds one row to the request log, stamped with the current time.
create procedure [_日志_增加]
    @UserID nvarchar(50),
    @TypeID nvarchar(50),
    @名称 nvarchar(max),
    @参数 nvarchar(max),
    @子组件 nvarchar(200)
as
begin
    set nocount on
    insert into [日志] (UserID, TypeID, 名称, 参数, 子组件, 时间)
    values (@UserID, @TypeID, @名称, @参数, @子组件, getdate())
end
GO

if exists (select * from sysobjects where id = object_id(N'sp_xt_pagesplit1'))
    drop procedure sp_xt_pagesplit1
GO

-- One page of @tbname: rows numbered by @fieldorder (or @fieldkey when @fieldorder is empty),
-- filtered by @where when it is not blank. The page is the one result set (its first column is
-- RowNumber); @itemcount gets the number of matching rows and @pagecount the number of pages.
create procedure sp_xt_pagesplit1
    @tbname nvarchar(max),
    @fieldkey nvarchar(max),
    @where nvarchar(max),
    @fieldshow nvarchar(max),
    @fieldorder nvarchar(max),
    @pagecurrent int,
    @pagesize int,
    @pagecount int output,
    @itemcount int output
as
begin
    set nocount on
    declare @sql nvarchar(max)
    declare @wheresql nvarchar(max)
    declare @ordersql nvarchar(max)

    if @where is null or ltrim(rtrim(@where)) = ''
        set @wheresql = N''
    else
        set @wheresql = concat(N' where ', @where)

    if @fieldorder is null or ltrim(rtrim(@fieldorder)) = ''
        set @ordersql = @fieldkey
    else
        set @ordersql = @fieldorder

    if @fieldshow is null or ltrim(rtrim(@fieldshow)) = ''
        set @fieldshow = N'*'
    if @pagesize is null or @pagesize < 1
        set @pagesize = 10
    if @pagecurrent is null or @pagecurrent < 1
        set @pagecurrent = 1

    set @sql = concat(N'select @n = count(*) from ', @tbname, @wheresql)
    exec sp_executesql @sql, N'@n int output', @n = @itemcount output
    set @pagecount = ceiling(@itemcount * 1.0 / @pagesize)

    set @sql = concat(N'select * from (select row_number() over (order by ', @ordersql, N') as RowNumber, ',
        @fieldshow, N' from ', @tbname, @wheresql, N') as t_page where RowNumber > ',
        (@pagecurrent - 1) * @pagesize, N' and RowNumber <= ', @pagecurrent * @pagesize,
        N' order by RowNumber')
    exec (@sql)
end
GO
