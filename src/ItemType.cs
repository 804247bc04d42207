/// <summary>
/// Eight kinds with default values, Gold 0 through ShiZiXingJiaLuMuFragment 7.
/// </summary>
public enum ItemType
{
    Gold, Diamond, StarDust, Crystal, GeMoLaFragment, XiePaDunFragment, BaLaMuFragment, ShiZiXingJiaLuMuFragment
}
