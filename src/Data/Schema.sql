-- Statistical database tables that Transactions.cs reads, for MariaDB.
CREATE TABLE IF NOT EXISTS CheckTypes (
    ID          INT NOT NULL PRIMARY KEY,
    Name        VARCHAR(255) NOT NULL,
    GraphYMin   DOUBLE,
    GraphYMax   DOUBLE,
    GraphYLabel VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS Checks (
    ID          INT NOT NULL PRIMARY KEY,
    DisplayName VARCHAR(255) NOT NULL,
    Host        VARCHAR(255),
    CheckTypeID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS GraphData (
    ID          INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TimeSecs    INT NOT NULL,
    CheckID     INT NOT NULL,
    ResultID    INT NOT NULL,
    DataVal     INT,
    DataDblVal  DOUBLE,
    INDEX (CheckID, TimeSecs)
);
