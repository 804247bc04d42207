/*
 * Runs a loading screen: a fill bar, a percentage label and a light marker that slides along with
 * the fill. The StartLoadScene coroutine first runs a buffer fill up to 98%, then loads the named
 * scene asynchronously and animates the bar up to the reported progress. SetLoadGamePool instead
 * has Update step a per-frame counter, start loading the "Data" level through StartLoadPool, and
 * hold at 95% while that operation is unfinished. After that it hides the panel and opens the
 * chapter goal panel. Start must run before the marker moves, because it records the distance
 * between the two particle anchors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine;

public class PanelLoading : MonoBehaviour
{
    public Image progressImg;
    public Text progressNum;
    public Transform lightTf;
    public Transform particle_load;
    public Transform particle_end;

    /// <summary>
    /// Local-space offset from particle_load to particle_end, set in Start; updateParticleLoad uses
    /// only its x component.
    /// </summary>
    Vector3 disPoint;
    Vector3 initPoint;
    bool isStartLoad = false;//是否到90%

    private float ProgressShow = 0;//显示进度

    /// <summary>
    /// Selects the path Update takes: SetLoadGamePool sets it, LoadScene clears it, and it is
    /// cleared again when the pool load finishes.
    /// </summary>
    bool beLoadGamePool = false;
    /// <summary>
    /// Pool-mode counter, stepped by 0.01 per frame from 0 to just past 1 and copied into the bar
    /// each frame.
    /// </summary>
    float loadprogress = 0;

    /// <summary>
    /// Async operation started by StartLoadPool; while it is non-null and not done, the counter is
    /// held at 0.95.
    /// </summary>
    AsyncOperation SceneAsyncOperation_loadpool;

    void Awake()
    {

    }

    void OnEnable()
    {
        // Resets the bar each time the panel becomes active, so a reused panel never shows a
        // leftover fill.
        progressImg.fillAmount = 0;
        progressNum.text = ((int)(progressImg.fillAmount * 100)) + "%";
    }

    void Start()
    {
        initPoint = new Vector3(particle_load.position.x, particle_load.position.y, particle_load.position.z);
        disPoint = particle_end.localPosition - particle_load.localPosition;
    }

    void Update()
    {
        // Pool mode advances one step per frame; the scene path is driven by the StartLoadScene
        // coroutine.
        if (beLoadGamePool) LoadGameObjectPool();
        else LoadLevel();
    }

    public void openPanel()
    {
        this.gameObject.SetActive(true);
        progressImg.fillAmount = 0;
        progressNum.text = "0%";
        this.gameObject.SetActive(true);
    }

    public void exitPanel()
    {
    }
    //加载场景
    public IEnumerator LoadScene(string sceneStr)
    {
        // Clears pool mode so Update does not step the pool counter while the coroutine drives the
        // bar; callers can yield on this to wait for the whole load.
        beLoadGamePool = false;
        yield return StartCoroutine(StartLoadScene(sceneStr));
    }

    public IEnumerator StartLoadScene(string sceneStr)
    {
        // Resets the buffer state so every call starts from an empty bar in the buffer phase.
        isStartLoad = false;
        ProgressShow = 0;
        while (true)
        {
            if (isStartLoad)
            {
                // The real-load phase keeps its own shown value starting at 0, so the bar drops
                // from 98% back to 0% when the actual load begins.
                float shownProgress = 0.0f;
                float targetProgress = 0f;
                yield return new WaitForEndOfFrame();
                AsyncOperation asy = Application.LoadLevelAsync(sceneStr);
                while (!asy.isDone)
                {
                    targetProgress = asy.progress;
                    // Catches the bar up to the reported progress at 0.01 per frame; if progress
                    // jumps from 0.2 to 0.5, this spends about 30 frames redrawing.
                    while (shownProgress < targetProgress)
                    {
                        shownProgress += 0.01f;
                        progressImg.fillAmount = shownProgress;
                        updateParticleLoad();
                        progressNum.text = ((int)(progressImg.fillAmount * 100)) + "%";
                        yield return null;
                    }
                    yield return null;
                }
                targetProgress = 1;
                // Only counts frames and does not touch the bar or text; from a shown value of 0.9
                // this waits five frames before finishing.
                while (shownProgress < targetProgress)
                {
                    shownProgress += 0.02f;
                    yield return null;
                }
                // Only a load of the "Clear" scene moves the game state to ChooseRole.
                if (sceneStr == "Clear")
                {
                    GameManager.Instance.gamestate = GameState.ChooseRole;
                }
                exitPanel();
                yield break;
            }
            // Buffering phase: ShowBufferProgress adds 0.02 per frame, so reaching 0.98 takes
            // about 49 frames before the real scene load is started.
            ShowBufferProgress();
            yield return null;
        }
    }

    //显示缓冲进度
    void ShowBufferProgress()
    {
        if (!isStartLoad)
        {
            ProgressShow += 0.02f;
            progressImg.fillAmount = ProgressShow;
            updateParticleLoad();
            progressNum.text = ((int)(progressImg.fillAmount * 100)) + "%";
            // Once 0.98 is reached, the next pass of StartLoadScene's loop starts the real scene
            // load.
            if (ProgressShow >= 0.98f)
            {
                isStartLoad = true;
            }
        }
    }

    void LoadLevel()
    {
        // Same counter ladder as LoadGameObjectPool, but the last band ends by calling exitPanel
        // instead of hiding the panel and opening another one.
        if (!beLoadGamePool) return;

        if (loadprogress <= 0.1f)
        {
            loadprogress += 0.01f;
        }
        else if (loadprogress <= 0.11f)
        {
            loadprogress += 0.01f;
        }
        else if (loadprogress <= 0.12f)
        {
            loadprogress += 0.01f;
            StartCoroutine(StartLoadPool());
        }
        else if (loadprogress <= 0.95f)
        {
            loadprogress += 0.01f;
            if (SceneAsyncOperation_loadpool != null && !SceneAsyncOperation_loadpool.isDone)
            {
                if (loadprogress > 0.95f)
                {
                    loadprogress = 0.95f;
                }
            }
        }
        else if (loadprogress <= 1.0f)
        {
            loadprogress += 0.01f;
            if (loadprogress >= 1)
            {
                exitPanel();
            }
        }
        progressImg.fillAmount = loadprogress;
        progressNum.text = ((int)(progressImg.fillAmount * 100)) + "%";
    }
    void updateParticleLoad()
    {
        // Marker x is particle_load's x plus fill times the anchor distance; at fill 0.5 the
        // marker sits halfway toward particle_end.
        Tool.SetLocalPositionX(lightTf, particle_load.localPosition.x + disPoint.x * progressImg.fillAmount);
    }

    //加载游戏对象
    public void SetLoadGamePool()
    {
        // Activating the object is needed because Update, which drives this mode, runs only while
        // the object is active.
        this.beLoadGamePool = true;
        loadprogress = 0;
        this.gameObject.SetActive(true);
    }

    private void LoadGameObjectPool()
    {
        if (!beLoadGamePool) return;

        // The bands up to 0.12 only step the counter; the band ending at 0.12 is crossed in about
        // one frame, which launches StartLoadPool.
        if (loadprogress <= 0.1f)
        {
            loadprogress += 0.01f;
        }
        else if (loadprogress <= 0.11f)
        {
            loadprogress += 0.01f;
        }
        else if (loadprogress <= 0.12f)
        {
            loadprogress += 0.01f;
            StartCoroutine(StartLoadPool());
        }
        else if (loadprogress <= 0.95f)
        {
            loadprogress += 0.01f;
            // While the level load is still running, any step past 0.95 is clamped back, so the
            // bar waits at 95% until isDone or until no operation exists.
            if (SceneAsyncOperation_loadpool != null && !SceneAsyncOperation_loadpool.isDone)
            {
                if (loadprogress > 0.95f)
                {
                    loadprogress = 0.95f;
                }
            }
        }
        else if (loadprogress <= 1.0f)
        {
            loadprogress += 0.01f;
            // On reaching 1, pool mode ends, the panel hides and the chapter goal UI opens, all in
            // the same frame.
            if (loadprogress >= 1)
            {
                beLoadGamePool = false;
                this.gameObject.SetActive(false);
                Singleton<UIManager>.mInstance.OpenUI(EnumUIType.PanelChapterGoal);
            }
        }
        progressImg.fillAmount = loadprogress;
        progressNum.text = ((int)(progressImg.fillAmount * 100)) + "%";
    }

    public IEnumerator StartLoadPool()
    {
        // Starts the "Data" load after the current frame ends and stores the operation so the
        // counter ladder can poll its isDone.
        yield return new WaitForEndOfFrame();
        SceneAsyncOperation_loadpool = Application.LoadLevelAsync("Data");
    }
}
