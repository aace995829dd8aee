-- The least data a start needs: one user (yhid), one unit with its region chain and department,
-- one operator with rights on the record tables, and the system settings the code reads.
insert into dm_xtgl_yhxlh(yhid,yhlx) values('yh01',4);
insert into dm_xtgl_xzdq(yhid,dqid,arrdqid,dqfhmc,sheng,shi,xian,xiang,cun,xzdqid,zt) values
 ('yh01','440000000000','440000000000','广东省','广东省','','','','','440000000000',0),
 ('yh01','440100000000','440000000000,440100000000','广东省广州市','广东省','广州市','','','','440100000000',0),
 ('yh01','440103000000','440000000000,440100000000,440103000000','广东省广州市荔湾区','广东省','广州市','荔湾区','','','440103000000',0),
 ('yh01','440103001000','440000000000,440100000000,440103000000,440103001000','广东省广州市荔湾区沙面街道','广东省','广州市','荔湾区','沙面街道','','440103001000',0);
insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw01','荔湾区妇幼保健院','440103000000','',0);
insert into dm_xtgl_dwdm_bmks(yhid,dwid,ksid,mc,zt) values('yh01','dw01','ks01','婚检科',0);
insert into dm_xtgl_dwrydm(yhid,ryid,dwid,xm,zt) values('yh01','ry01','dw01','张医生',0);
insert into dm_xtgl_czy(czyid,yhid,ryid,xm,czyjb,czyjbmc,dwid,zt) values('czy01','yh01','ry01','张医生','3','区县级','dw01',0);
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_hjyy_jbzl','add'),('yh01','czy01','sj_hjyy_jbzl','edit'),('yh01','czy01','sj_hjyy_jbzl','delete');
insert into dm_xtgl_cd(yhid,cdid,mkid,mc,url,zt) values('yh01','2020101','202','婚检基本资料','hjyy/sj_hjyy_jbzl/sj_hjyy_jbzl',0);
insert into dm_xtgl_xtsz(yhid,xtszid,mc,dqz) values('yh01','202003','婚检基本资料使用诊室版','False');
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy01','sj_hjyy_jbzl','browse');
insert into dm_xtgl_xtsz(yhid,xtszid,mc,dqz) values('yh01','202001','婚检基本资料列表可开单','False');
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_ycf_jzjl','add'),('yh01','czy01','sj_ycf_jzjl','edit'),('yh01','czy01','sj_ycf_jzjl','delete');
insert into dm_xtgl_fybj_sqd(yhid,sqdid,dwid,mkid,bz,mc,xmmc,zt) values
 ('yh01','sqd01','dw01','202','婚检申请单-男','婚前医学检查申请单(男)','血常规,尿常规,肝功能,梅毒筛查,HIV筛查,胸部透视',0),
 ('yh01','sqd02','dw01','202','婚检申请单-女','婚前医学检查申请单(女)','血常规,尿常规,肝功能,梅毒筛查,HIV筛查,白带常规,妇科彩超',0),
 ('yh01','sqd03','dw01','202','孕前优生-男','孕前优生健康检查申请单(男)','血型,血常规,尿常规,肝功能,肾功能,乙肝五项,梅毒筛查',0),
 ('yh01','sqd04','dw01','202','孕前优生-女','孕前优生健康检查申请单(女)','血型,血常规,尿常规,阴道分泌物,肝功能,肾功能,甲状腺功能,TORCH筛查,妇科B超',0);
