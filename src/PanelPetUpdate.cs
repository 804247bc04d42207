/*
 * Drives the buy-and-upgrade area of the pet panel and its combat-power readout for the pet at
 * DataManager.Instance.curPetI. Ownership and level come from the saved pet, and costs and
 * levelLimit come from the petConfigData row for that pet and level. UpdateDisplay shows either
 * the buy group or the upgrade group and fills in prices. Single level-ups go to panelSelectPet,
 * while one-click max goes through Payment, then PanelGetNew, then the prosperity star animation,
 * and then a refresh. Power changes flow SwitchPower → ChangingPower → UpdatePower, sharing
 * powerNum (target) and powerNumNow (shown value).
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宠物界面的升级按钮
/// </summary>
public class PanelPetUpdate : MonoBehaviour
{
	/// <summary>
	/// 宠物选择界面
	/// </summary>
	public PanelSelectPet panelSelectPet;

	/// <summary>
	/// 繁荣度
	/// </summary>
	public Prosperity prosperity;

	/// <summary>
	/// 宠物数量
	/// </summary>
	private int petNum;

	/// <summary>
	/// 初始显示的按钮group
	/// </summary>
	public GameObject gObjNotBuy;
	/// <summary>
	/// 升级相关的按钮group
	/// </summary>
	public GameObject gObjNotMax;

	/// <summary>
	/// 名字
	/// </summary>
	public Text textName;

	/// <summary>
	/// 等级
	/// </summary>
	public Text textLevel;

	/// <summary>
	/// 宠物头像
	/// </summary>
	public Image imgPortrait;

	/// <summary>
	/// 不同宠物的立绘
	/// </summary>
	public Sprite[] spPortrait;

	/// <summary>
	/// 水or火
	/// </summary>
	public Image imgSab;

	/// <summary>
	/// 水、火属性的图片
	/// </summary>
	public Sprite[] spSab;

	/// <summary>
	/// 购买及升级相关内容
	/// </summary>
	public GameObject updateContent;

	/// <summary>
	/// 可买物品的Id
	/// </summary>
	private ItemIdEnum forItemId;
	/// <summary>
	/// 购买宠物按钮的价格
	/// </summary>
	public Text textRMB;
	/// <summary>
	/// 钻石显示
	/// </summary>
	public Text textDiamondBuy;
	/// <summary>
	/// 人民币显示值的父级Object
	/// </summary>
	public Transform rmbBuyTf;
	/// <summary>
	/// 钻石显示值的父级Object
	/// </summary>
	public Transform diamondBuyTf;
	/// <summary>
	/// 原价显示的相关Object
	/// </summary>
	public Transform ygObj;
	/// <summary>
	/// 苦肉计相关Object
	/// </summary>
	public Transform ksObj;
	/// <summary>
	/// 苦肉计显示值
	/// </summary>
	public Text ksRMBText;

	/// <summary>
	/// 一键满级按钮冷却（可能控制点击频率快导致升级数不同步）
	/// </summary>
	private float autoTime;
	public float autoMaxTime;

	/// <summary>
	/// 升级相关内容
	/// </summary>
	private float saveTime;

	/// <summary>
	/// 升级前记录的index
	/// </summary>
	[System.NonSerialized]
	public static int beforePetI;


	/// <summary>
	/// 战力值
	/// </summary>
	private int powerNum;

	/// <summary>
	/// 战力值
	/// </summary>
	private int powerNumNow;

	/// <summary>
	/// 改变前的战力值
	/// </summary>
	private int powerBefore;

	/// <summary>
	/// 战力显示
	/// </summary>
	public Image[] imgFightNum;

	/// <summary>
	/// 战力显示相关
	/// </summary>
	public GameObject gObjFight;

	/// <summary>
	/// Cost indicators for the next upgrade; when the upgrade group is shown, UpdateDisplay turns
	/// on exactly one of these three.
	/// </summary>
	public GameObject gObjCoin;
	public GameObject gObjFragment;
	public GameObject gObjDiamond;
	public Text textCoin;
	public Text textFragment;
	public Text textDiamond;
	/// <summary>
	/// Shows the owned fragment count, which sits beside textFragment's "/cost" to read as
	/// owned/cost.
	/// </summary>
	public Text textHaveFragment;
	public Text textLevelUp;

	/// <summary>
	/// 宠物数据
	/// </summary>
	private Pet_Data petData;

	/// <summary>
	/// 点击升级时，扩大显示的
	/// </summary>
	public GameObject objUpPower;

	/// <summary>
	/// 点击升级时，减少显示的
	/// </summary>
	public GameObject objDownPower;

	/// <summary>
	/// Sets all three power values equal, so nothing animates until SwitchPower later moves
	/// powerNum away from powerNumNow.
	/// </summary>
	void OnEnable()
	{
		//当前选的宠物满级，关闭所有按钮 没有购买按钮
		if ((int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel == 20)
		{
			gObjNotBuy.SetActive(false);
			gObjNotMax.SetActive(false);
		}

		// Button groups set here can be overridden once DisplayProsperity calls UpdateDisplay
		// after its delay.
		StartCoroutine(DisplayProsperity());
		DataManager.Instance.GetPower();
		powerNum = DataManager.fighterPower[DataManager.Instance.curPlayerI];
		powerNumNow = powerNum;
		powerBefore = powerNum;
		gObjFight.SetActive(true);
		Tool.SetCoroutine(this, () =>
		{
			gObjFight.SetActive(false);
		}, 1.7f);
		// Draws the current power digits at once instead of animating them.
		UpdatePower();
	}

	private IEnumerator DisplayProsperity()
	{
		//（新手引导设置中无此按钮，会直接改变透明度为1，出现在图鉴按钮之前，影响引导的显示）
		updateContent.SetActive(false);
		// Unscaled by nothing else: WaitForSeconds uses scaled time, so a zero timeScale would
		// hold the content hidden.
		yield return new WaitForSeconds(0.7f); //等待改变繁荣度时的动画结束
		updateContent.SetActive(true);
		UpdateDisplay();
	}

	// Use this for initialization
	void Start()
	{
		DataManager.Instance.GetPower();
		// Ownership picks the buy group or the upgrade group; the max-level check below overrides
		// both and hides them.
		petNum = DataManager.Instance._savePets.Length;
		//是否已购买
		if (DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave)
		{
			gObjNotBuy.SetActive(false);
			gObjNotMax.SetActive(true);
		}
		else
		{
			gObjNotBuy.SetActive(true);
			gObjNotMax.SetActive(false);
		}
		//当前宠物已满级
		if (DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel == ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].levelLimit)
		{
			// Max level here means petLevel equals the levelLimit stored in the config row for the
			// pet's current level.
			gObjNotBuy.SetActive(false);
			gObjNotMax.SetActive(false);
		}
	}

	/// <summary>
	/// 升一级按钮
	/// </summary>
	public void OnClickLevelUp()
	{
		// Ignores clicks within 0.7 s of the last accepted one, measured in unscaled time.
		// saveTime starts at 0, so the first click only passes once 0.7 s have elapsed since
		// startup.
		if (Time.unscaledTime - saveTime < 0.7f)
		{
			return;
		}
		SoundManager.self.SetEffectAC(SoundManager.self.upgrade);
		saveTime = Time.unscaledTime;
		prosperity.isInLevelUp = true;
		LevelUp(1);
	}

	/// <summary>
	/// 升级功能
	/// </summary>
	/// <param name="i">要升的级数</param>
	public void LevelUp(int i)
	{
		// Does not change levels itself; the count is passed to panelSelectPet.PetLevelUp.
		panelSelectPet.PetLevelUp(i);
	}

	/// <summary>
	/// 一键满级
	/// </summary>
	public void OnClickLevelMax()
	{
		SoundManager.self.SetEffectAC(SoundManager.self.upgrade);
		// Only starts the purchase while below the limit; the page log at the end is written
		// either way.
		if ((int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel < ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].levelLimit)
		{
			Payment.Instance.StartBuyItem(ItemIdEnum.YiJianManJi, delegate (PayResult payResult, int num, int payType)
			{
				// Every other result code leaves the saved pet untouched.
				if (payResult.code == PayResultCode.Success)
				{
					SoundManager.self.SetEffectAC(SoundManager.self.upgrade);
					// Captured before the level changes so MaxPetStar can animate from the old
					// stage.
					int beforeStageI = (int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petStageI;
					DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel = ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].levelLimit;
					// Order matters: petLevel was just set to the limit, so this reads stars from
					// the max-level row, not the old one.
					DataManager.Instance._savePets[DataManager.Instance.curPetI].petStageI = ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].stars;
					// Saved before GetPower so the recomputed power uses the new level.
					DataManager.Instance.SetSaveData();
					DataManager.Instance.GetPower();

					Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelGetNew);
					// Work inside this callback hides both groups, then plays the star animation,
					// then refreshes.
					Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelGetNew).GetComponent<PanelGetNew>().Init(2, delegate ()
					{
						gObjNotBuy.SetActive(false);
						gObjNotMax.SetActive(false);
						// Static snapshot of the pet index; the delayed check below skips the
						// power animation if the player switched pets during the 1.5 s wait.
						beforePetI = DataManager.Instance.curPetI;
						StartCoroutine(prosperity.MaxPetStar(beforeStageI, delegate
						{
							UpdateDisplay();
							Tool.SetCoroutine(this, () =>
							{
								if (beforePetI == DataManager.Instance.curPetI)
								{
									SwitchPower();
								}
							}, 1.5f);
						}));
					});
				}
			}, true);
		}
		Logment.Instance.SetPageLog(false, "宠物界面", "一键满级", Singleton<UIManager>.mInstance.beforePanelName);
	}

	public void OnclickDraw()
	{
		Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelDraw);

	}

	public void OnclickVip()
	{

	}




	/// <summary>
	/// 更新显示
	/// </summary>
	public void UpdateDisplay()
	{

		forItemId = DataManager.Instance.GetPetItemId(DataManager.Instance.curPetI);
		// Costs shown below come from the row for the current level, i.e. the price of leaving it.
		petData = ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel];
		if (DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave)
		{
			gObjNotBuy.SetActive(false);
			if ((int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel == ConfigData.Instance().petConfigData[DataManager.Instance.curPetI][(int)DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel].levelLimit)
			{
				gObjNotMax.SetActive(false);
			}
			else
			{
				gObjNotMax.SetActive(true);
				// Priority is fragments (labelled as advancing), then diamonds, then coins.
				if (petData.costFragment > 0)
				{
					gObjCoin.SetActive(false);
					gObjFragment.SetActive(true);
					gObjDiamond.SetActive(false);
					textLevelUp.text = LanguageManager.instance.GetString("进 阶");
					textHaveFragment.text = Payment.Instance.GetItem(DataManager.Instance.GetFragmentId(DataManager.Instance.curPetI)).Count.ToString();
					textFragment.text = "/" + petData.costFragment;
				}
				else
				{
					gObjFragment.SetActive(false);
					textLevelUp.text = LanguageManager.instance.GetString("升 级");
					if (petData.costDiamond > 0)
					{	
						gObjCoin.SetActive(false);
						gObjDiamond.SetActive(true);
						textDiamond.text = petData.costDiamond.ToString();
					}
					else
					{
						gObjCoin.SetActive(true);
						gObjDiamond.SetActive(false);
						textCoin.text = petData.costCoin.ToString();
					}
				}
			}
		}
		else
		{
			gObjNotBuy.SetActive(true);
			gObjNotMax.SetActive(false);

			// A pet not yet owned shows a real-money price first; a diamond price is used only
			// when priceInRMB is not positive.
			LPayItem payItem = Payment.Instance.GetPayConfigItem(DataManager.Instance.GetPetItemId(DataManager.Instance.curPetI), 1, DealPayReason.CashReason);
			if (payItem.priceInRMB > 0)
			{
				// ShowBtUI chooses between the original-price object and ksObj; both price texts
				// get the same value.
				ygObj.gameObject.SetActive(!DataManager.Instance.ShowBtUI);
				ksObj.gameObject.SetActive(DataManager.Instance.ShowBtUI);
				rmbBuyTf.gameObject.SetActive(true);
				diamondBuyTf.gameObject.SetActive(false);
				textRMB.text = string.Format(LanguageManager.instance.GetString("{0}元"), payItem.priceInRMB);
				ksRMBText.text = string.Format(LanguageManager.instance.GetString("{0}元"), payItem.priceInRMB);
			}
			else if (payItem.priceInDiamond > 0)
			{
				ygObj.gameObject.SetActive(true);
				ksObj.gameObject.SetActive(false);
				rmbBuyTf.gameObject.SetActive(false);
				diamondBuyTf.gameObject.SetActive(true);
				textDiamondBuy.text = string.Format("{0}", payItem.priceInDiamond);
			}
			else
			{
				// No buttons are toggled here, so the RMB/diamond objects keep whatever state they
				// last had.
				Debug.LogError("需要添加免费或者金币购买宠物相关按钮的价格显示");
			}
		}

		textName.text = string.Format("{0}", petData.name);
		textLevel.text = LanguageManager.instance.GetString("等级") + string.Format(":{0}", DataManager.Instance._savePets[DataManager.Instance.curPetI].petLevel);
		//更新繁荣度和立绘小星星
		prosperity.UpdatePetProsperity(DataManager.Instance.curPetI);
		imgPortrait.sprite = spPortrait[DataManager.Instance.curPetI];
		// Pets 0 and 1 use spSab[1] and all others use spSab[2]; spSab[0] is not chosen here.
		if (DataManager.Instance.curPetI == 0 || DataManager.Instance.curPetI == 1)
		{
			imgSab.sprite = spSab[1];
		}
		else
		{
			imgSab.sprite = spSab[2];
		}
	}


	/// <summary>
	/// 变更战斗力
	/// </summary>
	public void SwitchPower()
	{
		// The previous target becomes the starting point of the new animation.
		powerNumNow = powerNum;
		powerBefore = powerNum;
		if (DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave)
		{
			DataManager.Instance.GetPower();
			powerNum = DataManager.fighterPower[DataManager.Instance.curPlayerI];
		}
		else
		{
			// For an unowned pet, ownership is briefly set true so GetPower yields the power it
			// would give, then restored, previewing the gain without saving it.
			DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave = true;
			DataManager.Instance.GetPower();
			powerNum = DataManager.fighterPower[DataManager.Instance.curPlayerI];
			DataManager.Instance._savePets[DataManager.Instance.curPetI].isHave = false;
		}
		// Equal values start no coroutine, so the readout stays as it is.
		if (powerNum != powerNumNow)
		{
			StartCoroutine(ChangingPower());
		}
	}

	/// <summary>
	/// 美化改变战斗力的过程
	/// </summary>
	private IEnumerator ChangingPower()
	{
		// When the values are equal, neither arrow is changed and the previous arrow state
		// remains.
		if (powerNum > powerNumNow)
		{
			objUpPower.SetActive(true);
			objDownPower.SetActive(false);
		}
		else if (powerNum < powerNumNow)
		{
			objUpPower.SetActive(false);
			objDownPower.SetActive(true);
		}
		gObjFight.SetActive(true);
		Tool.SetCoroutine(this, () =>
			{
				gObjFight.SetActive(false);
			}, 1.7f);
		// Each frame moves a share of the remaining gap: gap / (0.7 / deltaTime), i.e.
		// gap·deltaTime/0.7, truncated. Because the gap shrinks, the steps shrink too. At 60 fps
		// with a gap of 700, 0.7/0.0167 ≈ 42 gives a step of 16.
		int change = 0;
		while (powerNumNow != powerNum)
		{
			//每帧改变值
			change = (int)((powerNum - powerNumNow) / (0.7f / Time.deltaTime));
			//最小改变量
			if (change <= 2 && change >= -2)
			{
				// Keeps a minimum step of 3 toward the target, so small gaps still finish in a few
				// frames.
				change = powerNum - powerNumNow <= 0 ? -3 : 3;
			}
			//过头修正
			if ((powerNum - powerNumNow) * (powerNum - (change + powerNumNow)) < 0)
			{
				change = powerNum - powerNumNow;
			}
			powerNumNow += change;
			UpdatePower();
			yield return null;
		}
	}

	/// <summary>
	/// Clamps to 0..999999 because only six digit images exist.
	/// </summary>
	private void UpdatePower()
	{
		//修正
		if (powerNumNow > 999999)
		{
			powerNumNow = 999999;
		}
		else if (powerNumNow < 0)
		{
			powerNumNow = 0;
		}
		for (int i = 0; i < 6; i++)
		{
			imgFightNum[i].gameObject.SetActive(false);
		}
		// The digit count is floor(log10)+1, and image i gets the i-th digit from the right. For
		// 4521: log10 ≈ 3.66 gives 4 images, with image 0 showing 1 and image 3 showing 4.
		for (int i = 0; i < (int)Mathf.Log10(powerNumNow) + 1; i++)
		{
			imgFightNum[i].gameObject.SetActive(true);
			imgFightNum[i].overrideSprite = panelSelectPet.spriteNum[powerNumNow / (int)Mathf.Pow(10, i) % 10];
		}
	}

}
