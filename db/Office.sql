-- The schema of the office database, in SQL Server's dialect. Every column is NOT NULL, because the
-- services cast every value they read directly.

CREATE TABLE AccessoryFile (
    AccessoryId INT IDENTITY(1,1) PRIMARY KEY,
    FileId INT NOT NULL,
    AccessoryName NVARCHAR(200) NOT NULL,
    AccessorySize INT NOT NULL,
    AccessoryType INT NOT NULL,
    CreateDate DATETIME NOT NULL,
    AccessoryPath NVARCHAR(500) NOT NULL
);

CREATE TABLE BranchInfo (
    BranchId INT IDENTITY(1,1) PRIMARY KEY,
    BranchName NVARCHAR(100) NOT NULL,
    BranchShortName NVARCHAR(50) NOT NULL
);

CREATE TABLE DepartInfo (
    DepartId INT IDENTITY(1,1) PRIMARY KEY,
    DepartName NVARCHAR(100) NOT NULL,
    PrincipalUser NVARCHAR(50) NOT NULL,
    ConnectTelNo BIGINT NOT NULL,
    ConnectMobileTelNo BIGINT NOT NULL,
    Faxes BIGINT NOT NULL,
    BranchId INT NOT NULL
);

CREATE TABLE FileInfo (
    FileId INT IDENTITY(1,1) PRIMARY KEY,
    FileName NVARCHAR(200) NOT NULL,
    FileType INT NOT NULL,
    Remark NVARCHAR(500) NOT NULL,
    FileOwner NVARCHAR(50) NOT NULL,
    CreateDate DATETIME NOT NULL,
    ParentId INT NOT NULL,
    FilePath NVARCHAR(500) NOT NULL,
    IfDelete INT NOT NULL
);

CREATE TABLE FileTypeInfo (
    FileTypeId INT IDENTITY(1,1) PRIMARY KEY,
    FileTypeName NVARCHAR(50) NOT NULL,
    FileTypeImage NVARCHAR(200) NOT NULL,
    FileTypeSuffix NVARCHAR(50) NOT NULL
);

CREATE TABLE LoginLog (
    LoginId INT IDENTITY(1,1) PRIMARY KEY,
    UserId NVARCHAR(50) NOT NULL,
    LoginTime DATETIME NOT NULL,
    IfSuccess INT NOT NULL,
    LoginUserIp NVARCHAR(50) NOT NULL,
    LoginDesc NVARCHAR(200) NOT NULL
);

CREATE TABLE MeetingInfo (
    MeetingId INT IDENTITY(1,1) PRIMARY KEY,
    MeetingName NVARCHAR(100) NOT NULL
);

CREATE TABLE Message (
    MessageId INT IDENTITY(1,1) PRIMARY KEY,
    Title NVARCHAR(200) NOT NULL,
    Content NVARCHAR(4000) NOT NULL,
    Type INT NOT NULL,
    BeginTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL,
    FromUserId NVARCHAR(50) NOT NULL,
    IfPublish INT NOT NULL,
    RecordTime DATETIME NOT NULL
);

CREATE TABLE MessageToUser (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    MessageId INT NOT NULL,
    ToUserId NVARCHAR(50) NOT NULL,
    IfRead INT NOT NULL
);

CREATE TABLE MessageType (
    MessageTypeId INT IDENTITY(1,1) PRIMARY KEY,
    MessageTypeName NVARCHAR(50) NOT NULL,
    MessageDesc NVARCHAR(200) NOT NULL
);

CREATE TABLE MyNote (
    NoteId INT IDENTITY(1,1) PRIMARY KEY,
    NoteTitle NVARCHAR(200) NOT NULL,
    NoteContent NVARCHAR(4000) NOT NULL,
    CreateTime DATETIME NOT NULL,
    CreateUser NVARCHAR(50) NOT NULL
);

