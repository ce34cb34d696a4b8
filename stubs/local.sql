-- Sample data of the local site (the CMS's own database), loaded on top of schema.sql. For each
-- item kind: one item the same as on the remote site, one that differs from it, and one that only
-- this site has.
insert into umbracoNode values
 (1000, 'Master', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'), (1001, 'Home page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'),
 (1002, 'Text page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'), (1003, 'News page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'),
 (1010, 'Textstring', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'), (1011, 'Rich Text Editor', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (1012, 'Related Links', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'), (1013, 'Approved Color', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (1014, 'Date Picker', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (1020, 'Home', 'A2CB7800-F571-4787-9638-BC48539A0EFB'), (1021, 'Text Page', 'A2CB7800-F571-4787-9638-BC48539A0EFB'),
 (1022, 'News Item', 'A2CB7800-F571-4787-9638-BC48539A0EFB'),
 (1030, 'Image', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'), (1031, 'Folder', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'),
 (1032, 'File', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'),
 (1040, 'Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'), (1041, 'Premium Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'),
 (1042, 'Staff Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'),
 (1050, 'Members', '366E63B9-880F-4E13-A61C-98069B029728'), (1051, 'Editors', '366E63B9-880F-4E13-A61C-98069B029728');

insert into cmsTemplate values
 (1000, null, 'master', '<html><body><asp:ContentPlaceHolder Id="main" runat="server" /></body></html>'),
 (1001, 1000, 'homePage', '<h1>Home</h1>'), (1002, 1000, 'textPage', '<div class="text"></div>'),
 (1003, 1000, 'newsPage', '<div class="news"></div>');

insert into cmsDataType values
 (1010, 'EC15C1E5-9D90-422A-AA52-4F7622C63BEA', 'Nvarchar'), (1011, '5E9B75AE-FACE-41C8-B47E-5F4B0FD82F83', 'Ntext'),
 (1012, '71B8AD1A-8DC2-425C-B6B8-FAA158075E63', 'Ntext'), (1013, 'A74EA9C9-8E18-4D2A-8CF6-73C6206C5DA6', 'Nvarchar'),
 (1014, '23E93522-3200-44E2-9F29-E61A6FCBB79A', 'Date');
insert into cmsDataTypePreValues values (1012, '1046|Home'), (1012, '1047|News'), (1013, 'Red'), (1013, 'Blue');

insert into cmsContentType values
 (1020, 'home', 'home.gif', 'doc.png', 'The home page', 0), (1021, 'textPage', 'doc.gif', 'doc.png', 'A page of text', 1020),
 (1022, 'newsItem', 'news.gif', 'doc.png', 'A news item', 1020),
 (1030, 'Image', 'mediaPhoto.gif', 'mediaPhoto.png', 'An image', 0), (1031, 'Folder', 'folder.gif', 'folder.png', 'A folder', 0),
 (1032, 'File', 'mediaFile.gif', 'mediaFile.png', 'A file', 0),
 (1040, 'member', 'member.gif', 'member.png', 'A member', 0), (1041, 'premiumMember', 'member.gif', 'member.png', 'A paying member', 0),
 (1042, 'staffMember', 'member.gif', 'member.png', 'A member of staff', 0);
insert into cmsDocumentType values (1020, 1001, 1), (1021, 1002, 1), (1022, 1003, 1);
insert into cmsContentTypeAllowedContentType values (1020, 1021), (1031, 1030);
insert into cmsTab values (1, 'Content');
insert into cmsPropertyType values
 (1020, 1, 1011, 'bodyText', 'Body text'), (1021, 1, 1011, 'bodyText', 'Body text'), (1021, 1, 1010, 'summary', 'Summary'),
 (1022, 1, 1014, 'publishDate', 'Publish date'), (1030, 1, 1010, 'umbracoFile', 'Upload image'),
 (1040, null, 1010, 'nickname', 'Nickname'), (1041, null, 1010, 'level', 'Level'), (1042, null, 1010, 'department', 'Department');

insert into cmsDictionary values
 (1, 'D1000000-0000-0000-0000-000000000001', null, 'Welcome'), (2, 'D1000000-0000-0000-0000-000000000002', null, 'Goodbye'),
 (3, 'D1000000-0000-0000-0000-000000000003', 'D1000000-0000-0000-0000-000000000001', 'ReadMore');
insert into cmsLanguageText values
 (1, 'D1000000-0000-0000-0000-000000000001', 'Welcome'), (1, 'D1000000-0000-0000-0000-000000000002', 'Goodbye'),
 (1, 'D1000000-0000-0000-0000-000000000003', 'Read more');

insert into cmsMacro values
 (1, 'navigation', 'navigation.xslt', '', '', '', 1, 0, 1, 0, 0), (2, 'breadcrumb', 'breadcrumb.xslt', '', '', '', 1, 0, 1, 0, 0),
 (3, 'sitemap', 'sitemap.xslt', '', '', '', 0, 0, 1, 0, 0);
insert into cmsMacroProperty values (1, 'startNode'), (2, 'separator'), (3, 'maxLevel');

insert into umbracoRelationType values
 (1, 0, 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'relateDocumentOnCopy'),
 (2, 0, 'B796F64C-1F99-4FFB-B886-4BF4BC011A9C', 'B796F64C-1F99-4FFB-B886-4BF4BC011A9C', 'relateParentDocumentOnDelete'),
 (3, 1, 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'relatedProducts');

insert into umbracoAppTree values
 ('content', 'Content', 'umbraco', 'loadContent'), ('analytics', 'Analytics', 'Analytics.Core', 'loadAnalytics'),
 ('forms', 'Forms', 'Forms.Core', 'loadForms'), ('blog', 'Blog', 'Blog.Core', 'loadBlog');

insert into umbracoLanguage values (1, 'en-US', 'English (United States)'), (2, 'da-DK', 'Danish (Denmark)'), (3, 'fr-FR', 'French (France)');
