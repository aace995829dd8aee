-- The least data a start needs: one user (yhid), one unit with its region chain and department,
-- one operator with rights on the record tables, and the system settings the code reads.
insert into dm_xtgl_yhxlh(yhid,yhlx) values('yh01',4);
insert into dm_xtgl_xzdq(yhid,dqid,arrdqid,dqmc,dqfhmc,sheng,shi,xian,xiang,cun,xzdqid,zt) values
 ('yh01','440000000000','440000000000','广东省','广东省','广东省','','','','','440000000000',0),
 ('yh01','440100000000','440000000000,440100000000','广州市','广东省广州市','广东省','广州市','','','','440100000000',0),
 ('yh01','440103000000','440000000000,440100000000,440103000000','荔湾区','广东省广州市荔湾区','广东省','广州市','荔湾区','','','440103000000',0),
 ('yh01','440103001000','440000000000,440100000000,440103000000,440103001000','沙面街道','广东省广州市荔湾区沙面街道','广东省','广州市','荔湾区','沙面街道','','440103001000',0);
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
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_hjyy_bsxwv','add'),('yh01','czy01','sj_hjyy_bsxwv','edit'),('yh01','czy01','sj_hjyy_bsxwv','delete'),('yh01','czy01','sj_hjyy_jbzl','print');
insert into dm_xtgl_xtsz(yhid,xtszid,mc,dqz) values('yh01','202004','是否使用HIS系统','False');
-- Risk-factor dictionary categories (婚检孕优 -> 男/女 -> the items' categories), and the rights on the
-- defect registration and the dictionaries.
insert into dm_xtgl_fxyszd_lb(yhid,zdlbid,zdlbid_f,mkid,mc,lb,fzlb,bzjb,yz,sd,zt) values
 ('yh01','01','-1','202','婚检孕优','婚检孕优','hjyy','1',0,1,0),
 ('yh01','011','01','202','男性','男性','hjyy','1',0,1,0),
 ('yh01','012','01','202','女性','女性','hjyy','1',0,1,0),
 ('yh01','01101','011','202','男性病史询问','病史询问','hjyy','1',1,0,0),
 ('yh01','01102','011','202','男性体格检查','体格检查','hjyy','1',1,0,0),
 ('yh01','01201','012','202','女性病史询问','病史询问','hjyy','1',1,0,0),
 ('yh01','01202','012','202','女性体格检查','体格检查','hjyy','1',1,0,0);
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_ycf_ck_qxedj','add'),('yh01','czy01','sj_ycf_ck_qxedj','edit'),('yh01','czy01','sj_ycf_ck_qxedj','delete'),
 ('yh01','czy01','dm_xtgl_fxyszd','add'),('yh01','czy01','dm_xtgl_fxyszd','edit'),('yh01','czy01','dm_xtgl_fxyszd','delete'),
 ('yh01','czy01','dm_xtgl_fxyszd_xm','add'),('yh01','czy01','dm_xtgl_fxyszd_xm','edit'),('yh01','czy01','dm_xtgl_fxyszd_xm','delete'),
 ('yh01','czy01','dm_xtgl_fxyszd_xm_mx','add'),('yh01','czy01','dm_xtgl_fxyszd_xm_mx','edit'),('yh01','czy01','dm_xtgl_fxyszd_xm_mx','delete'),
 ('yh01','czy01','dm_xtgl_jkzd','add'),('yh01','czy01','dm_xtgl_jkzd','edit'),('yh01','czy01','dm_xtgl_jkzd','delete');
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_hjyy_bsxwn','add'),('yh01','czy01','sj_hjyy_bsxwn','edit'),('yh01','czy01','sj_hjyy_bsxwn','delete');

-- assessment report, early-pregnancy follow-up and pregnancy outcome
insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values
 ('yh01','czy01','sj_hjyy_pgbg','browse'),('yh01','czy01','sj_hjyy_pgbg','add'),('yh01','czy01','sj_hjyy_pgbg','edit'),('yh01','czy01','sj_hjyy_pgbg','delete'),
 ('yh01','czy01','sj_hjyy_zysfdj','browse'),('yh01','czy01','sj_hjyy_zysfdj','add'),('yh01','czy01','sj_hjyy_zysfdj','edit'),('yh01','czy01','sj_hjyy_zysfdj','delete'),
 ('yh01','czy01','sj_hjyy_rsjjdj','browse');
insert into dm_xtgl_sjzd_lb(yhid,zdlbid,zdlbid_f,mc,zt) values('yh01','010601','0106','神经管缺陷',0),('yh01','010602','0106','先天性心脏病',0);
insert into dm_xtgl_sjzd_xm(yhid,zdxmid,zdlbid,mc,zt) values('yh01','01060101','010601','无脑畸形',0),('yh01','01060102','010601','脊柱裂',0),('yh01','01060201','010602','室间隔缺损',0);
