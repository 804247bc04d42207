/*
 * Init splits the maximum HP into bars and GetHurt works out the current bar from the remaining
 * HP; Show sets imgTop's fill within that bar and the xN count. When a hit empties a bar,
 * imgMiddle jumps to full, then drains at trailSpeed per second, never below imgTop. GetBlood
 * copies the whole state out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Layered monster bar: bar 1 holds firstBarHp, bars above it 1000, the top bar lastBarHp; imgMiddle trails imgTop.
public class MonsterBloodBar : MonoBehaviour
{
    public Image imgTop;
    public Image imgMiddle;
    public Text textBarNum;
    public float trailSpeed = 0.5f;

    float monsterHp;
    int barNum;
    int lastBarNum;
    float firstBarHp;
    float lastBarHp;
    bool isOutBlood;
    EnemyType enemyType;

    public void Init(float maxHp, EnemyType enemyType)
    {
        this.enemyType = enemyType;
        monsterHp = maxHp;
        // Example: maxHp 3500 gives firstBarHp 1000, lastBarNum 4 and lastBarHp 500; maxHp 600
        // gives one bar of 600.
        firstBarHp = Mathf.Clamp(maxHp, 1, 1000);
        lastBarNum = BarOf(maxHp);
        lastBarHp = lastBarNum == 1 ? firstBarHp : maxHp - firstBarHp - (lastBarNum - 2) * 1000;
        barNum = lastBarNum;
        isOutBlood = false;
        Show();
        // Starts the trail level with the top bar, so no drain shows at spawn.
        imgMiddle.fillAmount = imgTop.fillAmount;
    }

    int BarOf(float hp)
    {
        // HP 1500 with firstBarHp 1000 is bar 2; HP 0 is bar 1, so the count never shows below x1.
        return hp <= firstBarHp ? 1 : (int)Math.Ceiling((hp - firstBarHp) / 1000f) + 1;
    }

    public void GetHurt(float hurt)
    {
        int before = barNum;
        monsterHp = Mathf.Max(0, monsterHp - hurt);
        barNum = BarOf(monsterHp);
        if (barNum < before)
        {
            isOutBlood = true;
            imgMiddle.fillAmount = 1;
        }
        imgMiddle.gameObject.SetActive(true);
        Show();
    }

    void Show()
    {
        // After a hit down to 1200 of 3500, barNum is 2 and fill is (1200 - 1000 - 0) / 1000 =
        // 0.2.
        imgTop.fillAmount = barNum == 1 ? monsterHp / firstBarHp : (monsterHp - firstBarHp - (barNum - 2) * 1000) / (barNum == lastBarNum ? lastBarHp : 1000);
        textBarNum.text = "x" + barNum;
    }

    void Update()
    {
        imgMiddle.fillAmount = Mathf.Max(imgTop.fillAmount, imgMiddle.fillAmount - trailSpeed * Time.deltaTime);
    }

    public void GetBlood(out float monsterHp, out int barNum, out int lastBarNum, out float firstBarHp, out float lastBarHp, out bool isOutBlood, out EnemyType enemyType)
    {
        monsterHp = this.monsterHp;
        barNum = this.barNum;
        lastBarNum = this.lastBarNum;
        firstBarHp = this.firstBarHp;
        lastBarHp = this.lastBarHp;
        isOutBlood = this.isOutBlood;
        enemyType = this.enemyType;
    }
}
