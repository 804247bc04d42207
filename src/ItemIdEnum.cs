/// <summary>
/// Item ids with explicit, non-contiguous values: there are gaps at 4, 31 to 34, 38, 52, 54 to 58
/// and 65 to 99, so casting an int not listed gives an unnamed value. Item uses the member name as
/// both icon file name and language key, and PanelGift maps gift ids 1, 2, 3, 4 and 12 to members,
/// so renaming a member changes those lookups.
/// </summary>
public enum ItemIdEnum
{
    JinBi = 1, ZuanShi = 2, TiLi = 3, XingZhiChen = 5, AoTeShuiJing = 6, HuangJinVIP = 7, BaiYinVIP = 8,
    DiJia = 9, AiKeSi = 10, AnYingAiKeSi = 11, HuangJinDiJia = 12, DianZiGeMoLa = 13, ShengShouXiePaDun = 14,
    JiFengBaLaiLu = 15, HuoZhiHun0 = 16, YanZhiHun0 = 17, HongLianZhiHun0 = 18, BingLeiPo = 19, DaDiZhenNu = 20,
    ShanYaoHuangJinZhiLi = 21, PuTongGuangJian = 22, LeiGuangJian = 23, TianLeiShan = 24, LeiHuLiRen = 25,
    ShenShengTianTang = 26, HeiAnMoJian = 27, DianZiGeMoLaSuiPian = 28, ShengShouXiePaDunSuiPian = 29,
    JiFengBaLaiLuSuiPian = 30, QuanJueSeLiBao = 35, ChongWuDaLiBao = 36, ShouChongLiBao = 37,
    HuoHuaLengJing = 39, TaiLuoHuiZhang = 40, AoTeGuangHuan = 41, MengBiYouSiQiXi = 42, YinHeHuoHua = 43,
    OuBuGuangJian = 44, OuBuLeiGuang = 45, TianLeiChengJie = 46, OuBuShengJian = 47, GangTieZhiXin = 48,
    HuoZhiHun1 = 49, YanZhiHun1 = 50, HongLianZhiHun1 = 51, ShiZiXingJiaLuMu = 53, SaiLuo = 59, LiangYinRen = 60,
    YueGuangRen = 61, XinYueRen = 62, YaTeLanDiSiZhiRen = 63, BingRenQianXun = 64,
    ShiZiXingJiaLuMuSuiPian = 100, JinBi10000 = 101, JinBi50000 = 102, JinBi150000 = 103, ZuanShi288 = 104,
    ZuanShi888 = 105, ZuanShi1500 = 106, OnePercentLiBao = 107, SaiLuoGift = 108, YiJianManJi = 109,
    MonthGift = 110, ShopVideoCoin = 111, ShopVideoDiamond = 112
}
