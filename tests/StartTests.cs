/*
 * Boots the game from fresh player prefs, checks that the main menu, top bar and user ID appear
 * and the start buttons show after the menu's wait time, then starts. Rebooting with prefs kept
 * must restore the opening-CG flag that pressing start saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesMainMenuAndKeepsProgress()
    {
        Boot.Start();
        GameObject main = Boot.Panel(EnumUIType.PanelMain);
        Assert.NotNull(main);
        Assert.NotNull(Boot.Panel(EnumUIType.Top));
        Assert.Null(Boot.Panel(EnumUIType.PanelLoading));
        PanelMain panel = main.GetComponent<PanelMain>();
        Assert.Contains(LAldenia.Instance.UID, panel.mainmenu_ID.text);
        // Buttons show only once the panel's wait time has passed; the extra half second covers
        // step rounding.
        PlayerLoop.Run(panel.waitTime + 0.5f);
        Assert.True(panel.allButton[0].activeSelf);

        panel.OnClickStart();
        PlayerLoop.Step();
        Assert.NotNull(Boot.Panel(EnumUIType.PanelSelectAoteman));
        Assert.Equal(1, PlayerPrefs.GetInt("isPassStartCG"));

        // Prefs are kept, so the saved flag must survive the reboot.
        Boot.Start(freshPrefs: false);
        Assert.True(DataManager.Instance.isPassStartCG);
        Assert.Empty(PlayerLoop.errors);
    }
}
