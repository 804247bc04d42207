/*
 * Runs a stage sweep panel: it spends energy, rolls random rewards from the selected chapter's
 * produce config, grants and saves them, and shows them as rows of item slots. Start reads the
 * produce list once. Each sweep click then clears the slots, fills rows through GetItem and
 * reveals them through OrderRhythm. A ten-row sweep hands scrolling of the things list to Update,
 * which moves it one row per step using isMove, moveCnt and intervalTm. While enabled, the panel
 * registers its back action with UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelSweep : MonoBehaviour {
    public Button btnSweep;
    public Button btnSweepTen;
    public Button btnBack;
    public Button btnAgain;
    public Button btnGiveUp;
    public Text textCurrentEnergy;
    public Text firstGetText;
    public Transform sweep;
    public Transform sweepSuccess;
    public RectTransform things;
	public GameObject[] goReward;
	public GameObject[] goItems;
    public Item[] item1;
    public Item[] item2;
    public Item[] item3;
    public Item[] item4;
    public Item[] item5;
    public float rhtthmTime;

    /// <summary>
    /// Energy cost of one sweep row. Start sets it to 1, so a ten-sweep costs 10.
    /// </summary>
    int sweepEnergy;
    /// <summary>
    /// Rows to fill on the next sweep: 1 for a single sweep, 10 for a ten-sweep. Again keeps 10
    /// when the last choice was ten.
    /// </summary>
    int sweepTime;
    bool isTen;
    /// <summary>
    /// Reward entries from the config string split on ';'. GetItem reads at most the first five.
    /// </summary>
    string[] produce;
    /// <summary>
    /// isMove, intervalTm and moveCnt drive the stepwise scroll in Update. moveCnt counts steps
    /// from 0 up to 10.
    /// </summary>
    bool isMove;
    float intervalTm;
    int moveCnt;

	void Start () {
        // If the chapter goal panel is not open, no handlers are wired and produce stays null.
        if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelChapterGoal) == null) {
            return;
        }

        EventTriggerListener.Get(btnSweep.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnSweepTen.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnAgain.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnGiveUp.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);
        EventTriggerListener.Get(btnBack.gameObject).SetEventHandle(EnumTouchEventType.OnClick, OnButtonClick);

        sweepEnergy = 1;
        sweepTime = 0;
        isTen = false;
        // Negative chapter indexes clamp to 0.
        var chapter = DataManager.Instance.selectChapterI <= 0? 0 : DataManager.Instance.selectChapterI;

        StageProduce_Data stageProduceData = ConfigData.Instance().levelProduceConfigData[chapter][chapter + 1];
        produce = stageProduceData.produces2.Split(';');	//关卡_奖励品1_奖励品2_奖励品3_奖励品4_奖励品5

        ClearItem();
	}

    void OnEnable() {
        Singleton<UIManager>.mInstance.PanelAction.Add(OnClickBack);
    }

    void OnDisable() {
        if (Singleton<UIManager>.mInstance.PanelAction.Count >= 1)
            Singleton<UIManager>.mInstance.PanelAction.RemoveAt(Singleton<UIManager>.mInstance.PanelAction.Count - 1);
    }

    public void OnClickBack() {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelChapterGoal);
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelSelectChapter);
    }

    void ClearItem() {
        // Assumes each of item1 to item5 holds at least 10 slots, one per sweep row.
        for (int i = 0; i < 10; i++) {
            item1[i].gameObject.SetActive(false);
            item2[i].gameObject.SetActive(false);
            item3[i].gameObject.SetActive(false);
            item4[i].gameObject.SetActive(false);
            item5[i].gameObject.SetActive(false);
        }
    }

	void Update () {
        // The energy text is refreshed every frame, so it follows spending made anywhere.
        textCurrentEnergy.text = string.Format("{0}",EnargyManager.self.CurEnargy);
        if (isMove) {
            if (intervalTm <= 0) {
                moveCnt++;
                // Each step sets the list to (63 + (moveCnt - 1)) * (moveCnt - 1). Step 1 gives 0,
                // step 3 gives 130 and step 10 gives 648, where the scroll stops.
                things.SetLocalPositionY((63 + (moveCnt - 1)) * (moveCnt - 1));
                // The next step waits 10 seconds of unscaled time, so the scroll keeps running
                // while time is paused.
                intervalTm = 10;
                if (moveCnt >= 10) {
                    isMove = false;
                    intervalTm = 0;
                }
            }
            else {
                intervalTm -= Time.unscaledDeltaTime;
            }
        }
	}

    void OnButtonClick(GameObject go, object _args, params object[] _params) {
        if (go == btnSweep.gameObject) {
            isTen = false;
            sweepTime = 1;
            OnClickSweep();
        }
        else if (go == btnSweepTen.gameObject) {
            isTen = true;
            sweepTime = 10;
            OnClickSweep();
        }
        else if (go == btnAgain.gameObject) {
            // After a ten-sweep, isTen stays true and sweepTime stays 10, so Again repeats a
            // ten-sweep.
            if (!isTen) {
                sweepTime = 1;
            }
            OnClickSweep();
        }
        else if (go == btnGiveUp.gameObject) {
            OnClickGiveUp();
        }
        else if (go == btnBack.gameObject) {
            OnClickBack();
        }
    }

    /// <summary>
    /// 扫荡
    /// </summary>
    public void OnClickSweep() {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        StopAllCoroutines();
        // Both paths check energy before spending. When energy is short, the pop-up opens on page
        // 3 and nothing is spent.
        if (!isTen) {
            if (EnargyManager.self.CurEnargy < sweepEnergy) {
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().Init(3);
                return;
            }
            EnargyManager.self.CurEnargy -= sweepEnergy;
            ClearItem();
            // A single sweep fills row sweepTime - 1, which is row 0 because sweepTime is 1 here.
            GetItem(sweepTime - 1, 1);
            OrderRhythm(sweepTime - 1, sweepTime);
        }
        else {
            if (EnargyManager.self.CurEnargy < sweepEnergy * sweepTime) {
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().Init(3);
                return;
            }
            EnargyManager.self.CurEnargy -= sweepEnergy * sweepTime;
            ClearItem();
            GetItem(0, 10);
            OrderRhythm(0, 10);
        }
        // The panel switches from the sweep view to the result view only after a sweep that went
        // through.
        sweep.gameObject.SetActive(false);
        sweepSuccess.gameObject.SetActive(true);
    }

    /// <summary>
    /// 保证节奏
    /// </summary>
    /// <param name="start">从什么开始</param>
    /// <param name="end">从什么结束</param>
    void OrderRhythm(int start, int end) {
        // Hides the rows before resizing and shows them again below. The receive sound plays once
        // per row, so ten times for a ten-sweep.
        for (int i = start; i < end; i++) {
            goReward[i].SetActive(false);
            goItems[i].SetActive(false);
        }
        // Height grows by 136.6 per row up to end: 136.6 for one row, 1366 for ten.
        things.sizeDelta = new Vector2(524, 136.6f * end);
        // Ten-sweep scrolling is handed to Update. intervalTm 0 makes the first step happen on the
        // next frame.
        if (isTen) {
            isMove = true;
            moveCnt = 0;
            intervalTm = 0;
            firstGetText.text = LanguageManager.instance.GetString("第一次奖励");    //第一次奖励
        }
        else {
            // A single sweep jumps straight to the final offset. With end 1 that offset is 0.
            things.SetLocalPositionY((63 + (end - 1)) * (end - 1));
            firstGetText.text = LanguageManager.instance.GetString("本次奖励");
        }
        for (int i = start; i < end; i++) {
            goReward[i].SetActive(true);
            goItems[i].SetActive(true);
            SoundManager.self.SetEffectAC(SoundManager.self.recieve);
        }
    }

    public void OnClickGiveUp() {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        StopAllCoroutines();
        sweep.gameObject.SetActive(false);
        sweepSuccess.gameObject.SetActive(false);
        // Opens the pop-up on its first page.
        Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelTanChu);
        Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelTanChu).GetComponent<PanelTanChu>().Init(1);
    }

    /// <summary>
    /// 每个index代表的item
    /// </summary>
    void GetItem(int index, int times) {
        // index itself is the loop variable and runs from index to index + times - 1. Each value
        // is one reward row.
        for (int j = index + times; index < j; index++) {   //0-10
            for (int i = 0; i < Mathf.Min(produce.Length, 5); i++) {  //最多5个产物
                // Each entry has five comma fields: field 0 is the item id, 2 and 3 are the amount
                // bounds and 4 is the chance. Field 1 is not read. A non-numeric field makes Parse
                // throw.
                var tempStr = produce[i].Split(',');
                if (tempStr.Length != 5) {
                    continue;       //产物序列不是五位数则跳过
                }
                ItemIdEnum itemIdEnum = (ItemIdEnum)int.Parse(tempStr[0]);
                int itemNumMin = int.Parse(tempStr[2]);
                int itemNumMax = int.Parse(tempStr[3]);
                float probability = float.Parse(tempStr[4]);

                // The roll lies in [0, 1] and passes when it is not above probability. So 1 always
                // grants, and 0.25 grants about a quarter of the time.
                float rand = UnityEngine.Random.Range(0f, 1f);
                if (rand > probability) {    //产物概率
                    continue;
                }
                // Unity's integer Range excludes the max, so bounds 2 and 5 give 2, 3 or 4.
                int itemNum = UnityEngine.Random.Range(itemNumMin, itemNumMax);	//产物数量
                // The entry position i picks the slot column: entry 0 goes to item1 and entry 4 to
                // item5.
                if (i == 0) {
                    item1[index].gameObject.SetActive(true);
                    item1[index].SetInit(itemIdEnum, itemNum);
                }
                else if (i == 1) {
                    item2[index].gameObject.SetActive(true);
                    item2[index].SetInit(itemIdEnum, itemNum);
                }
                else if (i == 2) {
                    item3[index].gameObject.SetActive(true);
                    item3[index].SetInit(itemIdEnum, itemNum);
                }
                else if (i == 3) {
                    item4[index].gameObject.SetActive(true);
                    item4[index].SetInit(itemIdEnum, itemNum);
                }
                else if (i == 4) {
                    item5[index].gameObject.SetActive(true);
                    item5[index].SetInit(itemIdEnum, itemNum);
                }
                //获得物品，数量为随机出来的
                Payment.Instance.AddItem(itemIdEnum, itemNum);
                // Saving runs after each granted item, not once per sweep.
                DataManager.Instance.SetSaveData();
            }
        }
    }
}
