using System;
using System.Collections.Generic;
using UnityEngine;

// Boot component in place of the first scene: the UI root, its camera, the managers, the first screen.
public class UIStart : MonoBehaviour
{
    public static UIStart instance;
    public Camera UICamera;

    static readonly string[] managers =
    {
        "InitSet", "LanguageManager", "SoundManager", "EnargyManager", "DataManager", "StoryDialogMgr",
        "SelectManager", "GameManager", "LevelManger", "SceneManager", "ResourcePool", "Canvas3DManager",
        "CameraManager", "SelectGroundCamera",
    };

    void Awake()
    {
        instance = this;
        // A new start gets a fresh UI state.
        Singleton<UIManager>.mInstance = new UIManager();
        Singleton<Version>.mInstance = new Version();
        if (UICamera == null)
        {
            GameObject cam = new GameObject("UICamera");
            cam.transform.SetParent(transform, false);
            UICamera = cam.AddComponent<Camera>();
            UICamera.depth = 2;
        }
        foreach (string n in managers)
        {
            Instantiate(Resources.Load<GameObject>("Managers/" + n)).name = n;
        }
        StoryDialogMgr.GetDialogFlag();
        // The first scene showed the loading screen under the main menu; PanelMain.Start closes it.
        UIManager ui = Singleton<UIManager>.mInstance;
        ui.OpenUI(EnumUIType.PanelLoading);
        ui.OpenUI(EnumUIType.PanelMain);
        ui.OpenUI(EnumUIType.Top);
    }

    void Update()
    {
        List<Action> back = Singleton<UIManager>.mInstance.PanelAction;
        if (Input.GetKeyDown(KeyCode.Escape) && back.Count > 0) back[back.Count - 1]();
    }
}
