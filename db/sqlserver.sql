-- SQL Server schema of the CRM star schema, in the database jalnefencrm.
-- Each dimension table is ID then the name: the code's INSERT lists no columns.
CREATE TABLE City (ID INT PRIMARY KEY, CityName NVARCHAR(100));
CREATE TABLE AgeGroup (ID INT PRIMARY KEY, AgeGroupName NVARCHAR(100));
CREATE TABLE HomeOwner (ID INT PRIMARY KEY, HomeOwnerName NVARCHAR(100));
CREATE TABLE IncomeGroup (ID INT PRIMARY KEY, IncomeGroupName NVARCHAR(100));
CREATE TABLE PaymentScore (ID INT PRIMARY KEY, PaymentScoreName NVARCHAR(100));
CREATE TABLE PurchaseScore (ID INT PRIMARY KEY, PurchaseScoreName NVARCHAR(100));
CREATE TABLE PurchaseType (ID INT PRIMARY KEY, PurchaseTypeName NVARCHAR(100));
CREATE TABLE Promotion (ID INT PRIMARY KEY, PromotionName NVARCHAR(100));
CREATE TABLE Store (ID INT PRIMARY KEY, StoreName NVARCHAR(100));
CREATE TABLE Product (ID INT PRIMARY KEY, ProductName NVARCHAR(100));
CREATE TABLE Company (ID INT PRIMARY KEY, CompanyName NVARCHAR(100));
CREATE TABLE Customer (ID INT PRIMARY KEY, CustomerName NVARCHAR(100));
CREATE TABLE FactCustomer (Company INT, Customer INT, IncomeGroup INT, AgeGroup INT, City INT, PurchaseType INT, PurcaseScore INT, PaymentScore INT, HomeOwner INT, Amount FLOAT, Discount FLOAT);
CREATE TABLE FactRetailSales (DateKey DATETIME, Product INT, Company INT, Customer INT, Store INT, Promotion INT, Quantity INT, Amount FLOAT);
CREATE TABLE FactSolicitation (FDate DATETIME, Customer INT, AgeGroup INT, IncomeGroup INT, PurchaseType INT, SpendAmount FLOAT);
