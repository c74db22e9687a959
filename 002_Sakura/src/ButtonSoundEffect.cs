using Sakura.Core;
using Sakura.Core.Tools;

/// <summary>
/// A class that goes in regular buttons in menu to make them play great sound effects when clicked.
/// </summary>
public class ButtonSoundEffect : Sakura.Core.CustomMonoBehaviour
{
    /// <summary>
    /// Plays the shared click-up sound through the piece manager's light audio source.
    /// </summary>
    public void PlaySE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickUp.Play(Singleton<PEGPieceManager>.Instance.clickUpLightAudioSource);
    }
}
