create table TB_zdgl_Users
(
    UserID integer primary key,
    XingM  text not null,
    Phone  text
);

insert into TB_zdgl_Users (UserID, XingM, Phone) values (1, '张三', '13800138000');
insert into TB_zdgl_Users (UserID, XingM, Phone) values (2, '李四', '13912345678');
insert into TB_zdgl_Users (UserID, XingM, Phone) values (3, '王五', '13800139999');
insert into TB_zdgl_Users (UserID, XingM, Phone) values (4, '张小明', '15012345678');
insert into TB_zdgl_Users (UserID, XingM, Phone) values (5, '赵六', '18600001111');
