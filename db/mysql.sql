-- MySQL schema of the CRM star schema, in the database jalnefencrm.
-- Each dimension table is ID then the name: the code's INSERT lists no columns.
CREATE TABLE City (ID INT PRIMARY KEY, CityName VARCHAR(100));
CREATE TABLE AgeGroup (ID INT PRIMARY KEY, AgeGroupName VARCHAR(100));
CREATE TABLE HomeOwner (ID INT PRIMARY KEY, HomeOwnerName VARCHAR(100));
CREATE TABLE IncomeGroup (ID INT PRIMARY KEY, IncomeGroupName VARCHAR(100));
CREATE TABLE PaymentScore (ID INT PRIMARY KEY, PaymentScoreName VARCHAR(100));
CREATE TABLE PurchaseScore (ID INT PRIMARY KEY, PurchaseScoreName VARCHAR(100));
CREATE TABLE PurchaseType (ID INT PRIMARY KEY, PurchaseTypeName VARCHAR(100));
CREATE TABLE Promotion (ID INT PRIMARY KEY, PromotionName VARCHAR(100));
CREATE TABLE Store (ID INT PRIMARY KEY, StoreName VARCHAR(100));
CREATE TABLE Product (ID INT PRIMARY KEY, ProductName VARCHAR(100));
CREATE TABLE Company (ID INT PRIMARY KEY, CompanyName VARCHAR(100));
CREATE TABLE Customer (ID INT PRIMARY KEY, CustomerName VARCHAR(100));
CREATE TABLE FactCustomer (Company INT, Customer INT, IncomeGroup INT, AgeGroup INT, City INT, PurchaseType INT, PurcaseScore INT, PaymentScore INT, HomeOwner INT, Amount DOUBLE, Discount DOUBLE);
CREATE TABLE FactRetailSales (DateKey DATE, Product INT, Company INT, Customer INT, Store INT, Promotion INT, Quantity INT, Amount DOUBLE);
CREATE TABLE FactSolicitation (FDate DATE, Customer INT, AgeGroup INT, IncomeGroup INT, PurchaseType INT, SpendAmount DOUBLE);
