using UnityEngine;

// Camera 0 looks at the battle, 1 at the menus, 2 at a story dialog.
public class Canvas3DManager : MonoBehaviour
{
    public static Canvas3DManager Instance;
    public Camera[] cameras;

    void Awake()
    {
        Instance = this;
    }

    public void ChangeCamera(int i)
    {
        for (int j = 0; j < cameras.Length; j++)
        {
            cameras[j].gameObject.SetActive(j == i);
        }
    }
}