CREATE TABLE OperateLog (
    OperateId INT IDENTITY(1,1) PRIMARY KEY,
    UserId NVARCHAR(50) NOT NULL,
    OperateName NVARCHAR(100) NOT NULL,
    ObjectId NVARCHAR(50) NOT NULL,
    OperateDesc NVARCHAR(500) NOT NULL,
    OperateTime DATETIME NOT NULL
);

CREATE TABLE PreContract (
    PreContractId INT IDENTITY(1,1) PRIMARY KEY,
    ScheduleId INT NOT NULL,
    UserId NVARCHAR(50) NOT NULL
);

CREATE TABLE ReadCommonMessage (
    ReadId INT IDENTITY(1,1) PRIMARY KEY,
    MessageId INT NOT NULL,
    UserId NVARCHAR(50) NOT NULL
);

CREATE TABLE RoleInfo (
    RoleId INT IDENTITY(1,1) PRIMARY KEY,
    RoleName NVARCHAR(50) NOT NULL,
    RoleDesc NVARCHAR(200) NOT NULL
);

CREATE TABLE RoleRight (
    RoleRightId INT IDENTITY(1,1) PRIMARY KEY,
    RoleId INT NOT NULL,
    NodeId INT NOT NULL
);

CREATE TABLE Schedule (
    ScheduleId INT IDENTITY(1,1) PRIMARY KEY,
    Title NVARCHAR(200) NOT NULL,
    Address NVARCHAR(200) NOT NULL,
    MeetingId INT NOT NULL,
    BeginTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL,
    SchContent NVARCHAR(2000) NOT NULL,
    CreateUser NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL,
    IfPrivate INT NOT NULL
);

CREATE TABLE SysFun (
    NodeId INT IDENTITY(1,1) PRIMARY KEY,
    DisplayName NVARCHAR(100) NOT NULL,
    NodeURL NVARCHAR(200) NOT NULL,
    DisplayOrder INT NOT NULL,
    ParentNodeId INT NOT NULL
);

CREATE TABLE UserInfo (
    UserId NVARCHAR(50) NOT NULL PRIMARY KEY,
    UserName NVARCHAR(50) NOT NULL,
    Password NVARCHAR(50) NOT NULL,
    DepartId INT NOT NULL,
    Gender INT NOT NULL,
    RoleId INT NOT NULL,
    UserStateId INT NOT NULL
);

CREATE TABLE UserState (
    UserStateId INT IDENTITY(1,1) PRIMARY KEY,
    UserStateName NVARCHAR(50) NOT NULL
);

CREATE TABLE WorkTime (
    WorkTimeId INT IDENTITY(1,1) PRIMARY KEY,
    OnDutyTime NVARCHAR(50) NOT NULL,
    OffDutyTime NVARCHAR(50) NOT NULL
);

-- The sign-in records that ViewService searches through View_Sign_Search.
CREATE TABLE SignInfo (
    SignId INT IDENTITY(1,1) PRIMARY KEY,
    UserId NVARCHAR(50) NOT NULL,
    SignTime DATETIME NOT NULL,
    SignDesc NVARCHAR(200) NOT NULL,
    SignTag INT NOT NULL
);

CREATE VIEW View_Sign_Search AS
SELECT SignInfo.UserId, SignInfo.SignTime, SignInfo.SignDesc, SignInfo.SignTag,
       UserInfo.UserName, BranchInfo.BranchName, DepartInfo.DepartName
FROM SignInfo
JOIN UserInfo ON UserInfo.UserId = SignInfo.UserId
JOIN DepartInfo ON DepartInfo.DepartId = UserInfo.DepartId
JOIN BranchInfo ON BranchInfo.BranchId = DepartInfo.BranchId;

CREATE VIEW View_Role AS
SELECT RoleRight.RoleId, SysFun.ParentNodeId, RoleRight.NodeId
FROM RoleRight
JOIN SysFun ON SysFun.NodeId = RoleRight.NodeId;
