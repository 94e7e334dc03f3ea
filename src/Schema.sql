-- The Welririx store: users' rights, contacts and the correspondence process.
CREATE TABLE UserAccess (
    UserName TEXT NOT NULL,
    AccessId INTEGER NOT NULL,
    PRIMARY KEY (UserName, AccessId)
);

CREATE TABLE Contact (
    ContactKey INTEGER PRIMARY KEY AUTOINCREMENT,
    FirstName TEXT,
    LastName TEXT,
    EMail TEXT,
    CorrespondenceDelivery INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CorrespondenceProcessSetup (
    CorrespondenceProcessSetupKey INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    CorrespondenceFilePath TEXT,
    IsSavedInFileSystem INTEGER NOT NULL DEFAULT 0,
    CorrespondenceDelivery INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CorrespondenceSchedule (
    CorrespondenceScheduleKey INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrespondenceProcessSetupKey INTEGER REFERENCES CorrespondenceProcessSetup (CorrespondenceProcessSetupKey),
    XMLParameterList TEXT
);

CREATE TABLE Correspondence (
    CorrespondenceKey INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrespondenceScheduleKey INTEGER REFERENCES CorrespondenceSchedule (CorrespondenceScheduleKey),
    CorrespondenceXml TEXT,
    CorrespondenceXmlPath TEXT,
    CorrespondenceText TEXT,
    CorrespondenceFilePath TEXT,
    FileName TEXT
);

CREATE TABLE CorrespondenceDetail (
    CorrespondenceDetailKey INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrespondenceKey INTEGER REFERENCES Correspondence (CorrespondenceKey),
    CorrespondenceDetailXml TEXT,
    Subject TEXT,
    Body TEXT,
    CorrespondenceDetailFilePath TEXT
);
