-- Stand-in for the CMS's database schema: only the tables and columns that the compare queries
-- read. Both sample sites (local.sql, remote.sql) are loaded on top of it.
create table umbracoNode (id int primary key, text nvarchar(255), nodeObjectType uniqueidentifier);
create table cmsContentType (nodeId int, alias nvarchar(255), icon nvarchar(255), thumbnail nvarchar(255), description nvarchar(1500), masterContentType int);
create table cmsDocumentType (contentTypeNodeId int, templateNodeId int, IsDefault bit);
create table cmsTemplate (nodeId int, master int, alias nvarchar(100), design ntext);
create table cmsContentTypeAllowedContentType (Id int, AllowedId int);
create table cmsTab (id int, text nvarchar(255));
create table cmsPropertyType (contentTypeId int, tabId int, dataTypeId int, alias nvarchar(255), name nvarchar(255));
create table cmsDataType (nodeId int, controlId uniqueidentifier, dbType nvarchar(50));
create table cmsDataTypePreValues (dataTypeNodeId int, value ntext);
create table cmsDictionary (pk int, id uniqueidentifier, parent uniqueidentifier, [key] nvarchar(1000));
create table cmsLanguageText (languageId int, UniqueId uniqueidentifier, value nvarchar(1000));
create table cmsMacro (id int, macroAlias nvarchar(255), macroXSLT nvarchar(255), macroScriptType nvarchar(255), macroScriptAssembly nvarchar(255), macroPython nvarchar(255), macroUseInEditor bit, macroRefreshRate int, macroCacheByPage bit, macroCachePersonalized bit, macroDontRender bit);
create table cmsMacroProperty (macro int, macroPropertyAlias nvarchar(50));
create table umbracoRelationType (id int, dual bit, parentObjectType uniqueidentifier, childObjectType uniqueidentifier, alias nvarchar(100));
create table umbracoAppTree (treeAlias nvarchar(150), treeTitle nvarchar(255), treeHandlerAssembly nvarchar(255), treeHandlerType nvarchar(255));
create table umbracoLanguage (id int, languageISOCode nvarchar(10), languageCultureName nvarchar(100));
