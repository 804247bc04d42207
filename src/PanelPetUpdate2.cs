/// <summary>
/// Subclass of PanelPetUpdate whose back closes PanelPetUpdate2 and unpauses time.
/// </summary>
public class PanelPetUpdate2 : PanelPetUpdate
{
    public void OnClickBack()
    {
        SoundManager.self.SetEffectAC(SoundManager.self.exit);
        Singleton<UIManager>.mInstance.CloseUI(EnumUIType.PanelPetUpdate2);
        TimeScale.SetPause(false);
    }
}
