/*
 * Switches the current hero, moves on to pet or chapter selection, and buys hero levels or the
 * hero itself. Spending goes through Pay and OpenBuy: when an item is short, PanelTanChu opens
 * with the shortfall and a resume action and the current step stops; the resume action restarts
 * the purchase for what remains. Saved stores the result and refreshes the upgrade panel when it
 * is visible.
 */
using System;
using UnityEngine;

public class PanelSelectAoteman : MonoBehaviour
{
    public PanelAotemanUpdate panelAotemanUpdate;
    public GameObject AnimatorHide;
    public Sprite[] spriteNum;
    bool isInner;

    void Awake()
    {
        // Held by an upgrade panel as its back reference (the in-game PanelAotemanUpdate2): serve that panel only.
        PanelAotemanUpdate owner = transform.parent != null ? transform.parent.GetComponent<PanelAotemanUpdate>() : null;
        if (owner != null)
        {
            isInner = true;
            panelAotemanUpdate = owner;
            gameObject.SetActive(false);
            return;
        }
        // A stand-alone copy registers itself on the upgrade panel set in the inspector.
        panelAotemanUpdate.panelSelectAoteman = this;
    }

    void OnEnable()
    {
        SelectManager.self.StartAoteman();
    }

    public void OnClickSwitch(int step)
    {
        int count = DataManager.Instance._savePlayers.Length;
        // step % count keeps the sum non-negative before the last modulo: with 4 heroes, hero 0
        // and step -1 give (0 - 1 + 4) % 4 = 3, and step 5 gives 1.
        DataManager.Instance.curPlayerI = (DataManager.Instance.curPlayerI + step % count + count) % count;
        SelectManager.self.ChangeRole(false);
        panelAotemanUpdate.OnClickNext();
    }

