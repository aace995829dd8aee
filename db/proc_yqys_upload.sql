-- proc_yqys_upload @type, @daid, @yhid: one kind of the pre-pregnancy (孕优) records, shaped for the national platform.
-- Each row: archiveId (the daid of the couple), dxlb (the table on the platform of that kind), data (the fields as JSON).
select j.daid as archiveId, 'yy_gjxt_jbxxb' as dxlb, json_object('wifeName', j.xm, 'wifeIdCard', j.sfz_hm, 'wifeBirthday', j.csrq, 'wifePhone', j.lxdh, 'wifeAddress', j.xzdz_dqfhmc, 'husbandName', j.n_xm, 'husbandIdCard', j.n_sfz_hm, 'husbandBirthday', j.n_csrq, 'husbandPhone', j.n_lxdh, 'orgName', j.fwjgmc, 'doctorName', j.fwys, 'inputDate', j.fwrq) as data
  from sj_hjyy_jbzl j where @type = 'busiAchive' and j.daid = @daid and j.yhid = @yhid and j.zt = 0
union all
select v.daid, 'yy_gjxt_nfybqk', json_object('yj', v.yj, 'yjl', v.yjl, 'zq', v.zq, 'hycs', v.hycs, 'jws', v.jws, 'xbs', v.xbs, 'doctorName', v.bsxw_jcys, 'inputDate', v.bsxw_jcrq)
  from sj_hjyy_bsxwv v where @type = 'busiGeneralWife' and v.daid = @daid and v.yhid = @yhid and v.jclx = '孕优' and v.zt = 0
union all
select n.daid, 'yy_gjxt_zfybqk', json_object('jws', n.n_jws, 'xbs', n.n_xbs, 'doctorName', n.bsxw_jcys, 'inputDate', n.bsxw_jcrq)
  from sj_hjyy_bsxwn n where @type = 'BusiGeneralHusband' and n.daid = @daid and n.yhid = @yhid and n.jclx = '孕优' and n.zt = 0
union all
select v.daid, 'yy_gjxt_nftjjc', json_object('sg', v.sg, 'tz', v.tz, 'xy1', v.xy1, 'xy2', v.xy2, 'xl', v.xl, 'doctorName', v.tgjc_jcys, 'inputDate', v.tgjc_jcrq)
  from sj_hjyy_bsxwv v where @type = 'WifeBusiPhysicalExam' and v.daid = @daid and v.yhid = @yhid and v.jclx = '孕优' and v.zt = 0
union all
select n.daid, 'yy_gjxt_zftjjc', json_object('sg', n.sg, 'tz', n.tz, 'xy1', n.xy1, 'xy2', n.xy2, 'xl', n.xl, 'doctorName', n.tgjc_jcys, 'inputDate', n.tgjc_jcrq)
  from sj_hjyy_bsxwn n where @type = 'HusbandBusiPhysicalExam' and n.daid = @daid and n.yhid = @yhid and n.jclx = '孕优' and n.zt = 0
union all
select v.daid, 'yy_gjxt_nfszjc', json_object('wy', v.ydjc_wy, 'yd', v.ydjc_yd, 'gj', v.ydjc_gj, 'fj', v.ydjc_fj, 'doctorName', v.fkjc_jcys, 'inputDate', v.fkjc_jcrq)
  from sj_hjyy_bsxwv v where @type = 'BusiReproductionWife' and v.daid = @daid and v.yhid = @yhid and v.jclx = '孕优' and v.zt = 0
union all
select n.daid, 'yy_gjxt_zfszjc', json_object('fg_y', n.fg_y, 'fg_z', n.fg_z, 'bp', n.bp, 'yinj', n.yinj, 'jsjmqz', n.jsjmqz, 'doctorName', n.nkjc_jcys, 'inputDate', n.nkjc_jcrq)
  from sj_hjyy_bsxwn n where @type = 'BusiReproductionHusband' and n.daid = @daid and n.yhid = @yhid and n.jclx = '孕优' and n.zt = 0
union all
select v.daid, 'yy_gjxt_nflcjc', json_object('xcg', v.xcg, 'ncg', v.ncg, 'abo', v.abo, 'rh', v.rh, 'hbsag', v.hbsag, 'mdscjg', v.mdscjg, 'hivscjg', v.hivscjg, 'doctorName', v.hyjc_jcys, 'inputDate', v.hyjc_jcrq)
  from sj_hjyy_bsxwv v where @type = 'ClinicalExaminationWife' and v.daid = @daid and v.yhid = @yhid and v.jclx = '孕优' and v.zt = 0
union all
select n.daid, 'yy_gjxt_zflcjc', json_object('xcg', n.xcg, 'ncg', n.ncg, 'abo', n.abo, 'rh', n.rh, 'hbsag', n.hbsag, 'mdscjg', n.mdscjg, 'hivscjg', n.hivscjg, 'doctorName', n.sys_jcys, 'inputDate', n.sys_jcrq)
  from sj_hjyy_bsxwn n where @type = 'ClinicalExaminationHusband' and n.daid = @daid and n.yhid = @yhid and n.jclx = '孕优' and n.zt = 0
union all
select v.daid, 'yy_gjxt_bcjc', json_object('bmodeDesc', v.bcbs, 'bmodeStatus', v.bcjcjg, 'doctorName', v.bc_jcys, 'inputDate', v.bc_jcrq)
  from sj_hjyy_bsxwv v where @type = 'BusiBmodeInfo' and v.daid = @daid and v.yhid = @yhid and v.jclx = '孕优' and v.zt = 0
union all
select p.daid, 'yy_gjxt_pgjy', json_object('pgqk', p.pgqk, 'adviceDetail', p.ysjy, 'doctorName', p.ysqm, 'inputDate', p.fxrq)
  from sj_hjyy_pgbg p where @type = 'EvaluationAdvice' and p.daid = @daid and p.yhid = @yhid and p.zt = 0
union all
select z.daid, 'yy_gjxt_zyxx', json_object('fyqk', z.fyqk, 'jcyhys', z.jcyhys, 'sfjgmc', z.sfjgmc, 'doctorName', z.sfys, 'inputDate', z.sfrq)
  from sj_hjyy_zysfdj z where @type = 'EarlyInfo' and z.daid = @daid and z.yhid = @yhid and z.zt = 0
