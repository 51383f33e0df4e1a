-- Oracle schema of the CRM star schema, in the user's own schema.
-- Each dimension table is ID then the name: the code's INSERT lists no columns.
CREATE TABLE City (ID NUMBER(10) PRIMARY KEY, CityName VARCHAR2(100));
CREATE TABLE AgeGroup (ID NUMBER(10) PRIMARY KEY, AgeGroupName VARCHAR2(100));
CREATE TABLE HomeOwner (ID NUMBER(10) PRIMARY KEY, HomeOwnerName VARCHAR2(100));
CREATE TABLE IncomeGroup (ID NUMBER(10) PRIMARY KEY, IncomeGroupName VARCHAR2(100));
CREATE TABLE PaymentScore (ID NUMBER(10) PRIMARY KEY, PaymentScoreName VARCHAR2(100));
CREATE TABLE PurchaseScore (ID NUMBER(10) PRIMARY KEY, PurchaseScoreName VARCHAR2(100));
CREATE TABLE PurchaseType (ID NUMBER(10) PRIMARY KEY, PurchaseTypeName VARCHAR2(100));
CREATE TABLE Promotion (ID NUMBER(10) PRIMARY KEY, PromotionName VARCHAR2(100));
CREATE TABLE Store (ID NUMBER(10) PRIMARY KEY, StoreName VARCHAR2(100));
CREATE TABLE Product (ID NUMBER(10) PRIMARY KEY, ProductName VARCHAR2(100));
CREATE TABLE Company (ID NUMBER(10) PRIMARY KEY, CompanyName VARCHAR2(100));
CREATE TABLE Customer (ID NUMBER(10) PRIMARY KEY, CustomerName VARCHAR2(100));
CREATE TABLE FactCustomer (Company NUMBER(10), Customer NUMBER(10), IncomeGroup NUMBER(10), AgeGroup NUMBER(10), City NUMBER(10), PurchaseType NUMBER(10), PurcaseScore NUMBER(10), PaymentScore NUMBER(10), HomeOwner NUMBER(10), Amount NUMBER, Discount NUMBER);
CREATE TABLE FactRetailSales (DateKey DATE, Product NUMBER(10), Company NUMBER(10), Customer NUMBER(10), Store NUMBER(10), Promotion NUMBER(10), Quantity NUMBER(10), Amount NUMBER);
CREATE TABLE FactSolicitation (FDate DATE, Customer NUMBER(10), AgeGroup NUMBER(10), IncomeGroup NUMBER(10), PurchaseType NUMBER(10), SpendAmount NUMBER);
