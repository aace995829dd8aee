-- Tables and views the program reads and writes. DDL that both SQL Server and SQLite take.

create table sj_hjyy_jbzl (
    cjczyid varchar(500),
    cjczyxm varchar(500),
    cjrq datetime,
    ckid varchar(500),
    csrq datetime,
    dabh varchar(500),
    daid varchar(500) not null,
    dwid varchar(500),
    fwjg varchar(500),
    fwjg_sheng_dqmc varchar(500),
    fwjg_shi_dqmc varchar(500),
    fwjg_xian_dqid varchar(500),
    fwjg_xian_dqmc varchar(500),
    fwjg_xian_dwid varchar(500),
    fwjg_xian_dwmc varchar(500),
    fwjg_xiang_dqmc varchar(500),
    fwjgmc varchar(500),
    fwrq datetime,
    fwys varchar(500),
    fwysid varchar(500),
    gj varchar(500),
    grid varchar(500),
    hkdz_arrdqid varchar(500),
    hkdz_dqfhmc varchar(500),
    hkdz_dqid varchar(500),
    hkdz_mx varchar(500),
    hkxz varchar(500),
    jhsj datetime,
    last_modified datetime,
    ldrkqk varchar(500),
    lxdh varchar(500),
    lxkkh varchar(500),
    mz varchar(500),
    n_csrq datetime,
    n_dabh varchar(500),
    n_gj varchar(500),
    n_grid varchar(500),
    n_hkdz_arrdqid varchar(500),
    n_hkdz_dqfhmc varchar(500),
    n_hkdz_dqid varchar(500),
    n_hkdz_mx varchar(500),
    n_hkxz varchar(500),
    n_lxdh varchar(500),
    n_mz varchar(500),
    n_nl varchar(500),
    n_sfz_hm varchar(500),
    n_sfz_lx varchar(500),
    n_whcd varchar(500),
    n_xm varchar(500),
    n_xygx varchar(500),
    n_xzdz_arrdqid varchar(500),
    n_xzdz_dqfhmc varchar(500),
    n_xzdz_dqid varchar(500),
    n_xzdz_mx varchar(500),
    n_zy varchar(500),
    nl varchar(500),
    nsf bit,
    qsqk varchar(500),
    sfz_hm varchar(500),
    sfz_lx varchar(500),
    txrq datetime,
    txys varchar(500),
    vsf bit,
    whcd varchar(500),
    xb varchar(500),
    xm varchar(500),
    xygx varchar(500),
    xzdz_arrdqid varchar(500),
    xzdz_dqfhmc varchar(500),
    xzdz_dqid varchar(500),
    xzdz_mx varchar(500),
    ycfid varchar(500),
    yhid varchar(500),
    zt tinyint,
    zy varchar(500),
    primary key (daid)
);

create table sj_fybj_grxx (
    bz varchar(500),
    csrq datetime,
    gj varchar(500),
    grid varchar(500) not null,
    hkdz_arrdqid varchar(500),
    hkdz_dqfhmc varchar(500),
    hkdz_dqid varchar(500),
    hkdz_mx varchar(500),
    jtzz_arrdqid varchar(500),
    jtzz_dqfhmc varchar(500),
    jtzz_dqid varchar(500),
    jtzz_mx varchar(500),
    last_modified datetime,
    mz varchar(500),
    sfz_hm varchar(500),
    sfz_lx varchar(500),
    whcd varchar(500),
    xb varchar(500),
    xm varchar(500),
    yhid varchar(500),
    zt tinyint,
    primary key (grid)
);

create table sj_fybj_grxx_ar (
    bz varchar(500),
    csrq datetime,
    dwid varchar(500),
    fn_grid varchar(500),
    fn_gx varchar(500),
    gj varchar(500),
    grid varchar(500) not null,
    hkdz_arrdqid varchar(500),
    hkdz_dqfhmc varchar(500),
    hkdz_dqid varchar(500),
    hkdz_mx varchar(500),
    jtzz_arrdqid varchar(500),
    jtzz_dqfhmc varchar(500),
    jtzz_dqid varchar(500),
    jtzz_mx varchar(500),
    last_modified datetime,
    mz varchar(500),
    sfz_hm varchar(500),
    sfz_lx varchar(500),
    whcd varchar(500),
    xb varchar(500),
    xm varchar(500),
    yhid varchar(500),
    zt tinyint,
    primary key (grid)
);

create table sj_photo_img (
    yhid varchar(500) not null,
    dyb varchar(500) not null,
    dybid varchar(500) not null,
    httpurl varchar(500),
    imgbase text,
    zt tinyint,
    last_modified datetime,
    primary key (yhid, dyb, dybid)
);

create table rz_sj_czrz (
    rzid varchar(50) not null,
    yhid varchar(50),
    bm varchar(100),
    jlid varchar(100),
    czfs varchar(20),
    czsm varchar(500),
    nr text,
    czyid varchar(50),
    czyxm varchar(100),
    dwid varchar(50),
    czsj datetime,
    primary key (rzid)
);

create table rz_xtgl_excption (
    rzid varchar(50) not null,
    yhid varchar(50),
    czyid varchar(50),
    ff varchar(200),
    nr text,
    czsj datetime,
    primary key (rzid)
);

create table dm_xtgl_cd (
    yhid varchar(50) not null,
    cdid varchar(50) not null,
    mkid varchar(50),
    mc varchar(100),
    url varchar(500),
    zt tinyint,
    primary key (yhid, cdid)
);

create table dm_xtgl_xtsz (
    yhid varchar(50) not null,
    xtszid varchar(50) not null,
    mc varchar(200),
    dqz varchar(500),
    primary key (yhid, xtszid)
);

create table dm_xtgl_xtsz_local (
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    xtszid varchar(50) not null,
    dqz varchar(500),
    primary key (yhid, dwid, xtszid)
);

create table dm_xtgl_dwdm (
    dqid varchar(500),
    dwid varchar(500) not null,
    mc varchar(500),
    yhid varchar(50) not null,
    sjdwid varchar(50),
    zt tinyint,
    primary key (yhid, dwid)
);

create table dm_xtgl_dwdm_bmks (
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    ksid varchar(50) not null,
    mc varchar(100),
    zt tinyint,
    primary key (yhid, dwid, ksid)
);

create table dm_xtgl_dwrydm (
    xm varchar(500),
    yhid varchar(50) not null,
    ryid varchar(50) not null,
    dwid varchar(50),
    zt tinyint,
    primary key (yhid, ryid)
);

create table dm_xtgl_xzdq (
    arrdqid varchar(500),
    cun varchar(500),
    dqfhmc varchar(500),
    dqid varchar(500) not null,
    sheng varchar(500),
    shi varchar(500),
    xian varchar(500),
    xiang varchar(500),
    xzdqid varchar(500),
    yhid varchar(50) not null,
    zt tinyint,
    primary key (yhid, dqid)
);

create table dm_xtgl_yhxlh (
    yhid varchar(50) not null,
    yhlx int,
    primary key (yhid)
);

create table dm_xtgl_czy (
    czyid varchar(50) not null,
    yhid varchar(50),
    ryid varchar(50),
    xm varchar(100),
    czyjb varchar(20),
    czyjbmc varchar(100),
    dwid varchar(50),
    zt tinyint,
    primary key (czyid)
);

create table dm_xtgl_czyqx (
    yhid varchar(50) not null,
    czyid varchar(50) not null,
    bm varchar(100) not null,
    czfs varchar(20) not null,
    primary key (yhid, czyid, bm, czfs)
);

