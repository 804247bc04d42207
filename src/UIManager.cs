using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIManager
{
    // Back-key stack: panels push their back action when enabled and pop it when disabled.
    public List<Action> PanelAction = new List<Action>();
    public string beforePanelName = "";
    public GamePanel panelGame;

    Dictionary<EnumUIType, GameObject> uiObjects = new Dictionary<EnumUIType, GameObject>();
    string curName = "";
    List<EnumUIType> opened = new List<EnumUIType>();

    public void OpenUI(EnumUIType type)
    {
        // The Top bar is an overlay, not a screen: it leaves the current screen as it is.
        if (type != EnumUIType.Top)
        {
            beforePanelName = curName;
            curName = type.ToString();
            Singleton<Version>.mInstance.curUIType = type;
            opened.Remove(type);
            opened.Add(type);
        }
        GameObject go;
        if (uiObjects.TryGetValue(type, out go) && go != null)
        {
            go.SetActive(true);
            return;
        }
        Transform root = UIStart.instance != null ? UIStart.instance.transform : null;
        go = Object.Instantiate(Resources.Load<GameObject>("UI/" + type), root);
        go.name = type.ToString();
        uiObjects[type] = go;
        if (type == EnumUIType.GamePanel) panelGame = go.GetComponent<GamePanel>();
    }

    public void CloseUI(EnumUIType type)
    {
        GameObject go = GetUIObject(type);
        if (go == null) return;
        // A closed panel is gone: the next OpenUI makes a fresh one from its prefab.
        uiObjects.Remove(type);
        go.SetActive(false);
        Object.Destroy(go);
        // Closing the current panel (a pop-up) makes the last opened panel still shown current again.
        if (Singleton<Version>.mInstance.curUIType != type) return;
        for (int i = opened.Count - 1; i >= 0; i--)
            if (GetUIObject(opened[i]) != null) { Singleton<Version>.mInstance.curUIType = opened[i]; return; }
    }

    public GameObject GetUIObject(EnumUIType type)
    {
        GameObject go;
        return uiObjects.TryGetValue(type, out go) && go != null && go.activeSelf ? go : null;
    }
}
