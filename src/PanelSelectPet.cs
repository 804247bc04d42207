/*
 * Shows the current pet's name, level and lock state for the pet select screen, and lets the
 * player cycle pets, level one up or buy it. It also keeps a PanelPetUpdate in step.
 * DataManager.curPetI is the shared cursor: switching moves it, and UpdateDisplay, PetLevelUp and
 * Saved all read the pet it points at. Levelling calls Saved, and buying hands Saved to
 * PanelSelectAoteman.Buy as its callback. Saved writes the save data, recomputes power and
 * refreshes both panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSelectPet : MonoBehaviour
{
    public PanelPetUpdate panelPetUpdate;
    public Sprite[] spriteNum;
    public Text textName;
    public Text textLevel;
    public GameObject objLock;

    void Awake()
    {
        // Held by a pet upgrade panel as its back reference (the in-game PanelPetUpdate2): serve that panel only.
        PanelPetUpdate owner = transform.parent != null ? transform.parent.GetComponent<PanelPetUpdate>() : null;
        if (owner != null)
        {
            panelPetUpdate = owner;
            gameObject.SetActive(false);
            return;
        }
        // Otherwise the inspector-set panel gets this instance as its panelSelectPet; the early
        // return above keeps the nested copy from registering.
        panelPetUpdate.panelSelectPet = this;
    }

    void OnEnable()
    {
        // A negative index is raised to 0 so the lookups below index the first pet.
        if (DataManager.Instance.curPetI < 0) DataManager.Instance.curPetI = 0;
        SelectManager.self.StartPet();
        UpdateDisplay();
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable()
    {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void UpdateDisplay()
    {
        // The upgrade panel is refreshed first, even when this panel is inactive and the rest is
        // skipped.
        if (panelPetUpdate.gameObject.activeInHierarchy) panelPetUpdate.UpdateDisplay();
        if (!gameObject.activeInHierarchy) return;
        DataManager.PetProperty pet = DataManager.Instance._savePets[DataManager.Instance.curPetI];
        textName.text = ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][pet.petLevel].name;
        textLevel.text = LanguageManager.instance.GetString("等级") + ":" + pet.petLevel;
        objLock.SetActive(!pet.isHave);
    }

    public void OnClickSwitch(int step)
    {
        int count = DataManager.Instance._savePets.Length;
        // Wraps in both directions: with 3 pets, index 0 and step -1 give -1 % 3 = -1, then (0 - 1
        // + 3) % 3 = 2, the last pet.
        DataManager.Instance.curPetI = (DataManager.Instance.curPetI + step % count + count) % count;
        SelectManager.self.movePet(step > 0, true);
        UpdateDisplay();
        if (panelPetUpdate.gameObject.activeInHierarchy) panelPetUpdate.SwitchPower();
    }

    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelSelectPet);
        SelectManager.self.ClosePet();
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectAoteman);
    }

    // Up to n levels, each paid in fragments, diamonds or coins; when short, the buy pop-up resumes it after a purchase.
    public void PetLevelUp(int n)
    {
        DataManager dm = DataManager.Instance;
        int petI = dm.curPetI;
        DataManager.PetProperty pet = dm._savePets[petI];
        if (!pet.isHave) return;
        ItemIdEnum forItem = dm.GetPetItemId(petI);
        int done = 0;
        // The cap is the levelLimit of the row for the current level; each pass pays for one
        // level.
        while (done < n && (int)pet.petLevel < Row(petI, pet.petLevel).levelLimit)
        {
            Pet_Data row = Row(petI, pet.petLevel);
            // Taken before paying, so a resumed call asks only for the levels not yet bought: n =
            // 5 stopped after 2 resumes with 3.
            int left = n - done;
            // Only one currency is charged per level, checked in order fragments, diamonds, coins;
            // zero fragment and diamond costs fall through to coins.
            if (row.costFragment > 0)
            {
                ItemIdEnum fragment = dm.GetFragmentId(petI);
                int lack = row.costFragment - PanelSelectAoteman.Have(fragment);
                if (lack > 0)
                {
                    PanelSelectAoteman.OpenBuy(5, lack, () => PetLevelUp(left), new TempUse { curSelect = petI, itemIdEnum = fragment });
                    break;
                }
                Payment.Instance.UseItem(fragment, row.costFragment, forItem);
            }
            else if (row.costDiamond > 0)
            {
                if (!PanelSelectAoteman.Pay(ItemIdEnum.ZuanShi, row.costDiamond, 3, forItem, () => PetLevelUp(left))) break;
            }
            else if (!PanelSelectAoteman.Pay(ItemIdEnum.JinBi, row.costCoin, 2, forItem, () => PetLevelUp(left))) break;
            pet.petLevel = (int)pet.petLevel + 1;
            // The star stage comes from the row of the new level.
            pet.petStageI = Row(petI, pet.petLevel).stars;
            done++;
        }
        // One save covers all levels gained; nothing is saved when the first level could not be
        // paid.
        if (done > 0) Saved();
    }

    public void OnClickBuy()
    {
        PanelSelectAoteman.Buy(DataManager.Instance.GetPetItemId(DataManager.Instance.curPetI), Saved);
    }

    // Saves a change to the current pet and refreshes the screen.
    void Saved()
    {
        DataManager.Instance.SetSaveData();
        DataManager.Instance.GetPower();
        UpdateDisplay();
        if (panelPetUpdate.gameObject.activeInHierarchy) panelPetUpdate.SwitchPower();
    }

    static Pet_Data Row(int petI, int level)
    {
        return ConfigData.Instance().petConfigData[petI][level];
    }
}
