using UnityEngine;

// The pet is a fighter of its own: the hero switches control to it. bodyTF is its body beside the hero.
public class Pet : Player
{
    public static new Pet Instance;
    public GameObject bodyTF;

    protected override void Awake()
    {
        Instance = this;
        curTransform = transform;
        gameObject.layer = ConstData.PetLayer;
    }

    public void SetBodyTFShow(bool isShow)
    {
        bodyTF.SetActive(isShow);
    }
}
