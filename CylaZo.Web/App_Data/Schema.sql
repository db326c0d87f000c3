CREATE TABLE IF NOT EXISTS [Order] (
    Id uniqueidentifier PRIMARY KEY,
    MemberId nvarchar,
    ShippingName nvarchar,
    ShippingCode nvarchar,
    ShippingNo nvarchar,
    GoodsAmount decimal NOT NULL,
    PayStatus integer NOT NULL,
    OrderStatus integer NOT NULL,
    CreateTime datetime NOT NULL
);
CREATE TABLE IF NOT EXISTS Bnt_Order_Logistics (
    Id uniqueidentifier PRIMARY KEY,
    OrderId uniqueidentifier NOT NULL,
    State integer NOT NULL,
    ComPany nvarchar,
    Number nvarchar,
    UpdateTime datetime NOT NULL
);
CREATE TABLE IF NOT EXISTS Bnt_Order_Logistics_Detail (
    Id uniqueidentifier PRIMARY KEY,
    OrderLogisticsId uniqueidentifier NOT NULL,
    Time datetime NOT NULL,
    Context nvarchar
);
CREATE TABLE IF NOT EXISTS Member (
    Id nvarchar PRIMARY KEY,
    NickName nvarchar,
    PhoneNumber nvarchar,
    ParentIds nvarchar,
    MemberType integer NOT NULL,
    PasswordHash nvarchar
);
CREATE VIEW IF NOT EXISTS MemberExtension AS
    SELECT Id, NickName, PhoneNumber, ParentIds, MemberType FROM Member;
