/*
 * Shows the star stage of the current hero or pet as lit star objects, and the sum of stages over
 * every owned hero or pet as text. A star effect flashes on a newly reached star, either in Show
 * after a level-up or for each star as Grow lights them in turn. MaxStar and MaxPetStar return
 * enumerators, so the caller must run them as coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Prosperity : MonoBehaviour
{
    public GameObject[] stars;
    public GameObject starEffect;
    public Text textProsperity;
    [NonSerialized]
    public bool isInLevelUp;
    /// <summary>
    /// Last star count drawn; it stays -1 until the first draw, so the first Show never flashes.
    /// </summary>
    int shownStars = -1;

    public void UpdateProsperity()
    {
        DataManager dm = DataManager.Instance;
        int total = 0;
        foreach (DataManager.SavePlayer p in dm._savePlayers) if (p.isHave) total += (int)p.stageI;
        Show(dm._savePlayers[dm.curPlayerI].stageI, total);
    }

    public void UpdatePetProsperity(int petI)
    {
        int total = 0;
        foreach (DataManager.PetProperty p in DataManager.Instance._savePets) if (p.isHave) total += (int)p.petStageI;
        Show(DataManager.Instance._savePets[petI].petStageI, total);
    }

    public IEnumerator MaxStar(int beforeStageI, Action end)
    {
        return Grow(beforeStageI, DataManager.Instance._savePlayers[DataManager.Instance.curPlayerI].stageI, end);
    }

    public IEnumerator MaxPetStar(int beforeStageI, Action end)
    {
        return Grow(beforeStageI, DataManager.Instance._savePets[DataManager.Instance.curPetI].petStageI, end);
    }

    // Lights the new stars one by one in real time, so it also runs while the game is paused.
    IEnumerator Grow(int from, int to, Action end)
    {
        isInLevelUp = false;
        SetStars(from);
        for (int s = from + 1; s <= to; s++)
        {
            float next = Time.unscaledTime + 0.3f;
            while (Time.unscaledTime < next) yield return null;
            SetStars(s);
            Flash(s);
        }
        if (end != null) end();
    }

    void Show(int count, int total)
    {
        // Flashes only when a caller set isInLevelUp and the count rose: shown 2, now 3 flashes
        // star 3.
        if (isInLevelUp && shownStars >= 0 && count > shownStars) Flash(count);
        isInLevelUp = false;
        SetStars(count);
        textProsperity.text = total.ToString();
    }

    void SetStars(int count)
    {
        shownStars = count;
        for (int i = 0; i < stars.Length; i++) stars[i].SetActive(i < count);
    }

    void Flash(int count)
    {
        if (count < 1 || count > stars.Length) return;
        starEffect.transform.position = stars[count - 1].transform.position;
        // Turning the effect off and on again restarts it even when it is still active.
        starEffect.SetActive(false);
        starEffect.SetActive(true);
    }
}
