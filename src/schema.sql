-- Ralrotix.Log 的表，以及它按自定义网址查找文章所用的文章表
CREATE TABLE IF NOT EXISTS log_visit (
    VisitID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    VisitTime DATETIME,
    LeaveTime DATETIME,
    FromIP VARCHAR(15),
    Address VARCHAR(255),
    Address2 VARCHAR(255),
    FromPage VARCHAR(255),
    VisitPage VARCHAR(255),
    UserID INT,
    VisitUserName VARCHAR(255),
    VisitUserEmail VARCHAR(255),
    ContentType INT
);

-- IP 段对应的地址，新增访问记录时按访客 IP 查出 Address 与 Address2
CREATE TABLE IF NOT EXISTS log_ipaddress (
    StartIP VARCHAR(15),
    EndIP VARCHAR(15),
    Address VARCHAR(255),
    Address2 VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS log_views (
    ViewID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ContentType INT,
    ContentID INT,
    View INT,
    DayView INT,
    DayViewTime DATETIME,
    WeekView INT,
    WeekViewTime DATETIME,
    MouthView INT,
    MouthViewTime DATETIME,
    YearView INT,
    YearViewTime DATETIME
);

CREATE TABLE IF NOT EXISTS log_contentvisit (
    ContentVisitID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ContentID INT,
    ContentType INT,
    VisitUserID INT,
    VisitUserName VARCHAR(255),
    VisitUserEmail VARCHAR(255),
    VisitIP VARCHAR(255),
    Address VARCHAR(255),
    Address2 VARCHAR(255),
    VisitTime DATETIME
);

CREATE TABLE IF NOT EXISTS log_admins (
    AdminID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID INT,
    AdminType INT,
    OperationContent TEXT,
    CreatedTime DATETIME
);

CREATE TABLE IF NOT EXISTS article_articles (
    ArticleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CustomUrl VARCHAR(255)
);
