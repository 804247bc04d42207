/*
 * Draws a boss health bar made of stacked bars, plus a hit counter and a boosted damage number.
 * OnEnable copies the bar state from mbb and calls GetHurt(0) to redraw it. After that, GetHurt
 * takes damage and passes negative values to AddBlood. Both recompute the current bar, set the
 * fills, recolour through DisplayBar and update the remaining-bar digits. Health up to firstBarHp
 * fills bar 1, and each 1000 above it fills one more bar, except the bar numbered lastBarNum,
 * which holds lastBarHp. imgTop shows the current value, imgMiddle a trail that lags behind it,
 * and imgButtom the colour of the next bar underneath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QteMonsterBloodBar : MonoBehaviour {
    public GamePanel gamePanel;
    public MonsterBloodBar mbb;
    public Image imgButtom;
    public Image imgMiddle;
    public Image imgTop;
    public Image[] imgBloodNum;
    public Sprite[] spBlood;
    public Image imgHead;

    /// <summary>
    /// Current health. Every fill is derived from this old value before the hurt is subtracted at
    /// the end of GetHurt and AddBlood.
    /// </summary>
    private float monsterHp;
    /// <summary>
    /// Number of the bar being drawn. 1 means the health is within firstBarHp, and the value also
    /// drives the colour cycle and the bar-count digits.
    /// </summary>
    private int barNum;
    private int lastBarNum;
    /// <summary>
    /// Capacity of bar 1, used instead of 1000 whenever barNum is 1.
    /// </summary>
    private float firstBarHp;
    /// <summary>
    /// Capacity used instead of 1000 when barNum equals lastBarNum.
    /// </summary>
    private float lastBarHp;
    private bool isOutBlood;
    private EnemyType enemyType;

    //------伤害数字
    int hitTime;
    public GameObject objHitNum;
    public Image[] imgNum;
    public Sprite[] spNum;

    private void OnEnable() {
        // The hit counter restarts each time the bar is shown.
        hitTime = 0;
        mbb.GetBlood(out monsterHp, out barNum, out lastBarNum, out firstBarHp, out lastBarHp, out isOutBlood, out enemyType);
        // With several bars left this ratio is above 1, and Image clamps fillAmount to a full bar.
        // GetHurt(0) below then sets the real fraction.
        imgTop.fillAmount = monsterHp / firstBarHp;
        imgMiddle.fillAmount = imgTop.fillAmount;
        // A hurt of 0 skips the hit counter and damage number but recomputes fills, colours and
        // bar count from the copied state.
        GetHurt(0);
        // Enemy types without a case keep whatever head sprite is already set.
        switch (enemyType) {
            case EnemyType.QiJieLa:
                imgHead.sprite = gamePanel.spMonst[0];
                break;
            case EnemyType.GeErZanBoss:
                imgHead.sprite = gamePanel.spMonst[1];
                break;
            case EnemyType.BeiLiYa:
                imgHead.sprite = gamePanel.spMonst[2];
                break;
            case EnemyType.BaErTang:
                imgHead.sprite = gamePanel.spMonst[3];
                break;
            case EnemyType.DiSiMeng:
                imgHead.sprite = gamePanel.spMonst[4];
                break;
            case EnemyType.GuiLianGuiBoss:
                imgHead.sprite = gamePanel.spMonst[5];
                break;
            case EnemyType.LandCloseEnemyBoss:
                imgHead.sprite = gamePanel.spMonst[6];
                break;
        }
    }

    /// <summary>
    /// Applies hurt and redraws. The branches cover a hit that drops into a lower bar, a hit within
    /// bar 1, and a hit within a higher bar.
    /// </summary>
    public void GetHurt(float hurt) {
        // A running heal or trail would keep pulling its layer back to the old value.
        StopAllCoroutines();
        if (hurt < 0) {
            AddBlood(hurt);
            return;
        }

        if (hurt > 0) {
            hitTime ++;
            // The number shown is FixHurt's boosted value, not the raw hurt.
            gamePanel.damage.SetNum(FixHurt(hurt));
            UpdateCritTime();
        }

        float barFullHp = 1000;


        // Bars above bar 1 are counted as ceil((hp - firstBarHp) / 1000); a falling count means
        // the hit crossed a bar boundary. Example: firstBarHp 500, hp 2300, hurt 900 gives 2
        // before and 1 after, so barNum becomes 2.
        if ((barNum > 1) && System.Math.Ceiling((monsterHp - firstBarHp) / 1000f) > System.Math.Ceiling((monsterHp - firstBarHp - hurt) / 1000f)) {
            isOutBlood = true;
            barNum = (int) System.Math.Ceiling((monsterHp - firstBarHp - hurt) / 1000f) + 1;
            // A hit reaching past every higher bar lands in bar 1. A far negative remainder such
            // as -1500 would otherwise give ceil + 1 = 0.
            if (((int) (monsterHp - firstBarHp - hurt) < 0)) {
                barNum = 1;
            }

            DisplayBar();
            // The new bar starts full under a full trail, so the trail drains from 1 towards the
            // new value.
            imgButtom.fillAmount = 1;
            imgMiddle.fillAmount = 1;

            if (barNum == lastBarNum) {
                barFullHp = lastBarHp;
            }

            // Fraction of the new bar left. Continuing the example, 900 over a capacity of 1000
            // gives 0.9: imgTop jumps to 0.9 and imgMiddle drains from 1 to 0.9.
            float end = barNum != 1 ? ((monsterHp - firstBarHp - hurt) % 1000 / barFullHp) : ((monsterHp - hurt) / firstBarHp);
            // A remainder of 0 above the first bar means the new bar is exactly full.
            if (barNum != 1 && ((monsterHp - firstBarHp - hurt) % 1000) == 0) {
                end = 1;
            }

            // Coroutines cannot run on an inactive object, so only the trail animation is skipped;
            // imgTop is still set.
            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowReduceBlood(end));
            }

            imgTop.fillAmount = end;
        }
        else if (barNum == 1) {
            // The trail starts from the old top value. Example: firstBarHp 500, hp 300, hurt 100
            // sets imgTop to 0.4 and drains imgMiddle from 0.6.
            imgMiddle.fillAmount = imgTop.fillAmount;
            imgTop.fillAmount = (monsterHp - hurt) / firstBarHp;

            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowReduceBlood((monsterHp - hurt) / firstBarHp));
            }


            DisplayBar();
        }
        else {
            imgButtom.fillAmount = 1;

            if (barNum == lastBarNum) {
                barFullHp = lastBarHp;
            }

            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowReduceBlood((monsterHp - hurt - firstBarHp) % 1000 / barFullHp));
            }

            // Example: firstBarHp 500, hp 2300, hurt 200 leaves 1600 above bar 1, and 1600 % 1000
            // = 600 gives 0.6 of a 1000 bar. The trail drains from wherever it currently is.
            imgTop.fillAmount = (monsterHp - hurt - firstBarHp) % 1000 / barFullHp;
            if (((monsterHp - hurt - firstBarHp) % 1000) == 0) {
                imgTop.fillAmount = 1;
            }
        }

        DisplayBar();

        monsterHp -= hurt;

        UpdateBloodNum(barNum);
    }

    /// <summary>
    /// Heals by a negative hurt and is reached through GetHurt after its StopAllCoroutines. Unlike
    /// a hit, imgMiddle jumps to the new value at once and imgTop climbs after it.
    /// </summary>
    public void AddBlood(float hurt) {
        float barFullHp = 1000;
        // A rising bar count means the heal crossed into a higher bar. Example: firstBarHp 500, hp
        // 1400, hurt -300 takes the count from 1 to 2, so barNum is 3 with 200 of 1000 filled and
        // end 0.2.
        if (System.Math.Ceiling((monsterHp - firstBarHp) / 1000f) < System.Math.Ceiling((monsterHp - firstBarHp - hurt) / 1000f)) {
            isOutBlood = true;
            barNum = (int) System.Math.Ceiling((monsterHp - firstBarHp - hurt) / 1000f) + 1;
            DisplayBar();
            imgButtom.fillAmount = 1;
            // The new bar starts empty on top, so imgTop grows from 0 to end.
            imgTop.fillAmount = 0;

            if (barNum == lastBarNum) {
                barFullHp = lastBarHp;
            }

            float end = barNum != 1 ? ((monsterHp - firstBarHp - hurt) % 1000 / barFullHp) : ((monsterHp - hurt) / firstBarHp);
            if (barNum != 1 && ((monsterHp - firstBarHp - hurt) % 1000) == 0) {
                end = 1;
            }

            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowAddBlood(end));
            }

            imgMiddle.fillAmount = end;
        }
        else if (barNum == 1) {
            imgMiddle.fillAmount = (monsterHp - hurt) / firstBarHp;

            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowAddBlood((monsterHp - hurt) / firstBarHp));
            }
        }
        else {
            imgButtom.fillAmount = 1;
            // The climb starts from the old value, which imgMiddle still holds at this point.
            imgTop.fillAmount = imgMiddle.fillAmount;

            if (barNum == lastBarNum) {
                barFullHp = lastBarHp;
            }

            float end = (monsterHp - hurt - firstBarHp) % 1000 / barFullHp;
            if (((monsterHp - hurt - firstBarHp) % 1000) == 0) {
                end = 1;
            }

            if (gameObject.activeInHierarchy) {
                StartCoroutine(SlowAddBlood(end));
            }

            imgMiddle.fillAmount = end;
        }

        DisplayBar();

        monsterHp -= hurt;

        UpdateBloodNum(barNum);
    }

    /// <summary>
    /// Raises imgTop by deltaTime/5 per frame, so a full bar takes five seconds, then snaps it to
    /// end exactly.
    /// </summary>
    IEnumerator SlowAddBlood(float end) {
        imgTop.gameObject.SetActive(true);
        while (imgTop.fillAmount < end) {
            imgTop.fillAmount += Time.deltaTime / 5;
            yield return null;
        }

        imgTop.fillAmount = end;
    }

    /// <summary>
    /// Colours cycle every four bars by barNum % 4, and imgButtom gets the colour the next lower
    /// bar will show on top. Example: barNum 5 is color[1] over color[4], and bar 4 then shows
    /// color[4]. Bar 1 uses color[1], which matches bar 2's bottom.
    /// </summary>
    public void DisplayBar() {
        if (barNum <= 1) {
            imgButtom.gameObject.SetActive(false);
            imgTop.color = gamePanel.color[1];
            imgMiddle.color = gamePanel.color[1];
            return;
        }

        imgButtom.gameObject.SetActive(true);
        switch (barNum % 4) {
            case 0:
                imgButtom.color = gamePanel.color[3];
                imgTop.color = gamePanel.color[4];
                imgMiddle.color = gamePanel.color[4];
                break;
            case 1:
                imgButtom.color = gamePanel.color[4];
                imgTop.color = gamePanel.color[1];
                imgMiddle.color = gamePanel.color[1];
                break;
            case 2:
                imgButtom.color = gamePanel.color[1];
                imgTop.color = gamePanel.color[2];
                imgMiddle.color = gamePanel.color[2];
                break;
            case 3:
                imgButtom.color = gamePanel.color[2];
                imgTop.color = gamePanel.color[3];
                imgMiddle.color = gamePanel.color[3];
                break;
        }
    }

    /// <summary>
    /// Drains the trail by deltaTime/25 per frame, a full bar over 25 seconds, then snaps it to
    /// end.
    /// </summary>
    IEnumerator SlowReduceBlood(float end) {
        imgMiddle.gameObject.SetActive(true);
        while (imgMiddle.fillAmount > end) {
            imgMiddle.fillAmount -= Time.deltaTime / 25;
            yield return null;
        }

        imgMiddle.fillAmount = end;
    }

    /// <summary>
    /// Draws the bar count with imgBloodNum[0] as the units digit. The count is clamped to 0..99
    /// because only two digit images are used.
    /// </summary>
    void UpdateBloodNum(int bloodNum) {
        if (bloodNum > 99) {
            bloodNum = 99;
        }
        else if (bloodNum < 0) {
            bloodNum = 0;
        }
        for (int i = 0; i < 2; i++) {
            imgBloodNum[i].gameObject.SetActive(false);
        }

        // Digit count is floor(log10) + 1. Example: 23 puts 3 in imgBloodNum[0] and 2 in
        // imgBloodNum[1].
        for (int i = 0; i < ((int)Mathf.Log10(bloodNum) + 1); i++) {
            imgBloodNum[i].gameObject.SetActive(true);
            imgBloodNum[i].overrideSprite = (spBlood[((bloodNum / (int)Mathf.Pow(10, i)) % 10)]);
        }
    }

    /// <summary>
    /// Draws hitTime, capped at 999, with the most significant digit in imgNum[0]. Example: 125
    /// writes 5 to imgNum[2], 2 to imgNum[1] and 1 to imgNum[0].
    /// </summary>
    void UpdateCritTime() {
        if (hitTime > 999) {
            hitTime = 999;
        }
        for (int i = 0; i < imgNum.Length; i++) {
            imgNum[i].gameObject.SetActive(false);
        }

        if (hitTime > 0) {
            // Turning objHitNum off and on again makes its enable-time behaviour run afresh on
            // each hit.
            objHitNum.gameObject.SetActive(false);
            objHitNum.gameObject.SetActive(true);
        }

        for (int i = 0; i < ((int)Mathf.Log10(hitTime) + 1); i++) {
            imgNum[((int)Mathf.Log10(hitTime)) - i].gameObject.SetActive(true);
            imgNum[((int)Mathf.Log10(hitTime)) - i].overrideSprite = (spNum[((hitTime / (int)Mathf.Pow(10, i)) % 10)]);
        }
    }

    /// <summary>
    /// Maps raw damage to a random 100 to 199 plus a tier-scaled amount; hurt is truncated to an
    /// int before scaling. Example: hurt 30 is in the 10 to 50 tier and gives 100..199 + 120 + 100,
    /// so 320 to 419.
    /// </summary>
    int FixHurt(float hurt)  {
        int fixHurt=0;
        if (hurt<10)
        {
            fixHurt = Random.Range(100,200) +(int)hurt*10;
        }
        else if (hurt >= 10 && hurt < 50){
            fixHurt = Random.Range(100,200) +(int)hurt*4+100;
        }
        else if (hurt >= 50 && hurt < 100){
            fixHurt = Random.Range(100,200) +(int)hurt*2+200;
        }
        else if (hurt >= 100 && hurt < 500){
             fixHurt = Random.Range(100,200)+(int)hurt+500;
        }
        else
         {
             fixHurt = Random.Range(100,200)+(int)hurt+400;
         }
         return fixHurt;
    }
}
