-- Schema and sample data of the Adjust Deposit module. Keys of 1 or less mean none.
CREATE TABLE ApprovalLevel (ApprovalLevelKey INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE Employee (EmployeeID TEXT PRIMARY KEY, Name TEXT, ApprovalLevelKey INTEGER);
CREATE TABLE EmployeeRight (EmployeeID TEXT, RightName TEXT);
CREATE TABLE Account (AccountKey INTEGER PRIMARY KEY, AccountNumber TEXT, Name TEXT, DepositDemand REAL, UnpaidDepositDemand REAL, Credit REAL, AdvancedApproval INTEGER);
CREATE TABLE Reason (Code TEXT PRIMARY KEY, Description TEXT);
CREATE TABLE Priority (Code TEXT PRIMARY KEY, Description TEXT);
CREATE TABLE BillType (BillTypeKey INTEGER PRIMARY KEY, BillType TEXT, Description TEXT, BillingFamily TEXT, Status TEXT);
CREATE TABLE LineItemSetup (LineItemSetupKey INTEGER PRIMARY KEY, Code TEXT, Description TEXT, TypeIndicator TEXT, Designation TEXT, Status TEXT,
    BillingFamily TEXT, EffectiveDate TEXT, ExpireDate TEXT, ApprovalLimit REAL, IsTaxable INTEGER, PayOrder INTEGER);
CREATE TABLE BillTypeLineItemSetup (BillTypeKey INTEGER, LineItemSetupKey INTEGER);
CREATE TABLE ApprovalLink (ApprovalLinkKey INTEGER PRIMARY KEY, LineItemSetupKey INTEGER, ApprovalLevelKey INTEGER, Amount REAL);
CREATE TABLE DepositAdjustment (DepositAdjustmentKey INTEGER PRIMARY KEY, AccountKey INTEGER, BillTypeKey INTEGER, LineItemSetupKey INTEGER, Amount REAL,
    ReasonCode TEXT, PriorityCode TEXT, EmployeeID TEXT, AdjustmentDateTime TEXT, Comments TEXT, Status TEXT, ApprovalLevelKey INTEGER);

INSERT INTO ApprovalLevel VALUES (2, 'Supervisor'), (3, 'Manager');
INSERT INTO Employee VALUES ('E100', 'Alice Adams', 2), ('E101', 'Bob Brown', 3);
INSERT INTO EmployeeRight VALUES ('E100', 'DepositAdjust');
INSERT INTO Account VALUES (1001, 'A-1001', 'Carol Clark', 200, 50, 0, 0), (1002, 'A-1002', 'Dan Dunn', 2000, 1500, 0, 1);
INSERT INTO Reason VALUES ('MOVEIN', 'Moved in'), ('MOVEOUT', 'Moved out');
INSERT INTO Priority VALUES ('PR1', 'Normal'), ('PR2', 'Urgent');
INSERT INTO BillType VALUES (2, 'RES', 'Residential', 'ELEC', 'ACTIVE'), (3, 'COM', 'Commercial', 'ELEC', 'ACTIVE');
INSERT INTO LineItemSetup VALUES
    (2, 'DEPCR', 'Deposit credit', 'DAJ', 'CR', 'ACTIVE', 'ELEC', '2000-01-01 00:00:00', NULL, 100, 0, 1),
    (3, 'DEPDR', 'Deposit debit', 'DAJ', 'DR', 'ACTIVE', 'ELEC', '2000-01-01 00:00:00', NULL, 50, 0, 2),
    (4, 'DEPXFR', 'Deposit transfer', 'DAJ', NULL, 'ACTIVE', 'ELEC', '2000-01-01 00:00:00', '2099-12-31 00:00:00', 100, 0, 3),
    (5, 'DEPOLD', 'Old deposit credit', 'DAJ', 'CR', 'ACTIVE', 'ELEC', '2000-01-01 00:00:00', '2001-01-01 00:00:00', 100, 0, 4),
    (6, 'DEPNEW', 'New deposit debit', 'DAJ', 'DR', 'ACTIVE', 'ELEC', '2099-01-01 00:00:00', NULL, 100, 0, 5),
    (7, 'USAGE', 'Electric usage', 'CHG', 'DR', 'ACTIVE', 'ELEC', '2000-01-01 00:00:00', NULL, 0, 1, 6);
INSERT INTO BillTypeLineItemSetup VALUES (2, 2), (2, 3), (2, 7);
INSERT INTO ApprovalLink VALUES (2, 2, 2, 500), (3, 2, 3, 2000), (4, 3, 2, 200), (5, 3, 3, 1000);
