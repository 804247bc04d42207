/*
 * Drives the 3D role and pet showcase behind the selection panels, using the current indices from
 * DataManager. It lazily spawns role and pet prefabs from the pool into allRole and allPet and
 * keeps only the current one of each active. It moves the role holder and camera with DOTween
 * between a close role framing (StartAoteman) and a wider role-plus-pet framing (StartPet). Pets
 * are shown through the Appear coroutine, which spawns and pops in the current pet only while the
 * pet panel is the current UI. The object survives scene loads and is reached through the static
 * self.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SelectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach the manager through it, so the latest instance to
    /// wake is the one used.
    /// </summary>
    public static SelectManager self;
    public GameObject bg;
    public Transform cameraTf;
    public GameObject tai;
    public Transform allRole;
    public Transform allPet;
    /// <summary>
    /// Role prefabs indexed by curPlayerI; uiPlayers has the same length and holds the spawned
    /// instance at the same index, null until that role is first shown.
    /// </summary>
    public GameObject[] role;
    /// <summary>
    /// Pet prefabs indexed by curPetI; uiPets mirrors them the same way, and its length is the
    /// modulus for movePet's wrap-around.
    /// </summary>
    public GameObject[] pet;

    [NonSerialized]
    public UIRole[] uiPlayers;
    [NonSerialized]
    public UIRole[] uiPets;
    [NonSerialized]
    public int nowPage;
    [NonSerialized]
    public bool isUpdate;
    /// <summary>
    /// Set when the current role has not been spawned yet; ChangeRole then plays SetComeIn once and
    /// clears it.
    /// </summary>
    private bool isPlayCamera;

    private void Awake()
    {
        self = this;

        // The showcase camera stays off until one of the framing methods turns it on.
        cameraTf.gameObject.SetActive(false);

        isUpdate = false;
        uiPlayers = new UIRole[role.Length];
        uiPets = new UIRole[pet.Length];

        isPlayCamera = false;
        // Kept across scene loads, so the spawned instances in uiPlayers and uiPets persist with
        // it.
        DontDestroyOnLoad(gameObject);
    }

    public void Close()
    {

        // Hides the camera and every pet, but leaves the current role active.
        cameraTf.gameObject.SetActive(false);

        ClosePet();
    }

    public void CloseRole()
    {
        for (int i = 0; i < uiPlayers.Length; i++)
        {
            if (uiPlayers[i] != null)
            {
                uiPlayers[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 点击敖特曼
    /// </summary>
    public void StartAoteman()
    {
        // Must be checked before ChangeRole, because ChangeRole spawns the missing role; the flag
        // makes that first showing play SetComeIn.
        if (uiPlayers[DataManager.Instance.curPlayerI] == null)
        {
            isPlayCamera = true;
        }

        cameraTf.gameObject.SetActive(true);
        bg.SetActive(true);
        // Both tweens take 0.5 s: the role holder returns to this object's position and the camera
        // sits 0.27 up and 2.26 back from it.
        allRole.DOMove(transform.position, 0.5f);
        cameraTf.transform.DOMove(transform.position + new Vector3(0, 0.27f, -2.26f), 0.5f);

        ChangeRole(false);

        ClosePet();

        tai.SetActive(false);

        // Roles face 180 degrees yaw in this view; StartPet uses 160 and UpdateCamera's update
        // pose 150.
        for (int i = 0; i < uiPlayers.Length; i++)
        {
            if (uiPlayers[i] != null)
            {
                uiPlayers[i].myAnimator.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        // ChangeRole has just spawned the current role, so this index is filled here.
        if (uiPlayers[DataManager.Instance.curPlayerI].playerStateEnum == EnumTotalStateMachine.idle)
        {
            SetIdle();
        }
    }

    public void StartPet()
    {
        // The voice clip is picked by curPetI from SoundManager's ef_Pet, so that array needs an
        // entry for every pet index.
        SoundManager.self.SetPlaySpeakAC(SoundManager.self.ef_Pet[DataManager.Instance.curPetI]);

        ClosePet();

        // SetOnlyIdle uses the current role without a null check, so the role must already be
        // spawned, as StartAoteman or ChangeRole do.
        SetOnlyIdle();

        cameraTf.gameObject.SetActive(true);
        bg.SetActive(true);
        // The role holder shifts 0.77 left and the camera backs out to 3.4, a wider framing than
        // StartAoteman's 2.26.
        allRole.DOMove(transform.position + new Vector3(-0.77f, 0, 0), 0.5f);
        cameraTf.transform.DOMove(transform.position + new Vector3(0, 0.27f, -3.4f), 0.5f);

        for (int i = 0; i < uiPlayers.Length; i++)
        {
            if (uiPlayers[i] != null)
            {
                uiPlayers[i].myAnimator.transform.localEulerAngles = new Vector3(0, 160, 0);
            }
        }

        if (!uiPlayers[DataManager.Instance.curPlayerI].gameObject.activeSelf)
        {
            uiPlayers[DataManager.Instance.curPlayerI].gameObject.SetActive(true);
        }

        // The current pet is shown later by DelayedAppear rather than here.
        StartCoroutine(DelayedAppear());
    }

    public IEnumerator DelayedAppear()
    {
        tai.SetActive(false);
        // After 0.4 s, tai and the pet appear only if the pet panel is still the current UI, so
        // leaving the panel during the wait shows nothing.
        yield return new WaitForSeconds(0.4f);

        if (Singleton<Version>.mInstance.curUIType == EnumUIType.PanelSelectPet)
        {
            if (!isUpdate)
            {
                tai.SetActive(true);
            }
            StartCoroutine(Appear());
        }
    }

    /// <summary>
    /// Turns every spawned role to 150 degrees yaw when isToUpdate and back to 180 otherwise, then
    /// moves the camera.
    /// </summary>
    public void UpdateCamera(Vector3 move, bool isToUpdate)
    {
        if (isToUpdate)
        {
            for (int i = 0; i < uiPlayers.Length; i++)
            {
                if (uiPlayers[i] != null)
                {
                    uiPlayers[i].myAnimator.transform.localEulerAngles = new Vector3(0, 150, 0);
                }
            }
        }
        else
        {
            for (int i = 0; i < uiPlayers.Length; i++)
            {
                if (uiPlayers[i] != null)
                {
                    uiPlayers[i].myAnimator.transform.localEulerAngles = new Vector3(0, 180, 0);
                }
            }
        }
        MoveCamera(move);
    }

    /// <summary>
    /// Indices 0, 1 and 2 are addressed directly, so uiPets needs at least three entries; pets 1
    /// and 2 also get local x reset to 0, and tai is hidden in the isToUpdate pose and shown
    /// otherwise.
    /// </summary>
    public void PetUpdateCamera(Vector3 move, bool isToUpdate)
    {
        if (isToUpdate)
        {
            if (uiPets[0] != null)
            {
                uiPets[0].myAnimator.transform.localEulerAngles = new Vector3(0, 175, 0);
            }
            if (uiPets[1] != null)
            {
                uiPets[1].myAnimator.transform.localEulerAngles = new Vector3(0, 160, 0);
                Tool.SetLocalPositionX(uiPets[1].myAnimator.transform, 0);
            }
            if (uiPets[2] != null)
            {
                uiPets[2].myAnimator.transform.localEulerAngles = new Vector3(0, 160, 0);
                Tool.SetLocalPositionX(uiPets[2].myAnimator.transform, 0);
            }

            tai.SetActive(false);


        }
        else
        {
            if (uiPets[0] != null)
            {
                uiPets[0].myAnimator.transform.localEulerAngles = new Vector3(0, 190, 0);
            }
            if (uiPets[1] != null)
            {
                uiPets[1].myAnimator.transform.localEulerAngles = new Vector3(0, 180, 0);
                Tool.SetLocalPositionX(uiPets[1].myAnimator.transform, 0);
            }

            if (uiPets[2] != null)
            {
                uiPets[2].myAnimator.transform.localEulerAngles = new Vector3(0, 180, 0);
                Tool.SetLocalPositionX(uiPets[2].myAnimator.transform, 0);
            }

            tai.SetActive(true);
        }

        MoveCamera(move);
    }

    public void MoveCamera(Vector3 move)
    {
        // DOKill(true) completes any running camera tween, snapping it to its end, before the new
        // 0.3 s local move starts, so two tweens never run on the camera at once.
        cameraTf.DOKill(true);
        cameraTf.DOLocalMove(move, 0.3f);
    }

    /// <summary>
    /// 关闭所有敖特曼宠物
    /// </summary>
    public void ClosePet()
    {
        for (int i = 0; i < uiPets.Length; i++)
        {
            if (uiPets[i] != null)
            {
                uiPets[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowPet()
    {
        if (uiPets[DataManager.Instance.curPetI] != null)
        {
            uiPets[DataManager.Instance.curPetI].gameObject.SetActive(true);
        }
    }

    /// <summary> 改变敖特曼 </summary>
    public void ChangeRole(bool isUpdatePanel)
    {
        // Spawned roles are active only at curPlayerI; an empty slot is spawned from the pool only
        // when it is the current one, parented under allRole at its origin, and turned to 150
        // degrees for the update panel.
        for (int i = 0; i < uiPlayers.Length; i++)
        {
            if (uiPlayers[i] != null)
            {
                if (i == DataManager.Instance.curPlayerI)
                {
                    uiPlayers[i].gameObject.SetActive(true);
                }
                else
                {
                    uiPlayers[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == DataManager.Instance.curPlayerI)
                {
                    uiPlayers[i] = ResourcePool.Instance.Spawn(role[i], Vector3.zero, Quaternion.identity).GetComponent<UIRole>();
                    uiPlayers[i].transform.SetParent(allRole);
                    uiPlayers[i].transform.localPosition = Vector3.zero;
                    uiPlayers[i].gameObject.SetActive(true);
                    if (isUpdatePanel)
                    {
                        uiPlayers[i].myAnimator.transform.localEulerAngles = new Vector3(0, 150, 0);
                    }
                }
            }
        }
        // The loop guarantees the current slot is filled, so SpecialDoWithOuBu(true) runs on the
        // current role after every change.
        uiPlayers[DataManager.Instance.curPlayerI].SpecialDoWithOuBu(true);

        if (isPlayCamera)
        {
            SetComeIn();
            isPlayCamera = false;
        }
    }

    /// <summary>
    /// Hides the pet next to curPetI and lets Appear show the current one; the hidden index wraps,
    /// so with 4 pets and curPetI 0, isRight hides index 3 and the other direction hides index 1.
    /// </summary>
    public void movePet(bool isRight, bool hasTai)
    {
        if (isRight)
        {
            if (hasTai)
            {
                // Turning tai off and on again re-runs its enable logic on each move.
                tai.SetActive(false);
                tai.SetActive(true);
            }
            if (uiPets[(DataManager.Instance.curPetI + (pet.Length - 1)) % pet.Length] != null)
            {
                uiPets[(DataManager.Instance.curPetI + (pet.Length - 1)) % pet.Length].gameObject.SetActive(false);
            }
            StartCoroutine(Appear());
        }
        else
        {
            if (hasTai)
            {
                tai.SetActive(false);
                tai.SetActive(true);
            }
            if (uiPets[(DataManager.Instance.curPetI + 1) % pet.Length] != null)
            {
                uiPets[(DataManager.Instance.curPetI + 1) % pet.Length].gameObject.SetActive(false);
            }
            StartCoroutine(Appear());
        }
    }

    /// <summary>
    /// 点在聊天宠物上
    /// </summary>
    public void PetClickAni()
    {
        uiPets[DataManager.Instance.curPetI].SetBigPetShow(true, true);
    }

    /// <summary>
    /// Reshows the current role in idle, re-enables tai, hides every pet, then Appear brings back
    /// only the current pet.
    /// </summary>
    public void returnPet()
    {
        ChangeRole(false);
        SetOnlyIdle();
        tai.SetActive(false);
        tai.SetActive(true);
        ClosePet();
        StartCoroutine(Appear());
    }


    private IEnumerator Appear()
    {

        // Yields one frame before spawning or showing anything.
        yield return null;
        if (Singleton<Version>.mInstance.curUIType == EnumUIType.PanelSelectPet)
        {
            // First visit to this pet spawns it from the pool under allPet at its origin; later
            // visits reuse the instance.
            if (uiPets[DataManager.Instance.curPetI] == null)
            {
                uiPets[DataManager.Instance.curPetI] = ResourcePool.Instance.Spawn(pet[DataManager.Instance.curPetI], Vector3.zero, Quaternion.identity).GetComponent<UIRole>();
                uiPets[DataManager.Instance.curPetI].transform.SetParent(allPet);
                uiPets[DataManager.Instance.curPetI].transform.localPosition = Vector3.zero;
            }
            uiPets[DataManager.Instance.curPetI].gameObject.SetActive(true);
            if (!isUpdate)
            {
                // The pet grows from 0.001 to full scale over 0.3 s.
                uiPets[DataManager.Instance.curPetI].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                uiPets[DataManager.Instance.curPetI].transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            }
        }
        // These two lines run whatever panel is current, once the pet has been spawned.
        if (uiPets[DataManager.Instance.curPetI] != null)
        {
            uiPets[DataManager.Instance.curPetI].objPetQ.SetActive(true);
            uiPets[DataManager.Instance.curPetI].objPetBig.SetActive(false);
        }

    }

    public void SetComeIn()
    {
        uiPlayers[DataManager.Instance.curPlayerI].SetComeIn();
    }

    public void SetIdle()
    {
        uiPlayers[DataManager.Instance.curPlayerI].SetIdle();
    }

    public void SetOnlyIdle()
    {
        uiPlayers[DataManager.Instance.curPlayerI].SetOnlyIdle();
    }


    public void UpdateWeapon()
    {
        if (uiPlayers[DataManager.Instance.curPlayerI] != null)
        {
            // Only role indices 2 and 3 do this: their first child is turned off and on again to
            // re-enable it.
            if (DataManager.Instance.curPlayerI == 2 || DataManager.Instance.curPlayerI == 3)
            {
                uiPlayers[DataManager.Instance.curPlayerI].transform.GetChild(0).gameObject.SetActive(false);
                uiPlayers[DataManager.Instance.curPlayerI].transform.GetChild(0).gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// While isTrue, hides the role panel's AnimatorHide object and the Top bar, and shows them
    /// otherwise; each UI lookup is null-checked, so either panel may be absent.
    /// </summary>
    public void AnimatorBtnShow(bool isTrue)
    {
        if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectAoteman) != null)
        {
            if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectAoteman).GetComponent<PanelSelectAoteman>() != null)
            {
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.PanelSelectAoteman).GetComponent<PanelSelectAoteman>().AnimatorHide.gameObject.SetActive(!isTrue);

            }
        }

        if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top) != null)
        {
            if (Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top).GetComponent<TopCompent>() != null)
            {
                Singleton<UIManager>.mInstance.GetUIObject(EnumUIType.Top).GetComponent<TopCompent>().gameObject.SetActive(!isTrue);
            }
        }
    }
}
