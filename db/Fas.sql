-- Fas forum-aggregation database: the tables the data access layer reads.
-- The DAL reads many columns by position, so the column order here is part of the contract.
CREATE TABLE AggreCategory (
    AggreCategoryId int NOT NULL PRIMARY KEY,
    AggreCategoryName varchar(100) NOT NULL,
    ParentId int NOT NULL
);
CREATE TABLE AggreCate2ForumCate (
    aggreCategoryId int NOT NULL,
    ForumId int NOT NULL
);
CREATE TABLE Forum (
    ForumId int NOT NULL PRIMARY KEY,
    ForumName nvarchar(100),
    ForumUrl nvarchar(400),
    ForumRemark nvarchar(400),
    ForumUserName nvarchar(100),
    ForumPassword nvarchar(100),
    rowguid varchar(36)
);
CREATE TABLE ForumClassification (
    ClassificationId int NOT NULL PRIMARY KEY,
    ClassificationName nvarchar(100) NOT NULL,
    ParentClassificationId int NOT NULL
);
CREATE TABLE Classification2Forum (
    ClassificationId int NOT NULL,
    ForumId int NOT NULL
);
CREATE TABLE Category (
    CategoryId int NOT NULL PRIMARY KEY,
    ForumId int NOT NULL,
    CategoryName nvarchar(100) NOT NULL,
    ParentCategoryId int NOT NULL,
    CategoryUrl nvarchar(400) NULL,
    PostCount int NOT NULL,
    rowguid varchar(36) NOT NULL
);
CREATE TABLE Author (
    AuthorId int NOT NULL PRIMARY KEY,
    ForumId int NOT NULL,
    AuthorName nvarchar(100) NOT NULL,
    rowguid varchar(36) NOT NULL
);
CREATE TABLE MainPost (
    PostId int NOT NULL PRIMARY KEY,
    CategoryId int,
    ForumId int,
    AuthorId int,
    mainPostTitle nvarchar(400),
    mainPostContent nvarchar(4000),
    mainPostViewCount int,
    mainPostReplyCount int,
    PostTime datetime NOT NULL,
    PostUpdateTime datetime NOT NULL,
    LastSavedPostReplyTime datetime NOT NULL
);
CREATE TABLE ReplyPost (
    ReplyPostId int NOT NULL PRIMARY KEY,
    PostId int,
    ReplyDate datetime,
    AuthorId int,
    ReplyContent nvarchar(4000)
);
CREATE TABLE PostPage (
    PostPageId int NOT NULL PRIMARY KEY,
    mainPostId int NOT NULL,
    PageIndex int NOT NULL,
    PageUrl nvarchar(400) NOT NULL
);
CREATE TABLE BasicFunction (
    FunId int NOT NULL PRIMARY KEY,
    FunName nvarchar(100),
    FunUrl nvarchar(400)
);
