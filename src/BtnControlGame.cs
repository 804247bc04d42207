/*
 * OnClickButtonUp clears both of the player's move directions, if a player exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnControlGame : MonoBehaviour
{
    public Button btnPause;
    public Button[] btnSkill;

    public void OnClickButtonUp()
    {
        if (Player.Instance) Player.Instance.SetMoveControlDir(false, false);
    }
}
