-- Site data of the example. Key 1 of a table is its "none" record.
INSERT INTO Contact (ContactKey, FirstName, LastName, EMail, CorrespondenceDelivery) VALUES (1, '', '(none)', '', 0);
INSERT INTO Contact (ContactKey, FirstName, LastName, EMail, CorrespondenceDelivery) VALUES (2, 'Ann', 'Archer', 'ann.archer@example.org', 2);
INSERT INTO Contact (ContactKey, FirstName, LastName, EMail, CorrespondenceDelivery) VALUES (3, 'Ben', 'Brook', 'ben.brook@example.org', 1);
INSERT INTO CorrespondenceProcessSetup (CorrespondenceProcessSetupKey, Name, CorrespondenceFilePath, IsSavedInFileSystem, CorrespondenceDelivery) VALUES (1, '(none)', '', 0, 0);
INSERT INTO CorrespondenceProcessSetup (CorrespondenceProcessSetupKey, Name, CorrespondenceFilePath, IsSavedInFileSystem, CorrespondenceDelivery) VALUES (2, 'General reports', 'data/Correspondence', 1, 1);
INSERT INTO UserAccess (UserName, AccessId) VALUES ('clerk', 100);
