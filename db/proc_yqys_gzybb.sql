-- proc_yqys_gzybb @dqlx, @dqid, @rq1, @rq2, @hkxz, @nf, @tjfs
-- 孕优工作报表: @dqid 之下按统计方式(@tjfs: shi/xian/xiang/cun)列出各地区, 统计 @rq1 至 @rq2(年-月-日, 月日可为一位)的孕优检查;
-- 地区取自 @dqlx(fqhkd 丈夫户口地, mqhkd 妻子户口地, xzz 现住址, fwjgszd 服务机构所在地),
-- @hkxz: 1 农村, 0 城市, 其他不限
with p as (
  select case @tjfs when 'shi' then 4 when 'xian' then 6 when 'xiang' then 9 else 12 end as l
),
rq as (
  select printf('%04d-%02d-%02d', cast(r as integer), cast(substr(r, instr(r, '-') + 1) as integer),
    cast(substr(substr(r, instr(r, '-') + 1), instr(substr(r, instr(r, '-') + 1), '-') + 1) as integer)) as d, n
  from (select @rq1 as r, 1 as n union all select @rq2, 2)
),
dq as (
  select dqid, dqfhmc, substr(dqid, 1, l) as qz from dm_xtgl_xzdq, p
  where zt = 0 and dqid like @dqid || '%'
    and cast(substr(dqid, l + 1) as integer) = 0
    and cast(substr(dqid, case when l <= 6 then l - 1 else l - 2 end, case when l <= 6 then 2 else 3 end) as integer) <> 0
),
jl as (
  select jbzl.daid,
    case @dqlx when 'fqhkd' then jbzl.n_hkdz_dqid when 'mqhkd' then jbzl.hkdz_dqid when 'xzz' then jbzl.xzdz_dqid else dwdm.dqid end as dz,
    case @dqlx when 'fqhkd' then jbzl.n_hkxz else jbzl.hkxz end as hkxz
  from sj_hjyy_jbzl jbzl inner join dm_xtgl_dwdm dwdm on jbzl.dwid = dwdm.dwid and dwdm.zt = 0
  where jbzl.zt = 0
),
jc as (
  select daid, 'n' as xb, '男' as xbmc, bsxw_jcrq as r1, tgjc_jcrq as r2, nkjc_jcrq as r3, sys_jcrq as r4, null as r5
  from sj_hjyy_bsxwn where zt = 0 and jclx = '孕优'
  union all
  select daid, 'v', '女', bsxw_jcrq, tgjc_jcrq, fkjc_jcrq, hyjc_jcrq, bc_jcrq from sj_hjyy_bsxwv where zt = 0 and jclx = '孕优'
),
-- 孕优检查按各部分的检查日期计入; 异常为检查各部分记入 sj_hjyy_tjfxyw 的异常项(评估报告的风险人群 fxys 除外)
sj as (
  select jl.dz, jc.daid, jc.xb,
    exists (select 1 from sj_hjyy_tjfxyw t where t.daid = jc.daid and t.xb = jc.xbmc and t.lb = 'yqys' and t.lx <> 'fxys' and t.yc = 1 and t.zt = 0) as yc
  from jl inner join jc on jc.daid = jl.daid
  where exists (select 1 from (select jc.r1 as r union all select jc.r2 union all select jc.r3 union all select jc.r4 union all select jc.r5)
      where r >= (select d from rq where n = 1) and r < date((select d from rq where n = 2), '+1 day'))
    and (@hkxz not in ('0', '1') or (@hkxz = '1' and jl.hkxz like '农村%') or (@hkxz = '0' and jl.hkxz like '城市%'))
)
select dq.dqid, dq.dqfhmc as dqmc, @nf as nf, case @hkxz when '1' then '农村' when '0' then '城镇' else '' end as hjlx,
  count(distinct sj.daid) as jcfqs,
  count(distinct case when sj.xb = 'n' then sj.daid end) as n_jcrs,
  count(distinct case when sj.xb = 'v' then sj.daid end) as v_jcrs,
  count(distinct case when sj.xb = 'n' and sj.yc then sj.daid end) as n_ycrs,
  count(distinct case when sj.xb = 'v' and sj.yc then sj.daid end) as v_ycrs
from dq left join sj on substr(sj.dz, 1, length(dq.qz)) = dq.qz
group by dq.dqid, dq.dqfhmc
order by dq.dqid