    public void OnClickPet()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectAoteman);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectPet);
    }

    public void OnClickFight()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.start);
        Leave();
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectChapter);
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        // The inner copy only closes the in-game upgrade panel and resumes time.
        if (isInner)
        {
            Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelAotemanUpdate2);
            TimeScale.SetPause(false);
            return;
        }
        Leave();
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelMain);
    }

    void Leave()
    {
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectAoteman);
        SelectManager.self.Close();
        SelectManager.self.CloseRole();
    }

    // Up to n levels, each paid in crystals, diamonds or coins; when short, the buy pop-up resumes it after a purchase.
    public void RoleLevelUp(int n)
    {
        DataManager dm = DataManager.Instance;
        int hero = dm.curPlayerI;
        DataManager.SavePlayer player = dm._savePlayers[hero];
        // A hero that is not owned cannot level.
        if (!player.isHave) return;
        ItemIdEnum forItem = dm.GetPlayerItemId(hero);
        int done = 0;
        // Stops after n levels or at the levelLimit of the current level's row.
        while (done < n && (int)player.level < Row(hero, player.level).levelLimit)
        {
            Hero_Data row = Row(hero, player.level);
            // Levels still wanted, handed to the resume actions so a purchase continues with the
            // rest: n 5 with 2 done resumes with 3.
            int left = n - done;
            // Only the first non-zero price column is charged, in order crystal, diamond, coin.
            if (row.costCrystal > 0)
            {
                int lack = row.costCrystal - Have(ItemIdEnum.AoTeShuiJing);
                if (lack > 0)
                {
                    // Short on crystals: opens buy kind 4 for the shortfall, whose action turns
                    // diamonds into crystals and goes on leveling.
                    OpenBuy(4, lack, () => BuyCrystal(lack, left));
                    break;
                }
                Payment.Instance.UseItem(ItemIdEnum.AoTeShuiJing, row.costCrystal, forItem);
            }
            else if (row.costDaimond > 0)
            {
                // Short on diamonds opens buy kind 3, short on coins kind 2, each resuming
                // RoleLevelUp for the levels left.
                if (!Pay(ItemIdEnum.ZuanShi, row.costDaimond, 3, forItem, () => RoleLevelUp(left))) break;
            }
            else if (!Pay(ItemIdEnum.JinBi, row.costCoin, 2, forItem, () => RoleLevelUp(left))) break;
            // stageI takes the stars of the new level's row.
            player.level = (int)player.level + 1;
            player.stageI = Row(hero, player.level).stars;
            done++;
        }
        // Saves and refreshes only if a level was bought, so a stop on the first shortage leaves
        // the data as it was.
        if (done > 0) Saved();
    }

    public void OnClickBuy()
    {
        // Buys the current hero's own item; Saved runs only once it is granted.
        Buy(DataManager.Instance.GetPlayerItemId(DataManager.Instance.curPlayerI), Saved);
    }

    // Saves a change to the current hero and refreshes the screen.
    void Saved()
    {
        DataManager.Instance.SetSaveData();
        DataManager.Instance.GetPower();
        if (panelAotemanUpdate.gameObject.activeInHierarchy)
        {
            panelAotemanUpdate.UpdateDisplay();
            panelAotemanUpdate.SwitchPower();
        }
    }

    // Grants item at its shop price, then runs saved: an RMB price only when billing answers paid, a diamond price through Pay.
    internal static void Buy(ItemIdEnum item, Action saved)
    {
        LPayItem price = Payment.Instance.GetPayConfigItem(item, 1, DealPayReason.CashReason);
        Action grant = () =>
        {
            DataManager.Instance.AddGameItem(item, 1);
            saved();
        };
        // An RMB price takes priority; with neither price above zero nothing happens.
        if (price.priceInRMB > 0)
            Payment.Instance.StartBuyItem(item, (result, num, payType) => { if (result.code == PayResultCode.Success) grant(); }, true);
        else if (price.priceInDiamond > 0 && Pay(ItemIdEnum.ZuanShi, price.priceInDiamond, 3, item, () => Buy(item, saved)))
            grant();
    }

    // Spends cost, or opens the buy pop-up for the shortfall with resume to run after a purchase.
    internal static bool Pay(ItemIdEnum item, int cost, int buyKind, ItemIdEnum forItem, Action resume)
    {
        // Example: cost 300 with 120 held gives lack 180, so the pop-up opens for 180 and nothing
        // is spent.
        int lack = cost - Have(item);
        if (lack > 0)
        {
            OpenBuy(buyKind, lack, resume);
            return false;
        }
        // A zero cost spends nothing but still counts as paid.
        if (cost > 0) Payment.Instance.UseItem(item, cost, forItem);
        return true;
    }

    // Crystals cost 50 diamonds each, as the buy pop-up tells.
    void BuyCrystal(int lack, int left)
    {
        // Example: a lack of 3 crystals costs 150 diamonds; with 100 held, kind 3 opens for 50
        // more and then retries this conversion.
        int price = lack * 50;
        int diamonds = Have(ItemIdEnum.ZuanShi);
        if (diamonds < price)
        {
            OpenBuy(3, price - diamonds, () => BuyCrystal(lack, left));
            return;
        }
        Payment.Instance.UseItem(ItemIdEnum.ZuanShi, price, ItemIdEnum.AoTeShuiJing);
        // Adds exactly the missing crystals, then resumes leveling, which spends them at once.
        Payment.Instance.AddItem(ItemIdEnum.AoTeShuiJing, lack);
        RoleLevelUp(left);
    }

    static Hero_Data Row(int hero, int level)
    {
        // A level missing from the hero's table throws KeyNotFoundException.
        return ConfigData.Instance().roleConfigData[hero][level];
    }

    internal static int Have(ItemIdEnum item)
    {
        return Payment.Instance.GetItem(item).Count;
    }

    internal static void OpenBuy(int buyKind, int num, Action action, params object[] args)
    {
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
        // Opens PanelTanChu first, then hands it the buy kind, amount, action and extra args.
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().InitBuy(buyKind, num, action, args);
    }
}
