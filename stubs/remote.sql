-- Sample data of the remote site, loaded on top of schema.sql. Its ids differ from the local
-- site's. For each item kind: one item the same as on the local site, one that differs from it,
-- and one that only this site has.
insert into umbracoNode values
 (2000, 'Master', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'), (2001, 'Home page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'),
 (2002, 'Text page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'), (2003, 'Event page', '6FBDE604-4178-42CE-A10B-8A2600A2F07D'),
 (2010, 'Textstring', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'), (2011, 'Rich Text Editor', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (2012, 'Related Links', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'), (2013, 'Approved Color', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (2014, 'Media Picker', '30A2A501-1978-4DDB-A57B-F7EFED43BA3C'),
 (2020, 'Home', 'A2CB7800-F571-4787-9638-BC48539A0EFB'), (2021, 'Text Page', 'A2CB7800-F571-4787-9638-BC48539A0EFB'),
 (2022, 'Event Item', 'A2CB7800-F571-4787-9638-BC48539A0EFB'),
 (2030, 'Image', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'), (2031, 'Folder', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'),
 (2032, 'Video', '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'),
 (2040, 'Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'), (2041, 'Premium Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'),
 (2042, 'Guest Member', '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'),
 (2050, 'Members', '366E63B9-880F-4E13-A61C-98069B029728'), (2051, 'Guests', '366E63B9-880F-4E13-A61C-98069B029728');

insert into cmsTemplate values
 (2000, null, 'master', '<html><body><asp:ContentPlaceHolder Id="main" runat="server" /></body></html>'),
 (2001, 2000, 'homePage', '<h1>Home</h1>'), (2002, 2000, 'textPage', '<div class="page"></div>'),
 (2003, 2000, 'eventPage', '<div class="event"></div>');

insert into cmsDataType values
 (2010, 'EC15C1E5-9D90-422A-AA52-4F7622C63BEA', 'Nvarchar'), (2011, '5E9B75AE-FACE-41C8-B47E-5F4B0FD82F83', 'Ntext'),
 (2012, '71B8AD1A-8DC2-425C-B6B8-FAA158075E63', 'Ntext'), (2013, 'A74EA9C9-8E18-4D2A-8CF6-73C6206C5DA6', 'Nvarchar'),
 (2014, 'EAD69342-F06D-4253-83AC-28000225583B', 'Integer');
insert into cmsDataTypePreValues values (2012, '2046|Home'), (2012, '2047|News'), (2013, 'Red'), (2013, 'Green'), (2013, 'Dark|Green');

insert into cmsContentType values
 (2020, 'home', 'home.gif', 'doc.png', 'The home page', 0), (2021, 'textPage', 'doc.gif', 'doc.png', 'A page of text', 0),
 (2022, 'eventItem', 'event.gif', 'doc.png', 'An event', 2020),
 (2030, 'Image', 'mediaPhoto.gif', 'mediaPhoto.png', 'An image', 0), (2031, 'Folder', 'folderOpen.gif', 'folder.png', 'A folder', 0),
 (2032, 'Video', 'mediaVideo.gif', 'mediaVideo.png', 'A video', 0),
 (2040, 'member', 'member.gif', 'member.png', 'A member', 0), (2041, 'premiumMember', 'member.gif', 'member.png', 'A paying member', 0),
 (2042, 'guestMember', 'member.gif', 'member.png', 'A guest', 0);
insert into cmsDocumentType values (2020, 2001, 1), (2021, 2002, 1), (2022, 2003, 1);
insert into cmsContentTypeAllowedContentType values (2020, 2021);
insert into cmsTab values (5, 'Content');
insert into cmsPropertyType values
 (2020, 5, 2011, 'bodyText', 'Body text'), (2021, 5, 2011, 'bodyText', 'Body text'),
 (2022, 5, 2014, 'eventImage', 'Event image'), (2030, 5, 2010, 'umbracoFile', 'Upload image'), (2032, 5, 2010, 'umbracoFile', 'Upload video'),
 (2040, null, 2010, 'nickname', 'Nickname'), (2041, null, 2010, 'level', 'Tier'), (2042, null, 2010, 'visits', 'Visits');

insert into cmsDictionary values
 (11, 'E2000000-0000-0000-0000-000000000001', null, 'Welcome'), (12, 'E2000000-0000-0000-0000-000000000002', null, 'Goodbye'),
 (13, 'E2000000-0000-0000-0000-000000000003', null, 'Search');
insert into cmsLanguageText values
 (1, 'E2000000-0000-0000-0000-000000000001', 'Welcome'), (1, 'E2000000-0000-0000-0000-000000000002', 'Bye'),
 (1, 'E2000000-0000-0000-0000-000000000003', 'Search');

insert into cmsMacro values
 (1, 'navigation', 'navigation.xslt', '', '', '', 1, 0, 1, 0, 0), (2, 'breadcrumb', 'breadcrumb.xslt', '', '', '', 1, 3600, 1, 0, 0),
 (4, 'latestNews', 'latestNews.xslt', '', '', '', 1, 0, 1, 0, 0);
insert into cmsMacroProperty values (1, 'startNode'), (2, 'separator'), (4, 'count');

insert into umbracoRelationType values
 (1, 0, 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'relateDocumentOnCopy'),
 (2, 1, 'B796F64C-1F99-4FFB-B886-4BF4BC011A9C', 'B796F64C-1F99-4FFB-B886-4BF4BC011A9C', 'relateParentDocumentOnDelete'),
 (4, 1, 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'C66BA18E-EAF3-4CFF-8A22-41B16D66A972', 'relatedArticles');

insert into umbracoAppTree values
 ('content', 'Content', 'umbraco', 'loadContent'), ('analytics', 'Analytics', 'Analytics.Core', 'loadAnalytics'),
 ('forms', 'Web forms', 'Forms.Core', 'loadForms'), ('shop', 'Shop', 'Shop.Core', 'loadShop');

insert into umbracoLanguage values (1, 'en-US', 'English (United States)'), (2, 'da-DK', 'Dansk (Danmark)'), (4, 'de-DE', 'German (Germany)');
