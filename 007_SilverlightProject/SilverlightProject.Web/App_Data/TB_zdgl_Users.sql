create table TB_zdgl_Users
(
    UserID integer primary key,
    XingM  text not null,
    Phone  text,
    XingB  text,
    NianL  integer not null
);

insert into TB_zdgl_Users (UserID, XingM, Phone, XingB, NianL) values (1, '张三', '13800138000', '男', 30);
insert into TB_zdgl_Users (UserID, XingM, Phone, XingB, NianL) values (2, '李四', '13912345678', '女', 25);
insert into TB_zdgl_Users (UserID, XingM, Phone, XingB, NianL) values (3, '王五', '13800139999', '男', 52);
insert into TB_zdgl_Users (UserID, XingM, Phone, XingB, NianL) values (4, '张小明', '15012345678', '男', 12);
insert into TB_zdgl_Users (UserID, XingM, Phone, XingB, NianL) values (5, '赵六', '18600001111', '女', 41);
